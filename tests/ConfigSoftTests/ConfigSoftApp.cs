/*
 * Runs the configuration program in-process and drives its WinForms main window from test threads.
 * ConfigSoftApp starts the program's entry point on a background STA thread and waits until
 * FrmMain shows its first three message lines. From then on it marshals every control read or
 * click onto the UI thread through Ui, finding controls by name with C. ModuleStub launches
 * UdpModuleStub.exe under mono with two modules and collects its stdout and stderr lines, which
 * tests check for the settings the program wrote. Until is the polling helper both classes use for
 * every wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using KP_IxOx_ConfigSoft;
using Microsoft.Win32;
using MyLib2018;

namespace ConfigSoftTests
{
    /// <summary>
    /// The program as a user starts it: Program.Main with the stand-in's address, on its own UI
    /// thread, once for all tests (CIxOxCfg is static). The key FrmSecretKey stores (Mono's
    /// registry under $HOME) is put back as it was at the end.
    /// </summary>
    public sealed class ConfigSoftApp : IDisposable
    {
        /// <summary>
        /// Passed to Program.Main as its only argument and to ModuleStub as the address it listens
        /// on.
        /// </summary>
        public const string Radio = "127.0.4.1";
        /// <summary>
        /// Each MAC is paired with an IP as MAC@IP on ModuleStub's command line; tests find grid
        /// rows by these MACs.
        /// </summary>
        public const string Mac1 = "AA:BB:CC:00:04:01", Mac2 = "AA:BB:CC:00:04:02";
        public const string Ip1 = "127.0.4.2", Ip2 = "127.0.4.3";
        const string RegKey = @"SOFTWARE\NRConfigSoft";
        /// <summary>
        /// A field initializer runs before the constructor starts the program, so this holds the
        /// key as it was before any test stored one.
        /// </summary>
        readonly object savedKey = Registry.CurrentUser.OpenSubKey(RegKey)?.GetValue("NRConfigSoft");
        public FrmMain Form;

        public ConfigSoftApp()
        {
            // The entry point is invoked with a one-element string array, as Main(string[]) would
            // receive from the command line.
            var ui = new Thread(() => typeof(FrmMain).Assembly.EntryPoint.Invoke(null, new object[] { new[] { Radio } }));
            // A WinForms message loop needs a single-threaded apartment. IsBackground keeps the
            // loop from holding the test process open after the tests end.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            // Form is assigned inside the condition. The wait also needs a created handle, because
            // Invoke needs one, and at least three lstMsg lines.
            Until(() => (Form = Application.OpenForms.OfType<FrmMain>().FirstOrDefault()) != null
                && Form.IsHandleCreated && Ui(() => C<ListBox>("lstMsg").Items.Count >= 3), "FrmMain shown");
        }

        public void Dispose()
        {
            // BeginInvoke posts the close without waiting. Any exception, for example when the
            // form is already gone, is ignored so the registry restore below still runs.
            try { Form.BeginInvoke(new Action(Form.Close)); } catch (Exception) { }
            // With no key saved, the whole subkey is removed; the false argument means a missing
            // subkey is not an error.
            if (savedKey == null)
                Registry.CurrentUser.DeleteSubKeyTree(RegKey, false);
            else
                Registry.CurrentUser.CreateSubKey(RegKey).SetValue("NRConfigSoft", savedKey);
        }

        /// <summary>
        /// Invoke runs the delegate on the UI thread and blocks until it returns; the object result
        /// is cast back to T.
        /// </summary>
        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);
        public void Ui(Action a) => Form.Invoke(a);
        /// <summary>
        /// Searches nested child controls too. Single throws if the name matches no control or more
        /// than one, so a renamed control fails the test at once.
        /// </summary>
        public T C<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).Single();

        public ToolStripItem MenuItem(string name)
        {
            // Local recursive function that flattens the menu tree depth-first: each item, then
            // everything in its drop-down.
            IEnumerable<ToolStripItem> all(ToolStripItemCollection items) =>
                items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem d ? all(d.DropDownItems) : new ToolStripItem[0]));
            return Ui(() => all(C<MenuStrip>("menuStrip1").Items).Single(i => i.Name == name));
        }

        public List<string> Messages() => Ui(() => C<ListBox>("lstMsg").Items.Cast<object>().Select(o => o.ToString()).ToList());

        /// <summary>
        /// Polls every 50 ms and throws a TimeoutException naming what once more than ms
        /// milliseconds have passed (default 20000). The condition is tested before the clock, so a
        /// condition that is already true returns at once.
        /// </summary>
        public static void Until(Func<bool> cond, string what, int ms = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.ElapsedMilliseconds > ms) throw new TimeoutException("waiting for " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>The adapter a user picks: one with a MAC (GetLocalMAC reads 12 hex digits).</summary>
        public void SelectLanAdapter()
        {
            Ui(() =>
            {
                ComboBox cmb = C<ComboBox>("cmbSelectIP");
                for (int i = 0; i < cmb.Items.Count; i++)
                {
                    // The text before the first colon of each item is matched against the adapter
                    // descriptions in CReadNetCard._nciList.
                    string desc = cmb.Items[i].ToString().Split(':')[0];
                    // An adapter whose GetPhysicalAddress is null counts as having no MAC and is
                    // skipped.
                    if (CReadNetCard._nciList.Any(n => n.adapter.Description == desc && (n.adapter.GetPhysicalAddress ?? "").Length >= 12))
                    {
                        cmb.SelectedIndex = i;
                        return;
                    }
                }
                // Thrown on the UI thread inside Invoke, this exception reaches the calling test.
                throw new InvalidOperationException("no network adapter with a MAC to select");
            });
        }

        public void Search()
        {
            SelectLanAdapter();
            Ui(() => C<Button>("btnFindDevice").PerformClick());
            // Two rows match the two modules ModuleStub serves. A grid that lists more or fewer
            // rows never meets the condition and times out.
            Until(() => Ui(() => C<DataGridView>("dgvDeviceList").Rows.Count) == 2, "two modules listed");
        }

        public void ClickRow(string mac)
        {
            Ui(() =>
            {
                DataGridView g = C<DataGridView>("dgvDeviceList");
                // The row index comes from the Col_MAC cell; Single throws unless exactly one row
                // has that MAC.
                int row = g.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Col_MAC"].Value == mac).Index;
                // OnCellClick is non-public, so reflection calls it directly to raise CellClick
                // for column 1 of that row, as a mouse click would.
                typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(g, new object[] { new DataGridViewCellEventArgs(1, row) });
            });
        }

        /// <summary>Closes the message box a handler shows (as its OK button would) and returns its text.</summary>
        public string DismissMessageBox()
        {
            Form box = null;
            // Takes the first open form whose type name contains MessageBox.
            Until(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox")))) != null, "message box");
            // Mono's MessageBoxForm draws its text itself, kept in msgbox_text.
            return Ui(() =>
            {
                string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.Close();
                return text;
            });
        }

        /// <summary>Waits until a read chain has filled the controls (its last reply is WGPARAM).</summary>
        public void WaitReadDone(int fromMsg)
        {
            // fromMsg is the message count taken before the action, so a WGPARAM reply logged by
            // an earlier read does not end the wait.
            Until(() => Messages().Skip(fromMsg).Any(m => m.Contains("+WGPARAM:")), "read chain to end");
        }
    }

    /// <summary>
    /// UdpModuleStub with two modules at Ip1/Ip2, listening on Radio:5000; collects its output.
    /// </summary>
    public sealed class ModuleStub : IDisposable
    {
        readonly Process proc;
        readonly List<string> lines = new List<string>();

        public ModuleStub()
        {
            // The executable is expected next to the test assembly. CodeBase is a URI, so
            // Uri.LocalPath turns it into a file path.
            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ModuleStub).Assembly.CodeBase).LocalPath), "UdpModuleStub.exe");
            proc = new Process
            {
                StartInfo = new ProcessStartInfo("mono", $"\"{exe}\" {ConfigSoftApp.Radio} 5000 {ConfigSoftApp.Mac1}@{ConfigSoftApp.Ip1} {ConfigSoftApp.Mac2}@{ConfigSoftApp.Ip2}")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }
            };
            // These handlers run on other threads, so every access to lines takes its lock. A null
            // Data marks the end of the stream and is dropped.
            proc.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            proc.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            proc.Start();
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            // On timeout, the message is extended with whether the process has exited and every
            // line it printed.
            try { ConfigSoftApp.Until(() => Has("READY"), "stand-in ready", 10000); }
            catch (TimeoutException e) { lock (lines) throw new TimeoutException(e.Message + " " + proc.HasExited + ": " + string.Join("\n", lines)); }
        }

        public bool Has(string line) { lock (lines) return lines.Contains(line); }
        public string[] Lines() { lock (lines) return lines.ToArray(); }

        public void Dispose()
        {
            // Kill throws if the process has already ended; that and any other failure are
            // ignored.
            try { proc.Kill(); proc.WaitForExit(5000); } catch (Exception) { }
        }
    }
}
