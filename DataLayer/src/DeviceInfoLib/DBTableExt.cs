/*
 * Holds the row shapes and numeric codes used by the device-management page. The two row classes
 * carry values already turned into display text, such as online state, dates and node state, and
 * keep only ids, counts and the author flag typed. The constants and enums fix the stored 0/1
 * codes for node direction, online state and the system alarm sound.
 */
namespace DeviceInfoLib.DBTableExt
{
    /// <summary>设备管理页的设备行</summary>
    public class DeviceManage
    {
        public int Id { get; set; }
        public string AreaName { get; set; }
        public string DevIp { get; set; }
        public string MacStr { get; set; }
        public string IsOnlineStr { get; set; }
        public int DoNodeNum { get; set; }
        public int DiNodeNum { get; set; }
        public string CreateDate { get; set; }
        public string OnlineDate { get; set; }
    }

    /// <summary>设备管理页的节点行</summary>
    public class NodeInfo
    {
        public int Id { get; set; }
        public string NodeName { get; set; }
        public string AreaName { get; set; }
        public string CurrState { get; set; }
        public bool AuthorFlag { get; set; }
    }

    /// <summary>输出、输入节点的 NodeType</summary>
    public static class NodeTypeEnum
    {
        /// <summary>
        /// These are consts rather than an enum, so they compare against int NodeType values
        /// without a cast.
        /// </summary>
        public const int FK_Output = 0;
        public const int FK_Input = 1;
    }

    public enum OnlineTypeEnum
    {
        Offline = 0,
        Online = 1,
    }

    /// <summary>系统报警声音（SysParam.IsSystemAlarmVoice）</summary>
    public enum AlarmStateInt
    {
        SystemSound_unVar = 0,
        SystemSound_Var = 1,
    }
}
