/*
 * Reads the names of all WMI Win32_NetworkAdapter entries when constructed, then disables each
 * listed adapter whose name contains "Loopback", "VMware" or "Virtual" and that is still present.
 * Every lookup runs a fresh WMI query and matches adapters by exact Name. Enable and disable calls
 * return false instead of throwing when the WMI call fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
namespace MyLib2018
{
    public class NetWorkControl
    {
        /// <summary>
        /// Filled only by NetWorkList, which appends without clearing, so calling it again after
        /// construction adds duplicate names.
        /// </summary>
        List<string> netWorkList = new List<string>();
        public NetWorkControl() 
        {
            // Order matters: the name list must be filled before the disable pass walks it.
            NetWorkList();
            DisableLoopbackAndVMwareNetWork();
        }
        /// <summary>
        /// 获取网络适配器列表
        /// </summary>
        public void NetWorkList()
        {

            string sql = "SELECT * From Win32_NetworkAdapter";
            using ManagementObjectSearcher objectsearcher = new ManagementObjectSearcher(sql);
            using ManagementObjectCollection objectcollection = objectsearcher.Get();

            foreach (ManagementObject mo in objectcollection)
            {
                // Only the Name is kept, not the management object, so later steps look each
                // adapter up again by name.
                netWorkList.Add(mo["Name"].ToString());
            }
        }

    
        /// <summary>
        /// 关闭指定的适配器
        /// </summary>
        /// <param name="network"></param>
        /// <returns></returns>
        public bool DisableNetWork(ManagementObject network)
        {
            {
                {
                    try
                    {
                        // Any exception from the WMI call is swallowed and reported as false, so
                        // callers cannot tell why it failed.
                        network.InvokeMethod("Disable", null);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// 启动指定的网卡
        /// </summary>
        /// <param name="network"></param>
        /// <returns></returns>
        public bool EnableNetWork(ManagementObject network)
        {
	        {
                {
                    try
                    {
                        network.InvokeMethod("Enable", null);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// 判断指定网卡是否存在
        /// </summary>
        /// <param name="netWorkName"></param>
        /// <returns></returns>
        public bool NetWorkState(string netWorkName)
        {
            string sql = "SELECT * From Win32_NetworkAdapter";
            using ManagementObjectSearcher objectsearcher = new ManagementObjectSearcher(sql);
            using ManagementObjectCollection objectcollection = objectsearcher.Get();

            foreach (ManagementObject mo in objectcollection)
                if (mo["Name"].ToString() == netWorkName)
                    return true;
            return false;
        }
        /// <summary>
        /// 返回指定名称的网络适配器 例如 NetWork("VMware Virtual Ethernet Adapter for VMnet1")
        /// </summary>
        /// <param name="networkname"></param>
        /// <returns></returns>
        public ManagementObject NetWork(string networkname)
        {
            string sql = "SELECT * From Win32_NetworkAdapter";
            using ManagementObjectSearcher objectsearcher = new ManagementObjectSearcher(sql);
            using ManagementObjectCollection objectcollection = objectsearcher.Get();

            // Non-matching objects are disposed as the loop passes them; the matching one is
            // returned undisposed, so the caller owns it.
            foreach (ManagementObject mo in objectcollection)
                if (mo["Name"].ToString() == networkname)
                    return mo;
                else
                    mo.Dispose();
            // Returned when no adapter name matches exactly.
            return null;
        }
        /// <summary>
        /// 关闭回环和VMware虚拟网卡
        /// </summary>
        void DisableLoopbackAndVMwareNetWork()
        {
            foreach (string netWorkName in netWorkList)
            {
                // Case-sensitive substring test: "VMware Virtual Ethernet Adapter for VMnet1"
                // qualifies, a name containing only lowercase "virtual" does not.
                if (!(netWorkName.Contains("Loopback") || netWorkName.Contains("VMware") || netWorkName.Contains("Virtual")))  // Loopback VMware Virtual
                    continue;
                // Runs a new query to confirm the adapter still exists before fetching its object.
                if (!NetWorkState(netWorkName))
                    continue;
                DisableNetWork(NetWork(netWorkName));
            }
        }
    }
}
