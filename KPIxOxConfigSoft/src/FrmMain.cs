/*
 * Provides the main window for finding devices on the local network and reading or writing their
 * settings. On load the form lists the local adapters. It then hands CIxOxCfg a delegate for
 * nearly every setting, along with callbacks for the device grid, the message list and control
 * locking. CIxOxCfg keeps the shared state: the selected MAC and IP, the aesEN flag and the
 * aesKey. "Device search" clears that state and broadcasts, and the replies fill the grid.
 * Clicking a row loads the row into the shared state and sends the first query. Each SetGetXxx
 * accessor writes a reply into its control when given a value, and returns the control's value as
 * the string to send. The accessors reach the controls through Invoke, so they can be called off
 * the UI thread.
 */
using MyLib2018;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace KP_IxOx_ConfigSoft
{
    public partial class FrmMain : Form
    {
        public FrmMain()
        {
            InitializeComponent();
        }

        List<TextBox> tbDataList2 = new List<TextBox>();

        List<TextBox> tbTimeList = new List<TextBox>();
        List<TextBox> tbTimeList2 = new List<TextBox>();

        List<ComboBox> cmbActionList = new List<ComboBox>();
        List<ComboBox> cmbActionList2 = new List<ComboBox>();

        #region 显示网卡
        /// <summary>
        /// Virtual adapters are skipped, as are adapters without IPv4. Each remaining
        /// adapter is listed with its first IPv4 address as "Description:IP".
        /// </summary>
        private void ShowNetCardInfo()
        {
            // Refreshes CReadNetCard._nciList before it is read below.
            CReadNetCard.GetNetworkInterfaceMessage();
            foreach (NetCardInfo nci in CReadNetCard._nciList)
            {
                // fCardType holds a string, so the virtual-adapter check compares it with the enum
                // member's name.
                if (nci.fCardType == NetCardType.虚拟网卡.ToString())
                    continue;
                if (nci.IPv4List.Count > 0)
                {
                    // The "Description:IP" text built here is the format that ParsingNetCardInfo
                    // takes apart at the first colon.
                    cmbSelectIP.Items.Add(nci.adapter.Description.ToString() + ":" + nci.IPv4List[0].ToString());
                }
            }
            // With no usable adapter the index stays at -1 and the combo text stays empty, which
            // ParsingNetCardInfo treats as nothing to parse.
            if (cmbSelectIP.Items.Count > 0)
                cmbSelectIP.SelectedIndex = 0;
            // Parsing is also called directly, so csni is filled even if setting the index raised
            // no change event.
            ParsingNetCardInfo();
        }
        #endregion

        #region 解析cmbSelectIP
        private void ParsingNetCardInfo()
        {
            string ni = cmbSelectIP.Text;
            // An empty selection leaves csni as it was.
            if (!ni.Equals(""))
            {
                CIxOxCfg.csni.Description = ni.Substring(0, ni.IndexOf(':'));
                CIxOxCfg.csni.IPStr = ni.Substring(ni.IndexOf(':') + 1);
            }
        }
        #endregion

        /// <summary>
        /// Loads the stored encryption key from the registry into CIxOxCfg.aesKey. The registry
        /// reader is built with the default key. When nothing is stored, a message is shown and
        /// aesKey keeps its previous value.
        /// </summary>
        void ReadPassword()
        {
            CRegEditCtl regdit = new CRegEditCtl(CIxOxCfg.AesDefalutKey);
            object obj = regdit.ReadRegedit("NRConfigSoft", "NRConfigSoft");
            if (obj == null)
            {
                MessageBox.Show("读出为空，保存失败！");
                return;
            }

            // The "as" cast yields null if the stored value is not a string.
            CIxOxCfg.aesKey = obj as string;

            if (CIxOxCfg.aesKey == null || CIxOxCfg.aesKey == "")
            {

            }
        }

        #region 加载
        /// <summary>
        /// The order matters here. Controls are locked first, the adapters are listed, and the
        /// receive thread is created. Then the delegates are wired, so CIxOxCfg can update the
        /// form. The defaults are selected last, and each selection runs its change handler, which
        /// sets up the dependent fields.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            AddList();

            // Editing stays locked until ControlsEnable(true) is called. The controlsEnable
            // delegate wired below lets CIxOxCfg make that call.
            ControlsEnable(false);
            lstMsg.HorizontalScrollbar = true;
            // Columns are filled cell by cell by name in ShowdgvDeviceList, so no columns are
            // generated from data.
            dgvDeviceList.AutoGenerateColumns = false;

            ShowNetCardInfo();

            // The system type is set before the receive thread is created.
            CIxOxCfg.softSystemType = enSoftSystemType.KP_TCP;
            CIxOxCfg.CreateRecThread();
            // Every delegate below lets CIxOxCfg push a device reply into, or pull a value out of,
            // one group of controls.
            CIxOxCfg.ShowdgvDeviceList = ShowdgvDeviceList;
            CIxOxCfg.DisplayMsg = DisplayInfo;
            CIxOxCfg.SetGetGateWay = SetGetGateWay;
            CIxOxCfg.SetGetMask = SetGetMask;
            CIxOxCfg.SetGetIP = SetGetIP;
            CIxOxCfg.SetGetPort = SetGetPort;
            CIxOxCfg.SetGetDHCP = SetGetDHCP;
            CIxOxCfg.SetGetDynPort = SetGetDynPort;
            CIxOxCfg.SetGetModel = SetGetModel;
            CIxOxCfg.SetGetDNSEN = SetGetDNSEN;
            CIxOxCfg.SetGetDIPandDomainName = SetGetDIPandDomainName;
            CIxOxCfg.SetGetDPort = SetGetDPort;
            CIxOxCfg.SetGetGangCon = SetGetGangCon;
            CIxOxCfg.SetGetKpkeep = SetGetKpkeep;
            CIxOxCfg.SetGetLinkStat = SetGetLinkStat;
            CIxOxCfg.SetGetName = SetGetName;
            CIxOxCfg.SetGetTcpreg = SetGetTcpreg;
            CIxOxCfg.SetGetUsrreg = SetGetUsrreg;
            CIxOxCfg.GetTimeSW = GetTimeSW;
            CIxOxCfg.GetTimeSW2 = GetTimeSW2;
            CIxOxCfg.SetTimeSW = SetTimeSW;
            CIxOxCfg.SetTimeSW2 = SetTimeSW2;
            CIxOxCfg.SetGetHeart = SetGetHeart;
            CIxOxCfg.SetGetTHearTDT = SetGetTHearTDT;
            CIxOxCfg.SetGetTime = SetGetTime;
            CIxOxCfg.SetGetOCMOD = SetGetOCMOD;
            CIxOxCfg.SetGetUART = SetGetUART;
            CIxOxCfg.SetGetUARTMod = SetGetUARTMod;
            CIxOxCfg.SetGetWID = SetGetWID;
            CIxOxCfg.SetGetModBus = SetGetModBus;
            CIxOxCfg.SetGetUnitTime = SetGetUnitTime;
            CIxOxCfg.SetGetAesKey = SetGetAesKey;
            CIxOxCfg.SetGetAesEN = SetGetAesEN;
            CIxOxCfg.SetGetWG = SetGetWG;
            CIxOxCfg.QueryTimeSw = QueryTimeSw;
            CIxOxCfg.QueryTimeSw2 = QueryTimeSw2;
            CIxOxCfg.controlsEnable = ControlsEnable;
            CIxOxCfg.ResetControls = ResetControls;
            CIxOxCfg.UpdateEncryptyEn2dgv = UpdateEncryptyEn2dgv;

            cmbSelectLinkMode.SelectedIndex = 0;
            // Index 1 is TCP_Client. This runs cmbModel_SelectedIndexChanged while the controls
            // are still disabled.
            cmbModel.SelectedIndex = 1; //TCPClient
            cmbSelectLinkMode.SelectedIndex = 0;
            cmbGangCon.SelectedIndex = 0;
            cmbLinkStat.SelectedIndex = 0;
            cmbTcpreg.SelectedIndex = 0;
            cmbKpkeep.SelectedIndex = 0;
            cmbUnitTime.SelectedIndex = 0;

            cbAesEN.Checked = false;
            // Index 0 means heartbeat off. The attached handler zeroes the interval and the delay
            // and disables the heartbeat fields.
            Cmb_HeartEnable.SelectedIndex = 0;
            Cmb_NoAck.SelectedIndex = 0;
            // Mode 0 means passive upload. Its handler sets the interval to "0" and locks it.
            cmbOCMODMode.SelectedIndex = 0;
            cmbWeek.SelectedIndex = 0;
            ShowlstMsgCaption();

            // The domain box is placed exactly over the destination-IP box. cmbSelectLinkMode then
            // shows only one of the two.
            tbDoMainName.Left = tbDIP.Left;
            tbDoMainName.Top = tbDIP.Top;
            tbDoMainName.Width = tbDIP.Width;
            // Runs last so that aesKey holds the stored key before the user can tick the
            // encryption box.
            ReadPassword();
        }
        #endregion

        /// <summary>
        /// Has an empty body, so the call from FrmMain_Load does nothing.
        /// </summary>
        void AddList()
        {
        }

        #region 显示设备列表
        /// <summary>
        /// Adds a grid row for every device in _dicCDviceInfo whose IP is not already shown.
        /// Devices whose linkStat is null are skipped. The method runs off the UI thread, and each
        /// Invoke blocks until the UI has finished. That is why count and i can be read safely
        /// after the call.
        /// </summary>
        private void ShowdgvDeviceList(string mac)
        {
            foreach (CDeviceInfo cdif in CIxOxCfg._dicCDviceInfo.Values)
            {
                if (cdif.linkStat == null)
                    continue;
                int count = 0;
                int i = 0;
                this.Invoke(new EventHandler(delegate
                {
                    count = dgvDeviceList.Rows.Count;
                    i = 0;
                    for (; i < count; i++)
                    {
                        // A match returns only from the anonymous delegate, which leaves i below
                        // count. For example, with 2 rows and a match in row 1, i = 1 < 2, so the
                        // device is skipped. Without a match, i equals count and the row is added.
                        if (dgvDeviceList.Rows[i].Cells["Col_IP"].Value.ToString() == cdif.IP)
                            return;
                    }
                }));
                if (i < count)
                {
                    continue;
                }
                this.Invoke(new EventHandler(delegate
                {
                    // Rows.Add() returns the index of the new empty row, which is then filled by
                    // column name.
                    int index = dgvDeviceList.Rows.Add();
                    dgvDeviceList.Rows[index].Cells["Col_EncryptyEN"].Value = cdif.EncryptyEN;
                    dgvDeviceList.Rows[index].Cells["Col_MAC"].Value = cdif.MAC;
                    dgvDeviceList.Rows[index].Cells["Col_IP"].Value = cdif.IP;
                    dgvDeviceList.Rows[index].Cells["Col_Name"].Value = cdif.DeviceName;
                    dgvDeviceList.Rows[index].Cells["col_linkStat"].Value = cdif.LinkStat;
                }));


            }

            // Clears the automatic selection so that no device appears selected until the user
            // clicks a row. Selection only takes effect through CellClick.
            this.Invoke(new EventHandler(delegate
            {
                dgvDeviceList.ClearSelection();
            }));
        }

        /// <summary>
        /// Sets the encryption checkbox of the first row whose IP cell matches ip to the current
        /// CIxOxCfg.aesEN. If no row matches, nothing changes.
        /// </summary>
        void UpdateEncryptyEn2dgv(string ip)
        {
            int count = 0;
            this.Invoke(new EventHandler(delegate
            {
                count = dgvDeviceList.Rows.Count;
                for (int i = 0; i < count; i++)
                {
                    if (dgvDeviceList.Rows[i].Cells["Col_IP"].Value.ToString() != ip)
                        continue;

                    dgvDeviceList.Rows[i].Cells["Col_EncryptyEN"].Value = CIxOxCfg.aesEN;
                    return;
                }
            }));
        }
        #endregion

        #region 搜索设备
        /// <summary>
        /// The AES box is reset and editing is locked first. Then the device dictionary and the
        /// grid are emptied before RadioAT broadcasts, so only devices that answer this search are
        /// listed again.
        /// </summary>
        private void btnFindDevice_Click(object sender, EventArgs e)
        {
            SetGetAesEN("0");
            ControlsEnable(false);
            CIxOxCfg.ClearDicCDviceInfo();
            if (dgvDeviceList.Rows.Count > 0)
                dgvDeviceList.Rows.Clear();
            CIxOxCfg.RadioAT();
        }
        #endregion

        #region 展开和收缩
        private void btnExt_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// The button text is the only record of the state. "&gt;&gt;&gt;" widens the window to 930
        /// and sets extFlag; "&lt;&lt;&lt;" shrinks it to 456 and clears extFlag. The designer
        /// starts the button hidden.
        /// </summary>
        private void btnExt_Click(object sender, EventArgs e)
        {
            if (btnExt.Text == ">>>")
            {
                btnExt.Text = "<<<";
                CIxOxCfg.extFlag = true;
                this.Size = new Size(930, 740);
            }
            else if (btnExt.Text == "<<<")
            {
                btnExt.Text = ">>>";
                CIxOxCfg.extFlag = false;
                this.Size = new Size(456, 740);
            }
        }
        #endregion

        #region 网卡属性发生变化
        private void cmbSelectIP_SelectedIndexChanged(object sender, EventArgs e)
        {
            ParsingNetCardInfo();
        }
        #endregion
        #region 选择设备
        /// <summary>
        /// Row -1 is the header row and is ignored. Fields are cleared first so that values from
        /// the previously selected device do not remain while the new replies arrive.
        /// </summary>
        private void dgvDeviceList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            ClearControlsDisplay();
            //获取选中设备的MAC、IP
            CIxOxCfg._currSelectMac = dgvDeviceList.Rows[e.RowIndex].Cells["Col_MAC"].Value.ToString();
            CIxOxCfg._currSelectIP = dgvDeviceList.Rows[e.RowIndex].Cells["Col_IP"].Value.ToString();
            // Convert.ToBoolean turns an empty (null) cell into false, so such a device is treated
            // as unencrypted.
            CIxOxCfg.aesEN = Convert.ToBoolean(dgvDeviceList.Rows[e.RowIndex].Cells["Col_EncryptyEN"].Value);
            // Keeps the AES checkbox in step with the row. SetGetAesEN goes through Invoke, which
            // here runs on the UI thread.
            if (CIxOxCfg.aesEN)
                SetGetAesEN("1");
            else
                SetGetAesEN("0");
            //IP检测
            CIxOxCfg.SendGetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK, CIxOxCfg.aesEN);
        }
        #endregion


        #region 关于
        private void AboutMeMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("此软件只能用于学习使用，严禁用于商业活动！软件使用有任何异常可联系我们！");
        }
        #endregion

        #region 写参数
        /// <summary>
        /// A write starts with DHCP. SetGetDHCP supplies the value, "1" or "0" from the checkbox,
        /// and aesEN chooses whether the command is encrypted.
        /// </summary>
        private void btnCfg_Click(object sender, EventArgs e)
        {
            CIxOxCfg.SendSetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, enExeStatus.SETDHCPASK, "DHCP", CIxOxCfg.SetGetDHCP, CIxOxCfg.aesEN);
        }
        #endregion

        /// <summary>
        /// Index 0 (IP) shows the destination-IP box, and index 1 (DNS) shows the domain box at the
        /// same place. SetGetDIPandDomainName reads whichever box matches.
        /// </summary>
        private void cmbSelectLinkMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbSelectLinkMode.SelectedIndex == 0)
            {
                label8.Text = "目的IP:";
                tbDIP.Visible = true;
                tbDoMainName.Visible = false;
            }
            else if (cmbSelectLinkMode.SelectedIndex == 1)
            {
                label8.Text = "域名:";
                tbDIP.Visible = false;
                tbDoMainName.Visible = true;
            }
        }
        #region 显示信息
        /// <summary>
        /// Selecting the last item scrolls the list to the newest message, and clearing the
        /// selection then removes the highlight.
        /// </summary>
        void DisplayInfo(string msg)
        {
            this.Invoke(new EventHandler(delegate
            {
                lstMsg.Items.Add(msg);
                lstMsg.SelectedIndex = lstMsg.Items.Count - 1;
                lstMsg.ClearSelected();
            }));
        }
        #endregion

        private void smtClearlstMsg_Click(object sender, EventArgs e)
        {
            if (lstMsg.Items.Count > 0)
                lstMsg.Items.Clear();
        }


        #region 网关
        #region 1）设置
        /// <summary>
        /// With a value, the reply is written on the UI thread. The return reads the box after
        /// Invoke has finished, so a write call also returns the new text, trimmed. The mask, IP,
        /// port, destination port, name, custom-content and ID accessors below work the same way.
        /// </summary>
        string SetGetGateWay(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbGateWay.Text = val;
                }));
            }
            return tbGateWay.Text.Trim();
        }
        #endregion
        #endregion

        #region 子网掩码
        #region 1）设置
        string SetGetMask(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbMask.Text = val;
                }));
            }
            return tbMask.Text.Trim();
        }
        #endregion
        #endregion

        #region IP地址Kp
        #region 1）设置
        string SetGetIP(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbIP.Text = val;
                }));
            }
            return tbIP.Text.Trim();
        }
        #endregion
        #endregion

        #region 连接端口
        #region 1）设置
        string SetGetPort(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbPort.Text = val;
                }));
            }
            return tbPort.Text.Trim();
        }
        #endregion
        #endregion

        #region 自动获取IP
        #region 1）设置
        /// <summary>
        /// Only "1" ticks the box; any other value unticks it. Changing Checked runs
        /// cbDHCPEnable_CheckedChanged, which locks or unlocks the IP, mask and gateway fields.
        /// </summary>
        string SetGetDHCP(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    if (val == "1")
                    {
                        this.cbDHCPEnable.Checked = true;
                    }
                    else
                    {
                        this.cbDHCPEnable.Checked = false;
                    }
                }));
            }
            return this.cbDHCPEnable.Checked ? "1" : "0";
        }
        #endregion
        #endregion

        #region 动态端口
        #region 1）设置
        string SetGetDynPort(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    if (val == "1")
                    {
                        this.cbDynPortEnable.Checked = true;
                    }
                    else
                    {
                        this.cbDynPortEnable.Checked = false;
                    }
                }));
            }
            return this.cbDynPortEnable.Checked ? "1" : "0";
        }
        #endregion
        #endregion

        #region 工作模式
        #region 1）设置
        /// <summary>
        /// The mode travels as the combo index: 0 TCP_Server, 1 TCP_Client, 2 UDP, 3 UDP_Server. A
        /// reply outside 0–3 makes the SelectedIndex setter throw, and Invoke passes that exception
        /// back to the caller.
        /// </summary>
        string SetGetModel(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbModel.SelectedIndex = Convert.ToInt32(val);
                }
                str = cmbModel.SelectedIndex.ToString();
            }));
            return str;
        }
        #endregion
        #endregion

        #region 链接方式
        #region 1）设置
        /// <summary>
        /// Index 0 means IP and index 1 means domain name. Setting it switches which destination
        /// box is visible.
        /// </summary>
        string SetGetDNSEN(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbSelectLinkMode.SelectedIndex = Convert.ToInt32(val);
                }
                str = cmbSelectLinkMode.SelectedIndex.ToString();
            }));
            return str;
        }
        #endregion
        #endregion

        #region 目的IP
        #region 1）设置
        /// <summary>
        /// The value goes to, and is read from, the box chosen by the current link mode. The link
        /// mode must therefore be set before this call for an address to land in the matching box.
        /// </summary>
        string SetGetDIPandDomainName(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (cmbSelectLinkMode.SelectedIndex == 0)
                {
                    if (val != null)
                    {
                        tbDIP.Text = val;
                    }
                    str = tbDIP.Text.Trim();
                }
                else
                {
                    if (val != null)
                    {
                        tbDoMainName.Text = val;
                    }
                    str = tbDoMainName.Text.Trim();
                }
            }));
            return str;
        }
        #endregion
        #endregion

        #region 目的端口
        #region 1）设置
        string SetGetDPort(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbDPort.Text = val;
                }));
            }
            return tbDPort.Text.Trim();
        }
        #endregion
        #endregion

        #region 输入输出联动
        #region 1）设置
        /// <summary>
        /// Carries "mode,delay". For example, "2,5" selects jog mode (index 2) with delay "5",
        /// while "1,5" selects index 1 and forces the delay to "0", because only mode 2 uses it.
        /// Setting the index first runs cmbGangCon_SelectedIndexChanged; the explicit assignment
        /// then overrides its default.
        /// </summary>
        string SetGetGangCon(string val = null)
        {
            string str = "";
            try
            {
                // Control.Invoke passes exceptions from the delegate back to this thread. A reply
                // without a comma or with a bad number is caught here and returns "" or the value
                // built so far.
                this.Invoke(new EventHandler(delegate
                {
                    if (val != null)
                    {
                        cmbGangCon.SelectedIndex = Convert.ToInt32(val.Substring(0, val.IndexOf(',')));
                        if (cmbGangCon.SelectedIndex != 2)
                            tbGangConTime.Text = "0";
                        else
                            tbGangConTime.Text = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));

                    }
                    str = cmbGangCon.SelectedIndex.ToString() + "," + tbGangConTime.Text.Trim();
                }));
            }
            catch
            {

            }
            return str;
        }
        #endregion
        #endregion

        #region 掉电保存
        #region 1）设置
        string SetGetKpkeep(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbKpkeep.SelectedIndex = Convert.ToInt32(val);
                }
                str = cmbKpkeep.SelectedIndex.ToString();
            }));
            return str;
        }
        #endregion
        #endregion

        #region 连接状态
        #region 1）设置
        /// <summary>
        /// Device states of 2 or more collapse onto index 2, and index 2 is sent back as "3". For
        /// example, "5" gives index 2 and returns "3", while "1" stays "1".
        /// </summary>
        string SetGetLinkStat(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbLinkStat.SelectedIndex = Convert.ToInt32(val)<2? Convert.ToInt32(val):2;
                }
                str = cmbLinkStat.SelectedIndex<2? cmbLinkStat.SelectedIndex.ToString():"3";
            }));
            return str;
        }
        #endregion
        #endregion

        #region 设备名称
        #region 1）设置
        string SetGetName(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbName.Text = val;
                }));
            }
            return tbName.Text.Trim();
        }
        #endregion
        #endregion

        #region 注册包
        #region 1）设置
        /// <summary>
        /// Index 3 (custom content) is the only choice whose change handler unlocks tbUsrreg.
        /// </summary>
        string SetGetTcpreg(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbTcpreg.SelectedIndex = Convert.ToInt32(val);
                }
                str = cmbTcpreg.SelectedIndex.ToString();
            }));
            return str;
        }
        #endregion
        #endregion

        #region 网络注册内容
        #region 1）设置
        string SetGetUsrreg(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbUsrreg.Text = val;
                }));
            }
            return tbUsrreg.Text.Trim();
        }
        #endregion
        #endregion

        #region 设备ID
        #region 1）设置
        string SetGetWID(string val = null)
        {
            if (val != null)
            {
                this.Invoke(new EventHandler(delegate
                {
                    tbWID.Text = val;
                }));
            }
            return tbWID.Text.Trim();
        }
        #endregion
        #endregion

        #region 定时开关
        #region 1查询定时开关
        /// <summary>
        /// Both timer-query accessors ignore val and return an empty string.
        /// </summary>
        string GetTimeSW(string val = null)
        {
            string str = "";
            return str;
        }

        string GetTimeSW2(string val = null)
        {
            string str = "";
            return str;
        }
        #endregion
        #region 2设置定时开关
        /// <summary>
        /// The Invoke body is empty, so this returns "" whatever val holds. SetTimeSW2 below
        /// behaves the same way.
        /// </summary>
        string SetTimeSW(string val = null)
        {
            string timerPrope = "";
            this.Invoke(new EventHandler(delegate
            {
            }));
            return timerPrope;
        }
        #endregion
        #region 3设置定时开关
        string SetTimeSW2(string val = null)
        {
            string timerPrope = "";
            this.Invoke(new EventHandler(delegate
            {
            }));
            return timerPrope;
        }
        #endregion
        #region 4添加定时开关
        private void btnAddTimeSW_Click(object sender, EventArgs e)
        {
            // The last argument selects the action: "add" here, "del" for delete and " " for a
            // query. SETTIMESWASK and GETTIMESWASK separate writes from reads for the first timer.
            CIxOxCfg.SendSetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, enExeStatus.SETTIMESWASK, "TIMESW", CIxOxCfg.SetTimeSW, "add");
        }
        #endregion
        #region 5删除定时开关
        private void btnDelTimeSW_Click(object sender, EventArgs e)
        {
            CIxOxCfg.SendSetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, enExeStatus.SETTIMESWASK, "TIMESW", CIxOxCfg.SetTimeSW, "del");
        }
        #endregion
        #region 6查询定时开关
        private void btnQueryTimeSW_Click(object sender, EventArgs e)
        {
            // Sets queryOneFlag before the query.
            CIxOxCfg.queryOneFlag = true;
            QueryTimeSw();
        }

        void QueryTimeSw()
        {
            CIxOxCfg.SendSetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, enExeStatus.GETTIMESWASK, "TIMESW", CIxOxCfg.SetTimeSW, " ");
        }
        #endregion
        #region 7添加定时开关
        private void btnAddTimeSW2_Click(object sender, EventArgs e)
        {
            // The same commands as the first timer, but tagged SETTIMESW2ASK or GETTIMESW2ASK and
            // paired with SetTimeSW2.
            CIxOxCfg.SendSetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, enExeStatus.SETTIMESW2ASK, "TIMESW", CIxOxCfg.SetTimeSW2, "add");
        }
        #endregion
        #region 8删除定时开关
        private void btnDelTimeSW2_Click(object sender, EventArgs e)
        {
            CIxOxCfg.SendSetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, enExeStatus.SETTIMESW2ASK, "TIMESW", CIxOxCfg.SetTimeSW2, "del");
        }
        #endregion
        #region 9查询定时开关
        private void btnQueryTimeSW2_Click(object sender, EventArgs e)
        {
            CIxOxCfg.queryOneFlag = true;
            QueryTimeSw2();
        }

        void QueryTimeSw2()
        {
            CIxOxCfg.SendSetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, enExeStatus.GETTIMESW2ASK, "TIMESW", CIxOxCfg.SetTimeSW2, " ");
        }
        #endregion
        #endregion

        #region 心跳包
        #region 1读心跳包
        /// <summary>
        /// Carries "mode,retries,interval,delay". For example, "1,3,10,5" selects mode 1 and 3
        /// retries, with interval "10" and delay "5". When writing, str is reused for each field,
        /// so the method returns the last field it kept ("10"). When reading, it joins the four
        /// values with commas.
        /// </summary>
        string SetGetHeart(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    str = val.Substring(0, val.IndexOf(','));
                    // This runs the heartbeat change handler, which may rewrite the interval and
                    // the delay. The values taken from the reply are assigned afterwards and win.
                    Cmb_HeartEnable.SelectedIndex = Convert.ToInt32(str);

                    val = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));
                    str = val.Substring(0, val.IndexOf(','));
                    Cmb_NoAck.SelectedIndex = Convert.ToInt32(str);

                    val = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));
                    str = val.Substring(0, val.IndexOf(','));
                    tbSendTime.Text = str;

                    val = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));
                    tbAckDelay.Text = val;
                }
                else
                {
                    str =
                         Cmb_HeartEnable.SelectedIndex.ToString() + ","//启动心跳包
                        + Cmb_NoAck.SelectedIndex.ToString() + ","//""启动心跳包""的前提下有效
                        + tbSendTime.Text.Trim() + ","//""启动心跳包""的前提下有效
                        + tbAckDelay.Text.Trim();//省略为0
                }
            }));
            return str;
        }
        #endregion

        #region ModBus设置
        /// <summary>
        /// Any non-zero reply maps to index 1 (enabled), so only 0 and 1 ever leave the form.
        /// </summary>
        string SetGetModBus(string val = null)
        {
            string str = string.Empty;
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                    cmbModBus.SelectedIndex = Convert.ToInt32(val) == 0 ? 0 : 1;
                str = cmbModBus.SelectedIndex.ToString();
            }));

            return str;
        }
        #endregion

        #region 单位时间设置
        /// <summary>
        /// Index 0 is a 1-second unit and index 1 a 100-millisecond unit. Other values throw
        /// through Invoke.
        /// </summary>
        string SetGetUnitTime(string val = null)
        {
            string str = string.Empty;
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                    cmbUnitTime.SelectedIndex = Convert.ToInt32(val);
                str = cmbUnitTime.SelectedIndex.ToString();
            }));

            return str;
        }
        #endregion

        #region AES加密使能
        /// <summary>
        /// "1" ticks the box, and anything else unticks it. Ticking runs cbAesEN_CheckedChanged,
        /// which unticks the box again if aesKey still equals the default key. The returned value
        /// therefore shows what actually took effect.
        /// </summary>
        string SetGetAesEN(string val = null)
        {
            string str = string.Empty;
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                    cbAesEN.Checked = val == "1" ? true : false;
                str = cbAesEN.Checked ? "1" : "0";
            }));

            return str;
        }

        /// <summary>
        /// Ignores val and reports the checkbox state. Unticked returns "0"; ticked returns "1,"
        /// followed by the stored key, for example "1,abc" when the key is "abc".
        /// </summary>
        string SetGetAesKey(string val = null)
        {
            int en = 0;
            this.Invoke(new EventHandler(delegate
            {
                en = cbAesEN.Checked ? 1 : 0;
            }));
            if (en == 1)
                return en.ToString() + "," + CIxOxCfg.aesKey;
            return en.ToString();
        }
        #endregion
        #region 3设置心跳数据
        string SetGetTHearTDT(string val = null)
        {
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    tbThearTDT.Text = val;
                }
            }));
            return tbThearTDT.Text.Trim();
        }
        #endregion
        #endregion

        #region 韦根开关
        #region 1读韦根配置
        /// <summary>
        /// Carries "enable,bits,type". Bit counts map to combo indices as 0→0, 26→1 and 34→2, with
        /// any other count→3. When read back, index 0 is sent as a literal 0 and the others as
        /// their item text. For example, "1,34,0" sets indices 1, 2 and 0 and returns "1,34,0".
        /// </summary>
        string SetGetWG(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    string[] strArrSplit = val.Split(new char[] { ',' });
                    #region 是否使能
                    cmbWGEnable.SelectedIndex = Convert.ToInt32(strArrSplit[0]);
                    #endregion
                    #region 格式
                    int wgFormat = Convert.ToInt32(strArrSplit[1]);
                    if (wgFormat == 0)
                    {
                        cmbWGFormat.SelectedIndex = 0;
                    }
                    else if (wgFormat == 26)
                    {
                        cmbWGFormat.SelectedIndex = 1;
                    }
                    else if (wgFormat == 34)
                    {
                        cmbWGFormat.SelectedIndex = 2;
                    }
                    else
                    {
                        cmbWGFormat.SelectedIndex = 3;
                    }
                    #endregion
                    #region 类型
                    // Setting the format to index 3 forces the type to index 1 through its
                    // handler. The type from the reply is assigned here afterwards, so the reply
                    // wins.
                    cmbWGType.SelectedIndex = Convert.ToInt32(strArrSplit[2]);
                    #endregion
                }//end if
                if (cmbWGFormat.SelectedIndex == 0)
                    str = cmbWGEnable.SelectedIndex.ToString() + ",0," + cmbWGType.SelectedIndex.ToString();//自适应类型写死为0；
                else
                    str = cmbWGEnable.SelectedIndex.ToString() + "," + cmbWGFormat.Text + "," + cmbWGType.SelectedIndex.ToString();
            }));
            return str;
        }
        #endregion
        #endregion

        #region 设备时间
        #region 1读设备日期
        /// <summary>
        /// Shows a reply of the form "date time weekday", with the parts separated by spaces.
        /// Weekday 0 is Sunday, matching the combo items. Whatever val holds, the method returns
        /// the PC's current local time as the value to write.
        /// </summary>
        string SetGetTime(string val = null)
        {
            DateTime curTime = DateTime.Now;
            string reqTime = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    reqTime = val.Substring(0, val.IndexOf(' '));
                    tbDate.Text = reqTime;
                    val = val.Substring(val.IndexOf(' ') + 1, val.Length - (val.IndexOf(' ') + 1));
                    reqTime = val.Substring(0, val.IndexOf(' '));
                    tbTime.Text = reqTime;
                    val = val.Substring(val.IndexOf(' ') + 1, val.Length - (val.IndexOf(' ') + 1));
                    cmbWeek.SelectedIndex = Convert.ToInt32(val);
                }
            }));
            reqTime = curTime.ToString(@"yyyy/MM/dd HH:mm:ss");
            // In a custom format string "/" stands for the culture's date separator. Cultures that
            // use "-" would produce dashes, which this turns back into slashes.
            reqTime = reqTime.Replace("-", "/");
            return reqTime;
        }
        #endregion
        #endregion

        #region 1读输出输入状态上传

        /// <summary>
        /// Carries "mode,interval". A reply in mode 0 (passive) always shows interval "0". Mode 2
        /// runs a handler that writes "0", but the interval from the reply is assigned after it and
        /// kept.
        /// </summary>
        string SetGetOCMOD(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbOCMODMode.SelectedIndex = Convert.ToInt32(val.Substring(0, val.IndexOf(',')));
                    if (cmbOCMODMode.SelectedIndex == 0)
                        tbOCMODTime.Text = "0";
                    else
                        tbOCMODTime.Text = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));

                }
                str = cmbOCMODMode.SelectedIndex.ToString() + "," + tbOCMODTime.Text.Trim();
            }));
            return str;
        }
        #endregion

        #region 1）设置
        /// <summary>
        /// Carries "baud,databits,stopindex,parityindex". Baud and data bits are set through Text,
        /// while stop bits (0 = 0.5, 1 = 1, 2 = 2, 3 = 3 bits) and parity (0 None, 1 Even, 2 Odd)
        /// travel as indices. For example, "9600,8,1,0" means 9600 baud, 8 data bits, 1 stop bit
        /// and no parity.
        /// </summary>
        string SetGetUART(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbRS485Baud.Text = val.Substring(0, val.IndexOf(','));
                    val = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));

                    cmbRS485DataBit.Text = val.Substring(0, val.IndexOf(','));
                    val = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));

                    cmbRS485StopBit.SelectedIndex = Convert.ToInt32(val.Substring(0, val.IndexOf(',')));
                    val = val.Substring(val.IndexOf(',') + 1, val.Length - (val.IndexOf(',') + 1));

                    cmbRS485ParityBit.SelectedIndex = Convert.ToInt32(val);
                }
                str = cmbRS485Baud.Text.Trim() + "," + cmbRS485DataBit.Text.Trim() + "," + cmbRS485StopBit.SelectedIndex.ToString() + "," + cmbRS485ParityBit.SelectedIndex.ToString();
            }));
            return str;
        }
        #endregion



        #region 1)设置
        /// <summary>
        /// Index 0 is control mode and index 1 transfer mode.
        /// </summary>
        string SetGetUARTMod(string val = null)
        {
            string str = "";
            this.Invoke(new EventHandler(delegate
            {
                if (val != null)
                {
                    cmbRS485Mod.SelectedIndex = Convert.ToInt32(val);
                }
                str = cmbRS485Mod.SelectedIndex.ToString();
            }));
            return str;
        }
        #endregion

        /// <summary>
        /// Mode 0 zeroes the retries, interval and delay. Any other mode replaces a zero interval
        /// with 3 seconds for both the interval and the delay.
        /// </summary>
        private void Cmb_HeartEnable_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Cmb_HeartEnable.SelectedIndex == 0)
            {
                Cmb_NoAck.SelectedIndex = 0;
                tbSendTime.Text = "0";
                tbAckDelay.Text = "0";
            }
            else
            {
                if (tbSendTime.Text.Trim() == "0")
                {
                    tbSendTime.Text = "3";
                    tbAckDelay.Text = "3";
                }
            }
        }

        /// <summary>
        /// With 0 retries the interval and the delay are both zeroed.
        /// </summary>
        private void Cmb_NoAck_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Cmb_NoAck.SelectedIndex == 0)
            {
                tbSendTime.Text = "0";
                tbAckDelay.Text = "0";
            }
        }

        /// <summary>
        /// The factory-default command is sent while the current encryption state still applies.
        /// Only afterwards is aesEN cleared and the row's checkbox refreshed, so later commands to
        /// this device go out unencrypted.
        /// </summary>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            CIxOxCfg.SendGetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, "AT+DEFAULT\r\n", enExeStatus.DEFAULTASK, CIxOxCfg.aesEN);
            CIxOxCfg.aesEN = false;
            UpdateEncryptyEn2dgv(CIxOxCfg._currSelectIP);
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            CIxOxCfg.SendGetCmd(CIxOxCfg._currSelectMac, CIxOxCfg._radioIP, "AT+RST\r\n", enExeStatus.RSTASK, CIxOxCfg.aesEN);
        }

        private void LinkMeMenuItem_Click(object sender, EventArgs e)
        {
            MyConvert.OpenLink("https://shop.example/");
        }

        void ShowText(Object obj, String txt)
        {
            this.toolTip1.SetToolTip((Control)obj, txt);
        }

        /// <summary>
        /// The tooltip is attached when the pointer leaves the button, so it shows on later hovers.
        /// </summary>
        private void btnExt_MouseLeave(object sender, EventArgs e)
        {
            ShowText(btnExt, "点击展开或收回！");
        }

        /// <summary>
        /// Locks or unlocks every editable setting and action button together. This overrides the
        /// finer enable rules of the change handlers until one of them runs again. Invoke lets
        /// CIxOxCfg call it from another thread.
        /// </summary>
        void ControlsEnable(bool flag = false)
        {
            this.Invoke(new EventHandler(delegate
            {
                //控件使能
                btnCfg.Enabled = flag;
                btnDefault.Enabled = flag;
                btnReset.Enabled = flag;
                tbGateWay.Enabled = flag;
                tbMask.Enabled = flag;
                tbIP.Enabled = flag;
                cbDHCPEnable.Enabled = flag;
                tbPort.Enabled = flag;
                cbDynPortEnable.Enabled = flag;
                cmbModel.Enabled = flag;
                cmbSelectLinkMode.Enabled = flag;
                tbDIP.Enabled = flag;
                tbDPort.Enabled = flag;
                cmbLinkStat.Enabled = flag;
                cmbTcpreg.Enabled = flag;
                tbName.Enabled = flag;
                cmbKpkeep.Enabled = flag;
                cmbUnitTime.Enabled = flag;
                cbAesEN.Enabled = flag;
                tbUsrreg.Enabled = flag;
                tbWID.Enabled = flag;
                cmbModBus.Enabled = flag;
                Cmb_HeartEnable.Enabled = flag;
                Cmb_NoAck.Enabled = flag;
                tbThearTDT.Enabled = flag;
                tbSendTime.Enabled = flag;
                tbAckDelay.Enabled = flag;
                cmbGangCon.Enabled = flag;
                tbGangConTime.Enabled = flag;
                cmbOCMODMode.Enabled = flag;
                tbOCMODTime.Enabled = flag;
                cmbRS485Baud.Enabled = flag;
                cmbRS485DataBit.Enabled = flag;
                cmbRS485StopBit.Enabled = flag;
                cmbRS485ParityBit.Enabled = flag;
                cmbRS485Mod.Enabled = flag;
                btnSendAtCmd.Enabled = flag;
                tbAtCmd.Enabled = flag;
                cmbWGEnable.Enabled = flag;
                cmbWGFormat.Enabled = flag;
                cmbWGType.Enabled = flag;
            }));
        }

        private void OutputFileMenuItem_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog writes nothing. On OK, each message becomes one
            // CRLF-terminated line, and any existing file is overwritten.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = @"文本文档(*.txt)|*.txt|所有文件(*.*)|*.*";

            string name = "";
            string msg = "";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < lstMsg.Items.Count; i++)
                {
                    msg += lstMsg.Items[i] + "\r\n";
                }
                name = sfd.FileName;
                StreamWriter sw = new StreamWriter(name);
                sw.Write(msg);
                sw.Flush();
                sw.Close();
            }
        }

        private void btnSendAtCmd_Click(object sender, EventArgs e)
        {
            // Sends the box text as typed, with no parsing in this form.
            CIxOxCfg.ManualSendAtCmd(tbAtCmd.Text);
        }

        /// <summary>
        /// Only jog mode (index 2) uses the delay. Other modes force it to "0" and lock it.
        /// Entering jog mode with a "0" delay starts it at 1 second.
        /// </summary>
        private void cmbGangCon_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbGangCon.SelectedIndex != 2)
            {
                tbGangConTime.Text = "0";
                tbGangConTime.Enabled = false;
            }
            else
            {
                tbGangConTime.Enabled = true;
                if (tbGangConTime.Text == "0")
                    tbGangConTime.Text = "1";
            }
        }



        /// <summary>
        /// A dynamic port forces mode 1 (TCP_Client), which runs cmbModel_SelectedIndexChanged, and
        /// locks the port box.
        /// </summary>
        private void cbDynPortEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender as CheckBox).Checked)
            {
                tbPort.Enabled = true;
            }
            else
            {
                cmbModel.SelectedIndex = 1;
                tbPort.Enabled = false;
            }
        }

        /// <summary>
        /// With DHCP on, the device's IP, mask and gateway are locked against editing.
        /// </summary>
        private void cbDHCPEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender as CheckBox).Checked)
            {
                tbGateWay.Enabled = true;
                tbMask.Enabled = true;
                tbIP.Enabled = true;
            }
            else
            {
                tbGateWay.Enabled = false;
                tbMask.Enabled = false;
                tbIP.Enabled = false;
            }
        }

        private void label32_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// flag sets both checkboxes. The combo indices are fixed: client mode, jog link, active
        /// upload, ID registration, default heartbeat and ModBus off. Each assignment runs its
        /// change handler, which may also change the dependent fields.
        /// </summary>
        void ResetControls(bool flag = false)
        {
            this.Invoke(new EventHandler(delegate
            {
                cbDHCPEnable.Checked = flag;
                cbDynPortEnable.Checked = flag;
                cmbModel.SelectedIndex = 1;
                cmbGangCon.SelectedIndex = 2;
                cmbOCMODMode.SelectedIndex = 1;
                cmbTcpreg.SelectedIndex = 1;
                Cmb_HeartEnable.SelectedIndex = 1;
                cmbModBus.SelectedIndex = 0;
            }));
        }

        private void cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With a dynamic port only client (1) and UDP (2) are allowed. Any other choice snaps
            // back to 1, and that change runs this handler once more, which then passes.
            if (cbDynPortEnable.Checked)
            {
                cmbSelectLinkMode.Enabled = true;
                tbDIP.Enabled = true;
                tbDoMainName.Enabled = true;
                tbDPort.Enabled = true;
                if (cmbModel.SelectedIndex != 1 && cmbModel.SelectedIndex != 2)
                    cmbModel.SelectedIndex = 1;
            }
            else
            {
                // Without dynamic port, the server modes 0 and 3 lock the destination fields; the
                // client and UDP modes unlock them again while editing is on.
                if (cmbModel.SelectedIndex == 0
                || cmbModel.SelectedIndex == 3)
                {
                    cmbSelectLinkMode.Enabled = false;
                    tbDIP.Enabled = false;
                    tbDoMainName.Enabled = false;
                    tbDPort.Enabled = false;
                }
                else if (cmbModel.Enabled)
                {
                    cmbSelectLinkMode.Enabled = true;
                    tbDIP.Enabled = true;
                    tbDoMainName.Enabled = true;
                    tbDPort.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Passive (0) and trigger (2) uploads have no interval, so it becomes "0" and is locked.
        /// Active upload starts at 300, which is 3 seconds at 10 ms per unit.
        /// </summary>
        private void cmbOCMODMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbOCMODMode.SelectedIndex == 0
                || cmbOCMODMode.SelectedIndex == 2)
            {
                tbOCMODTime.Text = "0";
                tbOCMODTime.Enabled = false;
            }
            else
            {
                tbOCMODTime.Enabled = true;
                if (tbOCMODTime.Text == "0")
                    tbOCMODTime.Text = "300";
            }
        }

        /// <summary>
        /// The custom-content box is editable only when registration uses custom content (index 3).
        /// </summary>
        private void cmbTcpreg_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTcpreg.SelectedIndex == 3)
            {
                tbUsrreg.Enabled = true;
            }
            else
            {
                tbUsrreg.Enabled = false;
            }
        }

        /// <summary>
        /// Zeros are first replaced with 3, so turning the heartbeat on from "0,0" gives interval 3
        /// and delay 3. Mode 0 then zeroes both again and locks the fields. Mode 1 (default
        /// heartbeat) keeps the custom-content box locked, and only mode 2 unlocks it.
        /// </summary>
        private void Cmb_HeartEnable_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (tbSendTime.Text == "0")
                tbSendTime.Text = "3";
            if (tbAckDelay.Text == "0")
                tbAckDelay.Text = "3";
            if (Cmb_HeartEnable.SelectedIndex == 0)
            {
                tbSendTime.Text = "0";
                tbAckDelay.Text = "0";
                tbSendTime.Enabled = false;
                Cmb_NoAck.Enabled = false;
                tbAckDelay.Enabled = false;

                tbThearTDT.Enabled = false;
            }
            else if (Cmb_HeartEnable.SelectedIndex == 1)
            {
                tbSendTime.Enabled = true;
                Cmb_NoAck.Enabled = true;
                tbAckDelay.Enabled = true;
                tbThearTDT.Enabled = false;
            }
            else
            {
                tbSendTime.Enabled = true;
                Cmb_NoAck.Enabled = true;
                tbAckDelay.Enabled = true;
                tbThearTDT.Enabled = true;
            }
        }

        /// <summary>
        /// Clears text fields and unticks both checkboxes, whose handlers then unlock the IP and
        /// port boxes. Combo selections are left as they were.
        /// </summary>
        void ClearControlsDisplay()
        {
            this.tbGateWay.Text = "";
            this.tbMask.Text = "";
            this.tbIP.Text = "";
            this.tbPort.Text = "";
            this.cbDHCPEnable.Checked = false;
            this.cbDynPortEnable.Checked = false;
            this.tbDIP.Text = "";
            this.tbDoMainName.Text = "";
            this.tbDPort.Text = "";
            this.tbName.Text = "";
            this.tbWID.Text = "";
            this.tbGangConTime.Text = "";
            this.tbOCMODTime.Text = "";
            this.tbUsrreg.Text = "";
            this.tbSendTime.Text = "";
            this.tbAckDelay.Text = "";
            this.tbThearTDT.Text = "";
            this.tbDate.Text = "";
            this.tbTime.Text = "";
        }



        void ShowlstMsgCaption()
        {
            lstMsg.Items.Add("提示：");
            lstMsg.Items.Add(@"1、点击“设备搜索”搜索网络中的设备！");
            lstMsg.Items.Add(@"2、在“设备列表”中，先选中指定设备，再读取、配置参数！");
        }

        private void PasswordMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void 添加密码ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog is modal, so the key is reloaded only after it closes, and aesKey then
            // reflects what was saved.
            FrmSecretKey newFrmSK = new FrmSecretKey();
            newFrmSK.ShowDialog();
            ReadPassword();
        }

        /// <summary>
        /// Ticking is refused while aesKey still equals the default key. Setting Checked to false
        /// runs this handler again, which then returns at the first check.
        /// </summary>
        private void cbAesEN_CheckedChanged(object sender, EventArgs e)
        {
            if (!cbAesEN.Checked)
                return;
            if (CIxOxCfg.aesKey == CIxOxCfg.AesDefalutKey)
            {
                cbAesEN.Checked = false;
                MessageBox.Show("请在 \"设置\" 菜单中添加密码！");
                return;
            }
        }

        private void cmbWGFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cmbTmp = sender as ComboBox;
            // Format index 3 (66 bits) forces the type to hexadecimal ASCII (index 1).
            if (cmbTmp.SelectedIndex == 3)
            {
                cmbWGType.SelectedIndex = 1;
            }

        }
    }
}
