using LogClass;

namespace CommProtocol
{
    /// <summary>
    /// CANComm's log: each line goes on to the project's Log4Class.
    /// </summary>
    public static class CF30UserLog
    {
        public static string INFO = Log4Class.INFO;
        public static string WARN = Log4Class.WARN;

        private static readonly Log4Class log = new Log4Class("CF30UserLog");

        public static void PrintfLog(string type, string source, string message, string exceptionMessage = null)
        {
            log.PrintfLog(type, source + message, exceptionMessage);
        }
    }
}
