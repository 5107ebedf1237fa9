/*
 * Exchanges AT commands with networked modules over UDP. Each command goes to _radioIP port 5000
 * as "<targetMAC>,<localMAC>,AT...\r\n", and one background thread reads every reply from the
 * shared socket. Before sending, each send method stores in exeStatus what the reply will be, and
 * the receive thread uses that value to parse it. In the RADIO state, replies fill _dicCDviceInfo
 * in three steps: AT, then name, then link state. In other states, ProssData shows the value
 * through a UI callback and sends the next command, so reading or writing a module's settings runs
 * as a chain of request and reply.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace MyLib2018
{
    public class CNetMomitor
    {
        /// <summary>
        /// Pause after each write acknowledgement before ProssData sends the next write command in
        /// the chain.
        /// </summary>
        public static int dlyTimems = 250;//250ms的UDP发送接受延时
        public static int readDkyTimems = 100;
        /// <summary>
        /// Port 0 lets the OS choose a local port. The same client sends from the caller's thread
        /// and receives on the receive thread.
        /// </summary>
        public static UdpClient udp = new UdpClient(0);//任意端口号 
        //全局变量
        public static string _currSelectMac = "";
        /// <summary>
        /// Every send method addresses this IP on port 5000. By default it is the limited broadcast
        /// address.
        /// </summary>
        public static string _radioIP = "255.255.255.255";

        public static Thread _clientRecThread = null;
        public static CSimpleNetInfo csni = new CSimpleNetInfo();

        /// <summary>
        /// Shared between threads. It is written by each send method just before udp.Send and read
        /// by the receive thread to pick how the reply is handled.
        /// </summary>
        public static enExeStatus exeStatus = enExeStatus.FREE;

        public static enSoftSystemType softSystemType = enSoftSystemType.UpgradeFirmware433Soft;

        /// <summary>
        /// Keyed by the MAC text taken from a reply header, such as "01:06:29:B4:EA:CE". Only the
        /// first reply per MAC creates an entry.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();
        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>();

        public static bool extFlag = true;
        public static bool queryOneFlag = false;
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();
        public static int readAllTimeSwFlag = 0;
        public static int timeSwCh = 0;
        public delegate void ControlDelegate(bool flag = false);
        public delegate void QueryDelegate();
        /// <summary>
        /// Called with null, it returns the value to send (SendSetCmd). Called with a value, it
        /// shows that value (AskGetCmd, AskGetDeviceName).
        /// </summary>
        public delegate string SetGetDelegate(string val = null);
        public delegate void Showdgv(string mac);
        //回调函数委托
        public static Showdgv ShowdgvDeviceList = null;
        public static Showdgv DisplayMsg = null;
        public static SetGetDelegate SetGetGateWay = null;
        public static SetGetDelegate SetGetMask = null;
        public static SetGetDelegate SetGetIP = null;
        public static SetGetDelegate SetGetPort = null;
        public static SetGetDelegate SetGetDHCP = null;
        public static SetGetDelegate SetGetDynPort = null;
        public static SetGetDelegate SetGetModel = null;
        public static SetGetDelegate SetGetDNSEN = null;
        public static SetGetDelegate SetGetPingIP = null;
        public static SetGetDelegate SetGetDPort = null;
        public static SetGetDelegate SetGetGangCon = null;
        public static SetGetDelegate SetGetKpkeep = null;
        public static SetGetDelegate SetGetLinkStat = null;
        public static SetGetDelegate SetGetName = null;
        public static SetGetDelegate SetGetTcpreg = null;
        public static SetGetDelegate SetGetUsrreg = null;
        public static SetGetDelegate GetTimeSW = null;
        public static SetGetDelegate SetTimeSW = null;
        public static SetGetDelegate GetTimeSW2 = null;
        public static SetGetDelegate SetTimeSW2 = null;
        public static SetGetDelegate SetGetHeart = null;
        public static SetGetDelegate SetGetTHearTDT = null;
        public static SetGetDelegate SetGetTime = null;
        public static SetGetDelegate SetGetOCMOD = null;
        public static SetGetDelegate SetGetUART = null;
        public static SetGetDelegate SetGetUARTMod = null;
        public static SetGetDelegate SetGetWID = null;
        public static SetGetDelegate SetGetPingParam = null;
        public static SetGetDelegate SetGetTimeSw = null;
        public static SetGetDelegate SetGetTimeSw2 = null;
        public static QueryDelegate QueryTimeSw = null;
        public static QueryDelegate QueryTimeSw2 = null;

        public static ControlDelegate controlsEnable = null;
        public static ControlDelegate ResetControls = null;

        //取得本机MAC地址
        public static string GetLocalMAC(CSimpleNetInfo sni)
        {
            string resStr = "00:00:00:00:00:00";
            foreach (NetCardInfo nci in CReadNetCard._nciList)
            {
                if (sni.Description == nci.adapter.Description)
                {
                    string localTmp = nci.adapter.GetPhysicalAddress;
                    resStr = localTmp.Substring(0, 2) + ":" +
                        localTmp.Substring(2, 2) + ":" +
                        localTmp.Substring(4, 2) + ":" +
                        localTmp.Substring(6, 2) + ":" +
                        localTmp.Substring(8, 2) + ":" +
                        localTmp.Substring(10, 2);
                    break;
                }
            }

            return resStr;
        }
        //清楚字典
        public static void ClearDicCDviceInfo()
        {
            if (_dicCDviceInfo.Count > 0) _dicCDviceInfo.Clear();
        }
        //截取参数字段
        public static string GetStringVal(string recCmd)
        {
            int plusIndex = recCmd.IndexOf('+');
            if (plusIndex < 0) return "";
            string tmp = recCmd.Substring(plusIndex); // "+IP:10.0.0.2\r\nOK\r\n";

            int colonIndex = tmp.IndexOf(':');
            if (colonIndex < 0) return "";
            int crIndex = tmp.IndexOf('\r', colonIndex + 1);
            if (crIndex < 0) return "";
            tmp = tmp.Substring(colonIndex + 1, crIndex - colonIndex - 1); // "10.0.0.2";

            return tmp;
        }

        public static void CreateRecThread()
        {
            // Only the first call starts a thread; later calls do nothing. Marking it as a
            // background thread keeps it from holding the process open.
            if (_clientRecThread == null)
            {
                _clientRecThread = new Thread(ClientRecThread);
                _clientRecThread.IsBackground = true;
                _clientRecThread.Start();
            }
        }

        //接收线程
        public static void ClientRecThread()
        {
            // Receive overwrites this with each sender's address and port.
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Any, 0);//任意端口号
            while (true)
            {
                byte[] recData = udp.Receive(ref remotePoint);
                string sRecData = MyConvert.ByteArrayToString(recData);
                // A header needs at least 18 characters: '<' plus the 17-character MAC. Shorter
                // datagrams are dropped.
                if (sRecData == null || sRecData.Length < 18) continue;
                string mac = sRecData.Substring(1, 17);    // <01:06:29:B4:EA:CE>要获取的是：01:06:29:B4:EA:CE
                if (exeStatus == enExeStatus.RADIO)
                {
                    // Name and ping-state replies also end in "OK\r\n" but carry a '+' field.
                    if (sRecData.Contains("OK\r\n") && !sRecData.Contains("+"))
                    {
                        // Registers the responder, then, after 10 ms, asks it for its name. The
                        // name reply returns here through the "+NAME:" branch.
                        AskRadioAT(sRecData, mac, remotePoint.Address.ToString());
                        Thread.Sleep(10);
                        GetDeviceName(mac, remotePoint.Address.ToString());
                    }
                    else if (sRecData.Contains("+NAME:"))
                    {
                        Thread.Sleep(10);
                        AskGetDeviceName(sRecData, mac);
                    }
                    else if (sRecData.Contains("+PINGSTAT:"))
                    {
                        AskGetLinkStat(sRecData, mac);
                    }
                }
                else
                {
                    // Any state other than RADIO is handled by the request/reply state machine.
                    ProssData(mac, remotePoint.Address.ToString(), sRecData);
                }
            }
        }

        public static void ProssData(string mac, string ip, string recCmd)
        {
            // Each GET case shows the tagged value, then sends the next query, which also moves
            // exeStatus on. The read chain is DHCP, GATEWAY, MASK, IP, PINGIP, NAME, PINGPARAM.
            switch (exeStatus)
            {
                case enExeStatus.GETDHCPASK:
                    // The first reply of the read chain turns the UI controls on. Both callbacks
                    // must be assigned, or Invoke throws on the receive thread.
                    controlsEnable.Invoke(true);
                    ResetControls.Invoke(false);
                    AskGetCmd(recCmd, "+DHCP:", SetGetDHCP);
                    SendGetCmd(mac, ip, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK);
                    break;
                case enExeStatus.GETGATEWAYASK:
                    AskGetCmd(recCmd, "+GATEWAY:", SetGetGateWay);
                    SendGetCmd(mac, ip, "AT+MASK=?\r\n", enExeStatus.GETMASKASK);
                    break;
                case enExeStatus.GETMASKASK:
                    AskGetCmd(recCmd, "+MASK:", SetGetMask);
                    SendGetCmd(mac, ip, "AT+IP=?\r\n", enExeStatus.GETIPASK);
                    break;
                case enExeStatus.GETIPASK:
                    AskGetCmd(recCmd, "+IP:", SetGetIP);
                    SendGetCmd(mac, ip, "AT+PINGIP=?\r\n", enExeStatus.GETDIPASK);
                    break;
                case enExeStatus.GETDIPASK:
                    AskGetCmd(recCmd, "+PINGIP:", SetGetPingIP);
                    SendGetCmd(mac, ip, "AT+NAME=?\r\n", enExeStatus.GETNAMEASK);
                    break;
                case enExeStatus.GETNAMEASK:
                    AskGetCmd(recCmd, "+NAME:", SetGetName);
                    SendGetCmd(mac, ip, "AT+PINGPARAM=?\r\n", enExeStatus.GETPINGPARAM);
                    break;
                case enExeStatus.GETPINGPARAM:
                    AskGetCmd(recCmd, "+PINGPARAM:", SetGetPingParam);
                    // End of the read chain; no further query is sent.
                    break;
                // Link state and time-switch queries are single request/reply pairs with no
                // follow-up.
                case enExeStatus.GETLINKSTATASK:
                    AskGetCmd(recCmd, "+PINGSTAT:", SetGetLinkStat);
                    break;
                case enExeStatus.GETTIMESWASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw);
                    break;
                case enExeStatus.GETTIMESW2ASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw2);
                    break;
                // Write chain: echo the acknowledgement, wait, then send the next setting read
                // from its delegate. The order is GATEWAY, MASK, IP, PINGIP, NAME, PINGPARAM.
                case enExeStatus.SETDHCPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);//非常重要
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETGATEWAYASK, "GATEWAY", SetGetGateWay);
                    break;
                case enExeStatus.SETGATEWAYASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMASKASK, "MASK", SetGetMask);
                    break;
                case enExeStatus.SETMASKASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIPASK, "IP", SetGetIP);
                    break;
                case enExeStatus.SETIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDIPASK, "PINGIP", SetGetPingIP);
                    break;
                case enExeStatus.SETDIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETNAMEASK, "NAME", SetGetName);
                    break;
                case enExeStatus.SETNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETPINGPARAM, "PINGPARAM", SetGetPingParam);
                    break;
                case enExeStatus.SETPINGPARAM:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // After the last write, the whole read chain runs again from DHCP so the UI
                    // shows what the module now holds.
                    SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK);
                    break;
                case enExeStatus.DEFAULTASK:
                case enExeStatus.RSTASK:
                case enExeStatus.MANUALSENDASK:
                    AskSendSetCmd(recCmd);
                    // Only a factory-default reply triggers a re-read, 2 s later. Reset and manual
                    // replies are just echoed.
                    if (exeStatus == enExeStatus.DEFAULTASK)
                    {
                        Thread.Sleep(2000);
                        SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK);
                    }
                    break;
                // RADIO replies never reach here; the receive thread handles them directly.
                case enExeStatus.RADIO:
                    break;
                default:
                    break;
            }
        }

        //查看有无items
        public static void RadioAT()
        {
            // Sets RADIO before sending, so that every reply to the all-zero target header is
            // treated as a discovery answer.
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            exeStatus = enExeStatus.RADIO;
            string send = "<00:00:00:00:00:00>," + "<" + GetLocalMAC(csni) + ">,AT\r\n";
            byte[] sendBuff = MyConvert.StringToByteArray(send);
            udp.Send(sendBuff, sendBuff.Length, remote);
        }

        /// <summary>
        /// The channel is fixed at 1. With no argument it sends "AT+TIMESW=1,1?\r\n" and expects
        /// GETTIMESWASK. With any argument it sends "AT+TIMESW=1,3?\r\n" and expects GETTIMESW2ASK;
        /// the argument's text is not sent.
        /// </summary>
        public static void ReadTimeSw(string atCmd = null)
        {

            timeSwCh = 1;
            if (atCmd == null)
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK);
            else
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", enExeStatus.GETTIMESW2ASK);
        }
        //查看有无items应答函数
        public static void AskRadioAT(string recCmd, string mac, string ip)
        {
            // Ver and DeviceName start as a single space and linkStat as null. The name and
            // PINGSTAT replies fill them in later.
            if (recCmd.Contains("OK\r\n"))
            {
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    CDeviceInfo cDeviceInfoTmp = new CDeviceInfo();
                    cDeviceInfoTmp.MAC = mac;
                    cDeviceInfoTmp.IP = ip;
                    cDeviceInfoTmp.Ver = " ";
                    cDeviceInfoTmp.DeviceName = " ";
                    cDeviceInfoTmp.linkStat = null;
                    if (!_dicCDviceInfo.ContainsKey(mac))
                        _dicCDviceInfo.Add(mac, cDeviceInfoTmp);
                }
            }
        }

        //应AT指令提示OK时提前获取设备名称
        public static void GetDeviceName(string mac, string ip)
        {
            // Leaves exeStatus at RADIO, so the "+NAME:" reply is routed back to AskGetDeviceName
            // by the receive thread.
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string send = "<" + mac + ">," + "<" + GetLocalMAC(csni) + ">,AT+NAME=?\r\n";
            byte[] sendBuff = MyConvert.StringToByteArray(send);
            udp.Send(sendBuff, sendBuff.Length, remote);
        }
        //广播应答设备名称函数
        public static void AskGetDeviceName(string recCmd, string mac)
        {
            // During discovery it stores the name and asks the same MAC for its link state,
            // keeping RADIO. Replies from MACs not in the dictionary are ignored.
            if (exeStatus == enExeStatus.RADIO)
            {
                CDeviceInfo deviceInfo;
                if (!_dicCDviceInfo.TryGetValue(mac, out deviceInfo)) return;
                deviceInfo.DeviceName = GetStringVal(recCmd);
                SendGetCmd(mac, _radioIP, "AT+PINGSTAT=?\r\n", enExeStatus.RADIO);
            }
            else
            {
                // Outside discovery the name goes into cKPParamGet and to SetGetName, which must
                // then be assigned.
                if (recCmd.Contains("+NAME:"))
                {
                    cKPParamGet.name = GetStringVal(recCmd);
                    SetGetName.Invoke(cKPParamGet.name);
                }
                else
                {
                }
            }

        }

        //广播应答连接状态函数
        public static void AskGetLinkStat(string recCmd, string mac)
        {
            // Unknown MACs are ignored. Otherwise it stores the state and asks ShowdgvDeviceList,
            // which must be assigned, to show that device's row.
            CDeviceInfo deviceInfo;
            if (!_dicCDviceInfo.TryGetValue(mac, out deviceInfo)) return;
            deviceInfo.linkStat = GetStringVal(recCmd);
            ShowdgvDeviceList.Invoke(mac);
        }


        //手动发送AT指令
        public static void ManualSendAtCmd(string atCmd)
        {
            // MANUALSENDASK makes ProssData only echo whatever comes back.
            SendGetCmd(_currSelectMac, _radioIP, atCmd, enExeStatus.MANUALSENDASK);
        }


        /// <summary>
        /// exeStatus is set before udp.Send because the reply can reach the receive thread right
        /// after sending. The command text is not echoed during discovery.
        /// </summary>
        public static void SendGetCmd(string mac, string ip, string atCmd, enExeStatus stat)
        {
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string send = "<" + mac + ">," + "<" + GetLocalMAC(csni) + ">," + atCmd;
            byte[] sendBuff = MyConvert.StringToByteArray(send);
            exeStatus = stat;
            if (stat != enExeStatus.RADIO) if (DisplayMsg != null) DisplayMsg.Invoke(atCmd);
            udp.Send(sendBuff, sendBuff.Length, remote);


        }
        /// <summary>
        /// 接收模块的查询返回命令
        /// </summary>
        /// <param name="showDisplay">显示函数</param>
        public static void AskGetCmd(string recCmd, string JudgeStr, SetGetDelegate showDisplay)
        {
            // Echoes the reply from after its first comma, indented six spaces. If the reply has
            // no comma, IndexOf gives -1, so the whole reply is shown.
            if (DisplayMsg != null) DisplayMsg.Invoke("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            // Only a reply carrying the expected tag is passed to the callback; other replies are
            // just echoed.
            if (recCmd.Contains(JudgeStr))
            {
                string val = GetStringVal(recCmd);
                if (showDisplay != null) showDisplay.Invoke(val);
            }
            else
            {
            }
        }
        //有参数设置指令----老版本
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, SetGetDelegate getParam)
        {
            // Builds "AT+<name>=<value>\r\n" from the delegate's current value. The five-argument
            // calls in ProssData bind to this overload, because C# prefers a candidate that needs
            // no default parameters.
            exeStatus = stat;
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string send = "<" + mac + ">," + "<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam.Invoke(null) + "\r\n";
            byte[] sendBuff = MyConvert.StringToByteArray(send);
            DisplayMsg.Invoke(send.Substring(send.IndexOf('T') - 1, send.Length - (send.IndexOf('T') - 1)));
            udp.Send(sendBuff, sendBuff.Length, remote);
        }
        //有参数设置指令----老版本
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, SetGetDelegate getParam, string action = null)
        {
            // Same as the overload above, but it passes action to the delegate instead of null, so
            // the delegate can supply a value for that action.
            exeStatus = stat;
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string send = "<" + mac + ">," + "<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam.Invoke(action) + "\r\n";
            byte[] sendBuff = MyConvert.StringToByteArray(send);
            DisplayMsg.Invoke(send.Substring(send.IndexOf('T') - 1, send.Length - (send.IndexOf('T') - 1)));
            udp.Send(sendBuff, sendBuff.Length, remote);
        }

        public static void AskSendSetCmd(string recCmd)
        {
            // Echoes the acknowledgement the same way as AskGetCmd. DisplayMsg must be assigned.
            DisplayMsg.Invoke("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            if (recCmd.Contains("OK\r\n"))
            {
            }
            else
            {

            }
        }

    }

}
