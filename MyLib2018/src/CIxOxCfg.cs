/*
 * Configures network devices over UDP by exchanging framed AT commands. Every outgoing frame is
 * "<target MAC>,<local MAC>,AT...\r\n" sent to _radioIP on port 5000, either plain or encrypted
 * with aesKey behind a fixed prefix. A single background thread receives replies, works out
 * whether each one was encrypted, and routes it by the shared exeStatus. In RADIO discovery it
 * fills _dicCDviceInfo and chains NAME and then LINKSTAT queries. Otherwise ProssData acts as a
 * state machine: each reply is shown through a UI delegate, and the next command is sent after
 * exeStatus is set to the step that will interpret the next reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using System.Net;
using System.Windows.Forms;

namespace MyLib2018
{
    public class CIxOxCfg
    {
        /// <summary>
        /// Pause in milliseconds that ProssData inserts after each set acknowledgement before
        /// sending the next set command in the write chain.
        /// </summary>
        public static int dlyTimems = 30;
        public static int readDkyTimems = 100;
        /// <summary>
        /// Binding to port 0 lets the OS pick a free local port. The same socket sends every
        /// command and is read by ClientRecThread, so device replies addressed back to the sender
        /// are received here.
        /// </summary>
        public static System.Net.Sockets.UdpClient udp = new System.Net.Sockets.UdpClient(0);
        /// <summary>
        /// Target MAC used by the write chain, the time-switch reads, manual sends and the re-reads
        /// started after a write.
        /// </summary>
        public static string _currSelectMac = "";
        public static string _currSelectIP = "";
        /// <summary>
        /// Every send goes to this address on port 5000, whatever ip argument is passed. The
        /// default is the limited broadcast address, so devices are reached without knowing their
        /// IP.
        /// </summary>
        public static string _radioIP = "255.255.255.255";

        /// <summary>
        /// Holds the receiver thread so CreateRecThread starts it only once.
        /// </summary>
        public static Thread _clientRecThread = null;

        /// <summary>
        /// Selects the local adapter whose MAC GetLocalMAC puts in the second field of every frame.
        /// </summary>
        public static CSimpleNetInfo csni = new CSimpleNetInfo();
        /// <summary>
        /// Written before each send and read by the receive thread to decide what the next datagram
        /// means. FREE has no case in ProssData, so replies are ignored until a command has been
        /// sent.
        /// </summary>
        public static enExeStatus exeStatus = enExeStatus.FREE;
        public static enSoftSystemType softSystemType = enSoftSystemType.UpgradeFirmware433Soft;
        /// <summary>
        /// Devices found during RADIO discovery, keyed by the 17-character MAC taken from the first
        /// bracketed field of their reply.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();
        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>();

        /// <summary>
        /// When true, the read chain continues past DPORT into LINKSTAT and the write chain
        /// continues past DPORT into KPKEEP. When false, reading stops at DPORT and writing jumps
        /// straight to a re-read from GATEWAY.
        /// </summary>
        public static bool extFlag = true;
        public static bool queryOneFlag = false;
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();
        /// <summary>
        /// 0 means no bulk read. 1 reads channels 1 to 16 with the ",1?" form. 3 reads channels 1
        /// to 16 with ",1?" and then channels 1 to 16 again with ",3?".
        /// </summary>
        public static int readAllTimeSwFlag = 0;
        /// <summary>
        /// Channel number of the time-switch query in flight; it runs from 1 to 16.
        /// </summary>
        public static int timeSwCh = 0;

        public delegate void ControlDelegate(bool flag = false);
        public delegate void Showdgv(string mac);
        /// <summary>
        /// By usage, a handler called with a parsed reply value receives that value. When it is
        /// called with no argument, its returned string is the value compared or sent.
        /// </summary>
        public delegate string SetGetDelegate(string val = null);
        public delegate void QueryDelegate();
        public delegate void UpdateDelegate(string str);

        /// <summary>
        /// Called with a device MAC once its LINKSTAT has been stored. It is invoked without a null
        /// check, so it must be assigned before discovery.
        /// </summary>
        public static Showdgv ShowdgvDeviceList = null;
        /// <summary>
        /// Receives outgoing commands and six-space-indented replies. SendSetCmd and AskSendSetCmd
        /// call it without a null check, so it must be set before any write.
        /// </summary>
        public static Showdgv DisplayMsg = null;
        public static SetGetDelegate SetGetGateWay = null;
        public static SetGetDelegate SetGetMask = null;
        public static SetGetDelegate SetGetIP = null;
        public static SetGetDelegate SetGetPort = null;
        public static SetGetDelegate SetGetDHCP = null;
        public static SetGetDelegate SetGetDynPort = null;
        public static SetGetDelegate SetGetModel = null;
        public static SetGetDelegate SetGetDNSEN = null;
        public static SetGetDelegate SetGetDIPandDomainName = null;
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
        public static SetGetDelegate SetGetModBus = null;
        public static SetGetDelegate SetGetUnitTime = null;


        public static SetGetDelegate SetGetAesKey = null;
        public static SetGetDelegate SetGetAesEN = null;
        public static SetGetDelegate SetGetWG = null;

        public static SetGetDelegate SetGetTimeSw = null;
        public static SetGetDelegate SetGetTimeSw2 = null;
        public static QueryDelegate QueryTimeSw = null;
        public static QueryDelegate QueryTimeSw2 = null;

        /// <summary>
        /// Both are invoked without null checks when the DHCP reply opens the read chain:
        /// controlsEnable with true, ResetControls with its default false.
        /// </summary>
        public static ControlDelegate controlsEnable = null;
        public static ControlDelegate ResetControls = null;
        /// <summary>
        /// Given the replying device's IP once an AESKEY write is acknowledged.
        /// </summary>
        public static UpdateDelegate UpdateEncryptyEn2dgv = null;

        /// <summary>
        /// Every incoming datagram is first tried against this key, and encrypted sends also use
        /// it. aesEN selects encrypted sends for the read and write chains.
        /// </summary>
        public static string aesKey = "";
        public static bool aesEN = false;

        /// <summary>
        /// Gap in milliseconds between the plain and the encrypted discovery broadcasts in RadioAT.
        /// </summary>
        private static readonly int ENCRYPT_SLEEP = 40;

        public static string AesDefalutKey = "0000000000000000";
        /// <summary>
        /// Finds the adapter in CReadNetCard._nciList whose Description matches sni and splits its
        /// 12-character address into colon-separated pairs, so "A1B2C3D4E5F6" becomes
        /// "A1:B2:C3:D4:E5:F6". With no match it returns "00:00:00:00:00:00". A shorter address
        /// string would make Substring throw.
        /// </summary>
        public static string GetLocalMAC(CSimpleNetInfo sni)
        {
            string mac = "00:00:00:00:00:00";
            foreach (NetCardInfo sc in CReadNetCard._nciList)
            {
                if(sni.Description == sc.adapter.Description)
                {
                    string aMac = sc.adapter.GetPhysicalAddress;
                    mac = aMac.Substring(0, 2) + ":" + aMac.Substring(2, 2) + ":" + aMac.Substring(4, 2) + ":" + aMac.Substring(6, 2) + ":" +
                        aMac.Substring(8, 2) + ":" + aMac.Substring(10, 2);
                    break;
                }
            }
            return mac;
        }
        public static void ClearDicCDviceInfo()
        {
            if (_dicCDviceInfo.Count > 0)
                _dicCDviceInfo.Clear();
        }
        /// <summary>
        /// 从返回命令字符串中获取相应命令的值
        /// </summary>
        /// <param name="recCmd"></param>
        /// <returns></returns>
        public static string GetStringVal(string recCmd)
        {
            int plusIndex = recCmd.IndexOf('+');
            if (plusIndex < 0)
                return string.Empty;
            string currv = recCmd.Substring(plusIndex);
            int colonIndex = currv.IndexOf(':');
            int crIndex = currv.IndexOf('\r');
            // With no '\r', or a '\r' before the colon, crIndex is below colonIndex + 1 and the
            // result is empty instead of a negative-length Substring.
            if (crIndex < colonIndex + 1)
                return string.Empty;
            currv = currv.Substring(colonIndex + 1, crIndex - colonIndex - 1);
            return currv;
        }
        /// <summary>
        /// 创建RecThread()线程
        /// udp.Receive会卡住，如果在主线程中做，会造成界面死掉
        /// </summary>
        public static void CreateRecThread()
        {
            // Only one receiver may read the shared socket. A background thread does not keep the
            // process alive on exit.
            if (_clientRecThread == null)
            {
                _clientRecThread = new Thread(ClientRecThread);
                _clientRecThread.IsBackground = true;
                _clientRecThread.Start();
            }
        }
        /// <summary>
        /// 读取网卡64字节报文
        /// </summary>
        public static void ClientRecThread()
        {
            // Each Receive overwrites this with the sender's endpoint, and its address is taken as
            // the device IP.
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            while (true)//允许信息不停地处理
            {
                // Blocks until a datagram arrives, so the loop consumes no CPU while idle.
                byte[] buffer = udp.Receive(ref remote);
                bool aesen = false;
                string strRecData = string.Empty;

                #region 区别是否AES加密处理 并得到strRecData
                try
                {
                    // Decryption is tried first with the current aesKey. The result counts as
                    // encrypted only if it shows the frame markers CRLF, ">," and "<"; otherwise
                    // the raw bytes are used as plain text.
                    strRecData = AESHelper.AESDecrypt2(buffer, aesKey);
                    if (strRecData.Contains("\r\n") && strRecData.Contains(">,") && strRecData.Contains("<"))
                    {
                        aesen = true;
                    }
                    else
                    {
                        strRecData = MyConvert.ByteArrayToString(buffer);
                        aesen = false;
                    }
                }
                catch
                {
                    // Any exception from decryption also falls back to plain text, and aesen stays
                    // false.
                    strRecData = MyConvert.ByteArrayToString(buffer);
                }
                #endregion

                #region 获取发送的client MAC  并对其接收处理
                // At least 18 characters are needed so Substring(1, 17) can take the MAC after the
                // leading '<'. For "<AA:BB:CC:DD:EE:FF>,..." it yields "AA:BB:CC:DD:EE:FF".
                if (strRecData == null || strRecData.Length < 18)
                    continue;
                string recMAC = strRecData.Substring(1, 17);
                // During discovery only three reply kinds matter: a bare OK (the answer to AT)
                // records the device and asks for its name, +NAME stores the name and asks for
                // LINKSTAT, and +LINKSTAT stores the state and refreshes the list. Anything else
                // is dropped.
                if (exeStatus == enExeStatus.RADIO)
                {
                    if(strRecData.Contains("OK\r\n") && !strRecData.Contains("+"))
                    {
                        // The sender address becomes the device IP, and aesen records whether that
                        // device answered encrypted so its follow-up queries use the same form.
                        AskRadioAT(strRecData, recMAC, remote.Address.ToString(), aesen);
                        Thread.Sleep(10);
                        GetDeviceName(recMAC, remote.Address.ToString(), aesen);
                    }
                    else if(strRecData.Contains("+NAME:"))
                    {
                        Thread.Sleep(10);
                        AskGetDeviceName(strRecData, recMAC, aesen);
                    }
                    else if (strRecData.Contains("+LINKSTAT:"))
                    {
                        AskGetLinkStat(strRecData, recMAC);                     //读取连接状况
                    }
                    
                }
                else
                {
                    // All other statuses go to the state machine; the MAC from the reply is passed
                    // on so the read chain keeps addressing the same device.
                    ProssData(recMAC, remote.Address.ToString(), strRecData);
                }
                #endregion
            }
        }
        #region 处理基本数据的读写功能
        /// <summary>
        /// ProssData处理AT命令相应
        /// 并下发查询命令
        /// </summary>
        /// <param name="recCmd"></param>
        public static void ProssData(string mac, string ip, string recCmd)
        {
            // Every datagram advances exactly one step whatever it contains; AskGetCmd updates the
            // UI only when the expected tag is present. Read order: DHCP, GATEWAY, MASK, IP,
            // DYNPORT, PORT, MODEL, DNSEN, DIP or DOMAINNAME, DPORT, then (with extFlag) LINKSTAT,
            // KPKEEP, TCPREG, USRREG, NAME, WID, HEART, THEARTDT, GANGCON, OCMOD, UART, UARTMOD,
            // TIME, MBEN, DLYUNIT, WGPARAM.
            switch (exeStatus)
            {
                case enExeStatus.GETDHCPASK:
                    // The DHCP reply is the first step of a read, so controls are enabled and
                    // reset before the following replies fill them.
                    controlsEnable.Invoke(true);
                    ResetControls.Invoke();
                    AskGetCmd(recCmd, "+DHCP:", SetGetDHCP);
                    SendGetCmd(mac, ip, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK, aesEN);
                    break;
                case enExeStatus.GETGATEWAYASK:
                    AskGetCmd(recCmd, "+GATEWAY:", SetGetGateWay);
                    SendGetCmd(mac, ip, "AT+MASK=?\r\n", enExeStatus.GETMASKASK, aesEN);
                    break;
                case enExeStatus.GETMASKASK:
                    AskGetCmd(recCmd, "+MASK:", SetGetMask);
                    SendGetCmd(mac, ip, "AT+IP=?\r\n", enExeStatus.GETIPASK, aesEN);
                    break;
                case enExeStatus.GETIPASK:
                    AskGetCmd(recCmd, "+IP:", SetGetIP);
                    SendGetCmd(mac, ip, "AT+DYNPORT=?\r\n", enExeStatus.GETDYNPORTASK, aesEN);
                    break;
                case enExeStatus.GETDYNPORTASK:
                    AskGetCmd(recCmd, "+DYNPORT:", SetGetDynPort);
                    SendGetCmd(mac, ip, "AT+PORT=?\r\n", enExeStatus.GETPORTASK, aesEN);
                    break;
                case enExeStatus.GETPORTASK:
                    AskGetCmd(recCmd, "+PORT:", SetGetPort);
                    SendGetCmd(mac, ip, "AT+MODEL=?\r\n", enExeStatus.GETMODELASK, aesEN);
                    break;
                case enExeStatus.GETMODELASK:
                    AskGetCmd(recCmd, "+MODEL:", SetGetModel);
                    SendGetCmd(mac, ip, "AT+DNSEN=?\r\n", enExeStatus.GETDNSENASK, aesEN);
                    break;
                case enExeStatus.GETDNSENASK:
                    AskGetCmd(recCmd, "+DNSEN:", SetGetDNSEN);
                    // The DNSEN value just written to the UI is read back: "0" asks for DIP,
                    // anything else asks for DOMAINNAME. Both lead to GETDIPASK, which repeats the
                    // same check to pick the reply tag.
                    if (SetGetDNSEN.Invoke() == "0")
                    {
                        SendGetCmd(mac, ip, "AT+DIP=?\r\n", enExeStatus.GETDIPASK, aesEN);
                    }
                    else
                    {
                        SendGetCmd(mac, ip, "AT+DOMAINNAME=?\r\n", enExeStatus.GETDIPASK, aesEN); 
                    }
                    break;
                case enExeStatus.GETDIPASK:
                    if (SetGetDNSEN.Invoke() == "0")
                        AskGetCmd(recCmd, "+DIP:", SetGetDIPandDomainName);
                    else
                        AskGetCmd(recCmd, "+DOMAINNAME:", SetGetDIPandDomainName);
                    SendGetCmd(mac, ip, "AT+DPORT=?\r\n", enExeStatus.GETDPORTASK, aesEN);
                    break;
                case enExeStatus.GETDPORTASK:
                    AskGetCmd(recCmd, "+DPORT:", SetGetDPort);
                    // Without extFlag nothing is sent, and exeStatus stays GETDPORTASK, so any
                    // later datagram lands in this case again.
                    if (extFlag)
                    {
                        SendGetCmd(mac, ip, "AT+LINKSTAT=?\r\n", enExeStatus.GETLINKSTATASK, aesEN);
                    }
                    break;
                case enExeStatus.GETLINKSTATASK:
                    AskGetCmd(recCmd, "+LINKSTAT:", SetGetLinkStat);
                    SendGetCmd(mac, ip, "AT+KPKEEP=?\r\n", enExeStatus.GETKPKEEPASK, aesEN);
                    break;
                case enExeStatus.GETKPKEEPASK:
                    AskGetCmd(recCmd, "+KPKEEP:", SetGetKpkeep);
                    SendGetCmd(mac, ip, "AT+TCPREG=?\r\n", enExeStatus.GETTCPREGASK, aesEN);
                    break;
                case enExeStatus.GETTCPREGASK:
                    AskGetCmd(recCmd, "+TCPREG:", SetGetTcpreg);
                    SendGetCmd(mac, ip, "AT+USRREG=?\r\n", enExeStatus.GETUSRREGASK, aesEN);
                    break;
                case enExeStatus.GETUSRREGASK:
                    AskGetCmd(recCmd, "+USRREG:", SetGetUsrreg);
                    SendGetCmd(mac, ip, "AT+NAME=?\r\n", enExeStatus.GETNAMEASK, aesEN);
                    break;
                case enExeStatus.GETNAMEASK:
                    AskGetCmd(recCmd, "+NAME:", SetGetName);
                    SendGetCmd(mac, ip, "AT+WID=?\r\n", enExeStatus.GETWIDASK, aesEN);
                    break;
                case enExeStatus.GETWIDASK:
                    AskGetCmd(recCmd, "+WID:", SetGetWID);
                    SendGetCmd(mac, ip, "AT+HEART=?\r\n", enExeStatus.GETHEARTASK, aesEN);
                    break;
                case enExeStatus.GETHEARTASK:
                    AskGetCmd(recCmd, "+HEART:", SetGetHeart);
                    SendGetCmd(mac, ip, "AT+THEARTDT=?\r\n", enExeStatus.GETTHEARTDTASK, aesEN);
                    break;
                case enExeStatus.GETTHEARTDTASK:
                    AskGetCmd(recCmd, "+THEARTDT:", SetGetTHearTDT);
                    SendGetCmd(mac, ip, "AT+GANGCON=?\r\n", enExeStatus.GETGANGCONASK, aesEN);
                    break;
                case enExeStatus.GETGANGCONASK:
                    AskGetCmd(recCmd, "+GANGCON:", SetGetGangCon);
                    SendGetCmd(mac, ip, "AT+OCMOD=?\r\n", enExeStatus.GETOCMODASK, aesEN);
                    break;
                case enExeStatus.GETOCMODASK:
                    AskGetCmd(recCmd, "+OCMOD:", SetGetOCMOD);
                    SendGetCmd(mac, ip, "AT+UART=?\r\n", enExeStatus.GETUARTASK, aesEN);
                    break;
                case enExeStatus.GETTIMESWASK:
                    {
                        Debug.WriteLine(recCmd);
                        AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw);

                        // Example with flag 1: ReadTimeSw asks for channel 1, and each reply
                        // raises timeSwCh and asks for the next channel. When channel 16 is
                        // requested the flag drops to 0, so the reply for 16 ends the read.
                        if (readAllTimeSwFlag == 1)
                        {
                            timeSwCh++;
                            Debug.WriteLine(timeSwCh.ToString());
                            SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK, aesEN);
                            if (timeSwCh >= 16)
                                readAllTimeSwFlag = 0;
                        }
                        else if (readAllTimeSwFlag == 3)
                        {
                            timeSwCh++;
                            // With flag 3, after channel 16 the count restarts at 1 and switches
                            // to the ",3?" form under GETTIMESW2ASK, which continues the sweep.
                            if (timeSwCh > 16)
                            {
                                timeSwCh = 1;
                                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", enExeStatus.GETTIMESW2ASK, aesEN);
                            }
                            else
                            {
                                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK, aesEN);
                            }
                        }
                        break;
                    }
                case enExeStatus.GETTIMESW2ASK://新版读取功能
                    {
                        AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw2);

                        // Reads ",3?" channels up to 16, then clears the flag; exeStatus stays
                        // GETTIMESW2ASK.
                        if (readAllTimeSwFlag != 0)
                        {
                            timeSwCh++;
                            if (timeSwCh > 16)
                            {
                                readAllTimeSwFlag = 0;
                            }
                            else
                            {
                                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", enExeStatus.GETTIMESW2ASK, aesEN);
                            }
                        }
                        break;
                    }

                case enExeStatus.GETUARTASK:
                    AskGetCmd(recCmd, "+UART:", SetGetUART);
                    SendGetCmd(mac, ip, "AT+UARTMOD=?\r\n", enExeStatus.GETUARTMODASK, aesEN);
                    break;
                case enExeStatus.GETUARTMODASK:
                    // Either tag spelling is accepted for the UART mode reply.
                    if (recCmd.Contains("+USARTMOD:"))
                        AskGetCmd(recCmd, "+USARTMOD:", SetGetUARTMod);
                    else
                        AskGetCmd(recCmd, "+UARTMOD:", SetGetUARTMod);
                    SendGetCmd(mac, ip, "AT+TIME=?\r\n", enExeStatus.GETTIMEASK, aesEN);
                    break;
                case enExeStatus.GETTIMEASK:
                    AskGetCmd(recCmd, "+TIME:", SetGetTime);
                    SendGetCmd(mac, ip, "AT+MBEN=?\r\n", enExeStatus.GETMODBUSASK, aesEN);
                    break; 
                case enExeStatus.GETMODBUSASK:
                    AskGetCmd(recCmd, "+MBEN:", SetGetModBus);
                    SendGetCmd(mac, ip, "AT+DLYUNIT=?\r\n", enExeStatus.GETDLYUNITASK, aesEN);
                    break;
                case enExeStatus.GETDLYUNITASK:
                    AskGetCmd(recCmd, "+DLYUNIT:", SetGetUnitTime);
                    SendGetCmd(mac, ip, "AT+WGPARAM=?\r\n", enExeStatus.GETWGPARAMASK, aesEN);
                    break;
                case enExeStatus.GETWGPARAMASK:
                    // Last step of the read chain. Nothing further is sent and exeStatus stays
                    // GETWGPARAMASK.
                    AskGetCmd(recCmd, "+WGPARAM:", SetGetWG);
                    break;
                case enExeStatus.GETAESKEYASK:
                    break;
                case enExeStatus.SETDHCPASK:
                    // Write chain: each acknowledgement is logged, the code pauses dlyTimems, then
                    // sends the next AT+KEY=value with the value taken from the UI. If DHCP is
                    // "0", GATEWAY, MASK and IP are sent next; otherwise the chain skips straight
                    // to DYNPORT.
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    if (SetGetDHCP.Invoke() == "0")
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETGATEWAYASK, "GATEWAY", SetGetGateWay, aesEN);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort, aesEN);
                    break;
                case enExeStatus.SETGATEWAYASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMASKASK, "MASK", SetGetMask, aesEN);
                    break;
                case enExeStatus.SETMASKASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIPASK, "IP", SetGetIP, aesEN);
                    break;
                case enExeStatus.SETIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort, aesEN);
                    break;
                case enExeStatus.SETDYNPORTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // If DYNPORT is "0", PORT is written before MODEL; otherwise PORT is skipped.
                    if (SetGetDynPort.Invoke() == "0")
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETPORTASK, "PORT", SetGetPort, aesEN);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODELASK, "MODEL", SetGetModel, aesEN);
                    break;
                case enExeStatus.SETPORTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODELASK, "MODEL", SetGetModel, aesEN);
                    break;
                case enExeStatus.SETMODELASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDNSENASK, "DNSEN", SetGetDNSEN, aesEN);
                    break;
                case enExeStatus.SETDNSENASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    if (SetGetDNSEN.Invoke() == "0")
                    {
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDIPASK, "DIP", SetGetDIPandDomainName, aesEN);
                    }                    
                    else
                    {
                        //设置域名处理
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDOMAINNAMEASK, "DOMAINNAME", SetGetDIPandDomainName, aesEN);
                    }
                    break;
                case enExeStatus.SETDIPASK:
                // Both address variants continue with DPORT, so the chain rejoins here.
                case enExeStatus.SETDOMAINNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDPORTASK, "DPORT", SetGetDPort, aesEN);
                    break;
                case enExeStatus.SETDPORTASK:
                    AskSendSetCmd(recCmd);
                    if (extFlag)
                    {
                        Thread.Sleep(dlyTimems);
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETKPKEEPASK, "KPKEEP", SetGetKpkeep, aesEN);
                    }
                    else
                    {
                        // Without extFlag the write ends at DPORT and the device is re-read from
                        // GATEWAY (not DHCP) so the UI shows what it now holds.
                        SendGetCmd(_currSelectMac, _radioIP, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK, aesEN);
                    }
                    break;
                case enExeStatus.SETKPKEEPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTCPREGASK, "TCPREG", SetGetTcpreg, aesEN);
                    break;
                case enExeStatus.SETTCPREGASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUSRREGASK, "USRREG", SetGetUsrreg, aesEN);
                    break;
                case enExeStatus.SETUSRREGASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETNAMEASK, "NAME", SetGetName, aesEN);
                    break;
                case enExeStatus.SETNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETWIDASK, "WID", SetGetWID, aesEN);
                    break;
                case enExeStatus.SETWIDASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETHEARTASK, "HEART", SetGetHeart, aesEN);
                    break;
                case enExeStatus.SETHEARTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTHEARTDTASK, "THEARTDT", SetGetTHearTDT, aesEN);
                    break;
                case enExeStatus.SETTHEARTDTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETGANGCONASK, "GANGCON", SetGetGangCon, aesEN);
                    break;
                case enExeStatus.SETGANGCONASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETOCMODASK, "OCMOD", SetGetOCMOD, aesEN);
                    break;
                case enExeStatus.SETOCMODASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUARTASK, "UART", SetGetUART, aesEN);
                    break;
                case enExeStatus.SETUARTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUARTMODASK, "UARTMOD", SetGetUARTMod, aesEN);
                    break;
                case enExeStatus.SETUARTMODASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTIMEASK, "TIME", SetGetTime, aesEN);
                    break;
                case enExeStatus.SETTIMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODBUSASK, "MBEN", SetGetModBus, aesEN);
                    break;
                case enExeStatus.SETMODBUSASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDLYUNITASK, "DLYUNIT", SetGetUnitTime, aesEN);
                    break;
                case enExeStatus.SETDLYUNITASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETWGPARAMASK, "WGPARAM", SetGetWG, aesEN);
                    break;
                case enExeStatus.SETWGPARAMASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETAESKEYASK, "AESKEY", SetGetAesKey, aesEN);
                    break;
                case enExeStatus.SETAESKEYASK:
                    AskSendSetCmd(recCmd);
                    string enstr = SetGetAesKey.Invoke();
                    // Only the first character of the AESKEY UI value decides encryption: a value
                    // starting with "1" turns aesEN on, and anything else, including an empty
                    // string, turns it off. The re-read that follows already uses the new setting.
                    if (enstr.Length > 1) enstr = enstr.Substring(0, 1);
                    aesEN = (enstr == "1") ? true : false;
                    UpdateEncryptyEn2dgv.Invoke(ip);
                    SendGetCmd(_currSelectMac, _radioIP, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK, aesEN);
                    break;
                // A single time-switch write only logs the acknowledgement and does not chain.
                case enExeStatus.SETTIMESWASK:
                    AskSendSetCmd(recCmd);
                    break;
                case enExeStatus.SETTIMESW2ASK:
                    AskSendSetCmd(recCmd);
                    break;
                case enExeStatus.DEFAULTASK:
                case enExeStatus.RSTASK:
                case enExeStatus.MANUALSENDASK:
                    AskSendSetCmd(recCmd);
                    // After a DEFAULT acknowledgement the code waits two seconds, then re-reads
                    // from DHCP. That query is sent unencrypted because aesen is omitted. RST and
                    // manual sends only log the reply.
                    if(exeStatus == enExeStatus.DEFAULTASK)
                    {
                        Thread.Sleep(2000);
                        SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK);
                    }
                    break;
            }
        }

        /// <summary>
        /// RadioAT函数
        /// </summary>
        public static void RadioAT()
        {
            // Discovery: switches to RADIO, then broadcasts the same AT frame twice, plain and
            // then encrypted with the current aesKey, ENCRYPT_SLEEP apart, so devices in either
            // mode can answer.
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            exeStatus = enExeStatus.RADIO;
            string strSend = "<00:00:00:00:00:00>,<" + GetLocalMAC(csni) + ">,AT\r\n";
            byte[] buffer = MyConvert.StringToByteArray(strSend);
            udp.Send(buffer, buffer.Length, remote);
            Thread.Sleep(ENCRYPT_SLEEP);
            byte[] bufferEn = GetSendBytes("BradaTra", strSend);
            udp.Send(bufferEn, bufferEn.Length, remote);
        }

        /// <summary>
        /// The result is the bytes of the literal "BradaTra" followed by the AESEncrypt2 ciphertext
        /// of the whole frame under aesKey.
        /// </summary>
        private static byte[] GetSendBytes(string prefixStr, string sendCmd)
        {
            byte[] b1 = MyConvert.StringToByteArray("BradaTra");
            byte[] b2 = AESHelper.AESEncrypt2(sendCmd, aesKey);
            byte[] sendBytes = new byte[b1.Length + b2.Length];
            Array.Copy(b1, sendBytes, b1.Length);
            Array.Copy(b2, 0, sendBytes, b1.Length, b2.Length);
            return sendBytes;
        }

        /// <summary>
        /// 读取时控开关
        /// </summary>
        public static void ReadTimeSw(string atCmd = null)
        {
            // Always starts at channel 1. A null atCmd selects the ",1?" form under GETTIMESWASK;
            // any other value selects ",3?" under GETTIMESW2ASK, and its text is not used. Later
            // channels are requested only while readAllTimeSwFlag is set.
            timeSwCh = 1;
            if (atCmd == null)
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK, aesEN);
            else
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", enExeStatus.GETTIMESW2ASK, aesEN);
        }

        /// <summary>
        /// Adds a device on its first OK, with placeholder " " version and name and a null link
        /// state. A repeated OK from a known MAC leaves the first entry, with its IP and encryption
        /// flag, unchanged.
        /// </summary>
        public static void AskRadioAT(string recCmd, string mac, string ip, bool encryptyEN = false)
        {
            if (recCmd.Contains("OK\r\n"))
            {
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    CDeviceInfo cdi = new CDeviceInfo();
                    cdi.EncryptyEN = encryptyEN;
                    cdi.MAC = mac;
                    cdi.IP = ip;
                    cdi.Ver = " ";
                    cdi.DeviceName = " ";
                    cdi.linkStat = null;
                    if(!_dicCDviceInfo.ContainsKey(mac))
                        _dicCDviceInfo.Add(mac, cdi);
                }
            }
        }

        
        /// <summary>
        /// Queries the name of one MAC, plain or encrypted per aesen. exeStatus is not touched, so
        /// discovery stays in RADIO and the reply is routed by the receive thread's +NAME branch.
        /// </summary>
        public static void GetDeviceName(string mac, string ip, bool aesen = false)
        {
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string strSend = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+NAME=?\r\n";
            byte[] buffer = MyConvert.StringToByteArray(strSend);
            if (!aesen)
            {
                udp.Send(buffer, buffer.Length, remote);
            }
            else
            {
                byte[] bufferEn = GetSendBytes("BradaTra", strSend);
                udp.Send(bufferEn, bufferEn.Length, remote);
            }
        }

        /// <summary>
        /// During discovery, stores the name on an already known device and asks for its LINKSTAT.
        /// Sending with status RADIO keeps discovery active and skips logging. Replies from unknown
        /// MACs are ignored. Outside discovery the name goes to cKPParamGet and the UI.
        /// </summary>
        public static void AskGetDeviceName(string recCmd, string mac, bool aesen = false)
        {
            if (exeStatus == enExeStatus.RADIO)
            {
                CDeviceInfo cdi;
                if (!_dicCDviceInfo.TryGetValue(mac, out cdi))
                    return;
                cdi.DeviceName = GetStringVal(recCmd);
                SendGetCmd(mac, _radioIP, "AT+LINKSTAT=?\r\n", enExeStatus.RADIO, aesen);
            }
            else
            {
                if (recCmd.Contains("+NAME:"))
                {
                    cKPParamGet.name = GetStringVal(recCmd);
                    SetGetName.Invoke(cKPParamGet.name);
                }
            }
        }

        /// <summary>
        /// Unknown MACs are ignored. Otherwise the link state is stored and the list row for that
        /// MAC is refreshed.
        /// </summary>
        public static void AskGetLinkStat(string recCmd, string mac, bool aesen = false)
        {
            CDeviceInfo cdi;
            if (!_dicCDviceInfo.TryGetValue(mac, out cdi))
                return;
            cdi.linkStat = GetStringVal(recCmd);
            ShowdgvDeviceList.Invoke(mac);
        }

        /// <summary>
        /// atCmd is sent exactly as given, so it must carry its own "AT" text and trailing "\r\n".
        /// The reply is only logged.
        /// </summary>
        public static void ManualSendAtCmd(string atCmd)
        {
            SendGetCmd(_currSelectMac, _radioIP, atCmd, enExeStatus.MANUALSENDASK, aesEN);
        }
        /// <summary>
        /// SendGetCmd发送需询问的命令
        /// </summary>
        /// <param name="atCmd"></param>
        public static void SendGetCmd(string mac, string ip, string atCmd, enExeStatus stat, bool aesen = false)
        {
            // exeStatus is set before the datagram leaves, because the receive thread may get the
            // reply at once and needs the new status to interpret it.
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string strSend = "<" + mac + ">,<" + GetLocalMAC(csni) + ">," + atCmd;
            byte[] buffer = MyConvert.StringToByteArray(strSend);
            exeStatus = stat;
            // Discovery queries are not logged.
            if (stat != enExeStatus.RADIO && DisplayMsg != null)   //第二次收发  把数据显示
                DisplayMsg.Invoke(atCmd);
            if (!aesen)
            {
                udp.Send(buffer, buffer.Length, remote);
            }
            else
            {
                byte[] bufferEn = GetSendBytes("BradaTra", strSend);
                udp.Send(bufferEn, bufferEn.Length, remote);
            }
        }

        public static void AskGetCmd(string recCmd, string JudgeStr, SetGetDelegate showDisplay)
        {
            // The log drops everything up to the first comma, so "<m1>,<m2>,+IP:..." is shown as
            // "<m2>,+IP:..." indented by six spaces. The reply is logged even when the expected
            // tag is missing.
            if (DisplayMsg != null)
                DisplayMsg.Invoke("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, (recCmd.Length - (recCmd.IndexOf(',') + 1))));
            if (recCmd.Contains(JudgeStr))
            {
                string currv = GetStringVal(recCmd);
                if (showDisplay != null)
                    showDisplay.Invoke(currv);
            }
        }
        /// <summary>
        /// Gets the value by calling getParam with no argument. The log starts one character before
        /// the first 'T', so "&lt;m1&gt;,&lt;m2&gt;,AT+IP=..." is logged as "AT+IP=...\r\n",
        /// provided neither MAC field contains 'T'.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, SetGetDelegate getParam, bool aesen)
        {
            exeStatus = stat;
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string strSend = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam.Invoke() + "\r\n";
            byte[] buffer = MyConvert.StringToByteArray(strSend);
            DisplayMsg.Invoke(strSend.Substring(strSend.IndexOf('T') - 1, strSend.Length - (strSend.IndexOf('T') - 1)));
            if (!aesen)
            {
                udp.Send(buffer, buffer.Length, remote);
            }
            else
            {
                byte[] bufferEn = GetSendBytes("BradaTra", strSend);
                udp.Send(bufferEn, bufferEn.Length, remote);
            }
            
        }

        /// <summary>
        /// Passes action to the delegate when fetching the value, and decides encryption from the
        /// global aesEN rather than from a parameter.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, SetGetDelegate getParam, string action = null)
        {
            exeStatus = stat;
            IPEndPoint remote = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string strSend = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam.Invoke(action) + "\r\n";
            byte[] buffer = MyConvert.StringToByteArray(strSend);
            DisplayMsg.Invoke(strSend.Substring(strSend.IndexOf('T') - 1, strSend.Length - (strSend.IndexOf('T') - 1)));
            if (!aesEN)
            {
                udp.Send(buffer, buffer.Length, remote);
            }
            else
            {
                byte[] bufferEn = GetSendBytes("BradaTra", strSend);
                udp.Send(bufferEn, bufferEn.Length, remote);
            }
        }

        /// <summary>
        /// Set acknowledgements are only logged, never parsed, so a rejected write does not stop
        /// the chain.
        /// </summary>
        public static void AskSendSetCmd(string recCmd)
        {
            DisplayMsg.Invoke("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, (recCmd.Length - (recCmd.IndexOf(',') + 1))));
        }
        #endregion 处理基本数据的读写功能
    }
}
