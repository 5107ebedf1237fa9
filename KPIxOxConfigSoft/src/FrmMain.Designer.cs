namespace KP_IxOx_ConfigSoft
{
    partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.label1 = new System.Windows.Forms.Label();
            this.cmbSelectIP = new System.Windows.Forms.ComboBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.PasswordMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.添加密码ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LinkMeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AboutMeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dgvDeviceList = new System.Windows.Forms.DataGridView();
            this.Col_EncryptyEN = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_MAC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_linkstat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DefaultMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RSTMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SetTimeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetTimeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFindDevice = new System.Windows.Forms.Button();
            this.btnExt = new System.Windows.Forms.Button();
            this.btnCfg = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbModel = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tbIP = new System.Windows.Forms.TextBox();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tbGateWay = new System.Windows.Forms.TextBox();
            this.tbMask = new System.Windows.Forms.TextBox();
            this.cbDHCPEnable = new System.Windows.Forms.CheckBox();
            this.cbDynPortEnable = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbSelectLinkMode = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tbDIP = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbDPort = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbAesEN = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.cmbUnitTime = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cmbModBus = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.tbUsrreg = new System.Windows.Forms.TextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.cmbTcpreg = new System.Windows.Forms.ComboBox();
            this.label34 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.btnSendAtCmd = new System.Windows.Forms.Button();
            this.tbAtCmd = new System.Windows.Forms.TextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.cmbWeek = new System.Windows.Forms.ComboBox();
            this.label47 = new System.Windows.Forms.Label();
            this.tbTime = new System.Windows.Forms.TextBox();
            this.label46 = new System.Windows.Forms.Label();
            this.tbDate = new System.Windows.Forms.TextBox();
            this.label45 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.cmbRS485Mod = new System.Windows.Forms.ComboBox();
            this.cmbRS485ParityBit = new System.Windows.Forms.ComboBox();
            this.cmbRS485StopBit = new System.Windows.Forms.ComboBox();
            this.cmbRS485DataBit = new System.Windows.Forms.ComboBox();
            this.cmbRS485Baud = new System.Windows.Forms.ComboBox();
            this.label53 = new System.Windows.Forms.Label();
            this.label52 = new System.Windows.Forms.Label();
            this.label51 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.label55 = new System.Windows.Forms.Label();
            this.tbThearTDT = new System.Windows.Forms.TextBox();
            this.label41 = new System.Windows.Forms.Label();
            this.label40 = new System.Windows.Forms.Label();
            this.tbAckDelay = new System.Windows.Forms.TextBox();
            this.label39 = new System.Windows.Forms.Label();
            this.tbSendTime = new System.Windows.Forms.TextBox();
            this.label38 = new System.Windows.Forms.Label();
            this.Cmb_NoAck = new System.Windows.Forms.ComboBox();
            this.label37 = new System.Windows.Forms.Label();
            this.Cmb_HeartEnable = new System.Windows.Forms.ComboBox();
            this.label36 = new System.Windows.Forms.Label();
            this.tbWID = new System.Windows.Forms.TextBox();
            this.label54 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label44 = new System.Windows.Forms.Label();
            this.tbOCMODTime = new System.Windows.Forms.TextBox();
            this.label43 = new System.Windows.Forms.Label();
            this.cmbOCMODMode = new System.Windows.Forms.ComboBox();
            this.label42 = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.label49 = new System.Windows.Forms.Label();
            this.tbGangConTime = new System.Windows.Forms.TextBox();
            this.label48 = new System.Windows.Forms.Label();
            this.cmbGangCon = new System.Windows.Forms.ComboBox();
            this.label30 = new System.Windows.Forms.Label();
            this.cmbLinkStat = new System.Windows.Forms.ComboBox();
            this.label33 = new System.Windows.Forms.Label();
            this.cmbKpkeep = new System.Windows.Forms.ComboBox();
            this.label32 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lstMsg = new System.Windows.Forms.ListBox();
            this.cmsClearDis = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.smtClearlstMsg = new System.Windows.Forms.ToolStripMenuItem();
            this.OutputFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDefault = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tbDoMainName = new System.Windows.Forms.TextBox();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.cmbWGEnable = new System.Windows.Forms.ComboBox();
            this.cmbWGFormat = new System.Windows.Forms.ComboBox();
            this.cmbWGType = new System.Windows.Forms.ComboBox();
            this.menuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeviceList)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.cmsClearDis.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "选择网卡：";
            // 
            // cmbSelectIP
            // 
            this.cmbSelectIP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSelectIP.FormattingEnabled = true;
            this.cmbSelectIP.Location = new System.Drawing.Point(74, 28);
            this.cmbSelectIP.Name = "cmbSelectIP";
            this.cmbSelectIP.Size = new System.Drawing.Size(356, 20);
            this.cmbSelectIP.TabIndex = 1;
            this.cmbSelectIP.SelectedIndexChanged += new System.EventHandler(this.cmbSelectIP_SelectedIndexChanged);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PasswordMenuItem,
            this.LinkMeMenuItem,
            this.AboutMeMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(918, 25);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "国家德比";
            // 
            // PasswordMenuItem
            // 
            this.PasswordMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.添加密码ToolStripMenuItem});
            this.PasswordMenuItem.Name = "PasswordMenuItem";
            this.PasswordMenuItem.Size = new System.Drawing.Size(44, 21);
            this.PasswordMenuItem.Text = "设置";
            this.PasswordMenuItem.Click += new System.EventHandler(this.PasswordMenuItem_Click);
            // 
            // 添加密码ToolStripMenuItem
            // 
            this.添加密码ToolStripMenuItem.Name = "添加密码ToolStripMenuItem";
            this.添加密码ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.添加密码ToolStripMenuItem.Text = "设置密码";
            this.添加密码ToolStripMenuItem.Click += new System.EventHandler(this.添加密码ToolStripMenuItem_Click);
            // 
            // LinkMeMenuItem
            // 
            this.LinkMeMenuItem.Name = "LinkMeMenuItem";
            this.LinkMeMenuItem.Size = new System.Drawing.Size(68, 21);
            this.LinkMeMenuItem.Text = "联系我们";
            this.LinkMeMenuItem.Click += new System.EventHandler(this.LinkMeMenuItem_Click);
            // 
            // AboutMeMenuItem
            // 
            this.AboutMeMenuItem.Name = "AboutMeMenuItem";
            this.AboutMeMenuItem.Size = new System.Drawing.Size(44, 21);
            this.AboutMeMenuItem.Text = "关于";
            this.AboutMeMenuItem.Click += new System.EventHandler(this.AboutMeMenuItem_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dgvDeviceList);
            this.groupBox1.Location = new System.Drawing.Point(12, 54);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(418, 272);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "设备列表：";
            // 
            // dgvDeviceList
            // 
            this.dgvDeviceList.AllowUserToAddRows = false;
            this.dgvDeviceList.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvDeviceList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvDeviceList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDeviceList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Col_EncryptyEN,
            this.Col_Name,
            this.Col_IP,
            this.Col_MAC,
            this.col_linkstat});
            this.dgvDeviceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDeviceList.Location = new System.Drawing.Point(3, 17);
            this.dgvDeviceList.Name = "dgvDeviceList";
            this.dgvDeviceList.ReadOnly = true;
            this.dgvDeviceList.RowHeadersVisible = false;
            this.dgvDeviceList.RowTemplate.Height = 23;
            this.dgvDeviceList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDeviceList.Size = new System.Drawing.Size(412, 252);
            this.dgvDeviceList.TabIndex = 0;
            this.dgvDeviceList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDeviceList_CellClick);
            // 
            // Col_EncryptyEN
            // 
            this.Col_EncryptyEN.DataPropertyName = "EncryptyEN";
            this.Col_EncryptyEN.HeaderText = "加密";
            this.Col_EncryptyEN.Name = "Col_EncryptyEN";
            this.Col_EncryptyEN.ReadOnly = true;
            this.Col_EncryptyEN.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Col_EncryptyEN.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Col_EncryptyEN.Width = 66;
            // 
            // Col_Name
            // 
            this.Col_Name.DataPropertyName = "deviceName";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Col_Name.DefaultCellStyle = dataGridViewCellStyle2;
            this.Col_Name.HeaderText = "设备名称";
            this.Col_Name.Name = "Col_Name";
            this.Col_Name.ReadOnly = true;
            this.Col_Name.Width = 110;
            // 
            // Col_IP
            // 
            this.Col_IP.DataPropertyName = "ip";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Col_IP.DefaultCellStyle = dataGridViewCellStyle3;
            this.Col_IP.HeaderText = "IP地址";
            this.Col_IP.Name = "Col_IP";
            this.Col_IP.ReadOnly = true;
            this.Col_IP.Width = 90;
            // 
            // Col_MAC
            // 
            this.Col_MAC.DataPropertyName = "mac";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Col_MAC.DefaultCellStyle = dataGridViewCellStyle4;
            this.Col_MAC.HeaderText = "MAC地址";
            this.Col_MAC.Name = "Col_MAC";
            this.Col_MAC.ReadOnly = true;
            this.Col_MAC.Width = 110;
            // 
            // col_linkstat
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.col_linkstat.DefaultCellStyle = dataGridViewCellStyle5;
            this.col_linkstat.HeaderText = "连接状态";
            this.col_linkstat.Name = "col_linkstat";
            this.col_linkstat.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DefaultMenuItem,
            this.RSTMenuItem,
            this.SetTimeMenuItem,
            this.GetTimeMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(137, 92);
            // 
            // DefaultMenuItem
            // 
            this.DefaultMenuItem.Name = "DefaultMenuItem";
            this.DefaultMenuItem.Size = new System.Drawing.Size(136, 22);
            this.DefaultMenuItem.Text = "恢复默认值";
            // 
            // RSTMenuItem
            // 
            this.RSTMenuItem.Name = "RSTMenuItem";
            this.RSTMenuItem.Size = new System.Drawing.Size(136, 22);
            this.RSTMenuItem.Text = "复位";
            // 
            // SetTimeMenuItem
            // 
            this.SetTimeMenuItem.Name = "SetTimeMenuItem";
            this.SetTimeMenuItem.Size = new System.Drawing.Size(136, 22);
            this.SetTimeMenuItem.Text = "设置时间";
            // 
            // GetTimeMenuItem
            // 
            this.GetTimeMenuItem.Name = "GetTimeMenuItem";
            this.GetTimeMenuItem.Size = new System.Drawing.Size(136, 22);
            this.GetTimeMenuItem.Text = "读取时间";
            // 
            // btnFindDevice
            // 
            this.btnFindDevice.Location = new System.Drawing.Point(15, 334);
            this.btnFindDevice.Name = "btnFindDevice";
            this.btnFindDevice.Size = new System.Drawing.Size(190, 34);
            this.btnFindDevice.TabIndex = 4;
            this.btnFindDevice.Text = "设备搜索";
            this.btnFindDevice.UseVisualStyleBackColor = true;
            this.btnFindDevice.Click += new System.EventHandler(this.btnFindDevice_Click);
            // 
            // btnExt
            // 
            this.btnExt.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnExt.FlatAppearance.BorderSize = 0;
            this.btnExt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExt.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnExt.Location = new System.Drawing.Point(377, 334);
            this.btnExt.Name = "btnExt";
            this.btnExt.Size = new System.Drawing.Size(50, 34);
            this.btnExt.TabIndex = 5;
            this.btnExt.Text = ">>>";
            this.btnExt.UseVisualStyleBackColor = false;
            this.btnExt.Visible = false;
            this.btnExt.Click += new System.EventHandler(this.btnExt_Click);
            this.btnExt.Paint += new System.Windows.Forms.PaintEventHandler(this.btnExt_Paint);
            this.btnExt.MouseLeave += new System.EventHandler(this.btnExt_MouseLeave);
            // 
            // btnCfg
            // 
            this.btnCfg.Location = new System.Drawing.Point(237, 334);
            this.btnCfg.Name = "btnCfg";
            this.btnCfg.Size = new System.Drawing.Size(190, 34);
            this.btnCfg.TabIndex = 6;
            this.btnCfg.Text = "参数写入";
            this.btnCfg.UseVisualStyleBackColor = true;
            this.btnCfg.Click += new System.EventHandler(this.btnCfg_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(237, 421);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 12);
            this.label2.TabIndex = 8;
            this.label2.Text = "工作模式:";
            // 
            // cmbModel
            // 
            this.cmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModel.FormattingEnabled = true;
            this.cmbModel.Items.AddRange(new object[] {
            "TCP_Server",
            "TCP_Client",
            "UDP",
            "UDP_Server"});
            this.cmbModel.Location = new System.Drawing.Point(296, 418);
            this.cmbModel.Name = "cmbModel";
            this.cmbModel.Size = new System.Drawing.Size(131, 20);
            this.cmbModel.TabIndex = 9;
            this.cmbModel.SelectedIndexChanged += new System.EventHandler(this.cmbModel_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 496);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "IP地址:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 533);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 12);
            this.label4.TabIndex = 11;
            this.label4.Text = "设备端口:";
            // 
            // tbIP
            // 
            this.tbIP.Location = new System.Drawing.Point(73, 492);
            this.tbIP.Name = "tbIP";
            this.tbIP.Size = new System.Drawing.Size(100, 21);
            this.tbIP.TabIndex = 12;
            // 
            // tbPort
            // 
            this.tbPort.Location = new System.Drawing.Point(73, 529);
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(100, 21);
            this.tbPort.TabIndex = 13;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 422);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 12);
            this.label5.TabIndex = 14;
            this.label5.Text = "网关IP:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 459);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(59, 12);
            this.label6.TabIndex = 15;
            this.label6.Text = "子网掩码:";
            // 
            // tbGateWay
            // 
            this.tbGateWay.Location = new System.Drawing.Point(73, 418);
            this.tbGateWay.Name = "tbGateWay";
            this.tbGateWay.Size = new System.Drawing.Size(132, 21);
            this.tbGateWay.TabIndex = 16;
            // 
            // tbMask
            // 
            this.tbMask.Location = new System.Drawing.Point(73, 455);
            this.tbMask.Name = "tbMask";
            this.tbMask.Size = new System.Drawing.Size(132, 21);
            this.tbMask.TabIndex = 17;
            // 
            // cbDHCPEnable
            // 
            this.cbDHCPEnable.AutoSize = true;
            this.cbDHCPEnable.Location = new System.Drawing.Point(178, 496);
            this.cbDHCPEnable.Name = "cbDHCPEnable";
            this.cbDHCPEnable.Size = new System.Drawing.Size(48, 16);
            this.cbDHCPEnable.TabIndex = 18;
            this.cbDHCPEnable.Text = "DHCP";
            this.cbDHCPEnable.UseVisualStyleBackColor = true;
            this.cbDHCPEnable.CheckedChanged += new System.EventHandler(this.cbDHCPEnable_CheckedChanged);
            // 
            // cbDynPortEnable
            // 
            this.cbDynPortEnable.AutoSize = true;
            this.cbDynPortEnable.Location = new System.Drawing.Point(179, 533);
            this.cbDynPortEnable.Name = "cbDynPortEnable";
            this.cbDynPortEnable.Size = new System.Drawing.Size(48, 16);
            this.cbDynPortEnable.TabIndex = 19;
            this.cbDynPortEnable.Text = "动态";
            this.cbDynPortEnable.UseVisualStyleBackColor = true;
            this.cbDynPortEnable.CheckedChanged += new System.EventHandler(this.cbDynPortEnable_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(237, 459);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 12);
            this.label7.TabIndex = 20;
            this.label7.Text = "连接方式:";
            // 
            // cmbSelectLinkMode
            // 
            this.cmbSelectLinkMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSelectLinkMode.FormattingEnabled = true;
            this.cmbSelectLinkMode.Items.AddRange(new object[] {
            "IP",
            "DNS域名"});
            this.cmbSelectLinkMode.Location = new System.Drawing.Point(296, 455);
            this.cmbSelectLinkMode.Name = "cmbSelectLinkMode";
            this.cmbSelectLinkMode.Size = new System.Drawing.Size(131, 20);
            this.cmbSelectLinkMode.TabIndex = 21;
            this.cmbSelectLinkMode.SelectedIndexChanged += new System.EventHandler(this.cmbSelectLinkMode_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(237, 497);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(47, 12);
            this.label8.TabIndex = 22;
            this.label8.Text = "目的IP:";
            // 
            // tbDIP
            // 
            this.tbDIP.Location = new System.Drawing.Point(296, 492);
            this.tbDIP.Name = "tbDIP";
            this.tbDIP.Size = new System.Drawing.Size(131, 21);
            this.tbDIP.TabIndex = 23;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(237, 535);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(59, 12);
            this.label9.TabIndex = 24;
            this.label9.Text = "目的端口:";
            // 
            // tbDPort
            // 
            this.tbDPort.Location = new System.Drawing.Point(296, 530);
            this.tbDPort.Name = "tbDPort";
            this.tbDPort.Size = new System.Drawing.Size(131, 21);
            this.tbDPort.TabIndex = 25;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox10);
            this.groupBox2.Controls.Add(this.cbAesEN);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.cmbUnitTime);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.cmbModBus);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.groupBox7);
            this.groupBox2.Controls.Add(this.groupBox6);
            this.groupBox2.Controls.Add(this.groupBox5);
            this.groupBox2.Controls.Add(this.groupBox4);
            this.groupBox2.Controls.Add(this.groupBox12);
            this.groupBox2.Controls.Add(this.tbWID);
            this.groupBox2.Controls.Add(this.label54);
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Controls.Add(this.cmbLinkStat);
            this.groupBox2.Controls.Add(this.label33);
            this.groupBox2.Controls.Add(this.cmbKpkeep);
            this.groupBox2.Controls.Add(this.label32);
            this.groupBox2.Controls.Add(this.tbName);
            this.groupBox2.Controls.Add(this.label31);
            this.groupBox2.Location = new System.Drawing.Point(449, 28);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(463, 668);
            this.groupBox2.TabIndex = 26;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "扩展参数：";
            // 
            // cbAesEN
            // 
            this.cbAesEN.AutoSize = true;
            this.cbAesEN.Location = new System.Drawing.Point(288, 89);
            this.cbAesEN.Name = "cbAesEN";
            this.cbAesEN.Size = new System.Drawing.Size(15, 14);
            this.cbAesEN.TabIndex = 27;
            this.cbAesEN.UseVisualStyleBackColor = true;
            this.cbAesEN.CheckedChanged += new System.EventHandler(this.cbAesEN_CheckedChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(226, 90);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(65, 12);
            this.label13.TabIndex = 26;
            this.label13.Text = "设置密码：";
            // 
            // cmbUnitTime
            // 
            this.cmbUnitTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnitTime.FormattingEnabled = true;
            this.cmbUnitTime.Items.AddRange(new object[] {
            "1秒",
            "100毫秒"});
            this.cmbUnitTime.Location = new System.Drawing.Point(77, 87);
            this.cmbUnitTime.Name = "cmbUnitTime";
            this.cmbUnitTime.Size = new System.Drawing.Size(124, 20);
            this.cmbUnitTime.TabIndex = 25;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(13, 90);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(65, 12);
            this.label12.TabIndex = 24;
            this.label12.Text = "单位时间：";
            // 
            // cmbModBus
            // 
            this.cmbModBus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModBus.FormattingEnabled = true;
            this.cmbModBus.Items.AddRange(new object[] {
            "禁止",
            "使能"});
            this.cmbModBus.Location = new System.Drawing.Point(288, 56);
            this.cmbModBus.Name = "cmbModBus";
            this.cmbModBus.Size = new System.Drawing.Size(122, 20);
            this.cmbModBus.TabIndex = 23;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(226, 59);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 22;
            this.label11.Text = "ModBus：";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.tbUsrreg);
            this.groupBox7.Controls.Add(this.label35);
            this.groupBox7.Controls.Add(this.cmbTcpreg);
            this.groupBox7.Controls.Add(this.label34);
            this.groupBox7.Location = new System.Drawing.Point(6, 203);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(454, 50);
            this.groupBox7.TabIndex = 21;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "网络注册包：";
            // 
            // tbUsrreg
            // 
            this.tbUsrreg.Location = new System.Drawing.Point(290, 18);
            this.tbUsrreg.Name = "tbUsrreg";
            this.tbUsrreg.Size = new System.Drawing.Size(122, 21);
            this.tbUsrreg.TabIndex = 17;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(226, 22);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(65, 12);
            this.label35.TabIndex = 16;
            this.label35.Text = "自定内容：";
            // 
            // cmbTcpreg
            // 
            this.cmbTcpreg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTcpreg.FormattingEnabled = true;
            this.cmbTcpreg.Items.AddRange(new object[] {
            "不执行",
            "设备ID",
            "设备MAC地址",
            "自定义内容"});
            this.cmbTcpreg.Location = new System.Drawing.Point(80, 19);
            this.cmbTcpreg.Name = "cmbTcpreg";
            this.cmbTcpreg.Size = new System.Drawing.Size(123, 20);
            this.cmbTcpreg.TabIndex = 15;
            this.cmbTcpreg.SelectedIndexChanged += new System.EventHandler(this.cmbTcpreg_SelectedIndexChanged);
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(13, 22);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(65, 12);
            this.label34.TabIndex = 14;
            this.label34.Text = "执行方式：";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.btnSendAtCmd);
            this.groupBox6.Controls.Add(this.tbAtCmd);
            this.groupBox6.Location = new System.Drawing.Point(6, 578);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(457, 85);
            this.groupBox6.TabIndex = 20;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "手动发送指令：";
            // 
            // btnSendAtCmd
            // 
            this.btnSendAtCmd.Location = new System.Drawing.Point(364, 29);
            this.btnSendAtCmd.Name = "btnSendAtCmd";
            this.btnSendAtCmd.Size = new System.Drawing.Size(75, 55);
            this.btnSendAtCmd.TabIndex = 1;
            this.btnSendAtCmd.Text = "发送";
            this.btnSendAtCmd.UseVisualStyleBackColor = true;
            this.btnSendAtCmd.Click += new System.EventHandler(this.btnSendAtCmd_Click);
            // 
            // tbAtCmd
            // 
            this.tbAtCmd.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbAtCmd.Location = new System.Drawing.Point(3, 17);
            this.tbAtCmd.Multiline = true;
            this.tbAtCmd.Name = "tbAtCmd";
            this.tbAtCmd.Size = new System.Drawing.Size(345, 65);
            this.tbAtCmd.TabIndex = 0;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.cmbWeek);
            this.groupBox5.Controls.Add(this.label47);
            this.groupBox5.Controls.Add(this.tbTime);
            this.groupBox5.Controls.Add(this.label46);
            this.groupBox5.Controls.Add(this.tbDate);
            this.groupBox5.Controls.Add(this.label45);
            this.groupBox5.Location = new System.Drawing.Point(3, 524);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(460, 48);
            this.groupBox5.TabIndex = 19;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "设备日期时间：";
            // 
            // cmbWeek
            // 
            this.cmbWeek.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWeek.Enabled = false;
            this.cmbWeek.FormattingEnabled = true;
            this.cmbWeek.Items.AddRange(new object[] {
            "星期天",
            "星期一",
            "星期二",
            "星期三",
            "星期四",
            "星期五",
            "星期六"});
            this.cmbWeek.Location = new System.Drawing.Point(367, 18);
            this.cmbWeek.Name = "cmbWeek";
            this.cmbWeek.Size = new System.Drawing.Size(84, 20);
            this.cmbWeek.TabIndex = 21;
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(328, 22);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(41, 12);
            this.label47.TabIndex = 20;
            this.label47.Text = "星期：";
            // 
            // tbTime
            // 
            this.tbTime.Enabled = false;
            this.tbTime.Location = new System.Drawing.Point(208, 18);
            this.tbTime.Name = "tbTime";
            this.tbTime.Size = new System.Drawing.Size(100, 21);
            this.tbTime.TabIndex = 19;
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(175, 23);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(41, 12);
            this.label46.TabIndex = 18;
            this.label46.Text = "时间：";
            // 
            // tbDate
            // 
            this.tbDate.Enabled = false;
            this.tbDate.Location = new System.Drawing.Point(51, 18);
            this.tbDate.Name = "tbDate";
            this.tbDate.Size = new System.Drawing.Size(100, 21);
            this.tbDate.TabIndex = 17;
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(6, 22);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(41, 12);
            this.label45.TabIndex = 16;
            this.label45.Text = "日期：";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.cmbRS485Mod);
            this.groupBox4.Controls.Add(this.cmbRS485ParityBit);
            this.groupBox4.Controls.Add(this.cmbRS485StopBit);
            this.groupBox4.Controls.Add(this.cmbRS485DataBit);
            this.groupBox4.Controls.Add(this.cmbRS485Baud);
            this.groupBox4.Controls.Add(this.label53);
            this.groupBox4.Controls.Add(this.label52);
            this.groupBox4.Controls.Add(this.label51);
            this.groupBox4.Controls.Add(this.label50);
            this.groupBox4.Location = new System.Drawing.Point(3, 363);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(457, 110);
            this.groupBox4.TabIndex = 18;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "RS485参数：";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(9, 84);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 12);
            this.label10.TabIndex = 17;
            this.label10.Text = "工作模式：";
            // 
            // cmbRS485Mod
            // 
            this.cmbRS485Mod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRS485Mod.FormattingEnabled = true;
            this.cmbRS485Mod.Items.AddRange(new object[] {
            "控制模式",
            "传输模式"});
            this.cmbRS485Mod.Location = new System.Drawing.Point(74, 80);
            this.cmbRS485Mod.Name = "cmbRS485Mod";
            this.cmbRS485Mod.Size = new System.Drawing.Size(121, 20);
            this.cmbRS485Mod.TabIndex = 16;
            // 
            // cmbRS485ParityBit
            // 
            this.cmbRS485ParityBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRS485ParityBit.FormattingEnabled = true;
            this.cmbRS485ParityBit.Items.AddRange(new object[] {
            "None",
            "Even",
            "Odd"});
            this.cmbRS485ParityBit.Location = new System.Drawing.Point(288, 48);
            this.cmbRS485ParityBit.Name = "cmbRS485ParityBit";
            this.cmbRS485ParityBit.Size = new System.Drawing.Size(121, 20);
            this.cmbRS485ParityBit.TabIndex = 15;
            // 
            // cmbRS485StopBit
            // 
            this.cmbRS485StopBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRS485StopBit.FormattingEnabled = true;
            this.cmbRS485StopBit.Items.AddRange(new object[] {
            "0.5bit",
            "1bit",
            "2bit",
            "3bit"});
            this.cmbRS485StopBit.Location = new System.Drawing.Point(74, 48);
            this.cmbRS485StopBit.Name = "cmbRS485StopBit";
            this.cmbRS485StopBit.Size = new System.Drawing.Size(121, 20);
            this.cmbRS485StopBit.TabIndex = 14;
            // 
            // cmbRS485DataBit
            // 
            this.cmbRS485DataBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRS485DataBit.FormattingEnabled = true;
            this.cmbRS485DataBit.Items.AddRange(new object[] {
            "8",
            "9"});
            this.cmbRS485DataBit.Location = new System.Drawing.Point(288, 17);
            this.cmbRS485DataBit.Name = "cmbRS485DataBit";
            this.cmbRS485DataBit.Size = new System.Drawing.Size(121, 20);
            this.cmbRS485DataBit.TabIndex = 13;
            // 
            // cmbRS485Baud
            // 
            this.cmbRS485Baud.AutoCompleteCustomSource.AddRange(new string[] {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "14400",
            "19200",
            "38400",
            "56000",
            "57600",
            "115200"});
            this.cmbRS485Baud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRS485Baud.FormattingEnabled = true;
            this.cmbRS485Baud.Items.AddRange(new object[] {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "14400",
            "19200",
            "38400",
            "56000",
            "57600",
            "115200"});
            this.cmbRS485Baud.Location = new System.Drawing.Point(74, 16);
            this.cmbRS485Baud.Name = "cmbRS485Baud";
            this.cmbRS485Baud.Size = new System.Drawing.Size(121, 20);
            this.cmbRS485Baud.TabIndex = 12;
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Location = new System.Drawing.Point(236, 52);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(53, 12);
            this.label53.TabIndex = 11;
            this.label53.Text = "校验位：";
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(9, 52);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(53, 12);
            this.label52.TabIndex = 10;
            this.label52.Text = "停止位：";
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Location = new System.Drawing.Point(236, 21);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(53, 12);
            this.label51.TabIndex = 9;
            this.label51.Text = "数据位：";
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(10, 20);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(53, 12);
            this.label50.TabIndex = 8;
            this.label50.Text = "波特率：";
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.label55);
            this.groupBox12.Controls.Add(this.tbThearTDT);
            this.groupBox12.Controls.Add(this.label41);
            this.groupBox12.Controls.Add(this.label40);
            this.groupBox12.Controls.Add(this.tbAckDelay);
            this.groupBox12.Controls.Add(this.label39);
            this.groupBox12.Controls.Add(this.tbSendTime);
            this.groupBox12.Controls.Add(this.label38);
            this.groupBox12.Controls.Add(this.Cmb_NoAck);
            this.groupBox12.Controls.Add(this.label37);
            this.groupBox12.Controls.Add(this.Cmb_HeartEnable);
            this.groupBox12.Controls.Add(this.label36);
            this.groupBox12.Location = new System.Drawing.Point(3, 254);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(457, 108);
            this.groupBox12.TabIndex = 17;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "网络心跳包：";
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(13, 83);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(65, 12);
            this.label55.TabIndex = 21;
            this.label55.Text = "自定内容：";
            // 
            // tbThearTDT
            // 
            this.tbThearTDT.Location = new System.Drawing.Point(78, 78);
            this.tbThearTDT.Name = "tbThearTDT";
            this.tbThearTDT.Size = new System.Drawing.Size(120, 21);
            this.tbThearTDT.TabIndex = 20;
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(403, 53);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(17, 12);
            this.label41.TabIndex = 19;
            this.label41.Text = "秒";
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(403, 23);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(17, 12);
            this.label40.TabIndex = 18;
            this.label40.Text = "秒";
            // 
            // tbAckDelay
            // 
            this.tbAckDelay.Location = new System.Drawing.Point(285, 50);
            this.tbAckDelay.Name = "tbAckDelay";
            this.tbAckDelay.Size = new System.Drawing.Size(111, 21);
            this.tbAckDelay.TabIndex = 17;
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(225, 53);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(65, 12);
            this.label39.TabIndex = 16;
            this.label39.Text = "应答延时：";
            // 
            // tbSendTime
            // 
            this.tbSendTime.Location = new System.Drawing.Point(285, 19);
            this.tbSendTime.Name = "tbSendTime";
            this.tbSendTime.Size = new System.Drawing.Size(111, 21);
            this.tbSendTime.TabIndex = 15;
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(225, 23);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(65, 12);
            this.label38.TabIndex = 14;
            this.label38.Text = "发送间隔：";
            // 
            // Cmb_NoAck
            // 
            this.Cmb_NoAck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Cmb_NoAck.FormattingEnabled = true;
            this.Cmb_NoAck.Items.AddRange(new object[] {
            "0次",
            "1次",
            "2次",
            "3次",
            "4次",
            "5次",
            "6次",
            "7次",
            "8次",
            "9次"});
            this.Cmb_NoAck.Location = new System.Drawing.Point(78, 49);
            this.Cmb_NoAck.Name = "Cmb_NoAck";
            this.Cmb_NoAck.Size = new System.Drawing.Size(120, 20);
            this.Cmb_NoAck.TabIndex = 13;
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(13, 53);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(65, 12);
            this.label37.TabIndex = 12;
            this.label37.Text = "失败次数：";
            // 
            // Cmb_HeartEnable
            // 
            this.Cmb_HeartEnable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Cmb_HeartEnable.FormattingEnabled = true;
            this.Cmb_HeartEnable.Items.AddRange(new object[] {
            "禁止",
            "使能默认心跳",
            "使能自定义心跳"});
            this.Cmb_HeartEnable.Location = new System.Drawing.Point(78, 20);
            this.Cmb_HeartEnable.Name = "Cmb_HeartEnable";
            this.Cmb_HeartEnable.Size = new System.Drawing.Size(120, 20);
            this.Cmb_HeartEnable.TabIndex = 11;
            this.Cmb_HeartEnable.SelectedIndexChanged += new System.EventHandler(this.Cmb_HeartEnable_SelectedIndexChanged_1);
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(13, 24);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(65, 12);
            this.label36.TabIndex = 10;
            this.label36.Text = "心跳方式：";
            // 
            // tbWID
            // 
            this.tbWID.Location = new System.Drawing.Point(288, 25);
            this.tbWID.Name = "tbWID";
            this.tbWID.Size = new System.Drawing.Size(122, 21);
            this.tbWID.TabIndex = 16;
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Location = new System.Drawing.Point(226, 29);
            this.label54.Name = "label54";
            this.label54.Size = new System.Drawing.Size(65, 12);
            this.label54.TabIndex = 15;
            this.label54.Text = "设备ID号：";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox9);
            this.panel1.Controls.Add(this.groupBox8);
            this.panel1.Location = new System.Drawing.Point(3, 115);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(457, 87);
            this.panel1.TabIndex = 14;
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.label44);
            this.groupBox9.Controls.Add(this.tbOCMODTime);
            this.groupBox9.Controls.Add(this.label43);
            this.groupBox9.Controls.Add(this.cmbOCMODMode);
            this.groupBox9.Controls.Add(this.label42);
            this.groupBox9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox9.Location = new System.Drawing.Point(216, 0);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(241, 87);
            this.groupBox9.TabIndex = 1;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "输入状态上传：";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(170, 58);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(71, 12);
            this.label44.TabIndex = 9;
            this.label44.Text = "（*10毫秒）";
            // 
            // tbOCMODTime
            // 
            this.tbOCMODTime.Location = new System.Drawing.Point(72, 50);
            this.tbOCMODTime.Name = "tbOCMODTime";
            this.tbOCMODTime.Size = new System.Drawing.Size(92, 21);
            this.tbOCMODTime.TabIndex = 8;
            this.tbOCMODTime.Text = "0";
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(7, 55);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(65, 12);
            this.label43.TabIndex = 7;
            this.label43.Text = "上传间隔：";
            // 
            // cmbOCMODMode
            // 
            this.cmbOCMODMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOCMODMode.FormattingEnabled = true;
            this.cmbOCMODMode.Items.AddRange(new object[] {
            "被动上传",
            "主动上传",
            "触发上传"});
            this.cmbOCMODMode.Location = new System.Drawing.Point(72, 20);
            this.cmbOCMODMode.Name = "cmbOCMODMode";
            this.cmbOCMODMode.Size = new System.Drawing.Size(121, 20);
            this.cmbOCMODMode.TabIndex = 6;
            this.cmbOCMODMode.SelectedIndexChanged += new System.EventHandler(this.cmbOCMODMode_SelectedIndexChanged);
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(7, 23);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(65, 12);
            this.label42.TabIndex = 5;
            this.label42.Text = "上传方式：";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.label49);
            this.groupBox8.Controls.Add(this.tbGangConTime);
            this.groupBox8.Controls.Add(this.label48);
            this.groupBox8.Controls.Add(this.cmbGangCon);
            this.groupBox8.Controls.Add(this.label30);
            this.groupBox8.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBox8.Location = new System.Drawing.Point(0, 0);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(216, 87);
            this.groupBox8.TabIndex = 0;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "输入输出联动：";
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(185, 54);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(17, 12);
            this.label49.TabIndex = 13;
            this.label49.Text = "秒";
            // 
            // tbGangConTime
            // 
            this.tbGangConTime.Location = new System.Drawing.Point(78, 50);
            this.tbGangConTime.Name = "tbGangConTime";
            this.tbGangConTime.Size = new System.Drawing.Size(100, 21);
            this.tbGangConTime.TabIndex = 12;
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(13, 54);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(65, 12);
            this.label48.TabIndex = 11;
            this.label48.Text = "点动延时：";
            // 
            // cmbGangCon
            // 
            this.cmbGangCon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGangCon.FormattingEnabled = true;
            this.cmbGangCon.Items.AddRange(new object[] {
            "联动禁止",
            "实时联动",
            "点动联动",
            "触点联动"});
            this.cmbGangCon.Location = new System.Drawing.Point(78, 20);
            this.cmbGangCon.Name = "cmbGangCon";
            this.cmbGangCon.Size = new System.Drawing.Size(122, 20);
            this.cmbGangCon.TabIndex = 10;
            this.cmbGangCon.SelectedIndexChanged += new System.EventHandler(this.cmbGangCon_SelectedIndexChanged);
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(13, 23);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(65, 12);
            this.label30.TabIndex = 9;
            this.label30.Text = "联动方式：";
            // 
            // cmbLinkStat
            // 
            this.cmbLinkStat.FormattingEnabled = true;
            this.cmbLinkStat.Items.AddRange(new object[] {
            "无连接、连接失败",
            "正在建立连接",
            "连接成功"});
            this.cmbLinkStat.Location = new System.Drawing.Point(431, 56);
            this.cmbLinkStat.Name = "cmbLinkStat";
            this.cmbLinkStat.Size = new System.Drawing.Size(123, 20);
            this.cmbLinkStat.TabIndex = 9;
            this.cmbLinkStat.Visible = false;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(366, 59);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(65, 12);
            this.label33.TabIndex = 8;
            this.label33.Text = "端口状态：";
            this.label33.Visible = false;
            // 
            // cmbKpkeep
            // 
            this.cmbKpkeep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKpkeep.FormattingEnabled = true;
            this.cmbKpkeep.Items.AddRange(new object[] {
            "不保存",
            "保存"});
            this.cmbKpkeep.Location = new System.Drawing.Point(79, 56);
            this.cmbKpkeep.Name = "cmbKpkeep";
            this.cmbKpkeep.Size = new System.Drawing.Size(122, 20);
            this.cmbKpkeep.TabIndex = 7;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(13, 59);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(65, 12);
            this.label32.TabIndex = 6;
            this.label32.Text = "掉电保存：";
            this.label32.Click += new System.EventHandler(this.label32_Click);
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(77, 25);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(124, 21);
            this.tbName.TabIndex = 5;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(13, 29);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(65, 12);
            this.label31.TabIndex = 4;
            this.label31.Text = "设备名称：";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lstMsg);
            this.groupBox3.Location = new System.Drawing.Point(15, 573);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(412, 123);
            this.groupBox3.TabIndex = 27;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "信息显示：";
            // 
            // lstMsg
            // 
            this.lstMsg.ContextMenuStrip = this.cmsClearDis;
            this.lstMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstMsg.FormattingEnabled = true;
            this.lstMsg.ItemHeight = 12;
            this.lstMsg.Location = new System.Drawing.Point(3, 17);
            this.lstMsg.Name = "lstMsg";
            this.lstMsg.Size = new System.Drawing.Size(406, 103);
            this.lstMsg.TabIndex = 0;
            // 
            // cmsClearDis
            // 
            this.cmsClearDis.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smtClearlstMsg,
            this.OutputFileMenuItem});
            this.cmsClearDis.Name = "cmsClearDis";
            this.cmsClearDis.Size = new System.Drawing.Size(137, 48);
            // 
            // smtClearlstMsg
            // 
            this.smtClearlstMsg.Name = "smtClearlstMsg";
            this.smtClearlstMsg.Size = new System.Drawing.Size(136, 22);
            this.smtClearlstMsg.Text = "清除显示";
            this.smtClearlstMsg.Click += new System.EventHandler(this.smtClearlstMsg_Click);
            // 
            // OutputFileMenuItem
            // 
            this.OutputFileMenuItem.Name = "OutputFileMenuItem";
            this.OutputFileMenuItem.Size = new System.Drawing.Size(136, 22);
            this.OutputFileMenuItem.Text = "导出到文件";
            this.OutputFileMenuItem.Click += new System.EventHandler(this.OutputFileMenuItem_Click);
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(15, 377);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(190, 34);
            this.btnDefault.TabIndex = 28;
            this.btnDefault.Text = "恢复出厂设置";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(237, 377);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(190, 34);
            this.btnReset.TabIndex = 29;
            this.btnReset.Text = "软件复位";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // tbDoMainName
            // 
            this.tbDoMainName.Location = new System.Drawing.Point(317, 491);
            this.tbDoMainName.Name = "tbDoMainName";
            this.tbDoMainName.Size = new System.Drawing.Size(122, 21);
            this.tbDoMainName.TabIndex = 30;
            this.tbDoMainName.Text = "www.baidu.com";
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.cmbWGType);
            this.groupBox10.Controls.Add(this.cmbWGFormat);
            this.groupBox10.Controls.Add(this.cmbWGEnable);
            this.groupBox10.Controls.Add(this.label16);
            this.groupBox10.Controls.Add(this.label15);
            this.groupBox10.Controls.Add(this.label14);
            this.groupBox10.Location = new System.Drawing.Point(3, 474);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(457, 49);
            this.groupBox10.TabIndex = 28;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "韦根参数：";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(12, 21);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(41, 12);
            this.label14.TabIndex = 0;
            this.label14.Text = "使能：";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(175, 21);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(41, 12);
            this.label15.TabIndex = 1;
            this.label15.Text = "格式：";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(304, 21);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(41, 12);
            this.label16.TabIndex = 2;
            this.label16.Text = "类型：";
            // 
            // cmbWGEnable
            // 
            this.cmbWGEnable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWGEnable.Enabled = false;
            this.cmbWGEnable.FormattingEnabled = true;
            this.cmbWGEnable.Items.AddRange(new object[] {
            "禁止",
            "使能"});
            this.cmbWGEnable.Location = new System.Drawing.Point(51, 18);
            this.cmbWGEnable.Name = "cmbWGEnable";
            this.cmbWGEnable.Size = new System.Drawing.Size(100, 20);
            this.cmbWGEnable.TabIndex = 3;
            // 
            // cmbWGFormat
            // 
            this.cmbWGFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWGFormat.Enabled = false;
            this.cmbWGFormat.FormattingEnabled = true;
            this.cmbWGFormat.Items.AddRange(new object[] {
            "自适应",
            "26",
            "34",
            "66"});
            this.cmbWGFormat.Location = new System.Drawing.Point(208, 17);
            this.cmbWGFormat.Name = "cmbWGFormat";
            this.cmbWGFormat.Size = new System.Drawing.Size(80, 20);
            this.cmbWGFormat.TabIndex = 4;
            this.cmbWGFormat.SelectedIndexChanged += new System.EventHandler(this.cmbWGFormat_SelectedIndexChanged);
            // 
            // cmbWGType
            // 
            this.cmbWGType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWGType.Enabled = false;
            this.cmbWGType.FormattingEnabled = true;
            this.cmbWGType.Items.AddRange(new object[] {
            "十进制 ASCII",
            "十六进制 ASCII"});
            this.cmbWGType.Location = new System.Drawing.Point(342, 17);
            this.cmbWGType.Name = "cmbWGType";
            this.cmbWGType.Size = new System.Drawing.Size(109, 20);
            this.cmbWGType.TabIndex = 5;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(918, 701);
            this.Controls.Add(this.tbDoMainName);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.tbDPort);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.tbDIP);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cmbSelectLinkMode);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cbDynPortEnable);
            this.Controls.Add(this.cbDHCPEnable);
            this.Controls.Add(this.tbMask);
            this.Controls.Add(this.tbGateWay);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tbPort);
            this.Controls.Add(this.tbIP);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbModel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCfg);
            this.Controls.Add(this.btnExt);
            this.Controls.Add(this.btnFindDevice);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cmbSelectIP);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BradaTra TCP-KP ConfigSoft V2.1.3";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeviceList)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.cmsClearDis.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbSelectIP;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem LinkMeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AboutMeMenuItem;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridView dgvDeviceList;
        private System.Windows.Forms.Button btnFindDevice;
        private System.Windows.Forms.Button btnExt;
        private System.Windows.Forms.Button btnCfg;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbModel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbIP;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbGateWay;
        private System.Windows.Forms.TextBox tbMask;
        private System.Windows.Forms.CheckBox cbDHCPEnable;
        private System.Windows.Forms.CheckBox cbDynPortEnable;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem DefaultMenuItem;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ToolStripMenuItem RSTMenuItem;
        private System.Windows.Forms.ComboBox cmbSelectLinkMode;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox tbDIP;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbDPort;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStripMenuItem SetTimeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem GetTimeMenuItem;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ListBox lstMsg;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.ComboBox cmbKpkeep;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.ComboBox cmbLinkStat;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.ContextMenuStrip cmsClearDis;
        private System.Windows.Forms.ToolStripMenuItem smtClearlstMsg;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.TextBox tbOCMODTime;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.ComboBox cmbOCMODMode;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.TextBox tbGangConTime;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.ComboBox cmbGangCon;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox tbWID;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.TextBox tbThearTDT;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.TextBox tbAckDelay;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.TextBox tbSendTime;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.ComboBox Cmb_NoAck;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.ComboBox Cmb_HeartEnable;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox tbDoMainName;
        private System.Windows.Forms.ToolStripMenuItem OutputFileMenuItem;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.ComboBox cmbWeek;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.TextBox tbTime;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.TextBox tbDate;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cmbRS485Mod;
        private System.Windows.Forms.ComboBox cmbRS485ParityBit;
        private System.Windows.Forms.ComboBox cmbRS485StopBit;
        private System.Windows.Forms.ComboBox cmbRS485DataBit;
        private System.Windows.Forms.ComboBox cmbRS485Baud;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnSendAtCmd;
        private System.Windows.Forms.TextBox tbAtCmd;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.TextBox tbUsrreg;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.ComboBox cmbTcpreg;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Col_EncryptyEN;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_Name;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_IP;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_MAC;
        private System.Windows.Forms.DataGridViewTextBoxColumn col_linkstat;
        private System.Windows.Forms.ToolStripMenuItem PasswordMenuItem;
        private System.Windows.Forms.ComboBox cmbModBus;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cmbUnitTime;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ToolStripMenuItem 添加密码ToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbAesEN;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.ComboBox cmbWGType;
        private System.Windows.Forms.ComboBox cmbWGFormat;
        private System.Windows.Forms.ComboBox cmbWGEnable;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
    }
}
