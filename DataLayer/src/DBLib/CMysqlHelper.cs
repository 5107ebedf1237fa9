/*
 * Wraps MySqlConnector for the data layer. Every call opens its own connection from
 * ConnectionString and disposes it when done. Values travel as positional parameters built by
 * NewCommand after ToDb converts them. Query results come back through FromDb into properties
 * matched by column name. Insert and UpdateById build their column lists from ColumnValues, which
 * filters row properties against Columns, a per-table schema cache. MySQL errors are written to
 * Trace and returned as -1, an empty list or false instead of being thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ConfigHelp;
using MySqlConnector;

namespace DBLib
{
    /// <summary>
    /// MySQL 访问：库 bradatra，端口 33166，用户 root；主机取设置 DatabaseSource，密码取设置 DbPwd。
    /// 行类与表的映射：表名 = 类名，列 = 同名属性（表中没有的属性不参与读写）。
    /// SQL 中的值一律以参数 @p0、@p1… 传入。
    /// </summary>
    public static class CMysqlHelper
    {
        public const int DbPort = 33166;
        public const string DbName = "bradatra";

        /// <summary>root 密码</summary>
        public static string DbPwd { get { return ConfigHelper.GetAppConfig("DbPwd"); } }

        /// <summary>
        /// Built fresh on every access from ConfigHelper, so a changed DatabaseSource or DbPwd
        /// setting takes effect on the next call.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return new MySqlConnectionStringBuilder
                {
                    Server = ConfigHelper.GetAppConfig("DatabaseSource"),
                    Port = DbPort,
                    Database = DbName,
                    UserID = "root",
                    Password = DbPwd,
                    CharacterSet = "utf8mb4",
                    SslMode = MySqlSslMode.None,
                    ConnectionTimeout = 10,
                    DefaultCommandTimeout = 30,
                }.ConnectionString;
            }
        }

        static MySqlCommand NewCommand(MySqlConnection conn, string sql, object[] args)
        {
            var cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, ToDb(args[i]));
            return cmd;
        }

        /// <summary>执行语句，返回影响（匹配）的行数，出错返回 -1</summary>
        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            try
            {
                using (var conn = new MySqlConnection(ConnectionString))
                {
                    conn.Open();
                    using (var cmd = NewCommand(conn, sql, args))
                        return cmd.ExecuteNonQuery();
                }
            }
            catch (MySqlException ex)
            {
                // Only MySqlException is caught; other exception types still reach the caller.
                Trace.WriteLine("CMysqlHelper: " + ex.Message + " [" + sql + "]");
                return -1;
            }
        }

        /// <summary>查询并映射为行对象，出错返回空表</summary>
        public static List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            var list = new List<T>();
            try
            {
                using (var conn = new MySqlConnection(ConnectionString))
                {
                    conn.Open();
                    using (var cmd = NewCommand(conn, sql, args))
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Columns are matched to properties once per result set, not once per row.
                        // props[i] stays null when no public writable property has that column's
                        // name, ignoring case, and such columns are never read.
                        var props = new PropertyInfo[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            var p = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                            props[i] = p != null && p.CanWrite ? p : null;
                        }
                        while (reader.Read())
                        {
                            var row = new T();
                            for (int i = 0; i < props.Length; i++)
                            {
                                // NULL columns are skipped, so the property keeps the value T's
                                // constructor gave it; for example, SysDeviceManage.RecordTime
                                // stays 60.
                                if (props[i] == null || reader.IsDBNull(i)) continue;
                                props[i].SetValue(row, FromDb(reader.GetValue(i), props[i].PropertyType));
                            }
                            list.Add(row);
                        }
                    }
                }
            }
            catch (MySqlException ex)
            {
                // A failure partway through reading still returns the rows read before it.
                Trace.WriteLine("CMysqlHelper: " + ex.Message + " [" + sql + "]");
            }
            return list;
        }

        /// <summary>
        /// Cache of table name to (column name to CLR type), both keys compared ignoring case. Each
        /// table is filled on first use and never removed, so a schema change is only seen after a
        /// restart.
        /// </summary>
        static readonly ConcurrentDictionary<string, Dictionary<string, Type>> _columns = new ConcurrentDictionary<string, Dictionary<string, Type>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>表的列名与类型（缓存）</summary>
        static Dictionary<string, Type> Columns(string table)
        {
            Dictionary<string, Type> cols;
            // If two threads miss the cache at once, both read the schema, and the later
            // assignment replaces the earlier, equal entry.
            if (_columns.TryGetValue(table, out cols)) return cols;
            using (var conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                // limit 0 returns no rows but still exposes each column's name and type.
                using (var cmd = new MySqlCommand("select * from `" + table + "` limit 0", conn))
                using (var reader = cmd.ExecuteReader())
                {
                    cols = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++) cols[reader.GetName(i)] = reader.GetFieldType(i);
                }
            }
            return _columns[table] = cols;
        }

        /// <summary>行对象中属于表列、值不为 null 的属性（ID 除外）</summary>
        static List<KeyValuePair<string, object>> ColumnValues(string table, object row)
        {
            var cols = Columns(table);
            var list = new List<KeyValuePair<string, object>>();
            foreach (var p in row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Type colType;
                // ID is always left out, so the server assigns it on insert and an update never
                // rewrites it. Properties with no column of the same name, or with no getter, are
                // dropped.
                if (!p.CanRead || p.Name == "ID" || !cols.TryGetValue(p.Name, out colType)) continue;
                object v = p.GetValue(row);
                // Null properties are omitted rather than written as NULL, so an update leaves
                // those columns unchanged and an insert leaves them to the column defaults.
                if (v == null) continue;
                // 空文本写入日期列时存 NULL
                if (colType == typeof(DateTime) && v is string && ((string)v).Trim() == "") v = DBNull.Value;
                list.Add(new KeyValuePair<string, object>(p.Name, v));
            }
            return list;
        }

        /// <summary>插入一行（ID 自增），成功返回 true</summary>
        public static bool Insert(string table, object row)
        {
            try
            {
                var cv = ColumnValues(table, row);
                // Example: a row with non-null AreaName and Users for table SysAreaGroup builds
                // insert into `SysAreaGroup` (`AreaName`,`Users`) values (@p0,@p1).
                string sql = "insert into `" + table + "` (" + string.Join(",", cv.Select(o => "`" + o.Key + "`")) + ") values ("
                    + string.Join(",", cv.Select((o, i) => "@p" + i)) + ")";
                return ExecuteNonQuery(sql, cv.Select(o => o.Value).ToArray()) > 0;
            }
            catch (MySqlException ex)
            {
                // ExecuteNonQuery already handles its own MySqlException, so this catch only sees
                // errors raised while Columns reads the schema.
                Trace.WriteLine("CMysqlHelper: " + ex.Message);
                return false;
            }
        }

        /// <summary>按 ID 更新一行的全部列，找到该行返回 true</summary>
        public static bool UpdateById(string table, object row, int id)
        {
            try
            {
                var cv = ColumnValues(table, row);
                // The id takes the index after the last column: with three columns the clause is
                // where ID=@p3, matching the id appended to the argument array below.
                string sql = "update `" + table + "` set " + string.Join(",", cv.Select((o, i) => "`" + o.Key + "`=@p" + i))
                    + " where ID=@p" + cv.Count;
                return ExecuteNonQuery(sql, cv.Select(o => o.Value).Concat(new object[] { id }).ToArray()) > 0;
            }
            catch (MySqlException ex)
            {
                Trace.WriteLine("CMysqlHelper: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Enums are sent as their int value, and null becomes DBNull so the parameter is sent as
        /// SQL NULL.
        /// </summary>
        static object ToDb(object v)
        {
            if (v == null) return DBNull.Value;
            if (v is Enum) return Convert.ToInt32(v);
            return v;
        }

        static object FromDb(object v, Type t)
        {
            // Nullable<T> targets are unwrapped first, so int? is converted like int.
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string))
                return v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v, CultureInfo.InvariantCulture);
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
            // Any nonzero number reads as true; for example, a stored 2 gives true.
            if (t == typeof(bool)) return Convert.ToInt64(v) != 0;
            // A bool column read into a numeric property becomes 1 or 0 before ChangeType.
            if (v is bool) v = (bool)v ? 1 : 0;
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }
    }
}
