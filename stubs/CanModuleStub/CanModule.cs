// Stand-in for the serial CAN module (a device, not part of this program) that MyLib2018's CANComm
// configures with AT commands. It sits on one end of a pty pair (socat) and plays the module:
// "+++" enters configuration mode (answers OK); there "AT+KEY=?" answers "+KEY:value\r\nOK\r\n"
// from its settings table, "AT+KEY=value" stores the value and answers OK, AT+DEFAULT restores
// the defaults, AT+RST and ATO answer OK and return to data mode; unknown keys answer ERROR.
// VER is read-only. In data mode everything but "+++" is ignored.
// Run: mono CanModuleStub.exe <pty path>   (e.g. the /tmp/y end of
//      socat -d -d pty,raw,echo=0,link=/tmp/x pty,raw,echo=0,link=/tmp/y)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace CanModuleStub
{
    public class CanModule
    {
        static Dictionary<string, string> Defaults()
        {
            var d = new Dictionary<string, string>
            {
                { "USART_PARAM", "9600,0,0,0" }, { "CAN_BAUD", "250" }, { "CAN_FRAMEFORMAT", "0" },
                { "RPACK_TIME", "10" }, { "SPACK_TIME", "10" }, { "MODE1", "0" }, { "MODE2", "0" },
                { "MODE", "0" }, { "CAN_MODE", "0" }, { "VER", "V1.0.0" },
            };
            for (int i = 0; i < 14; i++) d["CAN_FILTER" + i] = "0,00000000,00000000";
            return d;
        }

        readonly object sync = new object();
        readonly string portName;
        FileStream port;
        readonly StringBuilder input = new StringBuilder();
        Dictionary<string, string> values = Defaults();
        Thread thread;
        volatile bool running;

        public bool ConfigMode { get; private set; }

        public CanModule(string portName)
        {
            this.portName = portName;
        }

        public string Get(string key)
        {
            lock (sync) return values.TryGetValue(key, out string v) ? v : null;
        }

        public void Start()
        {
            // The pty end is used as a plain file (socat sets it raw); unbuffered so each reply goes out at once.
            port = new FileStream(portName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            running = true;
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            running = false;
            try { port?.Dispose(); } catch { }
        }

        void Run()
        {
            byte[] buf = new byte[256];
            while (running)
            {
                int n;
                try { n = port.Read(buf, 0, buf.Length); }
                catch (Exception) { if (!running) return; Thread.Sleep(20); continue; }
                if (n <= 0) { Thread.Sleep(20); continue; }
                input.Append(Encoding.UTF8.GetString(buf, 0, n));
                Process();
            }
        }

        void Process()
        {
            while (true)
            {
                string s = input.ToString();
                int plus = s.IndexOf("+++", StringComparison.Ordinal);
                if (!ConfigMode)
                {
                    if (plus < 0)
                    {
                        // Data mode: the bytes would go out on the CAN bus; keep a possible start of "+++".
                        input.Remove(0, Math.Max(0, s.Length - 2));
                        return;
                    }
                    input.Remove(0, plus + 3);
                    ConfigMode = true;
                    Reply("OK\r\n");
                    continue;
                }
                if (s.StartsWith("+++", StringComparison.Ordinal))
                {
                    input.Remove(0, 3);
                    Reply("OK\r\n");
                    continue;
                }
                int end = s.IndexOf("\r\n", StringComparison.Ordinal);
                if (end < 0) return;
                input.Remove(0, end + 2);
                Reply(Answer(s.Substring(0, end).Trim()));
            }
        }

        string Answer(string line)
        {
            if (line == "AT") return "OK\r\n";
            if (line == "ATO" || line == "AT+RST")
            {
                ConfigMode = false;
                return "OK\r\n";
            }
            if (line == "AT+DEFAULT")
            {
                lock (sync) values = Defaults();
                return "OK\r\n";
            }
            int eq = line.IndexOf('=');
            if (!line.StartsWith("AT+", StringComparison.Ordinal) || eq < 0) return "ERROR\r\n";
            string key = line.Substring(3, eq - 3);
            string val = line.Substring(eq + 1);
            lock (sync)
            {
                if (!values.ContainsKey(key)) return "ERROR\r\n";
                if (val == "?") return "+" + key + ":" + values[key] + "\r\nOK\r\n";
                if (key == "VER" || val.Length == 0) return "ERROR\r\n";
                values[key] = val;
            }
            return "OK\r\n";
        }

        void Reply(string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            port.Write(b, 0, b.Length);
            port.Flush();
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: CanModuleStub <pty path>");
                return 2;
            }
            var m = new CanModule(args[0]);
            m.Start();
            Console.WriteLine("CAN module stand-in on " + args[0] + "; Ctrl+C to stop");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
