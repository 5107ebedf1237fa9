// UdpModuleStub: a STAND-IN for the networked I/O relay modules (devices, not part of this
// program) that MyLib2018's CIxOxCfg, CTCP232 and CNetMomitor configure over UDP port 5000 with
// AT commands. Used by runs and tests on loopback only.
//
// Command line:
//   mono UdpModuleStub.exe <listenAddress> <port> <MAC>@<sourceAddress> [<MAC>@<sourceAddress> ...]
//   e.g. mono UdpModuleStub.exe 127.0.0.1 5000 AA:BB:CC:00:00:01@127.0.0.2 AA:BB:CC:00:00:02@127.0.0.3
// <listenAddress>:<port> is where the PC side sends (its _radioIP and port 5000). Each module
// gets its own settings table and answers from its own <sourceAddress>:<port> (the PC side tells
// modules apart by the sender's IP). A module also takes frames sent to its own address.
//
// Frames: "<targetMAC>,<pcMAC>,AT...\r\n"; target 00:00:00:00:00:00 means every module.
// Answers "<MAC>,<pcMAC>,<body>\r\n" with body:
//   AT -> OK;  AT+KEY=? -> +KEY:value, then OK on its own line;  AT+KEY=value -> stores it, OK;
//   AT+TIMESW=ch,type? -> +TIMESW:<stored channel ch>, then OK;  AT+DEFAULT -> defaults back, OK;
//   AT+RST -> OK;  unknown key or bad value -> ERROR.
//   AT+AESKEY=1,<16-char key> turns encryption on with that key, AT+AESKEY=0 turns it off.
//   AT+TIME=yyyy/MM/dd HH:mm:ss sets the module clock; AT+TIME=? gives "date time weekday(0-6)".
// Encryption: a request starting with "BradaTra" is the rest AES-encrypted with the module's key
// (the module's own AES-128, ECB, PKCS7, the 16-character key as its UTF-8 bytes) and is answered
// encrypted (no prefix). A module with encryption on answers only such requests made with its
// key; one with encryption off only plain requests.
// Output (stdout, one line each): "READY", "<MAC> RX <cmd>", "<MAC> SET <KEY>=<value>",
// "<MAC> DEFAULT", "<MAC> RST", "<MAC> AES ON|OFF". Stop it by killing the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UdpModuleStub
{
    class Module
    {
        public string Mac;
        public int Index;
        public UdpClient Socket;
        public Dictionary<string, string> Table;
        public bool AesOn;
        public string AesKey;
        public TimeSpan ClockOffset = new DateTime(2026, 1, 1, 12, 0, 0) - DateTime.Now;

        public Dictionary<string, string> Defaults()
        {
            var d = new Dictionary<string, string>
            {
                // CIxOxCfg / CTCP232
                ["DHCP"] = "0", ["GATEWAY"] = "192.168.1.1", ["MASK"] = "255.255.255.0",
                ["IP"] = "192.168.1." + (100 + Index), ["DYNPORT"] = "0", ["PORT"] = "8000",
                ["MODEL"] = "1", ["DNSEN"] = "0", ["DIP"] = "192.168.1.10", ["DOMAINNAME"] = "www.example.com",
                ["DPORT"] = "9000", ["LINKSTAT"] = "0", ["KPKEEP"] = "0", ["TCPREG"] = "0", ["USRREG"] = "REG",
                ["NAME"] = "IOModule-" + Index, ["WID"] = Index.ToString(), ["HEART"] = "0,0,0,0",
                ["THEARTDT"] = "HEART", ["GANGCON"] = "0,0", ["OCMOD"] = "0,0", ["UART"] = "9600,8,0,0",
                ["UARTMOD"] = "0", ["MBEN"] = "0", ["DLYUNIT"] = "0", ["WGPARAM"] = "0,0,0", ["AESKEY"] = "0",
                // CTCP232 only
                ["RESTIM"] = "10", ["THEARTEN"] = "0", ["THEARTIM"] = "60", ["PACKBYTE"] = "512",
                ["PACKLEN"] = "1024", ["UHEARTEN"] = "0", ["UHEARTIM"] = "60", ["UHEARTDT"] = "UHEART",
                // CNetMomitor
                ["PINGSTAT"] = "0", ["PINGIP"] = "192.168.1.1", ["PINGPARAM"] = "60,3",
            };
            for (int ch = 1; ch <= 16; ch++) d["TIMESW" + ch] = ch + ",0";
            return d;
        }
    }

    class Program
    {
        const string Prefix = "BradaTra";
        static readonly object sync = new object();

        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: UdpModuleStub.exe <listenAddress> <port> <MAC>@<sourceAddress> [...]");
                return 2;
            }
            IPAddress listen = IPAddress.Parse(args[0]);
            int port = int.Parse(args[1]);
            var sockets = new Dictionary<string, UdpClient>();
            var modules = new List<Module>();
            Func<IPAddress, UdpClient> bind = a =>
            {
                if (!IPAddress.IsLoopback(a))
                    throw new ArgumentException("loopback addresses only: " + a);
                if (!sockets.TryGetValue(a.ToString(), out UdpClient u))
                    sockets[a.ToString()] = u = new UdpClient(new IPEndPoint(a, port));
                return u;
            };
            UdpClient listener = bind(listen);
            for (int i = 2; i < args.Length; i++)
            {
                string[] p = args[i].Split('@');
                var m = new Module { Mac = p[0].ToUpperInvariant(), Index = i - 1, Socket = bind(IPAddress.Parse(p[1])) };
                m.Table = m.Defaults();
                modules.Add(m);
            }
            foreach (var kv in sockets)
            {
                UdpClient sock = kv.Value;
                // The listening socket serves every module; a module's own socket serves that module.
                List<Module> served = sock == listener ? modules : modules.FindAll(m => m.Socket == sock);
                new Thread(() => Receive(sock, served)) { IsBackground = true }.Start();
            }
            Console.WriteLine("READY");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void Receive(UdpClient sock, List<Module> served)
        {
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] data;
                try { data = sock.Receive(ref remote); }
                catch (SocketException) { continue; }
                lock (sync)
                {
                    foreach (Module m in served)
                        Handle(m, data, remote);
                }
            }
        }

        static void Handle(Module m, byte[] data, IPEndPoint remote)
        {
            bool encrypted = data.Length > Prefix.Length && Encoding.ASCII.GetString(data, 0, Prefix.Length) == Prefix;
            if (encrypted != m.AesOn)
                return;
            string key = m.AesKey;
            string frame;
            if (encrypted)
            {
                byte[] cipher = new byte[data.Length - Prefix.Length];
                Array.Copy(data, Prefix.Length, cipher, 0, cipher.Length);
                try { frame = Encoding.UTF8.GetString(AesTransform(key, false, cipher)); }
                catch (Exception) { return; }   // not made with this module's key
            }
            else
                frame = Encoding.UTF8.GetString(data);

            // "<target>,<pc>,command"
            int targetEnd = frame.IndexOf(">,<");
            int pcEnd = targetEnd < 0 ? -1 : frame.IndexOf(">,", targetEnd + 3);
            if (!frame.StartsWith("<") || pcEnd < 0)
                return;
            string target = frame.Substring(1, targetEnd - 1).ToUpperInvariant();
            if (target != m.Mac && target != "00:00:00:00:00:00")
                return;
            string pcMac = frame.Substring(targetEnd + 3, pcEnd - targetEnd - 3);
            string cmd = frame.Substring(pcEnd + 2).TrimEnd('\r', '\n', ' ');
            Console.WriteLine(m.Mac + " RX " + cmd);

            string body = Execute(m, cmd);
            if (body.StartsWith("+"))
                body += "\r\nOK";   // a value line is followed by the usual OK
            string reply = "<" + m.Mac + ">,<" + pcMac + ">," + body + "\r\n";
            byte[] outBytes = Encoding.UTF8.GetBytes(reply);
            if (encrypted)
                outBytes = AesTransform(key, true, outBytes);
            m.Socket.Send(outBytes, outBytes.Length, remote);
        }

        static byte[] AesTransform(string key, bool encrypt, byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                    return t.TransformFinalBlock(data, 0, data.Length);
            }
        }

        static string Execute(Module m, string cmd)
        {
            if (cmd == "AT")
                return "OK";
            if (!cmd.StartsWith("AT+"))
                return "ERROR";
            string rest = cmd.Substring(3);
            if (rest == "DEFAULT")
            {
                m.Table = m.Defaults();
                m.AesOn = false;
                m.AesKey = null;
                Console.WriteLine(m.Mac + " DEFAULT");
                return "OK";
            }
            if (rest == "RST")
            {
                Console.WriteLine(m.Mac + " RST");
                return "OK";
            }
            int eq = rest.IndexOf('=');
            if (eq <= 0)
                return "ERROR";
            string name = rest.Substring(0, eq);
            string arg = rest.Substring(eq + 1);

            if (name == "TIME")
            {
                if (arg == "?")
                {
                    DateTime t = DateTime.Now + m.ClockOffset;
                    return "+TIME:" + t.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + (int)t.DayOfWeek;
                }
                string[] parts = arg.Split(' ');
                if (parts.Length < 2 || !DateTime.TryParseExact(parts[0] + " " + parts[1], "yyyy/MM/dd HH:mm:ss",
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime set))
                    return "ERROR";
                m.ClockOffset = set - DateTime.Now;
                Console.WriteLine(m.Mac + " SET TIME=" + arg);
                return "OK";
            }
            if (name == "TIMESW")
            {
                // Channel-addressed: "ch,type?" reads channel ch, "ch,..." stores it.
                string ch = arg.Split(',')[0];
                if (!m.Table.ContainsKey("TIMESW" + ch))
                    return "ERROR";
                if (arg.EndsWith("?"))
                    return "+TIMESW:" + m.Table["TIMESW" + ch];
                m.Table["TIMESW" + ch] = arg;
                Console.WriteLine(m.Mac + " SET TIMESW=" + arg);
                return "OK";
            }
            if (!m.Table.ContainsKey(name))
                return "ERROR";
            if (arg == "?")
                return "+" + name + ":" + m.Table[name];
            if (name == "AESKEY")
            {
                if (arg == "0")
                {
                    m.AesOn = false;
                    m.AesKey = null;
                }
                else if (arg.StartsWith("1,") && arg.Length == 2 + 16)
                {
                    m.AesOn = true;
                    m.AesKey = arg.Substring(2);
                }
                else
                    return "ERROR";
                m.Table[name] = m.AesOn ? "1" : "0";
                Console.WriteLine(m.Mac + " AES " + (m.AesOn ? "ON" : "OFF"));
                return "OK";
            }
            m.Table[name] = arg;
            Console.WriteLine(m.Mac + " SET " + name + "=" + arg);
            return "OK";
        }
    }
}
