/*
 * Edits the linkage strategies stored for one input node, where each strategy says which outputs
 * react to that input and how. The outputs can be one node, every output on one device IP, one
 * area, the whole system, or a voice alarm only. The parameterized constructor fills the range and
 * action lists, loads the node's strategies into the grid through GetStrategyInfo and locks the
 * editors. BtnBack_Click handles every button action by the sender's Tag, and buttonFlag carries
 * the add-or-modify choice forward to save. A grid double-click copies a row into the editors and
 * records selectedIndex for modify and delete. Changing the range reloads the area list, and
 * through it the node or IP list, which AddStrategyGrounp reads back when saving.
 */
namespace UCBaseLib.WindowClass
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using DCL;
    using DCL.DBTableCtl;

    using DeviceInfoLib.DBTable;

    using UCBaseLib.BaseClass;
  
    public partial class StrategySetWindow
    {
        #region Variables and Properties
        /// <summary>
        /// Copied into SourceNodeName of every strategy saved from this window; the constructor
        /// overwrites it with the name it receives.
        /// </summary>
        private string _inNodeName = "输入节点名";
        /// <summary>
        /// Key of the source node: GetStrategyInfo filters on it, and AddStrategyGrounp stores it
        /// as SourceNodeID after a cast to int.
        /// </summary>
        private uint _inID = 0;
        private int _nodeType = 1;

        /// <summary>
        /// Caption objects assigned as Content of the six buttons in the parameterless constructor.
        /// </summary>
        ButtonCaption backText = new ButtonCaption { Text = "返回" };
        ButtonCaption addText = new ButtonCaption { Text = "增加" };
        ButtonCaption cancelText = new ButtonCaption { Text = "取消" };
        ButtonCaption modifyText = new ButtonCaption { Text = "修改" };
        ButtonCaption deleteText = new ButtonCaption { Text = "删除" };
        ButtonCaption saveText = new ButtonCaption { Text = "保存" };

        /// <summary>
        /// Area groups loaded by CmbTriggerRange_SelectionChanged; for range 2, AddStrategyGrounp
        /// finds the chosen area's ID here by matching its name.
        /// </summary>
        private List<SysAreaGroup> sags = null;
        /// <summary>
        /// Nodes of the currently selected area, reloaded by the area handlers for range 0;
        /// AddStrategyGrounp takes the node ID from the entry whose NodeName equals
        /// cmbCtrlNode.Text.
        /// </summary>
        private List<SysDeviceManage> sdms = null;
        /// <summary>
        /// Index into ssyList of the row last double-clicked, -1 until then; the delete action and
        /// saving after modify both read it.
        /// </summary>
        private int selectedIndex = -1;
        private bool doubleClick = false;
        /// <summary>
        /// Strategies of the source node as last loaded; the grid's SelectedIndex is used directly
        /// as an index into this list.
        /// </summary>
        private List<SysStrategy> ssyList = null;

        /// <summary>
        /// 0 while idle, 1 after add, 2 after modify; save reads it to choose insert or update and
        /// then sets it back to 0.
        /// </summary>
        private int buttonFlag = 0;
        #endregion
        #region Constructor
        public StrategySetWindow()
        {
            InitializeComponent();
            btnBack.Content = backText;
            btnAdd.Content = addText;
            btnCancel.Content = cancelText;
            btnModify.Content = modifyText;
            btnDelete.Content = deleteText;
            btnSave.Content = saveText;
            // num 0 disables modify, delete, cancel and save, so only add and return stay as the
            // markup left them.
            this.EnableButton(false);

        }

        /// <summary>
        /// num picks the group: 0 means modify, delete, cancel and save; 1 means modify, delete and
        /// cancel; any other value means cancel and save. Add and return are never changed here.
        /// </summary>
        private void EnableButton(bool flag, int num = 0)
        {
            if(num ==  0)
            {
                btnModify.IsEnabled = flag;
                btnDelete.IsEnabled = flag;
                btnCancel.IsEnabled = flag;
                btnSave.IsEnabled = flag;
            }
            else if(num == 1)
            {
                btnModify.IsEnabled = flag;
                btnDelete.IsEnabled = flag;
                btnCancel.IsEnabled = flag;
            }
            else
            {
                btnCancel.IsEnabled = flag;
                btnSave.IsEnabled = flag;
            }
        }
        /// <summary>
        /// Turns every editing control on or off together: the enable check box, range, action,
        /// area, node and alarm voice text.
        /// </summary>
        private void EnableComboBox(bool flag, int num = 0)
        {
            cbIsEnable.IsEnabled = flag;
            cmbTriggerRange.IsEnabled = flag;
            cmbTriggerAction.IsEnabled = flag;
            cmbCtrlOut.IsEnabled = flag;
            cmbCtrlNode.IsEnabled = flag;
            tbAlarmVoice.IsEnabled = flag;


        }

        /// <summary>
        /// Chains to the parameterless constructor, so the button captions and the disabled button
        /// state are in place before the lists are filled.
        /// </summary>
        public StrategySetWindow(string inName, uint inID, int nodeType)
            : this()
        {
            _inNodeName = inName;
            _inID = inID;
            _nodeType = nodeType;
            // New strategies start as enabled; IsChecked becomes 1 or 0 when saved.
            this.cbIsEnable.IsChecked = true;

            // Item order is stored, because SelectedIndex is saved as TriggerRange. Index 0 is a
            // node, 1 a device IP, 2 an area, 3 the whole system and 4 voice only, and every
            // switch on the range in this class uses the same numbers.
            this.cmbTriggerRange.Items.Add("触发指定输出节点");
            this.cmbTriggerRange.Items.Add("触发指定IP的所有输出");
            this.cmbTriggerRange.Items.Add("触发指定区域的所有输出");
            this.cmbTriggerRange.Items.Add("触发当前系统的所有输出");
            this.cmbTriggerRange.Items.Add("只触发语音报警");
            this.cmbTriggerRange.SelectedIndex = 0;

            // The position of each entry is saved as TriggerAction, and desTxt in
            // CmbTriggerAction_SelectionChanged holds its description at the same index, so these
            // 14 entries and the 14 texts must stay in the same order.
            this.cmbTriggerAction.Items.Add("正序联动触发");
            this.cmbTriggerAction.Items.Add("反序联动触发");
            this.cmbTriggerAction.Items.Add("高电平触发吸合");
            this.cmbTriggerAction.Items.Add("高电平触发断开");
            this.cmbTriggerAction.Items.Add("低电平触发吸合");
            this.cmbTriggerAction.Items.Add("低电平触发断开");

            this.cmbTriggerAction.Items.Add("高电平触发输出状态反转");
            this.cmbTriggerAction.Items.Add("低电平触发输出状态反转");

            this.cmbTriggerAction.Items.Add("输入低到高(上升沿)，输出吸合");
            this.cmbTriggerAction.Items.Add("输入低到高(上升沿)，输出断开");
            this.cmbTriggerAction.Items.Add("输入高到低(下降沿)，输出吸合");
            this.cmbTriggerAction.Items.Add("输入高到低(下降沿)，输出断开");

            this.cmbTriggerAction.Items.Add("输入低到高(上升沿)，输出反转");
            this.cmbTriggerAction.Items.Add("输入高到低(下降沿)，输出反转");
            this.cmbTriggerAction.SelectedIndex = 0;

            this.laTrriggerSource.Content = inName;
            GetStrategyInfo();

            // Editors stay locked until the add or modify action unlocks them.
            EnableComboBox(false);
        }
        #endregion
        #region Events
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            // Tag must convert to an int from 0 to 5; any other value falls through the switch and
            // does nothing.
            switch(Convert.ToInt32(b.Tag))
            {
                case 0: // return
                    this.Close();
                    break;
                case 1:// add
                    // The editors open with whatever values they last showed, and only cancel and
                    // save are switched on.
                    buttonFlag = 1;
                    EnableComboBox(true);
                    this.EnableButton(true, 2);
                    break;
                case 2:// modify
                    // Needs a row chosen by double-click first. The two calls leave modify and
                    // delete off and cancel and save on.
                    buttonFlag = 2;
                    EnableComboBox(true);
                    this.EnableButton(false, 1);
                    this.EnableButton(true, 2);
                    break;
                case 3:// delete
                    // Deletes the double-clicked row by its ID and reloads the grid only when the
                    // delete reports success; selectedIndex keeps its old value.
                    SysStrategyCtl strategyCtl = new SysStrategyCtl();
                    bool ret = strategyCtl.DeleteOneRow(this.ssyList[selectedIndex].ID);
                    if (ret)
                        this.GetStrategyInfo();
                    this.EnableComboBox(false);
                    this.EnableButton(false, 1);
                    break;
                case 4: // save
                    // buttonFlag 1 inserts a new row, 2 updates the selected row through addFlag
                    // 0, and 0 saves nothing but still locks the editors.
                    if (buttonFlag == 1)
                        this.AddStrategyGrounp();
                    else if (buttonFlag == 2)
                        this.AddStrategyGrounp(0);
                    buttonFlag = 0;
                    this.EnableComboBox(false);
                    this.EnableButton(false);
                    break;
                case 5: // cancel
                    // Locks the editors and all four buttons without resetting buttonFlag.
                    this.EnableComboBox(false);
                    this.EnableButton(false);
                    break;
            }
        }

        /// <summary>
        /// Builds a where clause from the source ID plus an optional extra condition. For example,
        /// _inID 12 with filter "IsEnabled=1" gives " SourceNodeID=12 and IsEnabled=1". Both
        /// ssyList and the grid's DataContext are replaced with the result.
        /// </summary>
        private void GetStrategyInfo(string filter = null)
        {
            SysStrategyCtl strategyCtl = new SysStrategyCtl();
            string f = " SourceNodeID=" + _inID.ToString();
            if (filter != null) f += " and " + filter;
            ssyList = strategyCtl.QueryList(f);
            this.dgStrategy.DataContext = ssyList;
        }

        /// <summary>
        /// Builds a strategy from the editors and inserts it when addFlag is 1; any other value
        /// updates the row at selectedIndex under that row's ID.
        /// </summary>
        private void AddStrategyGrounp(int addFlag = 1)
        {
            try
            {
                // A null IsChecked counts as disabled (0). CreateDate is local time in "yyyy-MM-dd
                // HH:mm:ss" form, and SysOpt is the logged-in user name.
                SysStrategy sys = new SysStrategy
                                      {
                                          IsEnabled = this.cbIsEnable.IsChecked == true ? 1 : 0,
                                          AlarmVoice = this.tbAlarmVoice.Text,
                                          SourceNodeName = _inNodeName,
                                          SourceNodeID = (int)_inID,
                                          TriggerRange = this.cmbTriggerRange.SelectedIndex,
                                          TriggerAction = this.cmbTriggerAction.SelectedIndex,
                                          CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                          SysOpt = GlobalVar.sysUser.UserName
                                      };

                // All target fields are cleared first, so only the field belonging to the chosen
                // range carries a value.
                sys.ObjectNodeName = "";
                sys.ObjectNodeID = 0;
                sys.ObjectDeviceIP = "";
                sys.ObjectAreaID = 0;
                sys.ObjectAreaName = "";
                switch (sys.TriggerRange)
                {
                    case 0: // 节点
                        // When names repeat, the first matching node is used. When none matches,
                        // l1[0] throws, and the catch below reports it without saving.
                        List<SysDeviceManage> l1 = this.sdms.Where(x => x.NodeName == this.cmbCtrlNode.Text).ToList();
                        sys.ObjectNodeID = l1[0].ID;
                        sys.ObjectNodeName = l1[0].NodeName;
                        break;
                    case 1: // 设备
                        // For range 1 the text of cmbCtrlNode is an IP address, so it is stored as
                        // is.
                        sys.ObjectDeviceIP = this.cmbCtrlNode.Text;
                        break;
                    case 2: // 区域
                        // Same lookup by name as range 0, this time in sags against the area text.
                        List<SysAreaGroup> l2 = this.sags.Where(o => o.AreaName == this.cmbCtrlOut.Text).ToList();
                        sys.ObjectAreaID = l2[0].ID;
                        sys.ObjectAreaName = l2[0].AreaName;
                        break;
                    case 3: // 系统
                        break;
                    case 4: // 语音
                        // Voice-only strategies store -1 for the area, node and action.
                        sys.ObjectAreaID = -1;
                        sys.TriggerAction = -1;
                        sys.ObjectNodeID = -1;
                        break;
                }
                SysStrategyCtl strategyCtl = new SysStrategyCtl();
                bool ret = false;
                if (addFlag == 1)
                    ret = strategyCtl.InsertOneRow(sys);
                else
                {
                    // An update keeps the ID of the double-clicked row, so selectedIndex must
                    // still point at that row.
                    sys.ID = this.ssyList[selectedIndex].ID;
                    ret = strategyCtl.UpdataOneRow(sys);
                }
                
                // The grid is reloaded only when the insert or update reports success.
                if (ret) this.GetStrategyInfo();
            }
            catch
            {
                // Any exception while building or saving ends here, for example the empty lookup
                // result of a node or area name that matches nothing.
                MessageBox.Show("没有可用节点或区域名选择！");
            }
          
        }
        /// <summary>
        /// Copies the double-clicked row into the editors and switches on modify, delete and
        /// cancel.
        /// </summary>
        private void DgStrategy_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid b = sender as DataGrid;
            // A double-click outside any row leaves SelectedIndex at -1 and is ignored.
            if (b.SelectedIndex < 0) return;
            this.doubleClick = true;
            this.selectedIndex = b.SelectedIndex;
            this.EnableButton(true,1);
            this.laTrriggerSource.Content = ssyList[selectedIndex].SourceNodeName;
            this.tbAlarmVoice.Text = ssyList[selectedIndex].AlarmVoice;
            this.cmbTriggerRange.SelectedIndex = ssyList[selectedIndex].TriggerRange;
            this.cmbTriggerAction.SelectedIndex = ssyList[selectedIndex].TriggerAction;
            // Any stored value other than 1 shows as unchecked.
            this.cbIsEnable.IsChecked = ssyList[selectedIndex].IsEnabled == 1 ? true : false;
            switch (this.cmbTriggerRange.SelectedIndex)
            {
                case 0:
                    SysDeviceManageCtl ctrl = new SysDeviceManageCtl();
                    // If the stored node ID no longer exists, the lists are left as they are.
                    List<SysDeviceManage> l1 = ctrl.QueryDataList(" ID=" + ssyList[selectedIndex].ObjectNodeID.ToString());
                    if (l1.Count == 0) break;

                    // Each pass changes SelectedIndex, so the combo box ends on the matching area
                    // or, when none matches, on the last item.
                    for (int i = 0; i < this.cmbCtrlOut.Items.Count; i++)
                    {
                        this.cmbCtrlOut.SelectedIndex = i;
                        if (this.cmbCtrlOut.Text == l1[0].AreaName)
                        {
                            break;
                        }
                    }
                    
                    // Same scan for the stored node name; with no match the last node stays
                    // selected.
                    for (int i = 0; i < this.cmbCtrlNode.Items.Count; i++)
                    {
                        this.cmbCtrlNode.SelectedIndex= i;
                        if (this.cmbCtrlNode.Text == ssyList[selectedIndex].ObjectNodeName)
                        {
                            break;
                        }
                    }
                    break;
                case 1:
                    SysDeviceManageCtl ctrl2 = new SysDeviceManageCtl();
                    // Looks the device up by its stored IP, with a null IP treated as empty and
                    // single quotes doubled inside the SQL literal.
                    List<SysDeviceManage> l2 = ctrl2.QueryDataList(" DevIP='" + (ssyList[selectedIndex].ObjectDeviceIP ?? string.Empty).Replace("'", "''") + "'");
                    if (l2.Count == 0) break;
                    for (int i = 0; i < this.cmbCtrlOut.Items.Count; i++)
                    {
                        this.cmbCtrlOut.SelectedIndex = i;
                        if (this.cmbCtrlOut.Text == l2[0].AreaName)
                        {
                            break;
                        }
                    }

                    for (int i = 0; i < this.cmbCtrlNode.Items.Count; i++)
                    {
                        this.cmbCtrlNode.SelectedIndex = i;
                        if (this.cmbCtrlNode.Text == ssyList[selectedIndex].ObjectDeviceIP)
                        {
                            break;
                        }
                    }
                    break;
                case 2:
                    // Only the area is restored for range 2; ranges 3 and 4 have nothing to
                    // select.
                    for (int i = 0; i < this.cmbCtrlOut.Items.Count; i++)
                    {
                        this.cmbCtrlOut.SelectedIndex = i;
                        if (this.cmbCtrlOut.Text == ssyList[selectedIndex].ObjectAreaName)
                        {
                            break;
                        }
                    }
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }


        }

        /// <summary>
        /// Hides and disables the target controls, rebuilds the area list, and then shows only the
        /// controls that the new range uses.
        /// </summary>
        private void CmbTriggerRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.cmbCtrlOut.IsEnabled = false;
            this.cmbCtrlNode.IsEnabled = false;
            this.cmbCtrlNode.Visibility = Visibility.Collapsed;
            this.laAction.Visibility = Visibility.Hidden;
            this.cmbTriggerAction.Visibility = Visibility.Hidden;
            this.laCtlOut.Visibility = Visibility.Hidden;
            this.cmbCtrlOut.Visibility = Visibility.Hidden;
            SysAreaGroupCtl ctrl1 = new SysAreaGroupCtl();
            SysDeviceManageCtl ctrl2 = new SysDeviceManageCtl();
            if (this.cmbCtrlOut.Items.Count >0)
                this.cmbCtrlOut.Items.Clear();
            // All area groups are kept in sags, even those left out of the list below.
            this.sags = ctrl1.QueryDataList(null);
            // An area is listed only if it holds at least one node of NodeType 0 that passes the
            // user filter. For example, with areas A and B and such nodes only in B, the list
            // shows just B.
            List<SysDeviceManage> l3 = ctrl2.QueryDataList(GlobalVar.GetUsersFilter(false) + " and NodeType=0 ");
            foreach (SysAreaGroup sag in this.sags)
            {
                if (l3.Where(o => o.AreaName == sag.AreaName).ToList().Count == 0)
                {
                    continue;
                }
                this.cmbCtrlOut.Items.Add(sag.AreaName);
            }
            if (this.cmbCtrlOut.Items.Count > 0)
            {
                this.cmbCtrlOut.SelectedIndex = 0;
                // Called directly with null arguments, which the handler never reads, so
                // cmbCtrlNode is filled for the first area right away.
                this.CmbCtrlOut_DropDownClosed(null, null); // 触发
            }
            switch (this.cmbTriggerRange.SelectedIndex)
            {
                case 0:
                    this.cmbCtrlOut.IsEnabled = true;
                    this.cmbCtrlNode.IsEnabled = true;
                    this.cmbCtrlNode.Visibility = Visibility.Visible;
                    this.laAction.Visibility = Visibility.Visible;
                    this.cmbTriggerAction.Visibility = Visibility.Visible;
                    this.laCtlOut.Visibility = Visibility.Visible;
                    this.cmbCtrlOut.Visibility = Visibility.Visible;
                    break;
                case 1:
                    this.cmbCtrlOut.IsEnabled = true;
                    this.cmbCtrlNode.IsEnabled = true;
                    this.cmbCtrlNode.Visibility = Visibility.Visible;
                    this.laAction.Visibility = Visibility.Visible;
                    this.cmbTriggerAction.Visibility = Visibility.Visible;
                    this.laCtlOut.Visibility = Visibility.Visible;
                    this.cmbCtrlOut.Visibility = Visibility.Visible;
                    break;
                case 2:
                    this.laAction.Visibility = Visibility.Visible;
                    this.cmbTriggerAction.Visibility = Visibility.Visible;
                    this.laCtlOut.Visibility = Visibility.Visible;
                    this.cmbCtrlOut.Visibility = Visibility.Visible;
                    this.cmbCtrlOut.IsEnabled = true;
                    break;
                // The whole-system range replaces the area list with one fixed entry.
                case 3:
                    this.laAction.Visibility = Visibility.Visible;
                    this.cmbTriggerAction.Visibility = Visibility.Visible;
                    this.laCtlOut.Visibility = Visibility.Visible;
                    this.cmbCtrlOut.Visibility = Visibility.Visible;
                    this.cmbCtrlOut.IsEnabled = true;
                    if (this.cmbCtrlOut.Items.Count > 0) this.cmbCtrlOut.Items.Clear();
                    this.cmbCtrlOut.Items.Add("系统内所有输出");
                    if (this.cmbCtrlOut.Items.Count > 0) this.cmbCtrlOut.SelectedIndex = 0;
                    break;
                // Voice only keeps the action and target controls hidden as set above.
                case 4:
                    break;
            }

        }

        private void UpdateComboBoxData()
        {
            SysDeviceManageCtl ctrl2 = new SysDeviceManageCtl();
            List<SysDeviceManage> l3 = ctrl2.QueryDataList(" IsOnline=1 ");
        }
        /// <summary>
        /// Shares its logic with CmbCtrlOut_DropDownClosed. Ranges 0 and 1 refill cmbCtrlNode with
        /// node names or device IPs of the chosen area, and the other ranges leave it alone. The
        /// guard covers the -1 produced by Items.Clear. The area is read from SelectedItem,
        /// because Text still holds the previous item while SelectionChanged runs.
        /// </summary>
        private void CmbCtrlOut_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbCtrlOut.SelectedIndex < 0) return;
            SysDeviceManageCtl ctrl2 = new SysDeviceManageCtl();
            switch (this.cmbTriggerRange.SelectedIndex)
            {
                case 0:
                    // Quotes in the area name are doubled for the SQL literal; for example, A'1
                    // becomes 'A''1'.
                    this.sdms = ctrl2.QueryDataList(GlobalVar.GetUsersFilter(false) + " and  AreaName='" + this.cmbCtrlOut.SelectedItem.ToString().Replace("'", "''") + "' and NodeType=0");
                    if (this.cmbCtrlNode.Items.Count >0)
                        this.cmbCtrlNode.Items.Clear();
                    foreach (SysDeviceManage sdm in this.sdms)
                    {
                        this.cmbCtrlNode.Items.Add(sdm.NodeName);
                    }
                    // The first node or IP is preselected, so saving works without the user
                    // opening the list.
                    if (this.cmbCtrlNode.Items.Count > 0) this.cmbCtrlNode.SelectedIndex = 0;
                    break;
                case 1:
                    List<string> l2 = ctrl2.QueryDeviceIPList(GlobalVar.GetUsersFilter(false) + " and  AreaName='" + this.cmbCtrlOut.SelectedItem.ToString().Replace("'", "''") + "' ");
                    if (this.cmbCtrlNode.Items.Count >0)
                        this.cmbCtrlNode.Items.Clear();
                    foreach (string s in l2)
                    {
                        this.cmbCtrlNode.Items.Add(s);
                    }
                    if (this.cmbCtrlNode.Items.Count > 0) this.cmbCtrlNode.SelectedIndex = 0;
                    break;
                case 2:
                    break;
                case 3:
                    break;

                case 4:
                    break;
            }
        }

        private void CmbTriggerAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the items gives SelectedIndex -1, which would be out of range for desTxt.
            if (this.cmbTriggerAction.SelectedIndex < 0) return;
            string[] desTxt = {"\r\n正序联动触发，输入高电平，OUT吸合，输入低电平，OUT断开，\r\n此功能适合用于自锁开关，不能触发语音报警",
                                  "\r\n反序联动触发，输入低电平，OUT吸合，输入高电平，OUT断开，\r\n此功能适合用于自锁开关，不能触发语音报警",
                                  "\r\n高电平触发吸合 : 高电平吸合，人为手动断开或其他方式断开，\r\n可以触发语音报警",
                                  "\r\n高电平触发断开 : 高电平断开，人为手动吸合或其他方式吸合，\r\n可以触发语音报警",
                                  "\r\n低电平触发吸合 : 低电平吸合，人为手动断开或其他方式断开，\r\n可以触发语音报警",
                                  "\r\n低电平触发断开 : 低电平断开，人为手动吸合或其他方式吸合，\r\n可以触发语音报警",
                                  "\r\n高电平触发输出状态反转 : 选择此功能，需要将该节点的定时读关闭，\r\n软件检测到当前输入接口为高电平 ，即会控制对应的输出口的状态翻转，\r\n此功能不支持自锁开关，可以触发语音报警",
                                  "\r\n低电平触发输出状态反转 : 选择此功能，需要将该节点的定时读关闭，\r\n软件检测到当前输入接口为低电平 ，即会控制对应的输出口的状态翻转，\r\n此功能不支持自锁开关，可以触发语音报警",
                                  "\r\n输入信号从低电平变为高电平(也称上升沿跳变)，将控制输出吸合",
                                  "\r\n输入信号从低电平变为高电平(也称上升沿跳变)，将控制输出断开",
                                  "\r\n输入信号从高电平变为低电平(也称下降沿跳变)，将控制输出吸合",
                                  "\r\n输入信号从高电平变为低电平(也称下降沿跳变)，将控制输出断开",
                                  "\r\n输入信号从低电平变为高电平(也称上升沿跳变)，将控制输出状态反转",
                                  "\r\n输入信号从高电平变为低电平(也称下降沿跳变)，将控制输出状态反转",
                              };
            // The index is used as is, so desTxt needs one text per action item in the same order.
            this.tbTxt.Text = desTxt[this.cmbTriggerAction.SelectedIndex];

        }

        /// <summary>
        /// Reads the area from Text, which holds the chosen item once the drop-down has closed or
        /// after SelectedIndex was set before the direct call.
        /// </summary>
        private void CmbCtrlOut_DropDownClosed(object sender, EventArgs e)
        {
            if (this.cmbCtrlOut.SelectedIndex < 0) return;
            SysDeviceManageCtl ctrl2 = new SysDeviceManageCtl();
            switch (this.cmbTriggerRange.SelectedIndex)
            {
                case 0:
                    // Gives, for example, the user filter followed by " and  AreaName='B' and
                    // NodeType=0"; the result also replaces sdms for use when saving.
                    this.sdms = ctrl2.QueryDataList(GlobalVar.GetUsersFilter(false) + " and  AreaName='" + this.cmbCtrlOut.Text.Replace("'", "''") + "' and NodeType=0");
                    if (this.cmbCtrlNode.Items.Count > 0)
                        this.cmbCtrlNode.Items.Clear();
                    foreach (SysDeviceManage sdm in this.sdms)
                    {
                        this.cmbCtrlNode.Items.Add(sdm.NodeName);
                    }
                    if (this.cmbCtrlNode.Items.Count > 0) this.cmbCtrlNode.SelectedIndex = 0;
                    break;
                case 1:
                    // For range 1 the node list holds the device IPs of the area instead of node
                    // names.
                    List<string> l2 = ctrl2.QueryDeviceIPList(GlobalVar.GetUsersFilter(false) + " and  AreaName = '" + this.cmbCtrlOut.Text.Replace("'", "''") + "'");
                    if (this.cmbCtrlNode.Items.Count > 0)
                        this.cmbCtrlNode.Items.Clear();
                    foreach (string s in l2)
                    {
                        this.cmbCtrlNode.Items.Add(s);
                    }
                    if (this.cmbCtrlNode.Items.Count > 0) this.cmbCtrlNode.SelectedIndex = 0;
                    break;
                case 2:
                    break;
                case 3:
                    break;

                case 4:
                    break;
            }
        }
        #endregion
    }
}
