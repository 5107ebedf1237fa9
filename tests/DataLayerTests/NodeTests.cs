/*
 * Tests of SysDeviceManageCtl and the global node state. They cover adding nodes and finding them
 * by address or MAC, updating them, and filtering nodes by the logged-in user's Users field. They
 * also cover building the monitoring page's per-area node lists in GlobalImage, and the name and
 * type conversions in OtherConvert. UserAreaTests.Login sets the current user, and the GlobalVar
 * filters and sysDeviceManageKV follow that user. For this reason each test logs in first and logs
 * back in as admin before cleaning up. Rows are named with Db.Name and deleted by name in finally.
 */
using System.Linq;
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirInfo;
using Xunit;

namespace DataLayerTests
{
    public class NodeTests
    {
        [Fact]
        public void NodeIsAddedFoundByAddressAndUpdatedKeepingUnsetFields()
        {
            UserAreaTests.Login("admin");
            var ctl = new SysDeviceManageCtl();
            string name = Db.Name("n"), mac = Db.Name("M");
            // 如 AddDevWindow：先查同一设备、通道、类型的节点，没有再新增
            Assert.Equal("", ctl.NetDeviceIsExists("127.0.0.9", 3, 0));
            var dev = new SysDeviceManage { AreaID = 1, AreaName = "A", NodeName = name, DevIP = "127.0.0.9", DeviceMac = mac, NodeCH = 3, NodeType = 0, Users = GlobalVar.GetUsers(), SysOpt = "admin", CreateDate = "2024-05-20 10:00:00" };
            Assert.True(ctl.InsertOneNode(dev));
            try
            {
                // A second insert with the same NodeName is refused even though its other fields
                // are empty.
                Assert.False(ctl.InsertOneNode(new SysDeviceManage { NodeName = name }));   // 节点名已存在
                Assert.Equal(name, ctl.NetDeviceIsExists("127.0.0.9", 3, 0));
                Assert.Equal(name, ctl.NetDeviceIsExists2Mac(mac, 3, 0));
                // Same MAC and channel but type 1 matches nothing, so the type is part of the
                // lookup.
                Assert.Equal("", ctl.NetDeviceIsExists2Mac(mac, 3, 1));
                var found = ctl.NetDeviceIsExistsExt("127.0.0.9", 3, 0);
                Assert.Equal(name, ctl.NetDeviceIsExistsExt2Mac(mac, 3, 0).NodeName);
                // The Ext lookups return the row itself, or null when nothing matches, here on
                // channel 4.
                Assert.Null(ctl.NetDeviceIsExistsExt("127.0.0.9", 4, 0));

                // 如导入覆盖：新对象只带 ID 与表格中的列，未给的 Users 保留
                var upd = new SysDeviceManage { ID = found.ID, AreaID = 1, AreaName = "A", NodeName = name, DevIP = "127.0.0.9", NodeCH = 4, NodeType = 0, OpenImage = "o.png" };
                Assert.True(ctl.UpdateNodeAllParam(upd));
                var kv = ctl.QueryDataDictionary_int(" ID=" + found.ID);
                Assert.Equal(4, kv[found.ID].NodeCH);
                Assert.Equal("o.png", kv[found.ID].OpenImage);
                // Users was not set on upd, yet it still holds the value GetUsers gave at insert.
                Assert.Equal("|admin", kv[found.ID].Users);
                // An ID that matches no row makes the update return false.
                Assert.False(ctl.UpdateNodeAllParam(new SysDeviceManage { ID = -5, NodeName = Db.Name("x") }));
            }
            finally
            {
                Db.Exec("delete from SysDeviceManage where NodeName=@p0", name);
            }
        }

        [Fact]
        public void UsersFilterShowsAdministratorEveryNodeAndOtherUsersOnlyTheirOwn()
        {
            var users = new SysUserCtl();
            var ctl = new SysDeviceManageCtl();
            // bo is bob without its last character, so bo's name is contained in every Users value
            // that names bob.
            string bob = Db.Name("bob"), bo = bob.Substring(0, bob.Length - 1);
            string mine = Db.Name("n"), other = Db.Name("n"), both = Db.Name("n");
            users.InserData(new SysUser { UserName = bob, Password = "1", PermissionLevel = 3 });
            users.InserData(new SysUser { UserName = bo, Password = "1", PermissionLevel = 3 });
            ctl.InsertOneNode(new SysDeviceManage { NodeName = mine, AreaName = "F", Users = "|admin|" + bob });
            ctl.InsertOneNode(new SysDeviceManage { NodeName = other, AreaName = "F", Users = "|admin" });
            // This Users value has no leading separator and names both users.
            ctl.InsertOneNode(new SysDeviceManage { NodeName = both, AreaName = "G", Users = bob + "|" + bo });   // 授权页写成的形式
            string ours = " NodeName in ('" + mine + "','" + other + "','" + both + "') ";
            try
            {
                UserAreaTests.Login("admin");
                // For admin, both filter forms return all three nodes. The false form is joined
                // with " and ", while the true form is followed directly by a condition.
                Assert.Equal(3, ctl.QueryDataList(GlobalVar.GetUsersFilter(false) + " and " + ours).Count);
                Assert.Equal(3, ctl.QueryDataList(GlobalVar.GetUsersFilter(true) + ours).Count);

                UserAreaTests.Login(bob);
                Assert.Equal("总经理", GlobalVar.sysUser.PermissionLevelStr);
                var seen = ctl.QueryDataList(GlobalVar.GetUsersFilter(false) + " and " + ours).Select(o => o.NodeName).OrderBy(o => o).ToList();
                // bob sees the node that lists him after admin and the one that lists both users,
                // but not the admin-only node.
                Assert.Equal(new[] { mine, both }.OrderBy(o => o), seen);
                // Of bob's nodes, only both lies in area G.
                Assert.Single(ctl.QueryDataList(GlobalVar.GetUsersFilter(true) + " AreaName='G' and " + ours));
                // Logging in as bob reloads sysDeviceManageKV with his nodes only.
                Assert.Contains(GlobalVar.sysDeviceManageKV.Values, o => o.NodeName == mine);
                Assert.DoesNotContain(GlobalVar.sysDeviceManageKV.Values, o => o.NodeName == other);
                // 新行的 Users：超级管理员们及当前用户
                Assert.StartsWith("|admin", GlobalVar.GetUsers());
                Assert.EndsWith("|" + bob, GlobalVar.GetUsers());

                UserAreaTests.Login(bo);   // 名字是 bob 的前缀，只看到授权给自己的
                // Although bo's name appears inside bob's entries, bo sees only the node that
                // lists bo as a whole name.
                Assert.Equal(new[] { both }, ctl.QueryDataList(GlobalVar.GetUsersFilter(false) + " and " + ours).Select(o => o.NodeName));
                // bo's only visible node is in G, so area F has no node in bo's list.
                Assert.True(GlobalVar.AreaExistByDeviceList("G", GlobalVar.sysDeviceManageKV.Values.ToList()));
                Assert.False(GlobalVar.AreaExistByDeviceList("F", GlobalVar.sysDeviceManageKV.Values.ToList()));
            }
            finally
            {
                // Logs back in as admin so the cleanup and later tests run with the full view.
                UserAreaTests.Login("admin");
                Db.Exec("delete from SysDeviceManage where" + ours);
                users.DeleteData(bob);
                users.DeleteData(bo);
            }
        }

        [Fact]
        public void MonitorPageShowsTheUsersNodesPerArea()
        {
            UserAreaTests.Login("admin");
            var areas = new SysAreaGroupCtl();
            var ctl = new SysDeviceManageCtl();
            string area = Db.Name("a"), empty = Db.Name("e"), node = Db.Name("n");
            areas.InsertOneArea(new SysAreaGroup { AreaName = area, Users = GlobalVar.GetUsers() });
            ctl.InsertOneNode(new SysDeviceManage { AreaName = area, NodeName = node, SubAreaNameId = 5, Users = GlobalVar.GetUsers() });
            try
            {
                // Nodes and areas are loaded into GlobalVar before InitLabelImageData builds
                // gDeviceNodeShow, the shown nodes per area keyed by area name.
                GlobalVar.GetDeviceAllData();
                GlobalVar.GetAreaAllData();
                GlobalImage.InitLabelImageData();
                var shown = GlobalImage.gDeviceNodeShow[area].Values.Single();
                Assert.Equal(node, shown.NodeName);
                Assert.Equal(5, shown.SubAreaNameId);

                // Adding an empty DeviceNodeClass for a new area creates the area's entry with no
                // nodes in it.
                GlobalImage.AddLabelImageData(empty, 0, new DeviceNodeClass());   // 新区域还没有节点
                Assert.Empty(GlobalImage.gDeviceNodeShow[empty]);
                // UCSubAreaManage 删除子区域时逐个删除其中的节点
                GlobalImage.DelDevNode(area, (int)shown.NodeID);
                Assert.Empty(GlobalImage.gDeviceNodeShow[area]);
                Assert.Empty(ctl.QueryDataList(" NodeName='" + node + "' "));
                Assert.False(GlobalVar.sysDeviceManageKV.ContainsKey((int)shown.NodeID));
            }
            finally
            {
                Db.Exec("delete from SysDeviceManage where NodeName=@p0", node);
                areas.DeleteOneArea(area);
            }
        }

        [Fact]
        public void NodeTypeAndGroupNamesFollowTheirRules()
        {
            // Type names and numbers map both ways, for example 传感器 to 2 and 3 to 仪表. An unknown
            // name throws an ArgumentException.
            Assert.Equal(2, (int)OtherConvert.GetDevType("传感器"));
            Assert.Equal("仪表", OtherConvert.GetNodeTypeString(3));
            Assert.ThrowsAny<System.ArgumentException>(() => OtherConvert.GetDevType("水泵"));
            var nodes = new[] { new SysDeviceManage { ID = 7, NodeName = "门" } }.ToList();
            Assert.Equal(7, OtherConvert.GetNodeID(nodes, "门"));
            // GetNodeID returns the ID of the node with that name, or 0 when no node has it.
            Assert.Equal(0, OtherConvert.GetNodeID(nodes, "窗"));

            var groups = new SysGroupControlsCtl();
            string g = Db.Name("g");
            // Inserting a new group name succeeds; a second row with the same name is refused
            // below.
            Assert.True(groups.InsertOneRow(new SysGroupControls { GroupName = g, Users = "admin", CreateDate = "", ModifyDate = "2024-05-20 10:00:00" }));
            Assert.False(groups.InsertOneRow(new SysGroupControls { GroupName = g, Users = "admin" }));   // 组名已存在
            Db.Exec("delete from SysGroupControls where GroupName=@p0", g);
        }
    }
}
