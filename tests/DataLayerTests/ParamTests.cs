/*
 * Checks the system-parameter table and the settings file against the live database and config
 * file. Each test changes stored values, checks that they read back, and restores the old values
 * in a finally block, so later tests see the same state. The last test points ConfigHelper at a
 * temporary copy of the config that holds a bad password. It shows that the data controls then
 * report failure through empty, false or null results instead of exceptions.
 */
using System;
using ConfigHelp;
using DBLib;
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using Xunit;

namespace DataLayerTests
{
    public class ParamTests
    {
        [Fact]
        public void EachParameterSavedIsReadBack()
        {
            // Takes a snapshot of the stored parameters before any change, so the finally block
            // can write each field back.
            var ctl = new SysParamCtl();
            SysParam old = ctl.GetSysParam();
            try
            {
                // Each setter returns a bool, so asserting true here tells a failed write apart
                // from a wrong read-back further down.
                Assert.True(ctl.UpdateDefAction(2));
                Assert.True(ctl.UpdateReadRTValueTime(33));
                Assert.True(ctl.UpdateIsSystemAlarmVoice(1));
                Assert.True(ctl.UpdatePublicNetwork(1));
                Assert.True(ctl.UpdateRelayCtlInterval(7));
                Assert.True(ctl.UpdateOutputType(1));
                Assert.True(ctl.UpdateOneClickTip(0));
                Assert.True(ctl.UpdateIsSubArea(1));
                Assert.True(ctl.UpdateIsTimeoutResend(1));
                Assert.True(ctl.UpdateIsGroupControl(1));
                Assert.True(ctl.UpdateDbBackupTime("02:30"));

                SysParam p = ctl.GetSysParam();
                // All ten fields are compared as one int array, so a mismatch shows every field at
                // once. The array order must follow the setter calls above: DefAction 2,
                // ReadRTValueTime 33, and so on.
                Assert.Equal(new[] { 2, 33, 1, 1, 7, 1, 0, 1, 1, 1 }, new[] { p.DefAction, p.ReadRTValueTime, p.IsSystemAlarmVoice, p.PublicNetwork, p.RelayCtlInterval, p.OutputType, p.OneClickTip, p.IsSubArea, p.IsTimeoutResend, p.IsGroupControl });
                Assert.Equal("02:30", p.DbBackupTime);

                // 保存后刷新全局参数
                GlobalVar.GetSysParam();
                // The cached GlobalVar copy is checked after the reload: PublicNetwork is held as
                // a byte, and IsSystemAlarmVoice stored as 1 reads as true.
                Assert.Equal((byte)1, GlobalVar.sysParam.PublicNetwork);
                Assert.True(GlobalVar.IsSystemAlarmVoice);
            }
            finally
            {
                // Every field is restored from the snapshot even if an assertion failed partway,
                // and the reload on the last line brings the cache back in step.
                ctl.UpdateDefAction(old.DefAction); ctl.UpdateReadRTValueTime(old.ReadRTValueTime); ctl.UpdateIsSystemAlarmVoice(old.IsSystemAlarmVoice);
                ctl.UpdatePublicNetwork(old.PublicNetwork); ctl.UpdateRelayCtlInterval(old.RelayCtlInterval); ctl.UpdateOutputType(old.OutputType);
                ctl.UpdateOneClickTip(old.OneClickTip); ctl.UpdateIsSubArea(old.IsSubArea); ctl.UpdateIsTimeoutResend(old.IsTimeoutResend);
                ctl.UpdateIsGroupControl(old.IsGroupControl); ctl.UpdateDbBackupTime(old.DbBackupTime);
                GlobalVar.GetSysParam();
            }
        }

        [Fact]
        public void SettingsFileGivesConnectionValuesAndKeepsUpdates()
        {
            // The connection values come from the test's settings file; a key that is absent gives
            // an empty string rather than an exception.
            Assert.Equal("127.0.0.1", ConfigHelper.GetAppConfig("DatabaseSource"));
            Assert.NotEqual("", CMysqlHelper.DbPwd);
            Assert.Equal("64", ConfigHelper.GetAppConfig("ImageHeiht"));
            Assert.Equal("", ConfigHelper.GetAppConfig("NoSuchKey"));

            // 如 LoginWindow 记住密码
            string old = ConfigHelper.GetAppConfig("RecordPasswordUser");
            try
            {
                ConfigHelper.UpdateAppConfig("RecordPasswordUser", "0");
                Assert.Equal("0", ConfigHelper.GetAppConfig("RecordPasswordUser"));
            }
            finally
            {
                ConfigHelper.UpdateAppConfig("RecordPasswordUser", old);
            }
        }

        [Fact]
        public void WrongPasswordGivesEmptyResultsInsteadOfThrowing()
        {
            // The config is copied to a temp file, so the wrong password is only ever written to
            // the copy.
            string file = ConfigHelper.ConfigFile;
            string tmp = System.IO.Path.GetTempFileName();
            System.IO.File.Copy(file, tmp, true);
            try
            {
                // From here on, every control reads its connection settings from the copy.
                ConfigHelper.ConfigFile = tmp;
                ConfigHelper.UpdateAppConfig("DbPwd", "wrong");
                // The failed connection is absorbed by each control: the user query returns an
                // empty list, the update returns false and the parameter read returns null.
                Assert.Empty(new SysUserCtl().QueryDataList());
                Assert.False(new SysParamCtl().UpdateDefAction(1));
                Assert.Null(new SysParamCtl().GetSysParam());
            }
            finally
            {
                // The real path is restored before the temp file is deleted.
                ConfigHelper.ConfigFile = file;
                System.IO.File.Delete(tmp);
            }
        }
    }
}
