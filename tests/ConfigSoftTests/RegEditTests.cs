/*
 * Checks that CRegEditCtl writes an autostart value for a program name under a test key, reads it
 * back, and detects it. After DeleteRegist, the value must be reported absent and read as empty.
 * The key is created before the test and its whole tree is removed in finally, so nothing is left
 * behind even when an assert fails.
 */
using KP_IxOx_ConfigSoft;
using Microsoft.Win32;
using Xunit;

namespace ConfigSoftTests
{
    /// <summary>
    /// CRegEditCtl's autostart entries (values of the Run folder key), under a test path of
    /// Mono's registry.
    /// </summary>
    public class RegEditTests
    {
        const string Path = @"SOFTWARE\ConfigSoftTests";

        [Fact]
        public void AutostartEntry_IsWrittenFoundAndDeleted()
        {
            Registry.CurrentUser.CreateSubKey(Path).Close();
            try
            {
                var reg = new CRegEditCtl("NRTestSoft", Path, "Run", "/opt/NRTestSoft.exe");
                Assert.Equal("/opt/NRTestSoft.exe", reg.GetRegistData("NRTestSoft"));
                Assert.True(reg.IsRegeditExit("NRTestSoft"));
                reg.DeleteRegist("NRTestSoft");
                Assert.False(reg.IsRegeditExit("NRTestSoft"));
                Assert.Equal("", reg.GetRegistData("NRTestSoft"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(Path, false);
            }
        }
    }
}
