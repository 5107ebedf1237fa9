/*
 * Configures networked devices with AT commands over UDP: each datagram is framed as "<target
 * MAC>,<local MAC>,command" and sent to _radioIP on port 5000, and one background thread reads the
 * replies from the same UdpClient. The shared field exeStatus names the reply expected next; each
 * send sets it and the receive thread dispatches on it, so every handled reply sets off the next
 * command of a fixed chain. RadioAT starts discovery, which fills _dicCDviceInfo and then asks
 * each device for its name and link status. Values move between replies and the form through the
 * SetGetDelegate fields, which are called with null to read and with a string to store.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Threading;
using System.Runtime;

using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace MyLib2018
{
    /// <summary>
    /// All state is static, so the class works as one process-wide controller, and exeStatus can
    /// hold only one expected reply at a time.
    /// </summary>
    public class CTCP232
    {
        /// <summary>
        /// Used both for the device-list refresh, which receives a MAC, and for DisplayMsg, which
        /// receives text to show.
        /// </summary>
        public delegate void Showdgv(string mac);

        public delegate void ControlDelegate(bool flag = false);

        public delegate string SetGetDelegate(string val=null);
        public delegate void QueryDelegate();
        //IP配置参数

        //线程发送数据间隔
        public static int dlyTimems = 250;
        //线程发送数据间隔
        public static int readDkyTimems = 100;
        /// <summary>
        /// Bound to local port 0, so the OS picks a free port. The same client sends every command
        /// and is read by the receive thread, so replies come back to the port the requests left
        /// from.
        /// </summary>
        public static UdpClient udp = new UdpClient(0);
        /// <summary>
        /// MAC written into the target field of set, default, reset, manual and time-switch
        /// commands. The read chain in ProssData instead follows the MAC taken from each reply.
        /// </summary>
        public static string _currSelectMac = "";
        /// <summary>
        /// Destination of every datagram, on port 5000. The default is the limited broadcast
        /// address, so the target is named only by the MAC field of the message.
        /// </summary>
        public static string _radioIP = "255.255.255.255";

        /// <summary>
        /// Stays null until CreateRecThread starts the receive loop; the null check there keeps a
        /// second call from starting another reader.
        /// </summary>
        public static Thread _clientRecThread = null;

        /// <summary>
        /// Selected network card. GetLocalMAC matches its Description against CReadNetCard._nciList
        /// to fill the sender field of every message.
        /// </summary>
        public static CSimpleNetInfo csni = new CSimpleNetInfo();
        /// <summary>
        /// Written by each send just before the datagram leaves, and read by the receive thread to
        /// decide how to treat the next reply.
        /// </summary>
        public static enExeStatus exeStatus = enExeStatus.FREE;
        public static enSoftSystemType softSystemType = enSoftSystemType.UpgradeFirmware433Soft;
        /// <summary>
        /// Discovered devices, keyed by the 17-character MAC taken from the reply. AskRadioAT fills
        /// it, and the name and link-status replies update the entries.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();
        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>();
        public static bool extFlag = true;
        //是否执行单独查询
        public static bool queryOneFlag = false;
        //定时开关
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();
        public static int readAllTimeSwFlag = 0;
        /// <summary>
        /// Channel used in time-switch queries; ReadTimeSw sets it to 1 before building the
        /// command.
        /// </summary>
        public static int timeSwCh = 0;//当前执行的定时开关通道
        //设备设置参数


        public static Showdgv ShowdgvDeviceList = null;
        /// <summary>
        /// Receives each command sent and each reply received. SendSetCmd and AskSendSetCmd call it
        /// without a null check, so it must be assigned before any write sequence.
        /// </summary>
        public static Showdgv DisplayMsg = null;
        public static SetGetDelegate SetGetGateWay = null;
        public static SetGetDelegate SetGetMask = null;
        public static SetGetDelegate SetGetIP  = null;
        public static SetGetDelegate SetGetPort = null;
        public static SetGetDelegate SetGetDHCP = null;
        public static SetGetDelegate SetGetDynPort = null;
        public static SetGetDelegate SetGetModel = null;
        public static SetGetDelegate SetGetDNSEN = null;
        /// <summary>
        /// Holds either the DIP or the DOMAINNAME value; which one depends on the DNSEN value at
        /// that moment.
        /// </summary>
        public static SetGetDelegate SetGetDIPandDomainName = null;
        public static SetGetDelegate SetGetDPort = null;
        public static SetGetDelegate SetGetLinkStat = null;
        public static SetGetDelegate SetGetName = null;
        public static SetGetDelegate SetGetTcpreg = null;
        public static SetGetDelegate SetGetUsrreg = null;
        public static SetGetDelegate SetGetHeart = null;
        public static SetGetDelegate SetGetTHearTDT = null;
        public static SetGetDelegate SetGetTime = null;



        public static SetGetDelegate SetGetOCMOD = null;
        public static SetGetDelegate SetGetUART = null;
        public static SetGetDelegate SetGetUARTMod = null;
        public static SetGetDelegate SetGetWID = null;
        public static SetGetDelegate SetGetTheartEn = null;
        public static SetGetDelegate SetGetTheartIM = null;
        public static SetGetDelegate SetGetRestIM = null;
        public static SetGetDelegate SetGetPackByte = null;
        public static SetGetDelegate SetGetPackLen = null;
        public static SetGetDelegate SetGetUheartEn = null;
        public static SetGetDelegate SetGetUheartIm = null;
        public static SetGetDelegate SetGetUhearTDT = null;
        public static SetGetDelegate SetGetTimeSw = null;
        public static SetGetDelegate SetGetTimeSw2 = null;
        public static QueryDelegate QueryTimeSw = null;
        public static QueryDelegate QueryTimeSw2 = null;

        /// <summary>
        /// Receives true when a full read begins (see the DHCP case in ProssData).
        /// </summary>
        public static ControlDelegate controlsEnable = null;
        public static ControlDelegate ResetControls = null;

        /// <summary>
        /// Returns the MAC of the adapter whose Description equals sni.Description, with a colon
        /// after every two characters; for example, "001A2B3C4D5E" becomes "00:1A:2B:3C:4D:5E". If
        /// no adapter matches, the all-zero form below is returned. The address string needs at
        /// least 12 characters, or Substring throws.
        /// </summary>
        public static string GetLocalMAC(CSimpleNetInfo sni)
        {
            string macStr = "00:00:00:00:00:00";
            // Runs on every send, so a change of csni affects the very next message.
            foreach(NetCardInfo nci in CReadNetCard._nciList)
            {
                if(sni.Description== nci.adapter.Description)
                {
                    string localMAC = nci.adapter.GetPhysicalAddress;

                    macStr = localMAC.Substring(0, 2) + ":" + localMAC.Substring(2, 2) + ":" +
                        localMAC.Substring(4, 2) + ":" + localMAC.Substring(6, 2) + ":" +
                        localMAC.Substring(8, 2) + ":" + localMAC.Substring(10, 2);
                    // The first match wins if several adapters share a Description.
                    break;
                }
            }
            return macStr;
        }

        /// <summary>
        /// 清除发现到的设备
        /// </summary>
        public static void ClearDicCDviceInfo()
        {
            if (_dicCDviceInfo.Count > 0) _dicCDviceInfo.Clear();
        }
        /// <summary>
        /// 获取回复指令中的回复值
        /// </summary>
        /// <param name="recCmd"></param>
        /// <returns></returns>
        public static string GetStringVal(string recCmd)
        {
            // Searching from the first '+' skips the colons inside the MAC fields. For
            // "<AA:..>,<BB:..>,+NAME:Dev1\r\nOK\r\n" the slice is "+NAME:Dev1\r\nOK\r\n", with the
            // colon at 5 and the CR at 10, so 4 characters, "Dev1", are returned.
            int plusIndex = recCmd.IndexOf('+');
            if (plusIndex < 0) return string.Empty;
            string str = recCmd.Substring(plusIndex);
            int colonIndex = str.IndexOf(':');
            int crIndex = str.IndexOf('\r');
            // A missing colon, or a CR before it, gives an empty string. A CR right after the
            // colon also yields empty text, through a zero-length Substring.
            if (colonIndex < 0 || crIndex <= colonIndex) return string.Empty;
            str=str.Substring(colonIndex + 1, crIndex - colonIndex - 1);
            return str;
        }
        /// <summary>
        /// 创建web端数据接收线程
        /// </summary>
        public static void CreateRecThread()
        {
            if (_clientRecThread == null)
            {
                _clientRecThread = new Thread(ClientRecThread);
                // Background, so the blocking loop does not keep the process alive at exit.
                _clientRecThread.IsBackground = true;
                _clientRecThread.Start();
            }
        }
        /// <summary>
        /// web端数据接收线程
        /// </summary>
        public static void ClientRecThread()
        {
            // Receive overwrites this with the sender's endpoint, whose address is passed on as
            // the device IP.
            IPEndPoint ip = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                // Blocks until a datagram arrives; the loop has no exit.
                byte[] rec = udp.Receive(ref ip);
                string recCmd = MyConvert.ByteArrayToString(rec);
                // At least 18 characters are needed for the slice below, which takes characters 1
                // to 17, the MAC inside the leading "<xx:xx:xx:xx:xx:xx>" field.
                if (recCmd == null || recCmd.Length < 18) continue;
                string mac = recCmd.Substring(1, 17);

                // During discovery, replies are routed by their content; in every other state they
                // go to ProssData, which routes by exeStatus.
                if (exeStatus == enExeStatus.RADIO)
                {
                    
                    // A discovery answer is a bare OK; name and link-status replies also end in
                    // "OK\r\n" but carry a '+' field and go to their own branches.
                    if (recCmd.Contains("OK\r\n") && !recCmd.Contains("+"))
                    {
                        // Records the device, then asks for its name. The name reply comes back to
                        // the +NAME branch because exeStatus is still RADIO.
                        AskRadioAT(recCmd, mac, ip.Address.ToString());
                        Thread.Sleep(10);
                        GetDeviceName(mac, ip.Address.ToString());
                    }
                    else if (recCmd.Contains("+NAME:"))
                    {
                        Thread.Sleep(10);
                        AskGetDeviceName(recCmd, mac);
                    }
                    else if (recCmd.Contains("+LINKSTAT:"))
                    {
                        // Last step of discovery for one device; AskGetLinkStat refreshes its row.
                        AskGetLinkStat(recCmd, mac);
                    }
                }
                else
                {
                    // Runs on this thread, so the sleeps and delegate calls inside ProssData hold
                    // off reading any further datagram.
                    ProssData(mac, ip.Address.ToString(), recCmd);                   
                }
            }
        }

        /// <summary>
        /// 处理收到的数据
        /// </summary>
        /// <param name="recCmd"></param>
        /// <param name="recIP"></param>
        public static void ProssData(string mac,string ip,string recCmd)
        {
            // Each case parses the reply its state expects and usually sends the next command, and
            // that send sets the next state. The read chain is DHCP, GATEWAY, MASK, IP, DYNPORT,
            // PORT, MODEL, DNSEN, DIP or DOMAINNAME, DPORT, NAME, WID, RESTIM, TCPREG, USRREG,
            // THEARTEN, THEARTIM, THEARTDT, UART, PACKBYTE, PACKLEN, UHEARTEN, UHEARTIM, UHEARTDT.
            // A reply lacking the expected key stores nothing but still advances the chain. States
            // without a case ignore the datagram.
            switch (exeStatus)
            {
                //读取网关
                case enExeStatus.GETDHCPASK:
                    // The DHCP reply opens a full read, so the form controls are enabled and reset
                    // here. Both delegates are called without a null check.
                    controlsEnable(true);
                    
                    ResetControls(false);
                    AskGetCmd(recCmd, "+DHCP:", SetGetDHCP);
                    // From here on, each next query targets the MAC of the device that just
                    // answered, not _currSelectMac.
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
                    SendGetCmd(mac, ip, "AT+DYNPORT=?\r\n", enExeStatus.GETDYNPORTASK);
                    break;
                case enExeStatus.GETDYNPORTASK:
                    AskGetCmd(recCmd, "+DYNPORT:", SetGetDynPort);
                    SendGetCmd(mac, ip, "AT+PORT=?\r\n", enExeStatus.GETPORTASK);
                    break;
                case enExeStatus.GETPORTASK:
                    AskGetCmd(recCmd, "+PORT:", SetGetPort);
                    SendGetCmd(mac, ip, "AT+MODEL=?\r\n", enExeStatus.GETMODELASK);
                    break;
                case enExeStatus.GETMODELASK:
                    AskGetCmd(recCmd, "+MODEL:", SetGetModel);
                    SendGetCmd(mac, ip, "AT+DNSEN=?\r\n", enExeStatus.GETDNSENASK);
                    break;
                case enExeStatus.GETDNSENASK:
                    AskGetCmd(recCmd, "+DNSEN:", SetGetDNSEN);
                    // Reads back the DNSEN value just stored to pick the next query. Both branches
                    // wait in GETDIPASK.
                    if (SetGetDNSEN(null) == "0")
                    {
                        SendGetCmd(mac, ip, "AT+DIP=?\r\n", enExeStatus.GETDIPASK);
                    }
                    else
                    {
                        SendGetCmd(mac, ip, "AT+DOMAINNAME=?\r\n", enExeStatus.GETDIPASK);
                    }
                    
                    break;
                case enExeStatus.GETDIPASK:
                    // Checked again because GETDIPASK serves both replies, and the expected key
                    // must match the query that was sent.
                    if(SetGetDNSEN(null) == "0")
                        AskGetCmd(recCmd, "+DIP:", SetGetDIPandDomainName);
                    else
                        AskGetCmd(recCmd, "+DOMAINNAME:", SetGetDIPandDomainName);
                    SendGetCmd(mac, ip, "AT+DPORT=?\r\n", enExeStatus.GETDPORTASK);
                    break;
                case enExeStatus.GETDPORTASK:
                    AskGetCmd(recCmd, "+DPORT:", SetGetDPort);
                    SendGetCmd(mac, ip, "AT+NAME=?\r\n", enExeStatus.GETNAMEASK);
                    break;
                case enExeStatus.GETNAMEASK:
                    AskGetCmd(recCmd, "+NAME:", SetGetName);
                    SendGetCmd(mac, ip, "AT+WID=?\r\n", enExeStatus.GETWIDASK);
                    break;
                case enExeStatus.GETWIDASK:
                    AskGetCmd(recCmd, "+WID:", SetGetWID);
                    SendGetCmd(mac, ip, "AT+RESTIM=?\r\n", enExeStatus.GETRESTIMASK);
                    break;
                case enExeStatus.GETRESTIMASK:
                    AskGetCmd(recCmd, "+RESTIM:", SetGetRestIM);
                    SendGetCmd(mac, ip, "AT+TCPREG=?\r\n", enExeStatus.GETTCPREGASK);
                    break;
                case enExeStatus.GETTCPREGASK:
                    AskGetCmd(recCmd, "+TCPREG:", SetGetTcpreg);
                    SendGetCmd(mac, ip, "AT+USRREG=?\r\n", enExeStatus.GETUSRREGASK);
                    break;
                case enExeStatus.GETUSRREGASK:
                    AskGetCmd(recCmd, "+USRREG:", SetGetUsrreg);
                    SendGetCmd(mac, ip, "AT+THEARTEN=?\r\n", enExeStatus.GETTHEARTENASK);
                    break;
                case enExeStatus.GETTHEARTENASK:
                    AskGetCmd(recCmd, "+THEARTEN:", SetGetTheartEn);
                    SendGetCmd(mac, ip, "AT+THEARTIM=?\r\n", enExeStatus.GETTHEARTIMASK);
                    break;
                case enExeStatus.GETTHEARTIMASK:
                    AskGetCmd(recCmd, "+THEARTIM:", SetGetTheartIM);
                    SendGetCmd(mac, ip, "AT+THEARTDT=?\r\n", enExeStatus.GETTHEARTDTASK);
                    break;
                case enExeStatus.GETTHEARTDTASK:
                    AskGetCmd(recCmd, "+THEARTDT:", SetGetTHearTDT);
                    SendGetCmd(mac, ip, "AT+UART=?\r\n", enExeStatus.GETUARTASK);
                    break;
                case enExeStatus.GETUARTASK:
                    AskGetCmd(recCmd, "+UART:", SetGetUART);
                    SendGetCmd(mac, ip, "AT+PACKBYTE=?\r\n", enExeStatus.GETPACKBYTEASK);
                    break;
                case enExeStatus.GETPACKBYTEASK:
                    AskGetCmd(recCmd, "+PACKBYTE:", SetGetPackByte);
                    SendGetCmd(mac, ip, "AT+PACKLEN=?\r\n", enExeStatus.GETPACKLENASK);
                    break;
                case enExeStatus.GETPACKLENASK:
                    AskGetCmd(recCmd, "+PACKLEN:", SetGetPackLen);
                    SendGetCmd(mac, ip, "AT+UHEARTEN=?\r\n", enExeStatus.GETUHEARTENASK);
                    break;
                case enExeStatus.GETUHEARTENASK:
                    AskGetCmd(recCmd, "+UHEARTEN:", SetGetUheartEn);
                    SendGetCmd(mac, ip, "AT+UHEARTIM=?\r\n", enExeStatus.GETUHEARTIMASK);
                    break;
                case enExeStatus.GETUHEARTIMASK:
                    AskGetCmd(recCmd, "+UHEARTIM:", SetGetUheartIm);
                    SendGetCmd(mac, ip, "AT+UHEARTDT=?\r\n", enExeStatus.GETUHEARTDTASK);
                    break;
                // End of the read chain. No further send follows, so exeStatus stays here and any
                // later datagram is parsed as another UHEARTDT reply.
                case enExeStatus.GETUHEARTDTASK:
                    AskGetCmd(recCmd, "+UHEARTDT:", SetGetUhearTDT);
                    break;
                // Time-switch replies end their exchange once the value is stored.
                case enExeStatus.GETTIMESWASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw);
                    break;
                case enExeStatus.GETTIMESW2ASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw2);
                    break;
                //设置网关
                case enExeStatus.SETDHCPASK:
                    // Each set reply is shown, then the thread waits dlyTimems before sending the
                    // next field. The chain moves on whether or not the reply holds OK.
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // GATEWAY, MASK and IP are written only when the DHCP value reads "0";
                    // otherwise the chain jumps to DYNPORT.
                    if (SetGetDHCP(null) == "0")
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETGATEWAYASK, "GATEWAY",SetGetGateWay);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort);
                    break;
                case enExeStatus.SETGATEWAYASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMASKASK, "MASK",SetGetMask);
                    break;
                case enExeStatus.SETMASKASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIPASK, "IP", SetGetIP);
                    break;
                case enExeStatus.SETIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort);
                    break;
                // Example: with DHCP "0" and DYNPORT "1", the writes go DHCP, GATEWAY, MASK, IP,
                // DYNPORT, then MODEL, skipping PORT.
                case enExeStatus.SETDYNPORTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // PORT is written only when DYNPORT reads "0"; otherwise MODEL follows
                    // directly.
                    if (SetGetDynPort(null) == "0")
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETPORTASK, "PORT", SetGetPort);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODELASK, "MODEL", SetGetModel);
                    break;
                case enExeStatus.SETPORTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODELASK, "MODEL", SetGetModel);
                    break;
                case enExeStatus.SETMODELASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDNSENASK, "DNSEN", SetGetDNSEN);
                    break;
                case enExeStatus.SETDNSENASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    if (SetGetDNSEN(null) == "0")
                    {
                        // Writes DIP or DOMAINNAME from the same delegate, depending on DNSEN.
                        // Both replies share the case below, which moves on to DPORT.
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDIPASK, "DIP", SetGetDIPandDomainName);
                    }
                    else
                    {
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDOMAINNAMEASK, "DOMAINNAME", SetGetDIPandDomainName);
                    }

                    break;
                case enExeStatus.SETDIPASK:
                case enExeStatus.SETDOMAINNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDPORTASK, "DPORT", SetGetDPort);
                    break;
                case enExeStatus.SETDPORTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETNAMEASK, "NAME", SetGetName);
                    break;
                case enExeStatus.SETNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETWIDASK, "WID", SetGetWID);
                    break;
                case enExeStatus.SETWIDASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // From WID the write order is TCPREG, USRREG, RESTIM, unlike the read chain's
                    // RESTIM, TCPREG, USRREG.
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTCPREGASK, "TCPREG", SetGetTcpreg);
                    break;
                case enExeStatus.SETTCPREGASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUSRREGASK, "USRREG", SetGetUsrreg);
                    break;
                case enExeStatus.SETUSRREGASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETRESTIMASK, "RESTIM", SetGetRestIM);
                    break;
                case enExeStatus.SETRESTIMASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTHEARTENASK, "THEARTEN", SetGetTheartEn);
                    break;
                case enExeStatus.SETTHEARTENASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTHEARTIMASK, "THEARTIM", SetGetTheartIM);
                    break;
                case enExeStatus.SETTHEARTIMASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTHEARTDTASK, "THEARTDT", SetGetTHearTDT);
                    break;
                case enExeStatus.SETTHEARTDTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUARTASK, "UART", SetGetUART);
                    break;
                case enExeStatus.SETUARTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETPACKBYTEASK, "PACKBYTE", SetGetPackByte);
                    break;
                case enExeStatus.SETPACKBYTEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETPACKLENASK, "PACKLEN", SetGetPackLen);
                    break;
                case enExeStatus.SETPACKLENASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUHEARTENASK, "UHEARTEN", SetGetUheartEn);
                    break;
                case enExeStatus.SETUHEARTENASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUHEARTIMASK, "UHEARTIM", SetGetUheartIm);
                    break;
                case enExeStatus.SETUHEARTIMASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUHEARTDTASK, "UHEARTDT", SetGetUhearTDT);
                    break;
                case enExeStatus.SETUHEARTDTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // After the last write the settings are read back starting at GATEWAY, so the
                    // DHCP step and its control reset are skipped.
                    SendGetCmd(_currSelectMac, _radioIP, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK);
                    break;
                case enExeStatus.DEFAULTASK:
                case enExeStatus.RSTASK:
                case enExeStatus.MANUALSENDASK:
                    AskSendSetCmd(recCmd);
                    // DEFAULT waits 2 s and then reads everything again from DHCP. RST and manual
                    // replies are only shown.
                    if (exeStatus == enExeStatus.DEFAULTASK)
                    {
                        Thread.Sleep(2000);
                        SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK);
                    }
                    
                    break;
            }
        }
        /// <summary>
        /// 发送广播用AT指令
        /// </summary>
        public static void RadioAT()
        {
            // Sends a bare AT with the all-zero target field. exeStatus becomes RADIO before
            // sending, so the replies reach the discovery branch.
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            exeStatus = enExeStatus.RADIO;
            string str = "<00:00:00:00:00:00>,<" + GetLocalMAC(csni) + ">,AT\r\n";
            byte[] data = MyConvert.StringToByteArray(str);
            udp.Send(data, data.Length, ipe);          
        }
        public static void ReadTimeSw(string atCmd=null)
        {
            // The channel is always 1, and atCmd only selects the variant. Null sends
            // "AT+TIMESW=1,1?" into GETTIMESWASK; any other value sends "AT+TIMESW=1,3?" into
            // GETTIMESW2ASK, and its text does not enter the command.
            timeSwCh = 1;
            if(atCmd==null)
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK);
            else
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", enExeStatus.GETTIMESW2ASK);
        }
        /// <summary>
        /// 询问处理一个发送的AT指令
        /// </summary>
        /// <param name="recCmd"></param>
        public static void AskRadioAT(string recCmd,string mac, string ip)
        {
            if (recCmd.Contains("OK\r\n"))
            {
                // Only the first reply per MAC is kept, so a device answering again from another
                // IP keeps its first address. Ver and DeviceName start as a single space, and the
                // +NAME reply later replaces DeviceName.
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    CDeviceInfo cDeviceInfo = new CDeviceInfo();
                    cDeviceInfo.MAC = mac;
                    cDeviceInfo.IP = ip;
                    cDeviceInfo.Ver = " ";
                    cDeviceInfo.DeviceName = " ";
                    
                    if (!_dicCDviceInfo.ContainsKey(mac))
                        _dicCDviceInfo.Add(mac, cDeviceInfo);
                    
                }
            }
        }

        /// <summary>
        /// 获取设备名
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        public static void GetDeviceName(string mac, string ip)
        {
            // Sent to _radioIP like every other command. exeStatus is left at RADIO, so the +NAME
            // reply reaches the discovery branch.
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string str = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+NAME=?\r\n";
            byte[] data = MyConvert.StringToByteArray(str);
            udp.Send(data, data.Length, ipe);
        }
        /// <summary>
        /// 询问并得到设备名
        /// </summary>
        /// <param name="recCmd"></param>
        /// <param name="mac"></param>
        public static void AskGetDeviceName(string recCmd, string mac)
        {
            if (exeStatus == enExeStatus.RADIO)
            {
                CDeviceInfo deviceInfo;
                // Names from devices that AskRadioAT has not recorded are ignored.
                if (!_dicCDviceInfo.TryGetValue(mac, out deviceInfo)) return;
                deviceInfo.DeviceName = GetStringVal(recCmd);
                // Passing RADIO keeps the discovery routing and suppresses DisplayMsg for this
                // query.
                SendGetCmd(mac, _radioIP, "AT+LINKSTAT=?\r\n", enExeStatus.RADIO);
            }
            else
            {
                // Outside discovery, the name goes to cKPParamGet and to the form.
                if (recCmd.Contains("+NAME:"))
                {
                    cKPParamGet.name= GetStringVal(recCmd);
                    SetGetName(cKPParamGet.name);
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// 得到连接状态
        /// </summary>
        /// <param name="recCmd"></param>
        /// <param name="mac"></param>
        public static void AskGetLinkStat(string recCmd, string mac)
        {
            CDeviceInfo deviceInfo;
            // For an unknown MAC nothing is updated and no refresh happens.
            if (!_dicCDviceInfo.TryGetValue(mac, out deviceInfo)) return;
            deviceInfo.linkStat = GetStringVal(recCmd);
            // Called on the receive thread without a null check.
            ShowdgvDeviceList(mac);
        }

        public static void ManualSendAtCmd(string atCmd)
        {
            // The text is sent as given, so it must carry its own "\r\n". The reply is only shown
            // (MANUALSENDASK case).
            SendGetCmd(_currSelectMac, _radioIP, atCmd, enExeStatus.MANUALSENDASK);
        }
        /// <summary>
        /// 通过UDP发送读取型AT指令
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        /// <param name="at"></param>
        public static void SendGetCmd(string mac, string ip, string atCmd,enExeStatus stat)
        {
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string str = "<" + mac + ">,<" + GetLocalMAC(csni) + ">," + atCmd;
            byte[] data = MyConvert.StringToByteArray(str);
            // Set before Send, so a quick reply handled on the receive thread already sees the new
            // state.
            exeStatus = stat;
            // Discovery queries are not echoed.
            if (stat != enExeStatus.RADIO && DisplayMsg!=null) DisplayMsg(atCmd);
            udp.Send(data, data.Length, ipe);
        }

        /// <summary>
        /// 发送询问得到读取型AT指令的返回数据
        /// </summary>
        /// <param name="recCmd"></param>
        /// <param name="JudgeStr"></param>
        /// <param name="showDisplay"></param>
        public static void AskGetCmd(string recCmd,string JudgeStr,SetGetDelegate showDisplay)
        {
            // Shows the reply from after its first comma, dropping the leading MAC field. With no
            // comma, IndexOf gives -1 and the whole reply is shown.
            if(DisplayMsg!=null)  DisplayMsg("      "+ recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length -
                 (recCmd.IndexOf(',') + 1)));
            // Case-sensitive substring test. On a miss, the form value keeps its previous content.
            if (recCmd.Contains(JudgeStr))
            {
                string str = GetStringVal(recCmd);
                if (showDisplay != null) showDisplay(str);
            }
            else
            {
            }
        }

        /// <summary>
        /// Builds "&lt;mac&gt;,&lt;local MAC&gt;,AT+&lt;atCmd&gt;=&lt;value&gt;\r\n" from the value
        /// returned by getParam(null); a null value concatenates as empty text. Calls with five
        /// arguments bind to this overload, since C# prefers the candidate that needs no default
        /// arguments.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd,SetGetDelegate getParam)
        {
            exeStatus = stat;
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string str = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(null) + "\r\n";
            byte[] data = MyConvert.StringToByteArray(str);
            DisplayMsg(str.Substring(str.IndexOf('T')-1, str.Length - (str.IndexOf('T') - 1)));
            udp.Send(data, data.Length, ipe);
        }
        /// <summary>
        /// Same framing, but passes action to getParam instead of null, so the delegate can return
        /// a value for that action.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, SetGetDelegate getParam,string action=null)
        {
            exeStatus = stat;
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string str = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(action) + "\r\n";
            byte[] data = MyConvert.StringToByteArray(str);
            DisplayMsg(str.Substring(str.IndexOf('T') - 1, str.Length - (str.IndexOf('T') - 1)));
            udp.Send(data, data.Length, ipe);
        }
        /// <summary>
        /// 发送询问得到设置型AT指令的返回数据
        /// </summary>
        /// <param name="recCmd"></param>
        public static void AskSendSetCmd(string recCmd)
        {
            // Shows the reply without its leading MAC field, the same way AskGetCmd does.
            DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            if (recCmd.Contains("OK\r\n"))
            {
                
            }
            else
            {

            }
        }

    }
}
