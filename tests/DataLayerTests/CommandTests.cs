/*
 * Data-layer tests for the rows the UI leaves for the background service: control commands in
 * SysCmdControl, history in the per-node uDevRTData_ sub-tables, and alarms in SysAlarmVoice. Each
 * test first records the highest ID or a unique key, then deletes only its own rows in finally, so
 * the tests can share one database.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirEnum;
using Xunit;

namespace DataLayerTests
{
    /// <summary>控制指令、历史数据、报警</summary>
    public class CommandTests
    {
        [Fact]
        public void OutputButtonsLeaveCommandRowsForTheBackgroundService()
        {
            UserAreaTests.Login("admin");
            var areas = new SysAreaGroupCtl();
            string area = Db.Name("a");
            areas.InsertOneArea(new SysAreaGroup { AreaName = area, Users = GlobalVar.GetUsers() });
            int areaId = areas.QueryDataList(" AreaName='" + area + "'")[0].ID;
            // This is the highest command ID before the test; CmdRow.After then returns only the
            // rows these calls add, in ID order.
            int before = Db.MaxId("SysCmdControl");
            try
            {
                // The current area is set first; the third row below carries its ID.
                GlobalVar.SetCurrAreaName(area);
                Assert.True(GlobalVar.AllOutputOpen());
                Assert.True(GlobalVar.AllOutputClose());
                Assert.True(GlobalVar.CurrAreaAllOutputClose());
                // UCDevShowPage.BtnDotClose：当前分区所有输出
                Assert.True(GlobalVar.AddGlobalControlCmd(ECtrlType.ctRealArea, 1, "", areaId, (int)EControlObject.PointClose, 100000));

                var rows = CmdRow.After(before);
                Assert.Equal(4, rows.Count);
                Assert.All(rows, o => { Assert.Equal(1, o.SendFlag); Assert.Equal("admin", o.SysOpt); });
                // Each row reads CtrlType:CHVal:AreaID:CtrlObject. In order they are: all outputs
                // opened, all outputs closed, the current area closed, and the command added above
                // with CtrlObject PointClose.
                Assert.Equal(new[] { "1:0:0:0", "1:1:0:0", "2:1:" + areaId + ":0", "2:1:" + areaId + ":2" },
                    rows.Select(o => o.CtrlType + ":" + o.CHVal + ":" + o.AreaID + ":" + o.CtrlObject));
                // The delay given to AddGlobalControlCmd is stored in DlyTime.
                Assert.Equal(100000, rows[3].DlyTime);
            }
            finally
            {
                Db.Exec("delete from SysCmdControl where ID>@p0", before);
                areas.DeleteOneArea(area);
            }
        }

        [Fact]
        public void InterlockToggleProcedureAddsOneCommandRow()
        {
            int before = Db.MaxId("SysCmdControl");
            // InterLockWindow.StateTurn 的文本（局域网模式）
            string ctlStr = "update SysCmdControl set DevIP='127.0.0.5',NodeID=42,SendFlag=1,OptTime=now(),SysOpt='admin',NodeType=0,NodeCH=3,CHVal='1' ,DlyTime=100000 ";
            try
            {
                // The procedure takes the update text and adds one row from it. A return of zero
                // or more means success.
                Assert.True(new SysCmdControlCtl().ExePro("pro_InsertSysCmdControl", ctlStr) >= 0);
                var row = CmdRow.After(before).Single();
                Assert.Equal("127.0.0.5", row.DevIP);
                Assert.Equal(new[] { 42, 0, 3, 1, 100000 }, new[] { row.NodeID, row.NodeType, row.NodeCH, row.SendFlag, row.DlyTime });
                Assert.Equal("1", row.CHVal);

                // An update naming an unknown column makes ExePro return -1 instead of throwing.
                Assert.Equal(-1, new SysCmdControlCtl().ExePro("pro_InsertSysCmdControl", "update SysCmdControl set NoSuchColumn=1"));
            }
            finally
            {
                Db.Exec("delete from SysCmdControl where ID>@p0", before);
            }
        }

        [Fact]
        public void HistoryIsReadAndDeletedInTheNodesSubTable()
        {
            var old = Thread.CurrentThread.CurrentCulture;
            // DateTime.ToString() below follows the current culture, so the culture is pinned to
            // zh-CN here and restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            // A random ID from 700000 to 799998 keeps these rows apart from other data. The
            // sub-table is DevID modulo RTSubTableNum; for example, 700005 with 4 sub-tables goes
            // to uDevRTData_1.
            int devId = 700000 + new Random().Next(99999);
            int n = GlobalVar.sysParam.RTSubTableNum;
            string table = "uDevRTData_" + (devId % n);
            try
            {
                // 后台软件写入的历史数据
                Db.Exec("insert into " + table + " (DevID,DevVal,DevType,CreateDate) values (@p0,1,@p1,'2001-05-02 08:00:00'),(@p0,0,@p1,'2001-05-20 23:00:00'),(@p0,1,@p1,'2001-06-01 00:00:01')", devId, (int)EDeviceType.EState);
                // 如 UCHistoryCurve：日期取 DatePicker 的 DateTime.ToString()，结束日补到 23:59:59
                string ss = new DateTime(2001, 5, 1, 0, 0, 0).ToString();
                string es = new DateTime(2001, 5, 31, 12, 0, 0).ToString();
                // Keeps the date up to the first space and moves the end to the last second of
                // that day, so every row on the end day is inside the range.
                es = es.Substring(0, es.IndexOf(" ")) + " 23:59:59";
                string filter = " CreateDate>='" + ss + "' and CreateDate<='" + es + "' ";
                var ctl = new uDevRTData_xCtl();

                var rows = ctl.QueryList(devId % n, filter).OrderByDescending(o => o.CreateDate).ToList();
                // The row in the following month falls outside the range; newest first, the two
                // rows left have values 0 and 1.
                Assert.Equal(new[] { 0, 1 }, rows.Select(o => o.DevVal));
                Assert.Equal(new DateTime(2001, 5, 20, 23, 0, 0), rows[0].CreateDate);
                Assert.Equal(EDeviceType.EState, rows[0].DevType);
                // The extra condition is appended to the date filter, and it picks out the single
                // row with value 0.
                Assert.Single(ctl.QueryList(devId % n, filter + " and DevVal=0 "));
                Assert.Empty(ctl.QueryList((devId + 1) % n, filter));

                // DeleteDevData uses the same filter, so only the two in-range rows go.
                Assert.True(ctl.DeleteDevData(devId % n, filter));
                Assert.Empty(ctl.QueryList(devId % n, filter));
                Assert.Single(ctl.QueryList(devId % n, " DevID=" + devId));   // 范围外的一行保留
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
                Db.Exec("delete from " + table + " where DevID=@p0", devId);
            }
        }

        [Fact]
        public void ClearAlarmDisablesEveryAlarm()
        {
            int before = Db.MaxId("SysAlarmVoice");
            try
            {
                Db.Exec("insert into SysAlarmVoice (IsEnabled,SourceNodeID,CreateDate) values (1,@p0,now())", 31);
                Assert.Contains(new SysAlarmVoiceCtl().QueryList(), o => o.IsEnabled == 1 && o.SourceNodeID == 31);
                // ClearAllAlarm leaves no row enabled, not only the one inserted here.
                GlobalVar.ClearAllAlarm();
                Assert.DoesNotContain(new SysAlarmVoiceCtl().QueryList(), o => o.IsEnabled == 1);
            }
            finally
            {
                Db.Exec("delete from SysAlarmVoice where ID>@p0", before);
            }
        }
    }
}
