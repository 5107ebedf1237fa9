/*
 * Keeps, for the monitoring view, a map from area name to the nodes shown in that area. It is
 * built from lists that GlobalVar.GetAreaAllData and GetDeviceAllData must already have loaded.
 * After that, the add and delete methods patch the map in place instead of rebuilding it.
 */
using System.Collections.Generic;
using System.Linq;
using DBLib;

namespace DCL
{
    /// <summary>各区域在监控页上显示的节点</summary>
    public static class GlobalImage
    {
        /// <summary>区域名 → (节点 ID → 节点)</summary>
        public static Dictionary<string, Dictionary<int, DeviceNodeClass>> gDeviceNodeShow = new Dictionary<string, Dictionary<int, DeviceNodeClass>>();

        /// <summary>按 GlobalVar.sysAreaGroups 与 GlobalVar.sysDeviceManageKV 重建</summary>
        public static void InitLabelImageData()
        {
            // The new map is filled separately and assigned at the end, so readers of
            // gDeviceNodeShow see either the old map or the finished new one.
            var show = new Dictionary<string, Dictionary<int, DeviceNodeClass>>();
            foreach (var area in GlobalVar.sysAreaGroups)
                show[area.AreaName] = new Dictionary<int, DeviceNodeClass>();
            foreach (var dev in GlobalVar.sysDeviceManageKV.Values.OrderBy(o => o.ID))
            {
                if (dev.AreaName == null) continue;
                // A node whose area is missing from sysAreaGroups still gets an entry for that
                // name, so no loaded node is dropped.
                if (!show.ContainsKey(dev.AreaName)) show[dev.AreaName] = new Dictionary<int, DeviceNodeClass>();
                show[dev.AreaName][dev.ID] = new DeviceNodeClass(dev);
            }
            gDeviceNodeShow = show;
        }

        /// <summary>加入区域（没有时新建）及其节点；NodeID 为 0 的空节点只建区域</summary>
        public static void AddLabelImageData(string area, int areaId, DeviceNodeClass node)
        {
            if (area == null) return;
            if (!gDeviceNodeShow.ContainsKey(area)) gDeviceNodeShow[area] = new Dictionary<int, DeviceNodeClass>();
            // Adding the same NodeID again replaces the earlier node object.
            if (node != null && node.NodeID != 0) gDeviceNodeShow[area][(int)node.NodeID] = node;
        }

        /// <summary>删除节点：节点行、GlobalVar.sysDeviceManageKV 中的节点与其图标</summary>
        public static void DelDevNode(string area, int devId)
        {
            // The in-memory entries are removed whatever the database delete returns.
            CMysqlHelper.ExecuteNonQuery("delete from SysDeviceManage where ID=@p0", devId);
            GlobalVar.sysDeviceManageKV.Remove(devId);
            if (area != null && gDeviceNodeShow.ContainsKey(area)) gDeviceNodeShow[area].Remove(devId);
        }
    }
}
