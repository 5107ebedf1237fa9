/*
 * Tests the rule tables (interlocks, strategies and timed triggers) through their Ctl classes.
 * Each row is inserted, found with a raw WHERE fragment, updated and deleted, and the display
 * strings computed from stored codes are checked. Rows use random IDs or names from Db.Name as
 * keys, and the finally blocks delete by that key with Db.Exec in case an assertion stops the test
 * early. Two tests use no database at all: they check the text-to-code conversions that import
 * relies on and the round trips of the GlobalVar timer-state helpers.
 */
using System;
using System.Linq;
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirEnum;
using DeviceInfoLib.DirInfo;
using Xunit;

namespace DataLayerTests
{
    /// <summary>联锁、策略、定时</summary>
    public class RuleTests
    {
        [Fact]
        public void InterlockIsAddedFoundByNodeUpdatedAndDeleted()
        {
            var ctl = new SysInterLockCtl();
            string n1 = Db.Name("i"), n2 = Db.Name("j");
            Assert.True(ctl.InsertOneRow(new SysInterLock { NodeName1 = n1, NodeName2 = n2, ActionMode = EActionMode.actOff, FlowControl = 2, DlyTime = 5, SysOpt = "admin" }));
            // The filter is built by string concatenation. Single() fails on zero or several
            // matches, so this also proves no other interlock uses n1 on either side.
            var row = ctl.QueryList(" NodeName1='" + n1 + "' or NodeName2='" + n1 + "' ").Single();
            Assert.Equal(EActionMode.actOff, row.ActionMode);
            Assert.Equal(n2, row.NodeName2);

            row.ActionMode = EActionMode.sameAndNot;
            row.DlyTime = 9;
            Assert.True(ctl.UpdateOneRow(row));
            row = ctl.QueryList(" NodeName1='" + n1 + "'").Single();
            Assert.Equal(EActionMode.sameAndNot, row.ActionMode);
            Assert.Equal(9, row.DlyTime);

            Assert.True(ctl.DeleteOneRowById(row.ID));
            Assert.Empty(ctl.QueryList(" NodeName1='" + n1 + "'"));
            // Deleting the same ID a second time returns false, so DeleteOneRowById reports
            // whether a row was actually removed.
            Assert.False(ctl.DeleteOneRowById(row.ID));
        }

        [Fact]
        public void StrategyIsAddedFoundBySourceUpdatedAndDeleted()
        {
            var ctl = new SysStrategyCtl();
            // The source ID falls in 900000..999998; every query and the cleanup use it as the
            // key.
            int source = 900000 + new Random().Next(99999);
            var sys = new SysStrategy { IsEnabled = 1, AlarmVoice = "", SourceNodeName = "in1", SourceNodeID = source, TriggerRange = 0, TriggerAction = 2, CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SysOpt = "admin", ObjectNodeName = "out1", ObjectNodeID = 12, ObjectDeviceIP = "", ObjectAreaID = 0, ObjectAreaName = "" };
            Assert.True(ctl.InsertOneRow(sys));
            try
            {
                var row = ctl.QueryList(" SourceNodeID=" + source).Single();
                // The stored codes TriggerRange 0 and TriggerAction 2 come back as these display
                // texts.
                Assert.Equal("触发指定输出节点", row.TriggerRangeStr);
                Assert.Equal("高电平触发吸合", row.TriggerActionStr);

                // A voice-only rule carries action -1 and no object node, and its action text
                // reads back empty.
                row.TriggerRange = 4;   // 只触发语音报警
                row.TriggerAction = -1;
                row.ObjectNodeID = -1;
                Assert.True(ctl.UpdataOneRow(row));
                row = ctl.QueryList(" SourceNodeID=" + source).Single();
                Assert.Equal("只触发语音报警", row.TriggerRangeStr);
                Assert.Equal("", row.TriggerActionStr);

                Assert.True(ctl.DeleteOneRow(row.ID));
                Assert.Empty(ctl.QueryList(" SourceNodeID=" + source));
            }
            finally
            {
                // This also runs after the successful delete above, in which case it simply
                // matches no row.
                Db.Exec("delete from SysStrategy where SourceNodeID=@p0", source);
            }
        }

        [Fact]
        public void StrategyTextsConvertAsTheImportReadsThem()
        {
            // The import texts map back to numeric codes. An empty action maps to -1, while any
            // text not in the table throws ArgumentException instead of falling back to a default.
            Assert.Equal(2, OtherConvert.GetTriggerRange("触发指定区域的所有输出"));
            Assert.Equal(13, OtherConvert.GetTriggerAction("输入高到低(下降沿)，输出反转"));
            Assert.Equal(-1, OtherConvert.GetTriggerAction(""));   // 语音报警行的动作
            Assert.Throws<ArgumentException>(() => OtherConvert.GetTriggerRange("触发全部"));
            Assert.Throws<ArgumentException>(() => OtherConvert.GetTriggerAction("高电平触发闭合"));
        }

        [Fact]
        public void DeleteAllRowEmptiesStrategiesAndTimers()
        {
            string source = Db.Name("s");
            // The row is inserted with only its source fields set; the check below expects
            // IsEnabled to come back as 1 anyway.
            new SysStrategyCtl().InsertOneRow(new SysStrategy { SourceNodeID = 1, SourceNodeName = source });
            new SysTimeTriggerCtl().InsertOneRow(new SysTimeTrigger { DevID = 1, NodeName = "x", StartTime = "2024-05-20" });
            // 导入的策略（UCRTMonitoring、UCSystemParamSet）不设 IsEnabled，应为启用
            Assert.Equal(1, new SysStrategyCtl().QueryList(" SourceNodeName='" + source + "' ").Single().IsEnabled);
            // DeleteAllRow clears every row in both tables, not just the rows this test added, and
            // returns true.
            Assert.True(new SysStrategyCtl().DeleteAllRow());
            Assert.True(new SysTimeTriggerCtl().DeleteAllRow());
            Assert.Empty(new SysStrategyCtl().QueryList());
            Assert.Empty(new SysTimeTriggerCtl().QueryList());
        }

        [Fact]
        public void TimerIsSavedAsWinTimeDoesFoundByNodeUpdatedAndDeleted()
        {
            var ctl = new SysTimeTriggerCtl();
            // The random NodeID in 800000..899998 is cast to uint and stored as DevID, which then
            // serves as the lookup key.
            var node = new DeviceNodeClass { NodeID = (uint)(800000 + new Random().Next(99999)), NodeName = "out1" };
            var stt = new SysTimeTrigger
            {
                StartTime = "2024-05-01", EndTime = "2024-05-31 23:59:59", DevID = node.NodeID, NodeName = node.NodeName,
                WorkMode = 4, AWeekFlag = 0x15, AmonthFlag = 0,
                DOTime1 = "7:30:0", DOState1 = GlobalVar.GetTimerStatuVal(1), DODly1 = 3,
                DOTime2 = "18:5:9", DOState2 = GlobalVar.GetTimerStatuVal(0),
                DOTime3 = "0:0:0", DOState3 = GlobalVar.GetTimerStatuVal(2),
                SysOpt = "admin", CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Remark = "r",
            };
            // The weekly timer shows how WinTime saves its values. AWeekFlag 0x15 is 0b0010101, so
            // bits 0, 2 and 4 are set, which reads back as Week1, Week3 and Week5 equal to "1".
            // The time "7:30:0" is split into Hour1 7, Minute1 30 and Sec1 0.
            Assert.True(ctl.InsertOneRow(stt));
            try
            {
                var row = ctl.QueryList(" DevID=" + node.NodeID.ToString()).Single();
                Assert.Equal("周循环", row.WorkModeStr);
                Assert.Equal(new[] { "1", "0", "1", "0", "1", "0", "0" }, new[] { row.Week1, row.Week2, row.Week3, row.Week4, row.Week5, row.Week6, row.Week7 });
                Assert.Equal(new[] { 7, 30, 0, 3 }, new[] { row.Hour1, row.Minute1, row.Sec1, row.DODly1 });
                Assert.Equal(new[] { 18, 5, 9 }, new[] { row.Hour2, row.Minute2, row.Sec2 });
                // DOState1 was stored as GetTimerStatuVal(1), and mapping it once more gives back
                // 1, the dropdown index. The mapping undoes itself for 0..2, as the last test
                // checks.
                Assert.Equal(1, GlobalVar.GetTimerStatuVal(row.DOState1));   // 双击后的下拉项
                Assert.Equal("吸合", row.DOState1Str);
                Assert.Equal("断开", row.DOState2Str);
                // DOState4 was never set, so it reads as the disabled text.
                Assert.Equal("禁用", row.DOState4Str);
                // EndTime is compared as a DateTime, so the string format the database returns
                // does not matter.
                Assert.Equal(DateTime.Parse("2024-05-31 23:59:59"), Convert.ToDateTime(row.EndTime));

                // The raw value 0 is written straight into DOState1 and reads back as the open
                // state. WorkMode 5 shows as the daily-timer text.
                row.WorkMode = 5;
                row.DOState1 = 0;
                Assert.True(ctl.UpdateOneRow(row));
                row = ctl.QueryList(" DevID=" + node.NodeID.ToString()).Single();
                Assert.Equal("日定时", row.WorkModeStr);
                Assert.Equal("断开", row.DOState1Str);

                Assert.True(ctl.DeleteOneRow(row.ID));
                Assert.Empty(ctl.QueryList(" DevID=" + node.NodeID.ToString()));
            }
            finally
            {
                Db.Exec("delete from SysTimeTrigger where DevID=@p0", node.NodeID);
            }
        }

        [Fact]
        public void ImportedTimerTextsSetTheValuesTheDuplicateCheckCompares()
        {
            // 如导入定时信息：表格中的文字经 GetTimerStatuValStr 写入 *Str 与 WeekN
            var stt = new SysTimeTrigger { WorkModeStr = "日循环", Week2 = "1", Week7 = "1", DOState1Str = GlobalVar.GetTimerStatuValStr("吸合"), DOState2Str = GlobalVar.GetTimerStatuValStr("0") };
            Assert.Equal(3, stt.WorkMode);
            Assert.Equal(0x42, stt.AWeekFlag);
            Assert.Equal(1, stt.DOState1);
            Assert.Equal(0, stt.DOState2);
            Assert.Equal(2, stt.DOState3);   // 未给的状态为禁用
            // Clearing Week2 drops bit 1, so 0x42 becomes 0x40.
            stt.Week2 = "0";
            Assert.Equal(0x40, stt.AWeekFlag);

            // Unrecognized texts fall back to state 2 and work mode 0.
            stt.DOState1Str = GlobalVar.GetTimerStatuValStr("乱写");
            stt.WorkModeStr = "每秒";
            Assert.Equal(2, stt.DOState1);
            Assert.Equal(0, stt.WorkMode);

            // 导出再导入不改变状态
            foreach (var text in SysTimeTrigger.DOStates)
                Assert.Equal(text, GlobalVar.GetTimerStatuValStr(GlobalVar.GetTimerStatuValStr(text)));
            // Each index 0..2 survives two passes of GetTimerStatuVal, while -1 maps to 2, the
            // disabled state.
            for (int i = 0; i < 3; i++)
                Assert.Equal(i, GlobalVar.GetTimerStatuVal(GlobalVar.GetTimerStatuVal(i)));
            Assert.Equal(2, GlobalVar.GetTimerStatuVal(-1));
        }
    }
}
