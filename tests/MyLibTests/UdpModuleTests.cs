/*
 * Drives the three UDP configuration classes against a separate process, run under mono, that
 * answers as two modules on loopback. xUnit builds a new UdpModuleTests for every test, so each
 * test starts its own process and kills it in Dispose. The classes report through static
 * delegates: each test points those delegates at Show, at Holder objects or at no-ops, starts the
 * receive thread last, then polls with WaitFor until the expected answers arrive. Because these
 * delegates and dictionaries are static, tests must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MyLib2018;
using Xunit;

namespace MyLibTests
{
    /// <summary>The UDP module stand-in (stubs/UdpModuleStub) playing two modules on loopback:
    /// the PC side sends to Listen:5000, the modules answer from .2 and .3.</summary>
    sealed class UdpStub : IDisposable
    {
        public const string Listen = "127.0.8.1", Ip1 = "127.0.8.2", Ip2 = "127.0.8.3";
        public const string Mac1 = "AA:BB:CC:00:08:01", Mac2 = "AA:BB:CC:00:08:02";
        readonly Process proc;
        readonly List<string> lines = new List<string>();

        public UdpStub()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UdpModuleStub.exe");
            // Arguments are the listen address, port 5000 and one MAC@IP pair per module; stdout
            // is redirected so the process's log lines can be checked.
            proc = Process.Start(new ProcessStartInfo("mono",
                "\"" + exe + "\" " + Listen + " 5000 " + Mac1 + "@" + Ip1 + " " + Mac2 + "@" + Ip2)
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Output lines arrive on a background thread, so every access to lines is locked.
            proc.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            proc.BeginOutputReadLine();
            // Nothing is sent until the process prints READY, so early broadcasts are not lost.
            Tests.WaitFor(() => Has("READY"), "the UDP module stand-in");
        }

        /// <summary>
        /// Has needs an exact line, while Any only needs a prefix, such as any SET for one MAC.
        /// </summary>
        public bool Has(string line) { lock (lines) return lines.Contains(line); }
        public bool Any(string start) { lock (lines) return lines.Any(l => l.StartsWith(start)); }

        public void Dispose()
        {
            // Exceptions are swallowed because the process may exit between the HasExited check
            // and Kill, and cleanup must still reach Dispose.
            try { if (!proc.HasExited) proc.Kill(); proc.WaitForExit(2000); } catch { }
            proc.Dispose();
        }
    }

    /// <summary>Stands for a form control: the chain reads Value (null call) and shows what it got.</summary>
    sealed class Holder
    {
        /// <summary>
        /// Both fields are volatile because the receive thread writes them while the test thread
        /// polls Got.
        /// </summary>
        public volatile string Value, Got;
        /// <summary>
        /// A null argument is a read and returns Value; a non-null one records what the chain
        /// showed in both Got and Value.
        /// </summary>
        public string Call(string v)
        {
            if (v != null) Got = Value = v;
            return Value;
        }

        /// <summary>Sets the class's static SetGet delegates named in map ("KEY=Field ...") to new holders.</summary>
        public static Dictionary<string, Holder> Wire(Type t, string map)
        {
            // For "SW=SetGetTimeSw", the holder is stored under SW and the public static field
            // SetGetTimeSw is bound to its Call. A field name that does not exist makes GetField
            // return null and the SetValue call throw. A repeated key replaces the earlier holder.
            var d = new Dictionary<string, Holder>();
            foreach (string[] kv in map.Split(' ').Select(p => p.Split('=')))
            {
                var h = d[kv[0]] = new Holder();
                var f = t.GetField(kv[1]);
                f.SetValue(null, Delegate.CreateDelegate(f.FieldType, h, nameof(Call)));
            }
            return d;
        }
    }

    public class UdpModuleTests : IDisposable
    {
        readonly UdpStub stub = new UdpStub();
        /// <summary>
        /// Locked because Show is called from the receive thread.
        /// </summary>
        readonly HashSet<string> shown = new HashSet<string>();

        const string Tcp232Map = "DHCP=SetGetDHCP GATEWAY=SetGetGateWay MASK=SetGetMask IP=SetGetIP DYNPORT=SetGetDynPort " +
            "PORT=SetGetPort MODEL=SetGetModel DNSEN=SetGetDNSEN DIP=SetGetDIPandDomainName DPORT=SetGetDPort NAME=SetGetName " +
            "WID=SetGetWID RESTIM=SetGetRestIM TCPREG=SetGetTcpreg USRREG=SetGetUsrreg THEARTEN=SetGetTheartEn " +
            "THEARTIM=SetGetTheartIM THEARTDT=SetGetTHearTDT UART=SetGetUART PACKBYTE=SetGetPackByte PACKLEN=SetGetPackLen " +
            "UHEARTEN=SetGetUheartEn UHEARTIM=SetGetUheartIm UHEARTDT=SetGetUhearTDT";
        const string NetMomitorMap = "DHCP=SetGetDHCP GATEWAY=SetGetGateWay MASK=SetGetMask IP=SetGetIP PINGIP=SetGetPingIP " +
            "NAME=SetGetName PINGPARAM=SetGetPingParam";

        bool Shown(string mac) { lock (shown) return shown.Contains(mac); }
        void Show(string mac) { lock (shown) shown.Add(mac); }

        static void AssertFound(Dictionary<string, CDeviceInfo> dic, string mac, string ip)
        {
            // The indexer throws if the MAC was never found, which fails the test.
            CDeviceInfo d = dic[mac];
            Assert.Equal(ip, d.IP);
            Assert.False(string.IsNullOrWhiteSpace(d.DeviceName));
            Assert.False(string.IsNullOrEmpty(d.LinkStat));
        }

        static Dictionary<string, Holder> NewValues(Dictionary<string, Holder> h)
        {
            // DHCP 0, DYNPORT 0 and DNSEN 0 take the longest path of the set chain.
            foreach (var kv in h)
                kv.Value.Value = kv.Key == "DHCP" || kv.Key == "DYNPORT" || kv.Key == "DNSEN" ? "0"
                    : kv.Key == "GATEWAY" || kv.Key == "MASK" || kv.Key == "IP" || kv.Key == "DIP" || kv.Key == "PINGIP" ? "10.8.0." + kv.Key.Length
                    : kv.Key == "NAME" ? "新名字" : "7" + kv.Key.Length;
            return h;
        }

        #region CTCP232
        void WireTcp232()
        {
            // Commands go to the listening process rather than to a real network, and dlyTimems is
            // set to 10 to shorten the waits in the chain.
            CTCP232._radioIP = UdpStub.Listen;
            CTCP232.dlyTimems = 10;
            CTCP232.ShowdgvDeviceList = Show;
            CTCP232.DisplayMsg = s => { };
            CTCP232.controlsEnable = f => { };
            CTCP232.ResetControls = f => { };
            // The no-op delegates let the class run without a form, and they are set before the
            // receive thread starts.
            CTCP232.CreateRecThread();
        }

        [Fact]
        public void Tcp232_RadioAT_FindsBothModulesWithNameAndLinkState()
        {
            WireTcp232();
            // Clearing first means only answers to this search can satisfy the wait.
            CTCP232.ClearDicCDviceInfo();
            CTCP232.RadioAT();
            Tests.WaitFor(() => Shown(UdpStub.Mac1) && Shown(UdpStub.Mac2), "both modules listed");
            AssertFound(CTCP232._dicCDviceInfo, UdpStub.Mac1, UdpStub.Ip1);
            AssertFound(CTCP232._dicCDviceInfo, UdpStub.Mac2, UdpStub.Ip2);
            // Distinct names show that each entry took its name from its own module's answer.
            Assert.NotEqual(CTCP232._dicCDviceInfo[UdpStub.Mac1].DeviceName, CTCP232._dicCDviceInfo[UdpStub.Mac2].DeviceName);
        }

        [Fact]
        public void Tcp232_ReadTimeSw_HandsTheModulesValueToTheTimeSwDelegates()
        {
            WireTcp232();
            var h = Holder.Wire(typeof(CTCP232), "SW=SetGetTimeSw SW2=SetGetTimeSw2");
            CTCP232._currSelectMac = UdpStub.Mac1;
            // Channel 1 is stored first, and the wait on the process log ensures the value exists
            // before it is read.
            CTCP232.ManualSendAtCmd("AT+TIMESW=1,1,08:30,1\r\n");
            Tests.WaitFor(() => stub.Has(UdpStub.Mac1 + " SET TIMESW=1,1,08:30,1"), "channel 1 stored in module 1");
            CTCP232.ReadTimeSw();
            Tests.WaitFor(() => h["SW"].Got != null, "the TIMESW answer");
            Assert.Equal("1,1,08:30,1", h["SW"].Got);
            // With "new", the answer goes to SetGetTimeSw2 instead of SetGetTimeSw.
            CTCP232.ReadTimeSw("new");
            Tests.WaitFor(() => h["SW2"].Got != null, "the second TIMESW answer");
            Assert.Equal("1,1,08:30,1", h["SW2"].Got);
        }

        [Fact]
        public void Tcp232_SetChain_ChangesTheModuleAndReadsItBack()
        {
            WireTcp232();
            var h = NewValues(Holder.Wire(typeof(CTCP232), Tcp232Map));
            CTCP232._currSelectMac = UdpStub.Mac1;
            // The chain starts at DHCP and goes on step by step through the mapped fields, each
            // reading its new value from a holder.
            CTCP232.SendSetCmd(UdpStub.Mac1, UdpStub.Listen, enExeStatus.SETDHCPASK, "DHCP", CTCP232.SetGetDHCP);
            // The chain ends by reading back from GATEWAY.
            Tests.WaitFor(() => h["UHEARTDT"].Got != null, "the read-back after the set chain");
            Assert.All(h.Where(kv => kv.Key != "DHCP"), kv => Assert.Equal(kv.Value.Value, kv.Value.Got));
            // WID was set to 73 by NewValues, which shows the value was actually sent.
            Assert.True(stub.Has(UdpStub.Mac1 + " SET WID=73"));
            // No SET line for the second MAC confirms that only the selected module was changed.
            Assert.False(stub.Any(UdpStub.Mac2 + " SET "));
        }
        #endregion

        #region CNetMomitor
        void WireNetMomitor()
        {
            CNetMomitor._radioIP = UdpStub.Listen;
            CNetMomitor.dlyTimems = 10;
            CNetMomitor.ShowdgvDeviceList = Show;
            CNetMomitor.DisplayMsg = s => { };
            CNetMomitor.controlsEnable = f => { };
            CNetMomitor.ResetControls = f => { };
            CNetMomitor.CreateRecThread();
        }

        [Fact]
        public void NetMomitor_RadioAT_FindsBothModulesWithNameAndPingState()
        {
            WireNetMomitor();
            CNetMomitor.ClearDicCDviceInfo();
            CNetMomitor.RadioAT();
            Tests.WaitFor(() => Shown(UdpStub.Mac1) && Shown(UdpStub.Mac2), "both modules listed");
            AssertFound(CNetMomitor._dicCDviceInfo, UdpStub.Mac1, UdpStub.Ip1);
            AssertFound(CNetMomitor._dicCDviceInfo, UdpStub.Mac2, UdpStub.Ip2);
        }

        [Fact]
        public void NetMomitor_SetChain_ChangesTheModuleAndReadsItBack()
        {
            WireNetMomitor();
            var h = NewValues(Holder.Wire(typeof(CNetMomitor), NetMomitorMap));
            CNetMomitor._currSelectMac = UdpStub.Mac1;
            // Unlike the CTCP232 chain, every key, including DHCP, is expected to come back
            // unchanged.
            CNetMomitor.SendSetCmd(UdpStub.Mac1, UdpStub.Listen, enExeStatus.SETDHCPASK, "DHCP", CNetMomitor.SetGetDHCP);
            // The chain ends by reading everything back from DHCP.
            Tests.WaitFor(() => h["PINGPARAM"].Got != null, "the read-back after the set chain");
            Assert.All(h, kv => Assert.Equal(kv.Value.Value, kv.Value.Got));
            // PINGIP has six letters, so NewValues sent 10.8.0.6.
            Assert.True(stub.Has(UdpStub.Mac1 + " SET PINGIP=10.8.0.6"));
        }
        #endregion

        #region CIxOxCfg
        void WireIxOxCfgAndEncryptModule1(string key)
        {
            CIxOxCfg._radioIP = UdpStub.Listen;
            CIxOxCfg.ShowdgvDeviceList = Show;
            CIxOxCfg.DisplayMsg = s => { };
            CIxOxCfg.controlsEnable = f => { };
            CIxOxCfg.ResetControls = f => { };
            CIxOxCfg.CreateRecThread();

            // aesEN is off so the AESKEY command goes out unencrypted and module 1 can accept it;
            // the test waits for the AES ON log line.
            CIxOxCfg.aesEN = false;
            CIxOxCfg._currSelectMac = UdpStub.Mac1;
            CIxOxCfg.ManualSendAtCmd("AT+AESKEY=1," + key + "\r\n");
            Tests.WaitFor(() => stub.Has(UdpStub.Mac1 + " AES ON"), "encryption on in module 1");
        }

        [Fact]
        public void IxOxCfg_EncryptedModuleAnswersSearchAndReadOnlyWithItsKey()
        {
            const string key = "KeyOfModule00001";
            var h = Holder.Wire(typeof(CIxOxCfg), "DHCP=SetGetDHCP DNSEN=SetGetDNSEN WGPARAM=SetGetWG");
            WireIxOxCfgAndEncryptModule1(key);

            // Another key: only the plain module is found, and the encrypted one does not answer a read.
            CIxOxCfg.aesKey = CIxOxCfg.AesDefalutKey;
            CIxOxCfg.ClearDicCDviceInfo();
            CIxOxCfg.RadioAT();
            Tests.WaitFor(() => Shown(UdpStub.Mac2), "the plain module listed");
            CIxOxCfg.aesEN = true;
            CIxOxCfg.SendGetCmd(UdpStub.Mac1, UdpStub.Ip1, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK, true);
            // Silence cannot be polled for, so a fixed wait gives module 1 time to answer before
            // its absence is checked.
            Thread.Sleep(800);
            Assert.False(Shown(UdpStub.Mac1));
            Assert.Null(h["DHCP"].Got);

            // Its key: found as encrypted, and the whole read chain runs encrypted.
            CIxOxCfg.aesKey = key;
            CIxOxCfg.ClearDicCDviceInfo();
            CIxOxCfg.RadioAT();
            Tests.WaitFor(() => Shown(UdpStub.Mac1), "the encrypted module listed");
            // EncryptyEN marks the entry as found through an encrypted answer.
            Assert.True(CIxOxCfg._dicCDviceInfo[UdpStub.Mac1].EncryptyEN);
            CIxOxCfg.SendGetCmd(UdpStub.Mac1, UdpStub.Ip1, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK, true);
            // WGPARAM is the last step of the read chain, so a value there means every step
            // answered under the key.
            Tests.WaitFor(() => h["WGPARAM"].Got != null, "the read chain's last step");
            Assert.NotNull(h["DHCP"].Got);
        }

        [Fact]
        public void IxOxCfg_ReadAllTimeSw_ReadsEveryChannelOfAnEncryptedModule()
        {
            const string key = "KeyOfModule00001";
            var got = new List<string>();
            // Answers are appended on the receive thread, so the list is locked for both the
            // append and the count check.
            CIxOxCfg.SetGetTimeSw = v => { lock (got) got.Add(v); return v; };
            WireIxOxCfgAndEncryptModule1(key);

            CIxOxCfg.aesKey = key;
            CIxOxCfg.aesEN = true;
            // With the flag set to 1, one ReadTimeSw call is expected to read all 16 channels in
            // turn.
            CIxOxCfg.readAllTimeSwFlag = 1;
            CIxOxCfg.ReadTimeSw();
            Tests.WaitFor(() => { lock (got) return got.Count == 16; }, "all 16 channels");
            // The comparison is ordered, expecting 1,0 through 16,0, so the channels must arrive
            // in sequence and none may be set.
            Assert.Equal(Enumerable.Range(1, 16).Select(ch => ch + ",0"), got);
        }
        #endregion

        /// <summary>
        /// Runs after each test and kills that test's module process.
        /// </summary>
        public void Dispose() => stub.Dispose();
    }
}
