/*
 * Gives each table a small controller built on TableCtl<T>, which turns table-level calls into SQL
 * for CMysqlHelper. The table name defaults to the row type's name, so SysUserCtl works on the
 * SysUser table. Insert and Update hand whole row objects to CMysqlHelper, which maps them column
 * by column. Filter strings are pasted into the SQL text as given, while SelectBy and the fixed
 * statements pass values as @p parameters. Results follow CMysqlHelper's error handling: a failed
 * query yields an empty list, and a failed statement yields false.
 */
using System.Collections.Generic;
using System.Linq;
using DBLib;
using DeviceInfoLib.DBTable;

namespace DCL.DBTableCtl
{
    /// <summary>
    /// 各表控制类的公共部分：filter 为调用方给出的 WHERE 条件（不含 WHERE），null 或空为全部行。
    /// </summary>
    public abstract class TableCtl<T> where T : new()
    {
        /// <summary>
        /// Overridable so a subclass can use a table name that differs from T's name; none of the
        /// classes below override it.
        /// </summary>
        protected virtual string Table { get { return typeof(T).Name; } }

        protected static string Where(string filter)
        {
            // Example: filter "AreaID=3" gives " where AreaID=3"; null, empty or whitespace gives
            // "", which selects every row.
            return string.IsNullOrWhiteSpace(filter) ? "" : " where " + filter;
        }

        protected List<T> Select(string filter)
        {
            return CMysqlHelper.Query<T>("select * from `" + Table + "`" + Where(filter));
        }

        /// <summary>参数化查询，条件中的值为 @p0、@p1…</summary>
        protected List<T> SelectBy(string condition, params object[] args)
        {
            // The where keyword is always emitted here, so condition must not be empty.
            return CMysqlHelper.Query<T>("select * from `" + Table + "` where " + condition, args);
        }

        protected bool Insert(T row) { return CMysqlHelper.Insert(Table, row); }

        protected bool Update(T row, int id) { return CMysqlHelper.UpdateById(Table, row, id); }

        /// <summary>执行语句，有行被匹配时为 true</summary>
        protected static bool Exec(string sql, params object[] args) { return CMysqlHelper.ExecuteNonQuery(sql, args) > 0; }

        /// <summary>执行语句，没有出错即为 true</summary>
        protected static bool ExecOk(string sql, params object[] args) { return CMysqlHelper.ExecuteNonQuery(sql, args) >= 0; }
    }

    /// <summary>
    /// User rows. UpdatePassword and DeleteData go through Exec, so they return true only when
    /// ExecuteNonQuery reports more than zero rows; an unknown ID or name gives false.
    /// </summary>
    public class SysUserCtl : TableCtl<SysUser>
    {
        public List<SysUser> QueryDataList(string filter = null) { return Select(filter); }
        /// <summary>
        /// The row's ID property is skipped by CMysqlHelper, so the server assigns the new user's
        /// ID.
        /// </summary>
        public bool InserData(SysUser user) { return Insert(user); }
        public bool UpdatePassword(int userID, string pwd) { return Exec("update SysUser set Password=@p0 where ID=@p1", pwd, userID); }
        public bool DeleteData(string userName) { return Exec("delete from SysUser where UserName=@p0", userName); }
    }

    public class SysMenuListCtl : TableCtl<SysMenuList>
    {
        public List<SysMenuList> QueryList(string filter = null) { return Select(filter); }
    }

    /// <summary>
    /// Menu permission rows: added one at a time and removed by a caller-supplied filter.
    /// </summary>
    public class SysMenuPermissinsCtl : TableCtl<SysMenuPermissins>
    {
        public List<SysMenuPermissins> QueryRowList(string filter = null) { return Select(filter); }
        public bool InsertRow(SysMenuPermissins row) { return Insert(row); }
        /// <summary>
        /// Uses ExecOk, so a delete that matches nothing still returns true and only a database
        /// error gives false; a null or blank filter deletes every row.
        /// </summary>
        public bool DeleteRow(string filter) { return ExecOk("delete from SysMenuPermissins" + Where(filter)); }
    }

    /// <summary>
    /// InsertOneRow does no duplicate check of its own; it returns false whenever the insert fails
    /// or reports no row.
    /// </summary>
    public class SysGroupControlsCtl : TableCtl<SysGroupControls>
    {
        public List<SysGroupControls> QueryList(string filter = null) { return Select(filter); }
        /// <summary>组名已存在时为 false</summary>
        public bool InsertOneRow(SysGroupControls row) { return Insert(row); }
    }

    public class SysAreaGroupCtl : TableCtl<SysAreaGroup>
    {
        public List<SysAreaGroup> QueryDataList(string filter = null) { return Select(filter); }

        public Dictionary<string, SysAreaGroup> QueryDataDictionary(string filter = null)
        {
            // ToDictionary throws ArgumentException if two rows share an AreaName, and also if any
            // AreaName is null.
            return Select(filter).ToDictionary(o => o.AreaName);
        }

        /// <summary>区域名已存在时为 true</summary>
        public bool CheckAreaName(string areaName) { return SelectBy("AreaName=@p0", areaName).Count > 0; }

        /// <summary>区域名已存在时为 false</summary>
        public bool InsertOneArea(SysAreaGroup area) { return Insert(area); }
        /// <summary>
        /// Removes only the area row; nodes that still name the area are not touched here.
        /// </summary>
        public bool DeleteOneArea(string areaName) { return Exec("delete from SysAreaGroup where AreaName=@p0", areaName); }
        /// <summary>
        /// Renaming here does not change SysDeviceManage.AreaName;
        /// SysDeviceManageCtl.UpdateAreaName has to be called as well to keep nodes in step.
        /// </summary>
        public bool UpdateAreaName(int id, string areaName) { return Exec("update SysAreaGroup set AreaName=@p0 where ID=@p1", areaName, id); }
        /// <summary>
        /// users is stored as given; GlobalVar.GetUsers produces the "|a|b" form that
        /// GlobalVar.GetUsersFilter matches against.
        /// </summary>
        public bool UpdateUsers(int id, string users) { return Exec("update SysAreaGroup set Users=@p0 where ID=@p1", users, id); }
    }

    /// <summary>
    /// Sub-area rows; renames and user changes also set ModifyDate to the server's now().
    /// </summary>
    public class SysSubAreaGroupCtl : TableCtl<SysSubAreaGroup>
    {
        public List<SysSubAreaGroup> QueryList(string filter = null) { return Select(filter); }

        /// <summary>子区域名已存在时为 false</summary>
        public bool InsertOneRow(SysSubAreaGroup row) { return Insert(row); }

        /// <summary>子区域 ID，没有时为 0</summary>
        public int GetIdBySubAreaName(string subAreaName)
        {
            var list = SelectBy("SubAreaName=@p0", subAreaName);
            // If several rows share the name, the first row the server returns is used.
            return list.Count == 0 ? 0 : list[0].ID;
        }

        public bool DeleteBySubAreaName(string subAreaName) { return Exec("delete from SysSubAreaGroup where SubAreaName=@p0", subAreaName); }
        public bool UpdateSubAreaName(int id, string subAreaName) { return Exec("update SysSubAreaGroup set SubAreaName=@p0, ModifyDate=now() where ID=@p1", subAreaName, id); }
        public bool UpdateUsers(int id, string users) { return Exec("update SysSubAreaGroup set Users=@p0, ModifyDate=now() where ID=@p1", users, id); }
    }

    /// <summary>
    /// System parameters. Every setter here updates all rows of SysParam, because its statement has
    /// no where clause.
    /// </summary>
    public class SysParamCtl : TableCtl<SysParam>
    {
        /// <summary>系统参数（表中唯一的一行），没有时为 null</summary>
        public SysParam GetSysParam() { return Select(null).FirstOrDefault(); }

        bool Set(string column, object value) { return Exec("update SysParam set `" + column + "`=@p0", value); }

        public bool UpdateDefAction(int val) { return Set("DefAction", val); }
        public bool UpdateReadRTValueTime(int val) { return Set("ReadRTValueTime", val); }
        public bool UpdateIsSystemAlarmVoice(int val) { return Set("IsSystemAlarmVoice", val); }
        public bool UpdatePublicNetwork(byte val) { return Set("PublicNetwork", val); }
        public bool UpdateRelayCtlInterval(int val) { return Set("RelayCtlInterval", val); }
        public bool UpdateOutputType(int val) { return Set("OutputType", val); }
        public bool UpdateOneClickTip(int val) { return Set("OneClickTip", val); }
        public bool UpdateIsSubArea(int val) { return Set("IsSubArea", val); }
        public bool UpdateIsTimeoutResend(int val) { return Set("IsTimeoutResend", val); }
        public bool UpdateIsGroupControl(int val) { return Set("IsGroupControl", val); }
        /// <summary>
        /// DbBackupTime is text and is stored exactly as passed.
        /// </summary>
        public bool UpdateDbBackupTime(string val) { return Set("DbBackupTime", val); }
    }

    public class SysBackGroundManaCtl : TableCtl<SysBackGroundMana>
    {
        public List<SysBackGroundMana> QueryList(string filter = null) { return Select(filter); }
    }

    public class SysAlarmVoiceCtl : TableCtl<SysAlarmVoice>
    {
        public List<SysAlarmVoice> QueryList(string filter = null) { return Select(filter); }
    }

    /// <summary>
    /// Device nodes: lookups by IP or MAC plus channel and type, and inserts and whole-row updates
    /// that go through CMysqlHelper's column mapping.
    /// </summary>
    public class SysDeviceManageCtl : TableCtl<SysDeviceManage>
    {
        public List<SysDeviceManage> QueryDataList(string filter = null) { return Select(filter); }

        public Dictionary<int, SysDeviceManage> QueryDataDictionary_int(string filter = null)
        {
            // ToDictionary throws if two returned rows share an ID.
            return Select(filter).ToDictionary(o => o.ID);
        }

        /// <summary>符合条件的节点的设备 IP（不重复）</summary>
        public List<string> QueryDeviceIPList(string filter = null)
        {
            // An IP used by several channels appears once; the comparison is exact and
            // case-sensitive.
            return Select(filter).Select(o => o.DevIP).Distinct().ToList();
        }

        /// <summary>同一设备 IP、通道、类型的节点，没有时为 null</summary>
        public SysDeviceManage NetDeviceIsExistsExt(string ip, int ch, int type)
        {
            // All three values must match; if several rows do, the first row returned is used.
            return SelectBy("DevIP=@p0 and NodeCH=@p1 and NodeType=@p2", ip, ch, type).FirstOrDefault();
        }

        /// <summary>同一设备 MAC、通道、类型的节点，没有时为 null</summary>
        public SysDeviceManage NetDeviceIsExistsExt2Mac(string mac, int ch, int type)
        {
            return SelectBy("DeviceMac=@p0 and NodeCH=@p1 and NodeType=@p2", mac, ch, type).FirstOrDefault();
        }

        /// <summary>已有节点的节点名，没有时为 ""</summary>
        public string NetDeviceIsExists(string ip, int ch, int type)
        {
            var dev = NetDeviceIsExistsExt(ip, ch, type);
            // An existing node whose NodeName is empty also gives "", the same result as no node
            // at all.
            return dev == null ? "" : dev.NodeName;
        }

        /// <summary>
        /// Same as NetDeviceIsExists, but matched on DeviceMac instead of DevIP.
        /// </summary>
        public string NetDeviceIsExists2Mac(string mac, int ch, int type)
        {
            var dev = NetDeviceIsExistsExt2Mac(mac, ch, type);
            return dev == null ? "" : dev.NodeName;
        }

        /// <summary>节点名已存在时为 false</summary>
        public bool InsertOneNode(SysDeviceManage dev) { return Insert(dev); }

        /// <summary>按 ID 更新节点的全部参数（值为 null 的属性不改）</summary>
        public bool UpdateNodeAllParam(SysDeviceManage dev) { return Update(dev, dev.ID); }

        /// <summary>区域改名后同步该区域的节点</summary>
        public bool UpdateAreaName(int areaId, string areaName) { return ExecOk("update SysDeviceManage set AreaName=@p0 where AreaID=@p1", areaName, areaId); }

        /// <summary>
        /// Uses Exec, so false means either no row has this ID or the statement failed.
        /// </summary>
        public bool UpdateUsers(int id, string users) { return Exec("update SysDeviceManage set Users=@p0 where ID=@p1", users, id); }
    }

    public class SysInterLockCtl : TableCtl<SysInterLock>
    {
        public List<SysInterLock> QueryList(string filter = null) { return Select(filter); }
        public bool DeleteOneRowById(int id) { return Exec("delete from SysInterLock where ID=@p0", id); }
        public bool InsertOneRow(SysInterLock row) { return Insert(row); }
        /// <summary>
        /// UpdateById uses row.ID for the where clause, so the row passed in must carry its stored
        /// ID.
        /// </summary>
        public bool UpdateOneRow(SysInterLock row) { return Update(row, row.ID); }
    }

    public class SysStrategyCtl : TableCtl<SysStrategy>
    {
        public List<SysStrategy> QueryList(string filter = null) { return Select(filter); }
        public bool DeleteOneRow(int id) { return Exec("delete from SysStrategy where ID=@p0", id); }
        public bool InsertOneRow(SysStrategy row) { return Insert(row); }
        /// <summary>
        /// Same as SysInterLockCtl.UpdateOneRow: row.ID selects the row, and null properties are
        /// left unchanged.
        /// </summary>
        public bool UpdataOneRow(SysStrategy row) { return Update(row, row.ID); }
        /// <summary>
        /// Clears the whole table and returns true even when it was already empty, because ExecOk
        /// only checks for an error.
        /// </summary>
        public bool DeleteAllRow() { return ExecOk("delete from SysStrategy"); }
    }

    public class SysTimeTriggerCtl : TableCtl<SysTimeTrigger>
    {
        public List<SysTimeTrigger> QueryList(string filter = null) { return Select(filter); }
        public bool DeleteOneRow(int id) { return Exec("delete from SysTimeTrigger where ID=@p0", id); }
        public bool InsertOneRow(SysTimeTrigger row) { return Insert(row); }
        public bool UpdateOneRow(SysTimeTrigger row) { return Update(row, row.ID); }
        /// <summary>
        /// Clears the whole table; as in SysStrategyCtl.DeleteAllRow, only a database error gives
        /// false.
        /// </summary>
        public bool DeleteAllRow() { return ExecOk("delete from SysTimeTrigger"); }
    }

    /// <summary>控制指令表 SysCmdControl：由后台软件读取并发送到设备</summary>
    public class SysCmdControlCtl
    {
        /// <summary>调用存储过程（一个文本参数），返回影响的行数，出错为 -1</summary>
        public int ExePro(string procName, string arg)
        {
            // procName goes into the call text inside backticks and arg is bound as @p0; a result
            // of -1 means CMysqlHelper caught a MySQL error.
            return CMysqlHelper.ExecuteNonQuery("call `" + procName + "`(@p0)", arg);
        }
    }

    /// <summary>历史数据：节点 ID % RTSubTableNum 号分表 uDevRTData_n</summary>
    public class uDevRTData_xCtl
    {
        /// <summary>
        /// Not built on TableCtl because the table name changes per call: subTable 3 reads
        /// uDevRTData_3. The filter follows the same rule as TableCtl.Where.
        /// </summary>
        public List<uDevRTData_x> QueryList(int subTable, string filter = null)
        {
            return CMysqlHelper.Query<uDevRTData_x>("select * from `uDevRTData_" + subTable + "`" + (string.IsNullOrWhiteSpace(filter) ? "" : " where " + filter));
        }

        public bool DeleteDevData(int subTable, string filter = null)
        {
            // True whenever the statement runs, even if no rows match; a null or blank filter
            // empties the whole sub-table.
            return CMysqlHelper.ExecuteNonQuery("delete from `uDevRTData_" + subTable + "`" + (string.IsNullOrWhiteSpace(filter) ? "" : " where " + filter)) >= 0;
        }
    }
}
