/*
 * Defines the row classes mapped to tables by name. CMysqlHelper fills each property from the
 * column of the same name and writes back only properties that have a matching column. Several
 * classes add computed text properties for display. SysTimeTrigger also exposes writable text
 * views of its numeric fields, so imports and bindings read and set the same stored values.
 * Property initializers give defaults both for new rows and for columns read as NULL, because
 * Query skips NULL columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using DeviceInfoLib.DBTableExt;
using DeviceInfoLib.DirEnum;
using DeviceInfoLib.DirInfo;

// 数据库表的行：表名 = 类名，列 = 同名属性；表中没有的属性（AuthorFlag、SelectCheck、*Str 等）只用于界面
namespace DeviceInfoLib.DBTable
{
    #region 用户与权限
    /// <summary>
    /// User row; PermissionLevel decides both the role text below and, through
    /// GlobalVar.GetUsersFilter, which nodes the user sees.
    /// </summary>
    public class SysUser
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>0 超级管理员，3 总经理，4 观察者</summary>
        public int PermissionLevel { get; set; }
        /// <summary>
        /// Every level other than 0, 3 and 4 reads as 操作员, including out-of-range values.
        /// </summary>
        public string PermissionLevelStr
        {
            get
            {
                switch (PermissionLevel)
                {
                    case 0: return "超级管理员";
                    case 3: return "总经理";
                    case 4: return "观察者";
                    default: return "操作员";
                }
            }
        }
        /// <summary>
        /// A date column read into this string arrives as yyyy-MM-dd HH:mm:ss text through
        /// CMysqlHelper.FromDb.
        /// </summary>
        public string CreateDate { get; set; }
        public string SysOpt { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>
    /// SelectCheck raises PropertyChanged on every set, even when the value is unchanged, unlike
    /// ButtonEnableController.
    /// </summary>
    public class SysMenuList : INotifyPropertyChanged
    {
        public int ID { get; set; }
        public string MenuName { get; set; }
        bool _selectCheck;
        public bool SelectCheck
        {
            get { return _selectCheck; }
            set { _selectCheck = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectCheck")); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Grants one menu to one user, keeping both the user's ID and name in the row.
    /// </summary>
    public class SysMenuPermissins
    {
        public int ID { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string MenuName { get; set; }
        public string SysOpt { get; set; }
    }
    #endregion

    #region 区域
    /// <summary>
    /// Holds only ID for SysAreaGroup; CMysqlHelper still skips it by name when writing, so it is
    /// never inserted or updated.
    /// </summary>
    public class SysParentAreaGroup
    {
        public int ID { get; set; }
    }

    /// <summary>
    /// Users uses the "|a|b" form that GlobalVar.GetUsers builds and GetUsersFilter matches.
    /// </summary>
    public class SysAreaGroup : SysParentAreaGroup
    {
        public string AreaName { get; set; }
        /// <summary>可见此区域的用户，以 | 分隔</summary>
        public string Users { get; set; }
        public string CreateDate { get; set; }
        public string SysOpt { get; set; }
        public string Remark { get; set; }
        public bool AuthorFlag { get; set; }
    }

    /// <summary>
    /// Declares its own ID instead of deriving from SysParentAreaGroup; SysSubAreaGroupCtl's
    /// updates set ModifyDate on the server side.
    /// </summary>
    public class SysSubAreaGroup
    {
        public int ID { get; set; }
        public string SubAreaName { get; set; }
        public int PaternAreaId { get; set; }
        public string Users { get; set; }
        public string CreateDate { get; set; }
        public string ModifyDate { get; set; }
        public string SysOpt { get; set; }
        public string Remark { get; set; }
        public bool AuthorFlag { get; set; }
    }

    public class SysGroupControls
    {
        public int ID { get; set; }
        public string GroupName { get; set; }
        public string Users { get; set; }
        public string SysOpt { get; set; }
        public string ModifyDate { get; set; }
        public string CreateDate { get; set; }
        public string Remark { get; set; }
    }
    #endregion

    #region 系统参数与后台
    /// <summary>
    /// Single-row settings table. Most switches are ints compared with fixed values elsewhere, for
    /// example IsSystemAlarmVoice against AlarmStateInt.SystemSound_unVar in GlobalVar.GetSysParam.
    /// </summary>
    public class SysParam
    {
        public int ID { get; set; }
        /// <summary>mysqldump 所在目录</summary>
        public string DBPath { get; set; }
        public int ReadRTValueTime { get; set; }
        public int DefAction { get; set; }
        public int IsSystemAlarmVoice { get; set; }
        /// <summary>0 局域网（按 IP），1 互联网（按 MAC）</summary>
        public byte PublicNetwork { get; set; }
        public int RelayCtlInterval { get; set; }
        public int OutputType { get; set; }
        public int OneClickTip { get; set; }
        public int IsSubArea { get; set; }
        public int IsTimeoutResend { get; set; }
        public int IsGroupControl { get; set; }
        /// <summary>历史数据分表数：节点 ID % RTSubTableNum 为 uDevRTData_ 的表号</summary>
        public int RTSubTableNum { get; set; }
        /// <summary>后台在线判定的间隔（秒）</summary>
        public int BackGroundTimeInterval { get; set; }
        /// <summary>
        /// Stored as text; SysParamCtl.UpdateDbBackupTime writes it unchanged.
        /// </summary>
        public string DbBackupTime { get; set; }
    }

    public class SysBackGroundMana
    {
        public int ID { get; set; }
        public bool OnlineFlag { get; set; }
        /// <summary>
        /// A NULL OnlineTime leaves DateTime.MinValue, because Query skips NULL columns.
        /// </summary>
        public DateTime OnlineTime { get; set; }
        public int Interval { get; set; }
    }

    public class SysAlarmVoice
    {
        public int ID { get; set; }
        /// <summary>
        /// GlobalVar.ClearAllAlarm turns every 1 here into 0.
        /// </summary>
        public int IsEnabled { get; set; }
        public int SourceNodeID { get; set; }
    }
    #endregion

    #region 节点
    /// <summary>
    /// Node row. Initializers give a new node channel 1, ProportyCoefficient "1", LinearCoefficient
    /// "0", RecordTime 60 and limits 0 to 100. The same values apply whenever those columns read as
    /// NULL.
    /// </summary>
    public class SysDeviceManage
    {
        public int ID { get; set; }
        public int AreaID { get; set; }
        public string AreaName { get; set; }
        public int SubAreaNameId { get; set; }
        /// <summary>
        /// Empty-string defaults are not null, so Insert writes them instead of leaving the column
        /// default.
        /// </summary>
        public string NodeName { get; set; } = "";
        public string DevIP { get; set; } = "";
        public string DeviceMac { get; set; } = "";
        /// <summary>通道号，从 1 起</summary>
        public int NodeCH { get; set; } = 1;
        /// <summary>EDeviceType</summary>
        public int NodeType { get; set; }
        public int DefaultAction { get; set; }
        public string ProportyCoefficient { get; set; } = "1";
        public string LinearCoefficient { get; set; } = "0";
        public int DecimalDigits { get; set; }
        public string UNIT { get; set; } = "";
        public int IsDataRecordMode { get; set; }
        public int RecordTime { get; set; } = 60;
        public int IsTimer { get; set; }
        public int HightLimitValue { get; set; } = 100;
        public int LowLimitValue { get; set; }
        public int CommProtocol { get; set; }
        public int CommMode { get; set; }
        public string CommPort { get; set; }
        public int Addr { get; set; } = 1;
        public string Remark { get; set; } = "";
        public string SysOpt { get; set; }
        public string CreateDate { get; set; }
        public string Users { get; set; }
        public string OpenImage { get; set; }
        public string CloseImage { get; set; }
        public string NodeOffImage { get; set; }
        public string HLVImage { get; set; }
        public string NormalImage { get; set; }
        public string LLVImage { get; set; }
        /// <summary>
        /// Value-type properties are never null, so UpdateById always writes them; RTValue and
        /// IsOnline go back as the object currently holds them.
        /// </summary>
        public int RTValue { get; set; }
        public byte IsOnline { get; set; }
        /// <summary>
        /// Any IsOnline value other than OnlineTypeEnum.Online reads as 离线.
        /// </summary>
        public string IsOnlineStr { get { return IsOnline == (byte)OnlineTypeEnum.Online ? "在线" : "离线"; } }
        public string OnlineDate { get; set; }
    }

    public class SysInterLock
    {
        public int ID { get; set; }
        public string NodeName1 { get; set; }
        public string NodeName2 { get; set; }
        /// <summary>
        /// Enum column: ToDb stores it as an int, and FromDb turns the number back with
        /// Enum.ToObject, even for values with no named member.
        /// </summary>
        public EActionMode ActionMode { get; set; }
        public int FlowControl { get; set; }
        public int DlyTime { get; set; }
        public string SysOpt { get; set; }
    }

    public class SysStrategy
    {
        public int ID { get; set; }
        /// <summary>
        /// Defaults to 1, so a new strategy is enabled unless the caller sets otherwise.
        /// </summary>
        public int IsEnabled { get; set; } = 1;
        public string AlarmVoice { get; set; }
        public string SourceNodeName { get; set; }
        public int SourceNodeID { get; set; }
        public int TriggerRange { get; set; }
        public string TriggerRangeStr
        {
            // An out-of-range TriggerRange, including a negative one, shows as empty text.
            get { return TriggerRange >= 0 && TriggerRange < OtherConvert.TriggerRangeStr.Length ? OtherConvert.TriggerRangeStr[TriggerRange] : ""; }
        }
        /// <summary>-1 只触发语音报警</summary>
        public int TriggerAction { get; set; }
        public string TriggerActionStr
        {
            // TriggerAction -1 falls outside the table and so shows as empty text.
            get { return TriggerAction >= 0 && TriggerAction < OtherConvert.TriggerActionStr.Length ? OtherConvert.TriggerActionStr[TriggerAction] : ""; }
        }
        public string CreateDate { get; set; }
        public string SysOpt { get; set; }
        public string ObjectNodeName { get; set; }
        public int ObjectNodeID { get; set; }
        public string ObjectDeviceIP { get; set; }
        public int ObjectAreaID { get; set; }
        public string ObjectAreaName { get; set; }
    }

    /// <summary>
    /// 定时：DOTimeN 为 "时:分:秒"，DOStateN 为 0 断开、1 吸合、2 禁用（WinTime 下拉项的顺序）；
    /// WorkModeStr、DOStateNStr、WeekN 是 WorkMode、DOStateN、AWeekFlag 的文字形式，读写的是同一个值。
    /// </summary>
    public class SysTimeTrigger
    {
        /// <summary>
        /// The index in this array is the stored WorkMode value, for example 5 for 日定时.
        /// </summary>
        public static readonly string[] WorkModes = { "禁用", "分循环", "时循环", "日循环", "周循环", "日定时", "周定时" };
        /// <summary>
        /// The index is the stored DOStateN value; GlobalVar.GetTimerStatuVal clamps numbers into
        /// this range.
        /// </summary>
        public static readonly string[] DOStates = { "断开", "吸合", "禁用" };

        public int ID { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public uint DevID { get; set; }
        public string NodeName { get; set; }
        public int WorkMode { get; set; }
        /// <summary>
        /// Unknown text sets WorkMode to 0, and an out-of-range WorkMode reads as empty text.
        /// </summary>
        public string WorkModeStr { get { return Text(WorkModes, WorkMode); } set { WorkMode = Index(WorkModes, value, 0); } }
        /// <summary>位 0..6 为周一..周日</summary>
        public int AWeekFlag { get; set; }
        public int AmonthFlag { get; set; }
        /// <summary>
        /// Each WeekN exposes one bit as "1" or "0": AWeekFlag 5 (binary 101) gives Week1 "1",
        /// Week2 "0" and Week3 "1".
        /// </summary>
        public string Week1 { get { return Week(0); } set { Week(0, value); } }
        public string Week2 { get { return Week(1); } set { Week(1, value); } }
        public string Week3 { get { return Week(2); } set { Week(2, value); } }
        public string Week4 { get { return Week(3); } set { Week(3, value); } }
        public string Week5 { get { return Week(4); } set { Week(4, value); } }
        public string Week6 { get { return Week(5); } set { Week(5, value); } }
        public string Week7 { get { return Week(6); } set { Week(6, value); } }

        public string DOTime1 { get; set; }
        /// <summary>
        /// Starts at 2 so a new trigger's slots begin disabled; unknown text written through
        /// DOState1Str also gives 2.
        /// </summary>
        public int DOState1 { get; set; } = 2;
        public string DOState1Str { get { return Text(DOStates, DOState1); } set { DOState1 = Index(DOStates, value, 2); } }
        public int DODly1 { get; set; }
        public int DOSendFlag1 { get; set; }
        public string DOTime2 { get; set; }
        public int DOState2 { get; set; } = 2;
        public string DOState2Str { get { return Text(DOStates, DOState2); } set { DOState2 = Index(DOStates, value, 2); } }
        public int DODly2 { get; set; }
        public int DOSendFlag2 { get; set; }
        public string DOTime3 { get; set; }
        public int DOState3 { get; set; } = 2;
        public string DOState3Str { get { return Text(DOStates, DOState3); } set { DOState3 = Index(DOStates, value, 2); } }
        public int DODly3 { get; set; }
        public int DOSendFlag3 { get; set; }
        public string DOTime4 { get; set; }
        public int DOState4 { get; set; } = 2;
        public string DOState4Str { get { return Text(DOStates, DOState4); } set { DOState4 = Index(DOStates, value, 2); } }
        public int DODly4 { get; set; }
        public int DOSendFlag4 { get; set; }
        public string DOTime5 { get; set; }
        public int DOState5 { get; set; } = 2;
        public string DOState5Str { get { return Text(DOStates, DOState5); } set { DOState5 = Index(DOStates, value, 2); } }
        public int DODly5 { get; set; }
        public int DOSendFlag5 { get; set; }

        /// <summary>
        /// Parsed from DOTime1 on every read: "08:30:15" gives 8, 30 and 15, and a missing or
        /// non-numeric part gives 0.
        /// </summary>
        public int Hour1 { get { return TimePart(DOTime1, 0); } }
        public int Minute1 { get { return TimePart(DOTime1, 1); } }
        public int Sec1 { get { return TimePart(DOTime1, 2); } }
        public int Hour2 { get { return TimePart(DOTime2, 0); } }
        public int Minute2 { get { return TimePart(DOTime2, 1); } }
        public int Sec2 { get { return TimePart(DOTime2, 2); } }
        public int Hour3 { get { return TimePart(DOTime3, 0); } }
        public int Minute3 { get { return TimePart(DOTime3, 1); } }
        public int Sec3 { get { return TimePart(DOTime3, 2); } }
        public int Hour4 { get { return TimePart(DOTime4, 0); } }
        public int Minute4 { get { return TimePart(DOTime4, 1); } }
        public int Sec4 { get { return TimePart(DOTime4, 2); } }
        public int Hour5 { get { return TimePart(DOTime5, 0); } }
        public int Minute5 { get { return TimePart(DOTime5, 1); } }
        public int Sec5 { get { return TimePart(DOTime5, 2); } }

        public string SysOpt { get; set; }
        public string CreateDate { get; set; }
        public string Remark { get; set; }

        /// <summary>周一..周日的勾选转为 AWeekFlag</summary>
        public int GetWeekFlag(List<CheckBox> weeks)
        {
            int flag = 0;
            // Checkbox i sets bit i, and boxes past the seventh are ignored; an unchecked or
            // indeterminate box leaves its bit clear.
            for (int i = 0; i < weeks.Count && i < 7; i++)
                if (weeks[i].IsChecked == true) flag |= 1 << i;
            return flag;
        }

        /// <summary>按 AWeekFlag 勾选周一..周日</summary>
        public void SetWeekFlag(List<CheckBox> weeks, int flag)
        {
            // Only as many boxes as the list holds are set, up to seven; higher bits of flag are
            // ignored.
            for (int i = 0; i < weeks.Count && i < 7; i++)
                weeks[i].IsChecked = (flag & (1 << i)) != 0;
        }

        string Week(int day) { return (AWeekFlag & (1 << day)) != 0 ? "1" : "0"; }

        void Week(int day, string value)
        {
            // Only "1" after trimming sets the bit; any other value, including null, clears it.
            if ((value ?? "").Trim() == "1") AWeekFlag |= 1 << day;
            else AWeekFlag &= ~(1 << day);
        }

        static string Text(string[] texts, int i) { return i >= 0 && i < texts.Length ? texts[i] : ""; }

        static int Index(string[] texts, string text, int def)
        {
            // Matching is exact after trimming, and text not in the array gives def.
            int i = Array.IndexOf(texts, (text ?? "").Trim());
            return i < 0 ? def : i;
        }

        static int TimePart(string time, int part)
        {
            var parts = (time ?? "").Split(':');
            int v;
            // Example: "8:5" has no third part, so the seconds read 0.
            return parts.Length > part && int.TryParse(parts[part], out v) ? v : 0;
        }
    }
    #endregion

    #region 历史数据
    /// <summary>历史数据行，表 uDevRTData_0 … uDevRTData_{RTSubTableNum-1}</summary>
    public class uDevRTData_x
    {
        public uint ID { get; set; }
        public string NodeName { get; set; }
        public string AreaName { get; set; }
        public int DevVal { get; set; }
        /// <summary>
        /// Read through FromDb's enum branch, so an unknown stored number still produces an
        /// EDeviceType value.
        /// </summary>
        public EDeviceType DevType { get; set; }
        /// <summary>
        /// A NULL CreateDate leaves DateTime.MinValue, because Query skips NULL columns.
        /// </summary>
        public DateTime CreateDate { get; set; }
    }
    #endregion
}
