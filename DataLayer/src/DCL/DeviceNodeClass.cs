/*
 * Carries the few node fields the monitoring view needs, copied from a SysDeviceManage row;
 * ImageHeight and TbFontSize are never set from the row and stay 0 until assigned.
 */
using DeviceInfoLib.DBTable;

namespace DCL
{
    /// <summary>监控页上的一个节点（图标）；节点行见 GlobalVar.sysDeviceManageKV[NodeID]</summary>
    public class DeviceNodeClass
    {
        public uint NodeID { get; set; }
        public string NodeName { get; set; }
        public int SubAreaNameId { get; set; }
        public int ImageHeight { get; set; }
        public int TbFontSize { get; set; }

        public DeviceNodeClass() { }

        public DeviceNodeClass(SysDeviceManage dev)
        {
            NodeID = (uint)dev.ID;
            NodeName = dev.NodeName;
            SubAreaNameId = dev.SubAreaNameId;
        }
    }
}
