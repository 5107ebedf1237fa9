/*
 * Holds process-wide state: the system parameter row, all users, the logged-in user, the areas,
 * and the nodes that user may see. All of it is loaded from the database through the table
 * controllers. The static constructor loads parameters and users on first access, while areas and
 * nodes load only when GetAreaAllData and GetDeviceAllData are called. GetUsersFilter builds the
 * SQL visibility condition from the current user. The control-command methods queue work by
 * inserting rows into SysCmdControl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using DBLib;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DBTableExt;
using DeviceInfoLib.DirEnum;

namespace DCL
{
    /// <summary>
    /// 全局数据。首次使用时（登录窗口读取 sysUsers、sysParam 之前）从数据库读入系统参数与用户。
    /// </summary>
    public static class GlobalVar
    {
        #region 数据
        /// <summary>
        /// Not null once GetSysParam has run: a default SysParam stands in when the table is empty
        /// or the query fails.
        /// </summary>
        public static SysParam sysParam;
        /// <summary>当前登录的用户</summary>
        public static SysUser sysUser = new SysUser();
        /// <summary>用户名 → 用户</summary>
        public static Dictionary<string, SysUser> sysUsers = new Dictionary<string, SysUser>();
        public static List<SysAreaGroup> sysAreaGroups = new List<SysAreaGroup>();
        /// <summary>区域名 → 区域</summary>
        public static Dictionary<string, SysAreaGroup> sysAreaGroupKV = new Dictionary<string, SysAreaGroup>();
        /// <summary>节点 ID → 节点（当前用户可见的）</summary>
        public static Dictionary<int, SysDeviceManage> sysDeviceManageKV = new Dictionary<int, SysDeviceManage>();
        public static string gCurrAreaName = "";
        public static bool createNewArea = false;
        public static bool gUpdateWindows = false;
        public static bool IsSystemAlarmVoice = false;
        /// <summary>节点图标（PNG）所在目录，以分隔符结尾</summary>
        public static string DevImage = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", "Dev") + Path.DirectorySeparatorChar;
        /// <summary>主菜单图标的路径前缀，后接 "L.png"</summary>
        public static string MainMenuImage = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", "MainMenu");
        #endregion

        /// <summary>
        /// Runs once, before the first use of any GlobalVar member. If it throws, for example on
        /// duplicate user names in GetSysUsers, every later use of GlobalVar throws
        /// TypeInitializationException.
        /// </summary>
        static GlobalVar()
        {
            GetSysParam();
            GetSysUsers();
        }

        #region 读取数据
        public static void GetSysParam()
        {
            sysParam = new SysParamCtl().GetSysParam() ?? new SysParam();
            // Alarm sound counts as on for any stored value other than
            // AlarmStateInt.SystemSound_unVar, including values outside that enum.
            IsSystemAlarmVoice = sysParam.IsSystemAlarmVoice != (int)AlarmStateInt.SystemSound_unVar;
        }

        static void GetSysUsers()
        {
            // ToDictionary throws on a duplicate or null UserName, and lookups by name are
            // case-sensitive.
            sysUsers = new SysUserCtl().QueryDataList().ToDictionary(o => o.UserName);
        }

        public static void GetAreaAllData()
        {
            sysAreaGroups = new SysAreaGroupCtl().QueryDataList();
            // ToDictionary throws if two areas share a name, while sysAreaGroups keeps the query's
            // order.
            sysAreaGroupKV = sysAreaGroups.ToDictionary(o => o.AreaName);
        }

        /// <summary>重读用户（当前用户取其数据库行）与当前用户可见的节点</summary>
        public static void GetDeviceAllData()
        {
            // Users are reloaded first because sysUser's PermissionLevel, taken from its fresh
            // row, decides the filter built next.
            GetSysUsers();
            SysUser user;
            // If the logged-in name is no longer in the table, sysUser keeps its old object and
            // permissions.
            if (sysUser.UserName != null && sysUsers.TryGetValue(sysUser.UserName, out user)) sysUser = user;
            sysDeviceManageKV = new SysDeviceManageCtl().QueryDataDictionary_int(GetUsersFilter(false));
        }

        public static void SetCurrAreaName(string areaName)
        {
            gCurrAreaName = areaName;
        }
        #endregion

        #region 用户
        /// <summary>观察者</summary>
        public static bool IsObservers()
        {
            return sysUser.PermissionLevel == 4;
        }

        /// <summary>新行的 Users：全部超级管理员及当前用户，形如 "|a|b"</summary>
        public static string GetUsers()
        {
            // Example: super administrators a and b with logged-in user c give "|a|b|c", with the
            // administrators in dictionary order and the current user last. A logged-in super
            // administrator is not added twice.
            var names = sysUsers.Values.Where(o => o.PermissionLevel == 0).Select(o => o.UserName).ToList();
            if (sysUser.UserName != null && !names.Contains(sysUser.UserName)) names.Add(sysUser.UserName);
            return string.Concat(names.Select(o => "|" + o));
        }

        /// <summary>
        /// 当前用户可见节点的条件。false：完整条件（超级管理员为 " 1=1 "）；
        /// true：超级管理员为 ""，其他用户为以 " and " 结尾的条件，后接调用方的条件。
        /// </summary>
        public static string GetUsersFilter(bool isAnd = false)
        {
            // Level 0 sees every node: " 1=1 " keeps a standalone where valid, and "" adds nothing
            // in front of the caller's own condition.
            if (sysUser.PermissionLevel == 0)
                return isAnd ? "" : " 1=1 ";
            // Users 形如 "|a|b" 或 "a|b"，两端补 | 后按整名匹配
            string name = (sysUser.UserName ?? "").Replace("\\", "\\\\").Replace("'", "''").Replace("%", "\\%").Replace("_", "\\_");
            // Example: user bob gives concat('|',Users,'|') like '%|bob|%', which matches Users
            // "|al|bob" but not "|bobby".
            string filter = " concat('|',Users,'|') like '%|" + name + "|%' ";
            return isAnd ? filter + " and " : filter;
        }

        /// <summary>列表中有节点属于此区域</summary>
        public static bool AreaExistByDeviceList(string areaName, List<SysDeviceManage> devices)
        {
            // Area names are compared exactly, and an empty list gives false.
            return devices.Exists(o => o.AreaName == areaName);
        }
        #endregion

        #region 界面辅助
        public static string[] GetComputerSerialPort()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>定时状态：WinTime 下拉项序号（0 断开，1 吸合，2 禁用）与存储值互换，其它值为 2 禁用</summary>
        public static int GetTimerStatuVal(int val)
        {
            // Example: 1 stays 1, while -1 or 5 become 2, so the result is always a valid DOStates
            // index.
            return val >= 0 && val < SysTimeTrigger.DOStates.Length ? val : 2;
        }

        /// <summary>定时状态文字（导入导出）：已知文字原样，数字 0..2 转为文字，其它为 "禁用"</summary>
        public static string GetTimerStatuValStr(string val)
        {
            string s = (val ?? "").Trim();
            int i;
            // Numeric text such as "1" maps to "吸合" and "7" falls back to "禁用"; other text must
            // equal an entry exactly after trimming.
            if (int.TryParse(s, out i)) return SysTimeTrigger.DOStates[GetTimerStatuVal(i)];
            return SysTimeTrigger.DOStates.Contains(s) ? s : SysTimeTrigger.DOStates[2];
        }
        #endregion

        #region 控制指令（写入 SysCmdControl，由后台软件发送）
        /// <summary>
        /// 添加一条控制指令。type：范围；val：1 吸合，0 断开；addr：设备地址（空为不限）；
        /// areaId：区域 ID（系统范围为 0）；ctrlObject：EControlObject，0 为按 val 置位；dly：超时。
        /// </summary>
        public static bool AddGlobalControlCmd(ECtrlType type, int val, string addr, int areaId, int ctrlObject, int dly)
        {
            // SendFlag is inserted as 1 and OptTime as the server's now(). val is stored as text
            // in CHVal and the current user's name in SysOpt. The method returns true only if the
            // insert reports a row.
            return CMysqlHelper.ExecuteNonQuery(
                "insert into SysCmdControl (CtrlType,CHVal,DevIP,AreaID,CtrlObject,DlyTime,SendFlag,OptTime,SysOpt) values (@p0,@p1,@p2,@p3,@p4,@p5,1,now(),@p6)",
                (int)type, val.ToString(), addr ?? "", areaId, ctrlObject, dly, sysUser.UserName ?? "") > 0;
        }

        /// <summary>断开系统所有输出</summary>
        public static bool AllOutputOpen() { return AddGlobalControlCmd(ECtrlType.ctSystem, 0, "", 0, 0, 100000); }

        /// <summary>吸合系统所有输出</summary>
        public static bool AllOutputClose() { return AddGlobalControlCmd(ECtrlType.ctSystem, 1, "", 0, 0, 100000); }

        /// <summary>断开当前区域所有输出</summary>
        public static bool CurrAreaAllOutputOpen() { return AddGlobalControlCmd(ECtrlType.ctRealArea, 0, "", CurrAreaId(), 0, 100000); }

        /// <summary>吸合当前区域所有输出</summary>
        public static bool CurrAreaAllOutputClose() { return AddGlobalControlCmd(ECtrlType.ctRealArea, 1, "", CurrAreaId(), 0, 100000); }

        /// <summary>
        /// Looks the current area up by name on every call; with no area selected or no matching
        /// row it returns 0, which the commands then send as areaId 0.
        /// </summary>
        static int CurrAreaId()
        {
            var list = CMysqlHelper.Query<SysAreaGroup>("select * from SysAreaGroup where AreaName=@p0", gCurrAreaName ?? "");
            return list.Count == 0 ? 0 : list[0].ID;
        }

        /// <summary>清除报警：所有报警置为无效</summary>
        public static void ClearAllAlarm()
        {
            // Disables every enabled alarm row in one statement; the returned count is ignored.
            CMysqlHelper.ExecuteNonQuery("update SysAlarmVoice set IsEnabled=0 where IsEnabled=@p0", 1);
        }
        #endregion
    }
}
