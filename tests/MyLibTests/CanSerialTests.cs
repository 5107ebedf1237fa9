/*
 * Drives CANComm over a real serial device by joining it to a socat pseudo-terminal pair. CANComm
 * opens end A, while end B carries either a CanModule stub that answers configuration commands or
 * a FileStream the test writes raw bytes into. The configuration tests start the chained set or
 * read sequence, wait for its last step and compare every value with the stub. The frame tests set
 * pageType 2 and check that the receive thread cuts 17-byte frames (0xAA first, 0x7A last) out of
 * noise, split writes and the ring buffer's wrap. Per-test state lives in fields and is released
 * in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using CanModuleStub;
using MyLib2018;
using Xunit;

namespace MyLibTests
{
    /// <summary>A socat pty pair: CANComm opens A, the module (or the test) sits on B.</summary>
    sealed class PtyPair : IDisposable
    {
        /// <summary>
        /// The socat process keeps both ptys alive for the pair's lifetime; Dispose ends it.
        /// </summary>
        readonly Process socat;
        public readonly string A, B;

        [DllImport("__Internal")]
        static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

        /// <summary>
        /// Runs once before the first pair is built, and returns early outside Mono, where no
        /// dllmap exists.
        /// </summary>
        static PtyPair()
        {
            // Mono 6.8's native set_signal takes only EINVAL from TIOCMGET as "pseudo-tty, ignore";
            // Linux 5.13 and later answer ENOTTY, so SerialPort.Open and RtsEnable throw on a pty.
            // Route set_signal to isatty(fd), which is 1 on a tty (the extra arguments are ignored);
            // the second entry keeps every other MonoPosixHelper function where it was.
            if (Type.GetType("Mono.Runtime") == null) return;
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libc.so.6", "isatty");
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "libMonoPosixHelper.so", null);
        }

        public PtyPair()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            A = "/tmp/mylibtests-" + id + "-a";
            B = "/tmp/mylibtests-" + id + "-b";
            // "-d -d" makes socat log to stderr, and raw,echo=0 passes bytes through unchanged
            // without echoing them back.
            socat = Process.Start(new ProcessStartInfo("socat",
                "-d -d pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B)
            { UseShellExecute = false, RedirectStandardError = true });
            // Stderr is drained asynchronously with an empty handler, so socat never blocks on a
            // full pipe.
            socat.ErrorDataReceived += (s, e) => { };
            socat.BeginErrorReadLine();
            // The links exist only once socat has created both ptys; the wait uses the default
            // 20000 ms.
            Tests.WaitFor(() => File.Exists(A) && File.Exists(B), "socat pty pair");
        }

        public void Dispose()
        {
            // Killing and waiting sit inside a try, so a process that has already exited does not
            // stop the links being deleted.
            try { if (!socat.HasExited) socat.Kill(); socat.WaitForExit(2000); } catch { }
            socat.Dispose();
            File.Delete(A);
            File.Delete(B);
        }
    }

    static class Tests
    {
        /// <summary>
        /// Polls cond every 20 ms and throws a TimeoutException naming what once ms has elapsed.
        /// </summary>
        public static void WaitFor(Func<bool> cond, string what, int ms = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.ElapsedMilliseconds > ms) throw new TimeoutException("waiting for " + what);
                Thread.Sleep(20);
            }
        }
    }

    public class CanSerialTests : IDisposable
    {
        readonly PtyPair pty = new PtyPair();
        readonly CANComm can = new CANComm();
        CanModule module;

        /// <summary>
        /// The order matters. The stub is started on B before A is opened, and the receive thread
        /// is started so the stub's answers get read. Only then does the test enter configuration
        /// mode and wait for the stub to report it.
        /// </summary>
        void OpenWithModule()
        {
            module = new CanModule(pty.B);
            module.Start();
            // With 9600 and zeros the call returns 0 and leaves the port open; a 1 in the third
            // argument gives 9 instead, as a later test shows.
            Assert.Equal(0, can.SetSerialPortParam(pty.A, 9600, 0, 0, 0));
            Assert.True(can.sPort.IsOpen);
            can.StartSerialPortRecvThread();
            can.IntoConfigurationMode();
            Tests.WaitFor(() => module.ConfigMode, "configuration mode");
        }

        [Fact]
        public void SetChain_WritesEveryParameterToTheModule()
        {
            OpenWithModule();
            var want = new Dictionary<string, string>
            {
                { "USART_PARAM", "115200,0,0,2" }, { "CAN_BAUD", "500" }, { "CAN_FRAMEFORMAT", "1" },
                { "RPACK_TIME", "20" }, { "SPACK_TIME", "30" }, { "MODE1", "1" }, { "MODE2", "2" },
                { "MODE", "3" }, { "CAN_MODE", "1" },
            };
            int reset = 0;
            // Each delegate supplies the value the set chain writes at that step, and the
            // dictionary lets the test compare them with the stub afterwards.
            can.SetGetUsartParam = v => want["USART_PARAM"];
            // The chain must call the reset exactly once, which the counter proves.
            can.ReSetUsartParam = v => { reset++; return null; };
            can.SetGetCanBaudRate = v => want["CAN_BAUD"];
            // The filter value depends on filterWriteIndex at the time of the call. Index 0 gives
            // "1,00000000,FFFFFFFF", and index 13 gives 13 % 10 = 3, so "1,00000003,FFFFFFFF", as
            // checked at the end.
            can.SetGetCanFilter = v => "1,0000000" + can.filterWriteIndex % 10 + ",FFFFFFFF";
            can.SetGetCanFrameFormat = v => want["CAN_FRAMEFORMAT"];
            can.SetGetRpackTime = v => want["RPACK_TIME"];
            can.SetGetTpackTime = v => want["SPACK_TIME"];
            can.SetGetMode1 = v => want["MODE1"];
            can.SetGetMode2 = v => want["MODE2"];
            can.SetGetMode = v => want["MODE"];
            can.SetGetWorkMode = v => want["CAN_MODE"];

            can.SetUsartParam();

            // MODE is the last step, and once it is written configStatus must read SetDataMode.
            Tests.WaitFor(() => module.Get("MODE") == "3", "the set chain's last step (MODE)");
            Assert.Equal(ConfigStatus.SetDataMode, can.configStatus);
            Assert.Equal(1, reset);
            foreach (var kv in want) Assert.Equal(kv.Value, module.Get(kv.Key));
            Assert.Equal("1,00000000,FFFFFFFF", module.Get("CAN_FILTER0"));
            Assert.Equal("1,00000003,FFFFFFFF", module.Get("CAN_FILTER13"));
        }

        [Fact]
        public void ReadChain_FillsEveryDelegateFromTheModule()
        {
            OpenWithModule();
            var got = new Dictionary<string, string>();
            var filters = new List<string>();
            // Holder records each read value under its key, locked because the delegates run on
            // the receive thread, and returns the value unchanged.
            CIxOxCfg.SetGetDelegate Holder(string key) => v => { lock (got) got[key] = v; return v; };
            can.SetGetUsartParam = Holder("USART_PARAM");
            can.SetGetCanBaudRate = Holder("CAN_BAUD");
            can.SetGetCanFilter = v => { filters.Add(v); return v; };
            can.SetGetCanFrameFormat = Holder("CAN_FRAMEFORMAT");
            can.SetGetRpackTime = Holder("RPACK_TIME");
            can.SetGetTpackTime = Holder("SPACK_TIME");
            can.SetGetMode1 = Holder("MODE1");
            can.SetGetMode2 = Holder("MODE2");
            can.SetGetMode = Holder("MODE");
            can.SetGetWorkMode = Holder("CAN_MODE");
            can.SetGetVer = Holder("VER");

            can.GetUsartParam();

            Tests.WaitFor(() => { lock (got) return got.ContainsKey("VER"); }, "the read chain's last step (VER)");
            // Ten keys came through Holder. The filters are collected apart and must arrive in
            // order 0..13.
            Assert.Equal(10, got.Count);
            foreach (var kv in got) Assert.Equal(module.Get(kv.Key), kv.Value);
            Assert.Equal(Enumerable.Range(0, 14).Select(i => module.Get("CAN_FILTER" + i)), filters);
        }

        [Fact]
        public void PageType2_CutsTwoFramesOutOfNoise()
        {
            // Both frames are 17 bytes long: 0xAA, then 1..15 or 0x21..0x2F, then 0x7A. Three
            // noise bytes come before and two between.
            byte[] f1 = new byte[17], f2 = new byte[17];
            for (int i = 1; i < 16; i++) { f1[i] = (byte)i; f2[i] = (byte)(0x20 + i); }
            f1[0] = f2[0] = 0xAA;
            f1[16] = f2[16] = 0x7A;
            byte[] stream = new byte[] { 0x11, 0x22, 0x33 }.Concat(f1).Concat(new byte[] { 0x44, 0x55 }).Concat(f2).ToArray();

            var frames = new List<byte[]>();
            can.pageType = 2;
            can.ShowListenData = buf => { lock (frames) frames.Add((byte[])buf.Clone()); };
            Assert.Equal(0, can.SetSerialPortParam(pty.A, 9600, 0, 0, 0));
            can.StartSerialPortRecvThread();
            // A buffer size of 1 sends each write straight to the pty.
            using (var wire = new FileStream(pty.B, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            {
                wire.Write(stream, 0, stream.Length);
                wire.Flush();
                Tests.WaitFor(() => { lock (frames) return frames.Count >= 2; }, "two frames");
                // The extra 200 ms gives an unexpected third frame time to show up before the
                // count must be exactly 2.
                Thread.Sleep(200);
            }
            Assert.Equal(2, frames.Count);
            Assert.Equal(f1, frames[0]);
            Assert.Equal(f2, frames[1]);
        }

        [Fact]
        public void SetSerialPortParam_NineDataBitsGives9()
        {
            Assert.Equal(9, can.SetSerialPortParam(pty.A, 9600, 1, 0, 0));
            Assert.False(can.sPort.IsOpen);
        }

        [Fact]
        public void RecvThread_GoesOnAfterThePortIsClosedDuringABurst()
        {
            // The write end is stored in the field so Dispose closes it.
            wire = OpenFrameMode();
            // One byte every 5 ms keeps BytesToRead changing, so the thread is inside its burst.
            for (int i = 0; i < 40; i++) { wire.WriteByte(0x11); wire.Flush(); Thread.Sleep(5); }
            // The port is closed while the thread is inside the burst. The thread must survive,
            // and after reopening, only the clean frame is delivered, never the 0x11 bytes.
            can.sPort.Close();
            Thread.Sleep(300);
            Assert.True(can.serialPortRecvThread.IsAlive);
            Assert.Equal(0, can.SetSerialPortParam(pty.A, 9600, 0, 0, 0));
            Feed(Frame(0));
            Assert.Equal(new[] { Frame(0) }, frames);
        }

        [Fact]
        public void PageType2_SkipsFalseFrameEdgesAndWaitsForASplitFrame()
        {
            // 0x7a with 0xaa 16 bytes on; a frame cut after its 16th byte; a noise byte whose 16th
            // successor is a 0x7a inside the next frame.
            byte[] f1 = Frame(0), f2 = Frame(0x20), f3 = Frame(0x6b);
            // The 0x7a at offset 1 is followed by f1's 0xAA at offset 17, 16 bytes later, and this
            // pair must not be taken as a frame.
            var noise = new byte[] { 0x11, 0x7a }.Concat(Enumerable.Repeat((byte)0x11, 15));
            // The first burst ends after f2's 16th byte, so its 0x7A arrives in the second burst.
            // There, 0x33 is followed 16 bytes later by f3[15] = 0x6b + 15 = 0x7a.
            Feed(noise.Concat(f1).Concat(new byte[] { 0x22, 0x22 }).Concat(f2.Take(16)).ToArray(),
                 new byte[] { f2[16], 0x33 }.Concat(f3).ToArray());
            Assert.Equal(new[] { f1, f2, f3 }, frames);
        }

        [Fact]
        public void PageType2_AcrossTheRingWrap_DeliversEachFrameWhenWhole()
        {
            // 65518 noise bytes and frame f0 leave rd = wr = 65535 and the skipped 0x7a bytes, not
            // zeroed, in the ring.
            byte[] f0 = Frame(0), f1 = Frame(0x40), f2 = Frame(0x20);
            // 65518 filler bytes plus the 17 of f0 make 65535 bytes in the first burst.
            Feed(Enumerable.Repeat((byte)0x7a, 65535 - 17).ToArray(), f0);
            Tests.WaitFor(() => { lock (frames) return frames.Count == 1; }, "frame f0");
            // f1 ends past the wrap; f2 comes in two parts, its header first.
            Feed(f1);
            Tests.WaitFor(() => { lock (frames) return frames.Count == 2; }, "frame f1 without more bytes after it");
            // Twelve noise bytes come first, then f2's first 6 bytes including its 0xAA; the other
            // 11 bytes follow in a second burst.
            Feed(Enumerable.Repeat((byte)0x11, 12).Concat(f2.Take(6)).ToArray(), f2.Skip(6).ToArray());
            Assert.Equal(new[] { f0, f1, f2 }, frames);
        }

        readonly List<byte[]> frames = new List<byte[]>();

        /// <summary>
        /// Builds 0xAA, then b+1..b+15 (the byte cast wraps past 255), then 0x7A.
        /// </summary>
        static byte[] Frame(int b)
        {
            byte[] f = new byte[17];
            for (int i = 1; i < 16; i++) f[i] = (byte)(b + i);
            f[0] = 0xAA;
            f[16] = 0x7A;
            return f;
        }

        FileStream OpenFrameMode()
        {
            // Frame mode and the capture handler are set before the port opens and the thread
            // starts, so every frame cut reaches the frames list.
            can.pageType = 2;
            can.ShowListenData = buf => { lock (frames) frames.Add((byte[])buf.Clone()); };
            Assert.Equal(0, can.SetSerialPortParam(pty.A, 9600, 0, 0, 0));
            can.StartSerialPortRecvThread();
            return new FileStream(pty.B, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
        }

        /// <summary>
        /// Opened lazily by Feed or set directly by a test; Dispose closes it.
        /// </summary>
        FileStream wire;

        /// <summary>Writes each burst in frame mode and waits until the thread has dealt with it.</summary>
        void Feed(params byte[][] bursts)
        {
            if (wire == null) wire = OpenFrameMode();
            foreach (byte[] b in bursts)
            {
                wire.Write(b, 0, b.Length);
                wire.Flush();
                // Waiting until BytesToRead is 0, then 300 ms more, makes the thread handle each
                // burst on its own, so a frame split across bursts really arrives in two parts.
                Tests.WaitFor(() => can.sPort.BytesToRead == 0, "the burst read");
                Thread.Sleep(300);
            }
        }

        public void Dispose()
        {
            // The write end is closed first, then the thread is stopped and the port closed,
            // ignoring errors such as an already closed port. The ptys go next, and the stub is
            // stopped only if one was started.
            wire?.Dispose();
            can.StopSerialPortRecvThread();
            try { can.sPort.Close(); } catch { }
            pty.Dispose();
            module?.Stop();
        }
    }
}
