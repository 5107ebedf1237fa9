/*
 * Carries one adapter's description and IP; GetLocalMAC matches adapters by Description.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;


namespace MyLib2018
{
    // 简单的获取网卡配置消息
    public class CSimpleNetInfo
    {
        public string Description; // 描述
        public string IPStr;       // 非回环地址IP
    }


}
