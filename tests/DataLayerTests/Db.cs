/*
 * Helpers the data-layer tests use to reach the database directly through CMysqlHelper. They cover
 * unique names, raw statements with @p0-style parameters, and the highest ID of a table. CmdRow
 * reads back the command rows newer than a given ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBLib;
using Xunit;

// 所有测试共用一个 MariaDB（.ci/start-mariadb.sh），依次运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataLayerTests
{
    /// <summary>测试用：唯一名字与直接读写（后台软件那一侧的表）</summary>
    static class Db
    {
        /// <summary>
        /// Appends the first 8 hex digits of a new GUID, so a prefix of n gives n followed by eight
        /// characters, and rows from different runs do not clash.
        /// </summary>
        public static string Name(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        public static int Exec(string sql, params object[] args) { return CMysqlHelper.ExecuteNonQuery(sql, args); }

        public static int MaxId(string table)
        {
            // ifnull turns an empty table's null maximum into 0, so After(0) then returns every
            // row.
            return CMysqlHelper.Query<IdRow>("select ifnull(max(ID),0) as ID from " + table).Single().ID;
        }
    }

    class IdRow { public int ID { get; set; } }

    /// <summary>SysCmdControl 的一行（后台软件读取的控制指令）</summary>
    class CmdRow
    {
        public int ID { get; set; }
        public int CtrlType { get; set; }
        public string DevIP { get; set; }
        public string DevMAC { get; set; }
        public int NodeID { get; set; }
        public int NodeType { get; set; }
        public int NodeCH { get; set; }
        public string CHVal { get; set; }
        public int AreaID { get; set; }
        public int CtrlObject { get; set; }
        public int DlyTime { get; set; }
        public int SendFlag { get; set; }
        public string SysOpt { get; set; }

        public static List<CmdRow> After(int id) { return CMysqlHelper.Query<CmdRow>("select * from SysCmdControl where ID>@p0 order by ID", id); }
    }
}
