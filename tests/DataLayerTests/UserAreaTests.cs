/*
 * Tests users, areas, sub-areas and menu permissions through their Ctl classes and the GlobalVar
 * caches that the login path fills. Login repeats the login window's steps and is shared by the
 * area tests, which need a current user so that GlobalVar.GetUsers can supply the authorized-user
 * string. Each test makes its names with Db.Name, checks that a duplicate is refused, renames or
 * re-authorizes, and deletes in a finally block. It then confirms that a second delete returns
 * false.
 */
using System.Linq;
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using Xunit;

namespace DataLayerTests
{
    public class UserAreaTests
    {
        /// <summary>如 LoginWindow：用户名选中后核对密码，写入当前用户再读入节点</summary>
        internal static void Login(string userName)
        {
            // The current user is replaced by a new SysUser that carries only the name. This must
            // happen before GetDeviceAllData, which loads nodes for the current user.
            GlobalVar.sysUser = new SysUser();
            // The name is looked up in the cached user table, so the user must already have been
            // loaded.
            Assert.Equal(GlobalVar.sysUsers[userName].UserName, userName);
            GlobalVar.sysUser.UserName = userName;
            GlobalVar.GetDeviceAllData();
        }

        [Fact]
        public void LoginAsSchemaAdministratorGivesAdministratorRights()
        {
            // 登录窗口打开前已有用户与系统参数
            Assert.Equal("admin", GlobalVar.sysUsers["admin"].Password);
            Assert.Equal(10, GlobalVar.sysParam.RTSubTableNum);

            Login("admin");

            // Admin shows the highest permission text and is not treated as an observer.
            Assert.Equal("超级管理员", GlobalVar.sysUser.PermissionLevelStr);
            Assert.False(GlobalVar.IsObservers());
        }

        [Fact]
        public void AddedUserIsFoundByNameAndChangesPassword()
        {
            var ctl = new SysUserCtl();
            string name = Db.Name("u");
            // PermissionLevel 4 reads back as the observer text, and CreateDate returns as the
            // same string.
            Assert.True(ctl.InserData(new SysUser { UserName = name, Password = "p1", PermissionLevel = 4, CreateDate = "2024-05-20 10:00:00", SysOpt = "admin", Remark = "" }));
            try
            {
                var found = ctl.QueryDataList(" UserName='" + name + "'");
                Assert.Single(found);
                Assert.Equal("观察者", found[0].PermissionLevelStr);
                Assert.Equal("2024-05-20 10:00:00", found[0].CreateDate);

                // A second user with the same name is refused with false, whatever the other
                // fields hold.
                Assert.False(ctl.InserData(new SysUser { UserName = name, Password = "x" }));   // 用户名已存在

                // The password is changed by ID, not by name.
                Assert.True(ctl.UpdatePassword(found[0].ID, "p2"));
                Assert.Equal("p2", ctl.QueryDataList(" UserName='" + name + "'")[0].Password);
            }
            finally
            {
                // The user is deleted even if an assertion fails; once it is gone, a second
                // DeleteData returns false.
                Assert.True(ctl.DeleteData(name));
            }
            Assert.Empty(ctl.QueryDataList(" UserName='" + name + "'"));
            Assert.False(ctl.DeleteData(name));
        }

        [Fact]
        public void AreaIsAddedRenamedTogetherWithItsNodesAuthorizedAndDeleted()
        {
            Login("admin");
            var areas = new SysAreaGroupCtl();
            var devs = new SysDeviceManageCtl();
            string name = Db.Name("a"), renamed = Db.Name("b"), node = Db.Name("n");
            // GetUsers supplies the authorized-user string; after the reload below it contains
            // "|admin".
            Assert.True(areas.InsertOneArea(new SysAreaGroup { AreaName = name, Users = GlobalVar.GetUsers(), CreateDate = "2024-05-20 10:00:00", SysOpt = "admin" }));
            try
            {
                Assert.True(areas.CheckAreaName(name));
                // A duplicate area name is refused even when its Users value differs.
                Assert.False(areas.InsertOneArea(new SysAreaGroup { AreaName = name, Users = "" }));
                // Reloads sysAreaGroupKV so that the new area's ID can be looked up by its name.
                GlobalVar.GetAreaAllData();
                int id = GlobalVar.sysAreaGroupKV[name].ID;
                Assert.Contains("|admin", GlobalVar.sysAreaGroupKV[name].Users);
                Assert.True(devs.InsertOneNode(new SysDeviceManage { AreaID = id, AreaName = name, NodeName = node, DevIP = "127.0.0.2", Users = "|admin" }));

                // A rename takes two calls, one on the area table and one on the AreaName copy
                // each node keeps in SysDeviceManage. Without the second call the nodes would keep
                // the old name.
                Assert.True(areas.UpdateAreaName(id, renamed));
                Assert.True(devs.UpdateAreaName(id, renamed));
                Assert.False(areas.CheckAreaName(name));
                Assert.Equal(renamed, devs.QueryDataList(" NodeName='" + node + "'")[0].AreaName);
                Assert.True(areas.QueryDataDictionary().ContainsKey(renamed));

                Assert.True(areas.UpdateUsers(id, "admin|bob"));
                Assert.Equal("admin|bob", areas.QueryDataList(" AreaName='" + renamed + "'")[0].Users);
                // No node has area ID -1, yet the call still returns true.
                Assert.True(devs.UpdateAreaName(-1, "x"));   // 区域内没有节点也算成功
            }
            finally
            {
                // The node is removed first, then both names are deleted, because the test may
                // have stopped before or after the rename.
                Db.Exec("delete from SysDeviceManage where NodeName=@p0", node);
                areas.DeleteOneArea(name);
                areas.DeleteOneArea(renamed);
            }
            Assert.False(areas.CheckAreaName(renamed));
            Assert.False(areas.DeleteOneArea(renamed));
        }

        [Fact]
        public void SubAreaIsAddedFoundRenamedAuthorizedAndDeleted()
        {
            Login("admin");
            var ctl = new SysSubAreaGroupCtl();
            string name = Db.Name("s"), renamed = Db.Name("t");
            Assert.True(ctl.InsertOneRow(new SysSubAreaGroup { SubAreaName = name, PaternAreaId = 77, Users = GlobalVar.GetUsers(), CreateDate = "2024-05-20 10:00:00", ModifyDate = "2024-05-20 10:00:00", SysOpt = "admin", Remark = "" }));
            try
            {
                // A duplicate name is refused even under another parent (78 versus 77), so
                // sub-area names must be unique across parents.
                Assert.False(ctl.InsertOneRow(new SysSubAreaGroup { SubAreaName = name, PaternAreaId = 78 }));
                // GetIdBySubAreaName returns 0 when the name is absent, as the checks after the
                // rename and the delete rely on.
                int id = ctl.GetIdBySubAreaName(name);
                Assert.Equal(id, ctl.QueryList(" PaternAreaId=77 ").Single(o => o.SubAreaName == name).ID);

                Assert.True(ctl.UpdateSubAreaName(id, renamed));
                Assert.Equal(0, ctl.GetIdBySubAreaName(name));
                Assert.True(ctl.UpdateUsers(id, "|admin|bob"));
                Assert.Equal("|admin|bob", ctl.QueryList(" ID=" + id)[0].Users);
                Assert.True(ctl.DeleteBySubAreaName(renamed));
                Assert.Equal(0, ctl.GetIdBySubAreaName(renamed));
            }
            finally
            {
                ctl.DeleteBySubAreaName(name);
                ctl.DeleteBySubAreaName(renamed);
            }
        }

        [Fact]
        public void MenuPermissionsAreGrantedAndRevokedByFilter()
        {
            // Passing null to QueryList returns the whole menu list.
            var menus = new SysMenuListCtl().QueryList(null);
            Assert.Contains(menus, o => o.MenuName == "实时监控");
            var ctl = new SysMenuPermissinsCtl();
            string user = Db.Name("m");
            Assert.True(ctl.InsertRow(new SysMenuPermissins { UserID = 9, UserName = user, MenuName = "实时监控", SysOpt = "admin" }));
            Assert.Single(ctl.QueryRowList(" UserName='" + user + "' and MenuName='实时监控'"));
            // DeleteRow takes the same kind of WHERE fragment as QueryRowList and removes every
            // row that matches it.
            Assert.True(ctl.DeleteRow(" UserName='" + user + "' and MenuName='实时监控'"));
            Assert.Empty(ctl.QueryRowList(" UserName='" + user + "'"));
        }
    }
}
