/*
 * End-to-end tests of the configuration program's main window. xUnit builds one ConfigSoftApp and
 * shares it across the class, while each test gets a new ModuleStub from the field initializer,
 * killed in Dispose. A typical test searches, clicks a module row, and waits for the read chain to
 * finish. It then acts on controls and checks both the form and the lines ModuleStub logged.
 * Message counts taken before each action keep later waits from matching replies logged by earlier
 * steps. Static program state such as CIxOxCfg.aesKey carries over between tests, because the
 * program starts only once.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using KP_IxOx_ConfigSoft;
using MyLib2018;
using Xunit;
using static ConfigSoftTests.ConfigSoftApp;

namespace ConfigSoftTests
{
    /// <summary>
    /// The jobs of KP-IxOx ConfigSoft, done through FrmMain's controls against UdpModuleStub
    /// (a fresh stand-in, so fresh module defaults, for each test).
    /// </summary>
    public class FrmMainTests : IClassFixture<ConfigSoftApp>, IDisposable
    {
        readonly ConfigSoftApp app;
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts with its own
        /// ModuleStub and the modules' initial values.
        /// </summary>
        readonly ModuleStub stub = new ModuleStub();

        public FrmMainTests(ConfigSoftApp app) { this.app = app; }

        public void Dispose() => stub.Dispose();

        [Fact]
        public void Start_ShowsAdaptersAndHints()
        {
            Assert.NotEmpty(app.Ui(() => app.C<ComboBox>("cmbSelectIP").Items.Cast<object>().ToList()));
            // These are the first three lstMsg lines, the ones ConfigSoftApp's constructor waits
            // for before any test runs.
            Assert.Equal(new[] { "提示：", "1、点击“设备搜索”搜索网络中的设备！", "2、在“设备列表”中，先选中指定设备，再读取、配置参数！" },
                app.Messages().Take(3));
        }

        [Fact]
        public void Search_ListsBothModules()
        {
            app.Search();
            // Each row is flattened into MAC|IP|name|link|encryption and the strings are sorted,
            // so the check does not depend on the order the replies arrived.
            var rows = app.Ui(() => app.C<DataGridView>("dgvDeviceList").Rows.Cast<DataGridViewRow>()
                .Select(r => $"{r.Cells["Col_MAC"].Value}|{r.Cells["Col_IP"].Value}|{r.Cells["Col_Name"].Value}|{r.Cells["col_linkstat"].Value}|{r.Cells["Col_EncryptyEN"].Value}")
                .OrderBy(s => s).ToList());
            // Both modules are listed with link state 0 and encryption off, as a new ModuleStub
            // reports them.
            Assert.Equal(new[] { $"{Mac1}|{Ip1}|IOModule-1|0|False", $"{Mac2}|{Ip2}|IOModule-2|0|False" }, rows);
        }

        [Fact]
        public void RowClick_ReadsSettingsIntoEnabledControls()
        {
            app.Search();
            // The count before the click makes WaitReadDone skip anything the search logged.
            int n = app.Messages().Count;
            app.ClickRow(Mac2);
            app.WaitReadDone(n);
            app.Ui(() =>
            {
                // Each expected value is what the second module reports on a read; its name and
                // tbWID of 2 tie the values to that module.
                Assert.Equal("192.168.1.102", app.C<TextBox>("tbIP").Text);
                Assert.Equal("255.255.255.0", app.C<TextBox>("tbMask").Text);
                Assert.Equal("192.168.1.1", app.C<TextBox>("tbGateWay").Text);
                Assert.Equal("8000", app.C<TextBox>("tbPort").Text);
                Assert.Equal("TCP_Client", app.C<ComboBox>("cmbModel").Text);
                Assert.Equal("192.168.1.10", app.C<TextBox>("tbDIP").Text);
                Assert.Equal("9000", app.C<TextBox>("tbDPort").Text);
                Assert.Equal("IOModule-2", app.C<TextBox>("tbName").Text);
                Assert.Equal("2", app.C<TextBox>("tbWID").Text);
                Assert.Equal("禁止", app.C<ComboBox>("Cmb_HeartEnable").Text);
                Assert.Equal("9600", app.C<ComboBox>("cmbRS485Baud").Text);
                Assert.Equal("8", app.C<ComboBox>("cmbRS485DataBit").Text);
                Assert.Equal("None", app.C<ComboBox>("cmbRS485ParityBit").Text);
                Assert.Equal("2026/01/01", app.C<TextBox>("tbDate").Text);
                Assert.True(app.C<Button>("btnCfg").Enabled);
                Assert.True(app.C<TextBox>("tbName").Enabled);
                // Without dynamic port a server mode locks the destination; back to client unlocks it.
                app.C<ComboBox>("cmbModel").SelectedIndex = 0;
                Assert.False(app.C<TextBox>("tbDIP").Enabled);
                app.C<ComboBox>("cmbModel").SelectedIndex = 1;
                Assert.True(app.C<TextBox>("tbDIP").Enabled && app.C<TextBox>("tbDPort").Enabled);
            });
        }

        [Fact]
        public void WriteParams_ModuleHoldsNewValuesAndFormReadsThemBack()
        {
            app.Search();
            int n = app.Messages().Count;
            app.ClickRow(Mac1);
            app.WaitReadDone(n);
            // Only the name and port are changed. The count is then taken again so that the next
            // WaitReadDone waits for the read that follows the write.
            app.Ui(() => { app.C<TextBox>("tbName").Text = "Pump-House"; app.C<TextBox>("tbPort").Text = "8123"; });
            n = app.Messages().Count;
            app.Ui(() => app.C<Button>("btnCfg").PerformClick());
            app.WaitReadDone(n);
            // ModuleStub logs each applied setting as "MAC SET KEY=value", so these checks show
            // the write reached only the selected module.
            Assert.True(stub.Has($"{Mac1} SET NAME=Pump-House"));
            Assert.True(stub.Has($"{Mac1} SET PORT=8123"));
            Assert.False(stub.Has($"{Mac2} SET NAME=Pump-House"));
            var after = app.Messages().Skip(n).ToList();
            // The replies read after the write carry the new values, which then fill tbName.
            Assert.Contains(after, m => m.Contains("+NAME:Pump-House"));
            Assert.Contains(after, m => m.Contains("+PORT:8123"));
            Assert.Equal("Pump-House", app.Ui(() => app.C<TextBox>("tbName").Text));
        }

        [Fact]
        public void RestoreDefaults_ModuleBackToDefaultsAndReadBack()
        {
            app.Search();
            int n = app.Messages().Count;
            app.ClickRow(Mac1);
            app.WaitReadDone(n);
            // The typed AT command renames the module first, so the restore below has something to
            // undo; the \r\n ending is part of the command text.
            app.Ui(() => { app.C<TextBox>("tbAtCmd").Text = "AT+NAME=Renamed\r\n"; app.C<Button>("btnSendAtCmd").PerformClick(); });
            // Waits for ModuleStub to log the rename before defaults are restored.
            Until(() => stub.Has($"{Mac1} SET NAME=Renamed"), "typed rename");
            n = app.Messages().Count;
            app.Ui(() => app.C<Button>("btnDefault").PerformClick());
            app.WaitReadDone(n);
            Assert.True(stub.Has($"{Mac1} DEFAULT"));
            // After DEFAULT, the name read back is the module's initial IOModule-1 again.
            Assert.Contains(app.Messages().Skip(n), m => m.Contains("+NAME:IOModule-1"));
            Assert.Equal("IOModule-1", app.Ui(() => app.C<TextBox>("tbName").Text));
        }

        [Fact]
        public void ResetAndTypedCommand_ShowModuleAnswers()
        {
            app.Search();
            int n = app.Messages().Count;
            app.ClickRow(Mac2);
            app.WaitReadDone(n);
            n = app.Messages().Count;
            app.Ui(() => app.C<Button>("btnReset").PerformClick());
            Until(() => app.Messages().Skip(n).Any(m => m.Contains(">,OK")), "reset answer");
            Assert.True(stub.Has($"{Mac2} RST"));
            // The first line logged after the click is the command itself, so index n checks it
            // exactly.
            Assert.Equal("AT+RST\r\n", app.Messages()[n]);
            n = app.Messages().Count;
            app.Ui(() => { app.C<TextBox>("tbAtCmd").Text = "AT+UART=?\r\n"; app.C<Button>("btnSendAtCmd").PerformClick(); });
            // n is not taken again before the next command, so the error wait below also scans the
            // UART reply. It only matches on ">,ERROR".
            Until(() => app.Messages().Skip(n).Any(m => m.Contains("+UART:9600,8,0,0")), "typed command answer");
            app.Ui(() => { app.C<TextBox>("tbAtCmd").Text = "AT+NOSUCH=?\r\n"; app.C<Button>("btnSendAtCmd").PerformClick(); });
            Until(() => app.Messages().Skip(n).Any(m => m.Contains(">,ERROR")), "error answer");
        }

        [Fact]
        public void Write_WithDhcpAndDynamicPort_SkipsAddressAndPort()
        {
            app.Search();
            int n = app.Messages().Count;
            app.ClickRow(Mac1);
            app.WaitReadDone(n);
            app.Ui(() => { app.C<CheckBox>("cbDHCPEnable").Checked = true; app.C<CheckBox>("cbDynPortEnable").Checked = true; });
            n = app.Messages().Count;
            app.Ui(() => app.C<Button>("btnCfg").PerformClick());
            app.WaitReadDone(n);
            // Cuts off the MAC and the following " SET " (the MAC's length plus 5 characters) to
            // leave KEY=value, so the DHCP line becomes DHCP=1.
            string[] sets = stub.Lines().Where(l => l.StartsWith(Mac1 + " SET ")).Select(l => l.Substring(Mac1.Length + 5)).ToArray();
            // The first three settings written are DHCP, dynamic port and model, in that order.
            Assert.Equal(new[] { "DHCP=1", "DYNPORT=1", "MODEL=1" }, sets.Take(3));
            // With DHCP and dynamic port on, no IP, gateway or port setting is sent.
            Assert.DoesNotContain(sets, l => l.StartsWith("GATEWAY=") || l.StartsWith("IP=") || l.StartsWith("PORT="));
            // After the read-back, DHCP stays checked and the IP box is disabled.
            Assert.True(app.Ui(() => app.C<CheckBox>("cbDHCPEnable").Checked && !app.C<TextBox>("tbIP").Enabled));
        }

        [Fact]
        public void Password_BadKeyIsRefusedAndDefaultKeyBlocksEncryption()
        {
            // BeginInvoke posts the click without waiting, so the test thread stays free to find
            // and fill the key dialog even while the click has not returned.
            app.Form.BeginInvoke(new Action(() => app.MenuItem("添加密码ToolStripMenuItem").PerformClick()));
            FrmSecretKey dlg = KeyDialog();
            app.Ui(() => { dlg.Controls.Find("tbSecretKey", true)[0].Text = "short"; dlg.Controls.Find("tbConfirmKey", true)[0].Text = "short"; });
            // The OK click is posted as well, because it shows a message box that
            // DismissMessageBox must close before the click returns.
            app.Form.BeginInvoke(new Action(() => ((Button)dlg.Controls.Find("btnOK", true)[0]).PerformClick()));
            // A 5-character key is refused with the 16-character rule.
            Assert.Contains("密码须为16位字母或数字！", app.DismissMessageBox());
            // The dialog stays open after the refusal, and Cancel then closes it.
            Assert.True(app.Ui(() => dlg.Visible));
            app.Ui(() => ((Button)dlg.Controls.Find("btnCancel", true)[0]).PerformClick());

            // Stores the default key through the dialog; the program then reads it back into
            // CIxOxCfg.aesKey.
            EnterKey(CIxOxCfg.AesDefalutKey, "btnOK");
            Until(() => CIxOxCfg.aesKey == CIxOxCfg.AesDefalutKey, "default key read back");
            app.Search();
            int n = app.Messages().Count;
            app.ClickRow(Mac2);
            app.WaitReadDone(n);
            // Posted because checking cbAesEN shows a message box while the key is still the
            // default one.
            app.Form.BeginInvoke(new Action(() => app.C<CheckBox>("cbAesEN").Checked = true));
            Assert.Contains("请在 \"设置\" 菜单中添加密码！", app.DismissMessageBox());
            // The handler clears the check again after the message.
            Assert.False(app.Ui(() => app.C<CheckBox>("cbAesEN").Checked));
        }

        [Fact]
        public void Password_KeyFromDialogEncryptsModuleAndFormStillReadsIt()
        {
            // Sixteen characters, the length the dialog accepts.
            const string key = "K3y-For-Test-016";
            string before = CIxOxCfg.aesKey;
            // 取消 stores nothing.
            EnterKey(key, "btnCancel");
            // Cancel leaves the stored key as it was.
            Assert.Equal(before, CIxOxCfg.aesKey);
            EnterKey(key, "btnOK");
            Until(() => CIxOxCfg.aesKey == key, "ReadPassword to read the stored key");

            app.Search();
            int n = app.Messages().Count;
            app.ClickRow(Mac1);
            app.WaitReadDone(n);
            app.Ui(() => app.C<CheckBox>("cbAesEN").Checked = true);
            Assert.True(app.Ui(() => app.C<CheckBox>("cbAesEN").Checked));
            n = app.Messages().Count;
            app.Ui(() => app.C<Button>("btnCfg").PerformClick());
            app.WaitReadDone(n);
            // ModuleStub logs AES ON when the write enables encryption, and CIxOxCfg.aesEN follows
            // it.
            Assert.True(stub.Has($"{Mac1} AES ON"));
            Assert.True(CIxOxCfg.aesEN);

            // A new search finds the module encrypted and a row click reads it with the key.
            app.Search();
            // Maps each MAC to its encryption cell; only the first module was encrypted.
            var enc = app.Ui(() => app.C<DataGridView>("dgvDeviceList").Rows.Cast<DataGridViewRow>()
                .ToDictionary(r => (string)r.Cells["Col_MAC"].Value, r => (bool)r.Cells["Col_EncryptyEN"].Value));
            Assert.True(enc[Mac1]);
            Assert.False(enc[Mac2]);
            // The name is cleared first, so the check after the read proves tbName was filled from
            // the encrypted module's reply and not left over.
            app.Ui(() => app.C<TextBox>("tbName").Text = "");
            n = app.Messages().Count;
            app.ClickRow(Mac1);
            app.WaitReadDone(n);
            Assert.Equal("IOModule-1", app.Ui(() => app.C<TextBox>("tbName").Text));
            Assert.True(app.Ui(() => app.C<CheckBox>("cbAesEN").Checked));
        }

        /// <summary>
        /// Opens the key dialog from the menu, enters key in both boxes, presses the named button,
        /// and waits until no FrmSecretKey is open.
        /// </summary>
        void EnterKey(string key, string button)
        {
            ToolStripItem item = app.MenuItem("添加密码ToolStripMenuItem");
            app.Form.BeginInvoke(new Action(() => item.PerformClick()));
            FrmSecretKey dlg = KeyDialog();
            app.Ui(() =>
            {
                dlg.Controls.Find("tbSecretKey", true)[0].Text = key;
                dlg.Controls.Find("tbConfirmKey", true)[0].Text = key;
                ((Button)dlg.Controls.Find(button, true)[0]).PerformClick();
            });
            Until(() => app.Ui(() => !Application.OpenForms.OfType<FrmSecretKey>().Any()), "key dialog closed");
        }

        FrmSecretKey KeyDialog()
        {
            FrmSecretKey dlg = null;
            // Only a visible dialog counts, so a FrmSecretKey that is open but hidden is not
            // picked up.
            Until(() => (dlg = app.Ui(() => Application.OpenForms.OfType<FrmSecretKey>().FirstOrDefault(f => f.Visible))) != null, "key dialog");
            return dlg;
        }
    }
}
