/*
 * Plain data holders for a network card: NetCardInfo pairs an adapter's string-valued properties
 * with its IPv4 addresses and a type label, and GetLocalMAC reads Description and
 * GetPhysicalAddress from them.
 */
using System.Collections.Generic;

namespace MyLib2018
{
    public class NetCardInfo
    {
        public MyNetworkInterface adapter = new MyNetworkInterface();
        public List<string> IPv4List = new List<string>();
        public string fCardType;
    }

    public class MyNetworkInterface
    {
        public string Id;
        public string Name;
        public string Description;
        public string NetworkInterfaceType;
        public string IsReceiveOnly;
        public string SupportsMulticast;
        public string Speed;
        public string GetPhysicalAddress;

    }
}
