/*
 * Lists the machine's network adapters and sorts them by the registry Connection values for each
 * adapter. GetNetworkInterfaceMessage rebuilds the shared static _nciList with every adapter's
 * properties, its card type and its IPv4 addresses. GetPhysicsNetworkCardIP repeats the same
 * prefix test and returns only the IPv4 addresses of adapters counted as physical. It queries the
 * adapters afresh and never reads _nciList, so neither method depends on the other having run. The
 * registry keys are opened read-only under HKLM.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;
using Microsoft.Win32;
namespace MyLib2018
{
    //获取系统IP地址的类
    public class CReadNetCard
    {
        /// <summary>
        /// Shared by all callers. It holds one entry per adapter from the latest
        /// GetNetworkInterfaceMessage call, including adapters that have no IPv4 address.
        /// </summary>
        public static List<NetCardInfo> _nciList = new List<NetCardInfo>();
		/// <summary>
		/// 得到网卡的各种信息
		/// </summary>
		public static void GetNetworkInterfaceMessage()
		{
			Debug.Print("<<====================输出网卡信息====================>>");
			NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();//得到所有网卡
			_nciList.Clear();

			foreach (NetworkInterface adapter in adapters)
			{
				NetCardInfo nci = new NetCardInfo();
				// This default is kept only when the key exists and no test matches, for example
				// an id that starts with neither prefix and has MediaSubType 0.
				string cardType = "未知网卡";

				// This GUID key holds per-adapter Connection data; PnpInstanceID starting with PCI
				// or USB counts as physical, otherwise MediaSubType 1 is virtual and 2 is
				// wireless.
				string RegistryKeyPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + @"\Connection";
				using RegistryKey myRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryKeyPath, false);
				// Adapters without this registry key keep no card type but are still added with
				// their details.
				if (myRegistryKey != null)
				{
					// Missing values fall back to an empty string and 0, which leads to the
					// unknown type.
					string fPnpInstanceID = myRegistryKey.GetValue("PnpInstanceID", "").ToString();
					int fMediaSubType = Convert.ToInt32(myRegistryKey.GetValue("MediaSubType", 0));
					// The prefix test is checked before MediaSubType, so a USB id with
					// MediaSubType 2 still counts as physical. The id needs at least four
					// characters, and the comparison is case-sensitive.
					if ((fPnpInstanceID.Length > 3 && fPnpInstanceID.Substring(0, 3) == "PCI") || (fPnpInstanceID.Length > 3 && fPnpInstanceID.Substring(0, 3) == "USB"))
					{
						cardType = "物理网卡";
					}
					else if (fMediaSubType == 1)
					{
						cardType = "虚拟网卡";
					}
					else if (fMediaSubType == 2)
					{
						cardType = "无线网卡";
					}
					Debug.Print("fMediaSubType:" + fMediaSubType + ",fPnpInstanceID:" + fPnpInstanceID);
					nci.fCardType = cardType;
				}

				//获得网卡的参数信息
                    nci.adapter.Id = adapter.Id;
                    nci.adapter.Name = adapter.Name;
                    nci.adapter.Description = adapter.Description;
                    // The enum, bool and numeric properties are kept as their ToString text; Speed
                    // is in bits per second.
                    nci.adapter.NetworkInterfaceType = adapter.NetworkInterfaceType.ToString();
                    nci.adapter.IsReceiveOnly = adapter.IsReceiveOnly.ToString();
                    nci.adapter.SupportsMulticast = adapter.SupportsMulticast.ToString();
                    nci.adapter.Speed = adapter.Speed.ToString();
                    // PhysicalAddress.ToString gives the hex digits without separators.
                    nci.adapter.GetPhysicalAddress = adapter.GetPhysicalAddress().ToString();

					//输出IPv4网关列表查看
                    IPInterfaceProperties ipProperties = adapter.GetIPProperties();

                    UnicastIPAddressInformationCollection uniCast = ipProperties.UnicastAddresses;

                    foreach (UnicastIPAddressInformation uni in uniCast)
                    {
                        // Only IPv4 is collected; the adapter's IPv6 addresses are skipped.
                        if (uni.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            Debug.WriteLine("Ip Address .......... : {" + uni.Address.ToString() + "}");

                            nci.IPv4List.Add(uni.Address.ToString());
                        }
                    }

                Debug.WriteLine("");

				// The list is cleared above, so calling again refreshes it.
				_nciList.Add(nci);
			}
			Debug.Print("<<==================输出网卡信息结束==================>>");
		}
        /// <summary>
		/// 获得所有物理网卡的IPv4地址
		/// </summary>
        public static IList<string> GetPhysicsNetworkCardIP()
        {
			List<string> networkCardIPList = new List<string>();

            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();//得到所有网卡

            foreach (NetworkInterface adapter in adapters)
            {
				//获得网卡类型
                string RegistryKeyPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + @"\Connection";
                using RegistryKey myRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryKeyPath, false);
                if (myRegistryKey != null)
                {
                    string fPnpInstanceID = myRegistryKey.GetValue("PnpInstanceID", "").ToString();
                    int fMediaSubType = Convert.ToInt32(myRegistryKey.GetValue("MediaSubType", 0));
                    // Only the PnpInstanceID prefix decides here; MediaSubType is read but plays
                    // no part in the result.
                    if ((fPnpInstanceID.Length > 3 && fPnpInstanceID.Substring(0, 3) == "PCI") || (fPnpInstanceID.Length > 3 && fPnpInstanceID.Substring(0, 3) == "USB"))
                    {
						//得到本地网卡的IP
                        IPInterfaceProperties ipProperties = adapter.GetIPProperties();

                        UnicastIPAddressInformationCollection uniCast = ipProperties.UnicastAddresses;

                        foreach (UnicastIPAddressInformation uni in uniCast)
                        {
                            if (uni.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                networkCardIPList.Add(uni.Address.ToString());
                            }
                        }
                    }
                }
            }
			// Returns an empty list, never null, when no adapter passes or the physical ones have
			// no IPv4 address.
			return networkCardIPList;
		}
    }

}
