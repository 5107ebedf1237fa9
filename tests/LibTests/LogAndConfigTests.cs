/*
 * Checks two library pieces that write files. Log4Class writes to Log/log.txt under the test's
 * base directory, and NodeConfigCtl keeps name/value pairs in a CSV in the current directory. The
 * assembly attribute turns off parallel runs because both tests touch process-wide state: the
 * static ShowMsgToControl hook, the shared log file and Environment.CurrentDirectory.
 */
using System;
using System.IO;
using BaseClassLib.FileController;
using LogClass;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibTests
{
    public class LogAndConfigTests
    {
        private static string ReadLog()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "log.txt");
            // FileShare.ReadWrite lets the file be read while the logger may still have it open
            // for writing.
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(fs).ReadToEnd();
        }

        [Fact]
        public void Log4Class_WritesEnabledLevelToFile_AndNothingWhenPrintFlagIsFalse()
        {
            string shown = null;
            Log4Class.ShowMsgToControl = m => shown = m;
            // Guid markers make the assertions match only lines written by this run.
            string on = "on-" + Guid.NewGuid(), off = "off-" + Guid.NewGuid();
            new Log4Class("LibTests").PrintfLog(Log4Class.INFO, on, "boom");
            new Log4Class("LibTests", false).PrintfLog(Log4Class.ERROR, off);
            new Log4Class("LibTests").PrintfLog("info", off);   // 级别按原样比较，小写不写
            Log4Class.ShowMsgToControl = null;

            string log = ReadLog();
            // The expected line has the level padded to "INFO  ", then the logger name, the text
            // and the exception note. The same text without the prefix is what the hook received.
            Assert.Contains("INFO  LibTests - " + on + " 异常提示：ex.Message=boom", log);
            // Neither the logger built with false nor the lowercase level writes anything.
            Assert.DoesNotContain(off, log);
            Assert.Equal(on + " 异常提示：ex.Message=boom", shown);
        }

        [Fact]
        public void NodeConfigCtl_WriteThenReadFromNewInstance_LastValueOfRepeatedNameWins()
        {
            string dir = Path.Combine(Path.GetTempPath(), "nodecfg-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string old = Environment.CurrentDirectory;
            // NodeConfigCtl works in the current directory, so switching to an empty temp
            // directory makes the file start absent.
            Environment.CurrentDirectory = dir;
            try
            {
                var ctl = new NodeConfigCtl();
                Assert.False(ctl.FileExists());
                ctl.WriteCfg("串口", "COM1");
                ctl.WriteCfg("波特率", "9600");
                ctl.WriteCfg("串口", "COM3");

                // A fresh instance reads the file back, and the later value of the repeated name
                // wins.
                var again = new NodeConfigCtl();
                Assert.True(again.FileExists());
                Assert.Equal("COM3", again.ReadCfg("串口"));
                Assert.Equal("9600", again.ReadCfg("波特率"));
                Assert.Equal("配置名,配置值", File.ReadAllLines(Path.Combine(dir, "节点配置.csv"))[0]);
                // An unknown name throws KeyNotFoundException rather than returning an empty
                // string.
                Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => again.ReadCfg("没有"));
            }
            finally
            {
                Environment.CurrentDirectory = old;
                Directory.Delete(dir, true);
            }
        }
    }
}
