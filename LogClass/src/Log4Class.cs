/*
 * Wraps a named log4net logger so callers pass a level string and a message. PrintfLog appends any
 * exception text, sends enabled messages to debug output and to an optional static UI callback,
 * then writes them to log4net at the matching level. The buffer methods hex-encode bytes and pass
 * them through PrintfLog. The assembly attribute loads Log4NetConfig.xml and watches it for
 * changes, so the level checks follow edits to that file.
 */
using log4net;
using log4net.Config;
using log4net.Repository;
using System;
[assembly: XmlConfigurator(ConfigFile = "Log4NetConfig.xml", Watch = true)]
namespace LogClass
{
    public class Log4Class
    {
        public static string DEBUG = "DEBUG";
        public static string INFO = "INFO";
        public static string WARN = "WARN";
        public static string ERROR = "ERROR";
        public static string FATAL = "FATAL";
        public delegate void ShowMsgDelegate(string msg);
        /// <summary>
        /// Shared by every instance; while null, messages are not shown in the UI.
        /// </summary>
        public static ShowMsgDelegate ShowMsgToControl = null;

        private ILog log = null;
        private bool printFlag = true;
        public Log4Class(string flagStr)
        {
            log = LogManager.GetLogger(flagStr);// 获取logger
        }
        /// <summary>
        /// A call with only one string binds to the one-argument constructor, so printFlag stays
        /// true.
        /// </summary>
        public Log4Class(string flagStr,bool printFlag=true) : this(flagStr)
        {         
            this.printFlag = printFlag;
        }

        public void PrintfLog(string logType, string msg, string ex_msg = null)//写log日志内容
        {
            string str_time = DateTime.Now.ToString("HH:mm:ss.fff");
            string msgStr = "";
            // When printing is off, nothing reaches debug output, the callback or log4net.
            if (!printFlag)
                return;

            msgStr = msg;
            if (ex_msg != null)
            {
                msgStr = msgStr + " 异常提示：ex.Message=" + ex_msg;
            }
            // Level strings are matched exactly, so an unknown type such as "TRACE" matches no
            // branch here or in the switch and is dropped silently.
            if((log.IsDebugEnabled&& logType == DEBUG) || 
                (log.IsInfoEnabled && logType == INFO) || 
                (log.IsWarnEnabled && logType == WARN) || 
                (log.IsErrorEnabled && logType == ERROR) || 
                (log.IsFatalEnabled && logType == FATAL))
            {
                System.Diagnostics.Debug.Print(str_time + " " + logType + " " + msgStr);
                ShowMsgToControl?.Invoke(msgStr);//向界面输出语句  
            }

            switch (logType)
            {
                case "DEBUG":
                    if (log.IsDebugEnabled)
                        log.Debug(msgStr);
                    break;
                case "INFO":
                    if (log.IsInfoEnabled)
                        log.Info(msgStr);
                    break;
                case "WARN":
                    if (log.IsWarnEnabled)
                        log.Warn(msgStr);
                    break;
                case "ERROR":
                    if (log.IsErrorEnabled)
                        log.Error(msgStr);
                    break;
                case "FATAL":
                    if (log.IsFatalEnabled)
                        log.Fatal(msgStr);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF". The text goes
        /// in as ex_msg with an empty msg, so it is logged after the exception-prompt label.
        /// </summary>
        public void PrintfSendBuf(string logType,byte[] sendBuf)
        {
            if (!printFlag)
                return;
            string sendMsg = "";
            foreach (byte buf in sendBuf)
                sendMsg += buf.ToString("X2");
            PrintfLog(logType, "", "发送的报文为：" + sendMsg); 
        }
        public void PrintfRecvBuf(string logType, byte[] recvBuf)
        {
            if (!printFlag)
                return;
            string recvMsg = "";
            foreach (byte buf in recvBuf)
                recvMsg += buf.ToString("X2");
            PrintfLog(logType, "", "接收的报文为：" + recvMsg);
        }
    }

    /// <summary>
    /// Ordered from lowest to highest level; Log4Class itself takes level strings rather than this
    /// enum.
    /// </summary>
    public enum LogInfo
    {
        /// <summary>
        /// 日志信息，级别从低->高
        /// </summary>
        ALL,
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL,
        OFF
    }
}
