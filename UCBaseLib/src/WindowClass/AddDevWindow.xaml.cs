/*
 * Dialog that creates a new device node or edits an existing one, collecting its area, sub-area,
 * channel, type, scaling, limits, communication settings and up to four status icons. The
 * constructor loads every PNG in the image folder into one shared list that backs all four icon
 * combo boxes. The Loaded handler then fills the other combo boxes, and only after that applies
 * either the default values plus the last saved node settings (add mode) or the stored record of
 * the node being edited (edit mode). The OK handler turns the form back into a SysDeviceManage
 * record, checks it, and inserts or updates it through SysDeviceManageCtl. On success it refreshes
 * the global device cache and saves the form to the node config file, so the next add starts from
 * these values.
 */
using UCBaseLib.BaseClass;
using BaseClassLib.Component;
using BaseClassLib.FileController;
using ConfigHelp;
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirEnum;
using LogClass;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;

namespace UCBaseLib.WindowClass
{
    /// <summary>
    /// AddDevWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddDevWindow : Window
    {
        /// <summary>
        /// Logger tagged with this window's name; it writes the success and warning entries after
        /// an insert or update.
        /// </summary>
        private Log4Class _log4Class = new Log4Class("AddDevWindow");
        /// <summary>
        /// Image folder. File URIs are built as path plus file name, so this value must already be
        /// absolute and end with a directory separator.
        /// </summary>
        private string path = GlobalVar.DevImage;
        /// <summary>
        /// A single list of icon entries, used as DataContext by all four icon combo boxes. Every
        /// box offers the same files in the same order, so an index means the same file in each
        /// box.
        /// </summary>
        private CComboBoxViewList cComboBoxViewList = new CComboBoxViewList();

        /// <summary>
        /// True for adding a node and false once the edit constructor runs. It decides how the form
        /// is initialised and whether OK inserts or updates.
        /// </summary>
        private bool _addDevFlag = true;
        /// <summary>
        /// Area name passed by the caller; in add mode the area combo box is moved to the item with
        /// this text.
        /// </summary>
        private string _areaName = "";
        //修改设备
        private int _nodeID = 1;

        /// <summary>
        /// LoadedImage runs right after InitializeComponent because it assigns DataContext to the
        /// icon combo boxes. The remaining combo boxes are filled later, in the Loaded handler.
        /// </summary>
        public AddDevWindow(string areaName = "")
        {
            InitializeComponent();
            LoadedImage();
            Loaded += AddDevWindow_Loaded;

            _areaName = areaName;

            dpCommMode.Visibility = Visibility.Collapsed;

            SysParamCtl sysParamCtl = new SysParamCtl();
            SysParam sysParam = sysParamCtl.GetSysParam();
            // With PublicNetwork set to 1, devices are identified by MAC address; otherwise they
            // are identified by IP. Only the matching text box is editable, and BtnOK_Click
            // applies the same switch for its duplicate and empty checks.
            if(sysParam.PublicNetwork == 1)
            {
                tbDevIP.IsEnabled = false;
                tbDevMac.IsEnabled = true;
            }
            else
            {
                tbDevIP.IsEnabled = true;
                tbDevMac.IsEnabled = false;
            }
        }

        /// <summary>
        /// Edit-mode constructor: it runs the add-mode constructor first, then records the node ID.
        /// ModifyDevIntiParam reads that ID's record from GlobalVar.sysDeviceManageKV, and
        /// BtnOK_Click writes it back as the record ID.
        /// </summary>
        public AddDevWindow(string areaName,int nodeID) : this(areaName)
        {
            _nodeID = nodeID;
            //修改节点
            laTitle.Content = "修改节点";
            _addDevFlag = false;
        }

        /// <summary>
        /// Fills every selection list before any initialisation sets SelectedIndex or Text on them.
        /// The init methods select items by index or text, so running them earlier would leave them
        /// nothing to select.
        /// </summary>
        private void AddDevWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //设备区域
            foreach (var item in GlobalVar.sysAreaGroups)
            {
                cmbAreaName.Items.Add(item.AreaName);
            }
            if (cmbAreaName.Items.Count > 0)
                cmbAreaName.SelectedIndex = 0;

            //设备通道
            for (int i = 0; i < 32; i++)
                cmbCH.Items.Add((i + 1).ToString());
            // Channels are shown as 1 to 32, so combo index = channel - 1. AddDevInitParam,
            // ModifyDevIntiParam and BtnOK_Click all rely on this offset.
            if (cmbCH.Items.Count > 0)
                cmbCH.SelectedIndex = 0;
            //节点类型
            cmbCHType.Items.Add(EDeviceType.开关.ToString());
            // Items follow the 0 to 3 mapping in GetNodeTypeString (开关, 指示灯, 传感器, 仪表). NodeType is
            // stored as the combo index, so this order is part of the stored data.
            cmbCHType.Items.Add(EDeviceType.指示灯.ToString());
            cmbCHType.Items.Add(EDeviceType.传感器.ToString());
            cmbCHType.Items.Add(EDeviceType.仪表.ToString());
            if (cmbCHType.Items.Count > 0)
                cmbCHType.SelectedIndex = 0;

            //计量单位
            foreach (var item in CDataUnit.DataUnitStr)
                cmbUNIT.Items.Add(item);
            if (cmbUNIT.Items.Count > 0)
                cmbUNIT.SelectedIndex = 0;

            //节点端口
            var portArr = GlobalVar.GetComputerSerialPort();
            foreach (var port in portArr)
            {
                cmbCommPort.Items.Add(port);
            }
            if (cmbCommPort.Items.Count > 0)
                cmbCommPort.SelectedIndex = 0;

            //节点协议
            cmbCommProtocol.Items.Add(ECommunicationProtocol.MODBUS.ToString());
            // Protocol is stored as the combo index, so the order MODBUS, NJ20204, ModbusMsg gives
            // stored values 0, 1 and 2.
            cmbCommProtocol.Items.Add(ECommunicationProtocol.NJ20204.ToString());
            cmbCommProtocol.Items.Add(ECommunicationProtocol.ModbusMsg.ToString());
            if (cmbCommProtocol.Items.Count > 0)
                cmbCommProtocol.SelectedIndex = 0;


            // Default actions and sub-areas must be listed before the record values are applied
            // below, because those values select into these lists.
            InitCmbDefaultAction();
            InitSubAreaName();

            if (_addDevFlag)
                AddDevInitParam();
            else
                ModifyDevIntiParam();

            // Called with null arguments to run the TCP/IP checkbox logic directly. Afterwards
            // TCP/IP is checked, serial is unchecked and the IP controls are shown.
            CbTCPIP_Click(null, null);

            // Runs only in add mode, and after AddDevInitParam, so values saved by the last
            // successful OK override the blank defaults. When no config file exists, the defaults
            // remain.
            if (_addDevFlag)
                ReadCfgFile();
            // Shows or hides the sub-area row according to IsSubArea.
            ShowSubAreaName();
        }

        /// <summary>
        /// The index of the chosen entry is stored as DefaultAction: 0 is the fixed first entry,
        /// and 1 to 5 are texts read from app config keys. Selecting index 0 here is overwritten
        /// later by the record value.
        /// </summary>
        private void InitCmbDefaultAction()
        {
            cmbDefaultAction.Items.Add("翻转");
            cmbDefaultAction.Items.Add(ConfigHelper.GetAppConfig("DevClosed"));
            cmbDefaultAction.Items.Add(ConfigHelper.GetAppConfig("DevOpen"));
            cmbDefaultAction.Items.Add(ConfigHelper.GetAppConfig("FlashClosed"));
            cmbDefaultAction.Items.Add(ConfigHelper.GetAppConfig("FlashOpen"));
            cmbDefaultAction.Items.Add(ConfigHelper.GetAppConfig("LoopControl"));
            cmbDefaultAction.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists the sub-areas of the area named by GlobalVar.gCurrAreaName, not the area chosen in
        /// this window. When no area has that name, the list is left untouched.
        /// CmbAreaName_DropDownClosed reloads the list when the user picks another area.
        /// </summary>
        private void InitSubAreaName()
        {
            //1、获取父区域ID
            var list = (from o in GlobalVar.sysAreaGroups where o.AreaName == GlobalVar.gCurrAreaName select o).ToList();
            if (list.Count == 0) return;
            var areaId = list[0].ID;

            SysSubAreaGroupCtl subAreaGroupCtl = new SysSubAreaGroupCtl();
            var subAreaList = subAreaGroupCtl.QueryList(" PaternAreaId=" + areaId.ToString() + " ");
            // Existing items are cleared so that a repeated call does not duplicate entries.
            if (cmbSubAreaName.Items.Count > 0)
                cmbSubAreaName.Items.Clear();
            foreach (var sub in subAreaList)
            {
                cmbSubAreaName.Items.Add(sub.SubAreaName);
            }
            if (cmbSubAreaName.Items.Count > 0)
                cmbSubAreaName.SelectedIndex = 0;
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        private void LoadedImage()
        {
            // Only *.png files are listed, in the order GetFiles returns them. That order decides
            // which files the default indexes 0, 1 and 2 in AddDevInitParam pick.
            DirectoryInfo folder = new DirectoryInfo(path);
            ImageSource source = null;
            foreach (FileInfo file in folder.GetFiles("*.png"))
            {
                source = new BitmapImage(new Uri(path + file.Name, UriKind.Absolute));
                cComboBoxViewList.CComboBoxViews.Add(new CComboBoxView()
                {
                    IgSource = source,
                    FileName = file.Name
                });
            }
            //添加绑定源
            cmbOpenImage.DataContext = cComboBoxViewList;
            cmbCloseImage.DataContext = cComboBoxViewList;
            cmbOffImage.DataContext = cComboBoxViewList;
            cmbOtherImage.DataContext = cComboBoxViewList;
        }

        /// <summary>
        /// Add mode: copies the property values of a freshly constructed SysDeviceManage into the
        /// form, so the defaults come from that class's initialisers. TCP/IP is always checked
        /// here.
        /// </summary>
        private void AddDevInitParam()
        {
            SysDeviceManage sysDeviceManage = new SysDeviceManage();
            tbNodeName.Text = sysDeviceManage.NodeName;
            cmbDefaultAction.SelectedIndex = sysDeviceManage.DefaultAction;
            // Channel is 1-based: NodeCH 1 selects index 0.
            cmbCH.SelectedIndex = sysDeviceManage.NodeCH - 1;
            cmbCHType.SelectedIndex = sysDeviceManage.NodeType;
            tbProportyCoefficient.Text = sysDeviceManage.ProportyCoefficient;
            tbLinearCoefficient.Text = sysDeviceManage.LinearCoefficient;
            tbDecimalDigits.Text = sysDeviceManage.DecimalDigits.ToString();
            cmbUNIT.Text = sysDeviceManage.UNIT;
            tbRemark.Text = sysDeviceManage.Remark;
            // Flags are stored as 0/1 integers; any non-zero value checks the box.
            cbIsDataRecordMode.IsChecked = sysDeviceManage.IsDataRecordMode == 0 ? false : true;
            tbRecordTime.Text = sysDeviceManage.RecordTime.ToString();
            cbTimerCtl.IsChecked = sysDeviceManage.IsTimer == 0 ? false : true;
            tbHightLimitValue.Text = sysDeviceManage.HightLimitValue.ToString();
            tbLowLimitValue.Text = sysDeviceManage.LowLimitValue.ToString();
            cmbCommProtocol.SelectedIndex = sysDeviceManage.CommProtocol;
            cbTCPIP.IsChecked = true;
            tbDevIP.Text = sysDeviceManage.DevIP;
            tbCommAddr.Text = sysDeviceManage.Addr.ToString();
            tbDevMac.Text = sysDeviceManage.DeviceMac;

            // Selects each area in turn until its text equals _areaName. If none matches, the last
            // area stays selected.
            for (int i = 0; i < cmbAreaName.Items.Count; i++)
            {
                cmbAreaName.SelectedIndex = i;

                if (_areaName == cmbAreaName.Text)
                {
                    break;
                }
            }

            // Default icons are the first three loaded files, and the fourth box reuses index 2.
            // ReadCfgFile may replace them afterwards.
            cmbOpenImage.SelectedIndex = 0;
            cmbCloseImage.SelectedIndex = 1;
            cmbOffImage.SelectedIndex = 2;
            cmbOtherImage.SelectedIndex = 2;
        }

        /// <summary>
        /// Same linear search as in AddDevInitParam, but for a given name. With no match the last
        /// item remains selected; with an empty list nothing changes.
        /// </summary>
        private void SelectAreaName(string areaName)
        {
            var count = cmbAreaName.Items.Count;
            for (int i = 0; i < count; i++)
            {
                cmbAreaName.SelectedIndex = i;
                if (cmbAreaName.Text == areaName)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Edit mode: fills the form from the cached record for _nodeID. The full sub-area list is
        /// read once so that the stored SubAreaNameId can be matched to a name.
        /// </summary>
        private void ModifyDevIntiParam()
        {
            SysSubAreaGroupCtl subAreaGroupCtl = new SysSubAreaGroupCtl();
            var list = subAreaGroupCtl.QueryList(null);

            // Reads the cached record directly by ID. That cache is reloaded by
            // GlobalVar.GetDeviceAllData after every successful save.
            SysDeviceManage sysDM = GlobalVar.sysDeviceManageKV[_nodeID];
            tbNodeName.Text = sysDM.NodeName;
            cmbDefaultAction.SelectedIndex = sysDM.DefaultAction;

            SelectAreaName(sysDM.AreaName);

            tbDevIP.Text = sysDM.DevIP;
            tbDevMac.Text = sysDM.DeviceMac;
            cmbCH.SelectedIndex = sysDM.NodeCH - 1;
            cmbCHType.SelectedIndex = sysDM.NodeType;

            tbProportyCoefficient.Text = sysDM.ProportyCoefficient;
            tbLinearCoefficient.Text = sysDM.LinearCoefficient;
            tbDecimalDigits.Text = sysDM.DecimalDigits.ToString();
            cmbUNIT.Text = sysDM.UNIT;
            tbRemark.Text = sysDM.Remark;
            tbCommAddr.Text = sysDM.Addr.ToString();

            cbIsDataRecordMode.IsChecked = sysDM.IsDataRecordMode == 0 ? false : true;
            tbRecordTime.Text = sysDM.RecordTime.ToString();
            cbTimerCtl.IsChecked = sysDM.IsTimer == 0 ? false : true;
            tbHightLimitValue.Text = sysDM.HightLimitValue.ToString();
            tbLowLimitValue.Text = sysDM.LowLimitValue.ToString();
            cmbCommProtocol.SelectedIndex = sysDM.CommProtocol;
            if (sysDM.CommMode == 0)
                cbTCPIP.IsChecked = true;
            else
                cbSerialPort.IsChecked = true;
            cbTCPIP.IsChecked = true;
            cmbCommPort.Text = sysDM.CommPort;
            tbRemark.Text = sysDM.Remark;

            // Walks the sub-area items and stops at the one whose text equals the name of the
            // record with ID SubAreaNameId. If that ID is not in the list, every iteration
            // continues and the selection stays as InitSubAreaName left it.
            for (int i = 0; i < cmbSubAreaName.Items.Count; i++)
            {
                var subList = (from o in list where o.ID == sysDM.SubAreaNameId select o).ToList();
                if (subList.Count == 0) continue;

                cmbSubAreaName.SelectedIndex = i;
                if (subList[0].SubAreaName == cmbSubAreaName.Text)
                    break;
            }

            // The icon boxes mean different things per type. For switches and indicators they are
            // open, close and offline. For sensors and meters they are high limit, normal, low
            // limit and offline, matching how BtnOK_Click reads them back.
            EDeviceType nodeType = (EDeviceType)sysDM.NodeType;
            switch (nodeType)
            {
                case EDeviceType.开关:
                case EDeviceType.指示灯:
                    //打开==NodeOpenImage, 关闭==NodeCloseImage, 离线==NodeOffImage
                    FindImage(cmbOpenImage, sysDM.OpenImage);
                    FindImage(cmbCloseImage, sysDM.CloseImage);
                    FindImage(cmbOffImage, sysDM.NodeOffImage);
                    break;
                default:
                    //高限值==NodeOpenImage,正常NodeCloseImage,低限==NodeOffImage,离线==其他
                    FindImage(cmbOpenImage, sysDM.HLVImage);
                    FindImage(cmbCloseImage, sysDM.NormalImage);
                    FindImage(cmbOffImage, sysDM.LLVImage);
                    FindImage(cmbOtherImage, sysDM.NodeOffImage);
                    break;
            }
        }

        /// <summary>
        /// Selects the first item whose FileName equals fileName by trying each index in turn. If
        /// none matches, the last item stays selected; for example, with 5 icons and an unknown
        /// name, index 4. Each SelectedIndex change also fires the box's SelectionChanged handler.
        /// </summary>
        private void FindImage(ComboBox cmb, string fileName)
        {
            var count = cmb.Items.Count;
            for (int i = 0; i < count; i++)
            {
                cmb.SelectedIndex = i;

                CComboBoxView view = (CComboBoxView)cmb.SelectedItem;

                if (view.FileName == fileName)
                    return;
            }
        }


        /// <summary>
        /// Builds the record from the form, fills its icon names by node type, then inserts (add
        /// mode) or updates (edit mode). Numeric fields go through Convert.ToInt32 before the try
        /// block, so decimal digits, record time, both limits and address must be whole numbers.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            DateTime localTime = DateTime.Now;

            //子区域名
            SysSubAreaGroupCtl subArea = new SysSubAreaGroupCtl();
            var idBySubAreaName = subArea.GetIdBySubAreaName(cmbSubAreaName.Text);
            // AreaID is looked up by the trimmed area text in GlobalVar.sysAreaGroupKV, so the
            // chosen area must be present there. NodeCH adds 1 to the index, so index 0 stores
            // channel 1.
            SysDeviceManage sysDeviceManage = new SysDeviceManage()
            {
                ID = _nodeID,
                AreaID = GlobalVar.sysAreaGroupKV[cmbAreaName.Text.Trim()].ID,
                DevIP = tbDevIP.Text.Trim(),
                DeviceMac = tbDevMac.Text.Trim(),
                AreaName = cmbAreaName.Text.Trim(),
                SubAreaNameId = idBySubAreaName,
                NodeName = tbNodeName.Text.Trim(),
                DefaultAction = cmbDefaultAction.SelectedIndex,
                NodeCH = cmbCH.SelectedIndex + 1,
                NodeType = cmbCHType.SelectedIndex,
                ProportyCoefficient = tbProportyCoefficient.Text.Trim(),
                LinearCoefficient = tbLinearCoefficient.Text.Trim(),
                DecimalDigits = Convert.ToInt32(tbDecimalDigits.Text.Trim()),
                UNIT = cmbUNIT.Text,
                Remark = tbRemark.Text.Trim(),
                IsDataRecordMode = (bool)cbIsDataRecordMode.IsChecked ? 1 : 0,
                RecordTime = Convert.ToInt32(tbRecordTime.Text.Trim()),
                IsTimer = (bool)cbTimerCtl.IsChecked ? 1 : 0,
                HightLimitValue = Convert.ToInt32(tbHightLimitValue.Text.Trim()),
                LowLimitValue = Convert.ToInt32(tbLowLimitValue.Text.Trim()),
                CommProtocol = cmbCommProtocol.SelectedIndex,
                //0：网口控制
                //1：串口控制
                CommMode = cbTCPIP.IsChecked == true ? 0 : 1,
                CommPort = cmbCommPort.Text.Trim(),
                Addr = Convert.ToInt32(tbCommAddr.Text.Trim()),
                SysOpt = GlobalVar.sysUser.UserName,
                CreateDate = localTime.ToString("yyyy-MM-dd HH:mm:ss")
            };

            try
            {
                // Sensor and meter records store four analog icons; any other type stores open,
                // close and offline icons. When a box has no selection, reading FileName from the
                // null view throws. The catch then asks for an icon and keeps the window open.
                if (cmbCHType.SelectedIndex == (int)EDeviceType.仪表 || cmbCHType.SelectedIndex == (int)EDeviceType.传感器)
                {
                    CComboBoxView view;

                    //高限图标
                    view = (CComboBoxView)cmbOpenImage.SelectedItem;
                    sysDeviceManage.HLVImage = view.FileName;
                    //正常图标
                    view = (CComboBoxView)cmbCloseImage.SelectedItem;
                    sysDeviceManage.NormalImage = view.FileName;
                    //低限图标
                    view = (CComboBoxView)cmbOffImage.SelectedItem;
                    sysDeviceManage.LLVImage = view.FileName;
                    //离线
                    view = (CComboBoxView)cmbOtherImage.SelectedItem;
                    sysDeviceManage.NodeOffImage = view.FileName;
                }
                else
                {
                    CComboBoxView view;
                    view = (CComboBoxView)cmbOpenImage.SelectedItem;
                    sysDeviceManage.OpenImage = view.FileName;

                    view = (CComboBoxView)cmbCloseImage.SelectedItem;
                    sysDeviceManage.CloseImage = view.FileName;

                    view = (CComboBoxView)cmbOffImage.SelectedItem;
                    sysDeviceManage.NodeOffImage = view.FileName;
                }
            }
            catch
            {
                MessageBox.Show("请选择图标");
                return;
            }
            // Add path: the duplicate test runs first, then the required-address test.
            if (_addDevFlag)
            {
                SysDeviceManageCtl devManageCtl = new SysDeviceManageCtl();

                string nodeName = "";
                string logMsg = "";
                // The duplicate lookup uses MAC or IP, matching the field the constructor left
                // editable, together with channel and type. A non-empty result is the name of the
                // existing node and blocks the insert.
                if (GlobalVar.sysParam.PublicNetwork == 1)
                {
                    nodeName = devManageCtl.NetDeviceIsExists2Mac(sysDeviceManage.DeviceMac, sysDeviceManage.NodeCH, sysDeviceManage.NodeType);
                    logMsg = "MAC：" + sysDeviceManage.DeviceMac + "  第" + sysDeviceManage.NodeCH + "通道  节点类型：" + GetNodeTypeString(sysDeviceManage.NodeType) + "  已存在，节点名为：" + nodeName;
                   
                }
                else
                {
                    nodeName = devManageCtl.NetDeviceIsExists(sysDeviceManage.DevIP, sysDeviceManage.NodeCH, sysDeviceManage.NodeType);
                    logMsg = "IP：" + sysDeviceManage.DevIP + "  第" + sysDeviceManage.NodeCH + "通道  节点类型：" + GetNodeTypeString(sysDeviceManage.NodeType) + "  已存在，节点名为：" + nodeName;
                }
                
                if (nodeName != string.Empty)
                {
                    MessageBox.Show(logMsg);
                }
                else
                {
                    if(GlobalVar.sysParam.PublicNetwork == 1)
                    {
                        if(sysDeviceManage.DeviceMac == "")
                        {
                            MessageBox.Show(@"设备MAC地址不能为空！");
                            return;
                        }
                    }
                    else
                    {
                        if (sysDeviceManage.DevIP == "")
                        {
                            MessageBox.Show(@"设备IP地址不能为空！");
                            return;
                        }
                    }

                    // Users is filled from GlobalVar just before the insert.
                    sysDeviceManage.Users = GlobalVar.GetUsers();
                    var flag = devManageCtl.InsertOneNode(sysDeviceManage);
                    string logContentPart = "创建设备节点：" + sysDeviceManage.NodeName;
                    // On success the global device cache is reloaded and the form is saved to the
                    // config file. DialogResult true tells the caller that a node was added.
                    if (flag)
                    {
                        logContentPart += " 成功！";
                        _log4Class.PrintfLog(LogInfo.INFO.ToString(), logContentPart);
                        GlobalVar.GetDeviceAllData();
                        WriteCfgFile();
                        MessageBox.Show(logContentPart);
                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        logContentPart += " 失败，可能已存在此节点名!";
                        _log4Class.PrintfLog(LogInfo.WARN.ToString(), logContentPart);
                        MessageBox.Show(logContentPart);
                    }
                }
            }
            else//修改
            {
                // Edit path: updates every field of the record with ID _nodeID. On success it also
                // reloads the cache and saves the config file, then closes without setting
                // DialogResult.
                SysDeviceManageCtl devManageCtl = new SysDeviceManageCtl();
                bool flag = devManageCtl.UpdateNodeAllParam(sysDeviceManage);

                string logContentPart = "修改设备节点：" + sysDeviceManage.NodeName;
                if (flag)
                {
                    logContentPart += " 信息成功！";
                    _log4Class.PrintfLog(LogInfo.INFO.ToString(), logContentPart);
                    GlobalVar.GetDeviceAllData();
                    WriteCfgFile();
                    MessageBox.Show(logContentPart);
                    Close();
                }
                else
                {
                    logContentPart += " 信息失败，可能已存在相同的设备名，或请检查输入是否有误!";
                    _log4Class.PrintfLog(LogInfo.WARN.ToString(), logContentPart);
                    MessageBox.Show(logContentPart);
                }
            }

        }

        /// <summary>
        /// Maps a stored type value to its enum name for messages. Values 0 to 3 map in order, and
        /// anything else falls back to 开关; for example, 2 gives 传感器.
        /// </summary>
        private string GetNodeTypeString(int nodeTypeVal)
        {
            EDeviceType type = EDeviceType.开关;
            switch (nodeTypeVal)
            {
                case 0:
                    type = EDeviceType.开关;
                    break;
                case 1:
                    type = EDeviceType.指示灯;
                    break;
                case 2:
                    type = EDeviceType.传感器;
                    break;
                case 3:
                    type = EDeviceType.仪表;
                    break;
                default:
                    type = EDeviceType.开关;
                    break;
            }
            return type.ToString();
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false marks the dialog as cancelled for the caller.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Keeps the two checkboxes exclusive, like radio buttons. Clicking an already checked
        /// TCP/IP box unchecks it, so it is set back to checked, and serial becomes the opposite.
        /// The IP box is then shown and the port and address controls are hidden.
        /// </summary>
        private void CbTCPIP_Click(object sender, RoutedEventArgs e)
        {
            if (cbTCPIP.IsChecked == false)
            {
                //tcpip 必须一直勾选
                cbTCPIP.IsChecked = true;
            }
            cbSerialPort.IsChecked = !cbTCPIP.IsChecked;

            SetCommModeControls(true);
        }

        /// <summary>
        /// Mirror of CbTCPIP_Click for serial mode. Afterwards serial is checked, TCP/IP is
        /// unchecked, and the port and address controls replace the IP box.
        /// </summary>
        private void CbSerialPort_Click(object sender, RoutedEventArgs e)
        {
            if (cbSerialPort.IsChecked == false)
            {
                cbSerialPort.IsChecked = true;
            }
            cbTCPIP.IsChecked = !cbSerialPort.IsChecked;

            SetCommModeControls(false);
        }

        /// <summary>
        /// True shows the IP box; false shows the port box, address box and its label. The MAC box
        /// is not touched here.
        /// </summary>
        private void SetCommModeControls(bool flag)
        {
            if (flag)
            {
                //TCPIP
                tbDevIP.Visibility = Visibility.Visible;
                cmbCommPort.Visibility = Visibility.Hidden;
                tbCommAddr.Visibility = Visibility.Hidden;
                laCommAddr.Visibility = Visibility.Hidden;
            }
            else
            {
                //串口
                tbDevIP.Visibility = Visibility.Hidden;
                cmbCommPort.Visibility = Visibility.Visible;
                tbCommAddr.Visibility = Visibility.Visible;
                laCommAddr.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Indexes above 1 are sensor and meter (2 and 3), which get the analog fields and four
        /// icon boxes. Indexes 0 and 1 get the switch layout.
        /// </summary>
        private void CmbCHType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            if (cmb.SelectedIndex > 1)
            {
                //模拟量
                EnbaleControls(true);
            }
            else
            {
                //开关量
                EnbaleControls(false);
            }
        }

        /// <summary>
        /// Hidden fields keep their text and are still read and converted by BtnOK_Click. The
        /// analog layout relabels the icon boxes as high, normal, low and offline and shows the
        /// fourth. The switch layout uses three labels and hides the fourth box.
        /// </summary>
        private void EnbaleControls(bool flag)
        {
            var type = Visibility.Visible;
            if (flag)
                type = Visibility.Visible;
            else
                type = Visibility.Hidden;

            tbProportyCoefficient.Visibility = type;
            laProportyCoefficient.Visibility = type;
            tbLinearCoefficient.Visibility = type;
            laLinearCoefficient.Visibility = type;
            tbDecimalDigits.Visibility = type;
            laDecimalDigits.Visibility = type;
            cmbUNIT.Visibility = type;
            laUNIT.Visibility = type;

            tbHightLimitValue.Visibility = type;
            laHightLimitValue.Visibility = type;
            tbLowLimitValue.Visibility = type;
            laLowLimitValue.Visibility = type;

            if (flag)
            {
                laImage1.Content = "高限图标：";
                laImage2.Content = "正常图标：";
                laImage3.Content = "低限图标：";
                laImage4.Content = "离线图标：";
                laImage4.Visibility = Visibility.Visible;
                cmbOtherImage.Visibility = Visibility.Visible;
                btnImage4.Visibility = Visibility.Visible;
            }
            else
            {
                laImage1.Content = "断开图标：";
                laImage2.Content = "吸合图标：";
                laImage3.Content = "离线图标：";
                laImage4.Visibility = Visibility.Hidden;
                cmbOtherImage.Visibility = Visibility.Hidden;
                btnImage4.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Writes the chosen icon's source and file name to debug output. SelectedItem is null
        /// while nothing is selected, hence the early return.
        /// </summary>
        private void CmbOpenImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            CComboBoxView view = (CComboBoxView)cmb.SelectedItem;
            if (view == null) return;
            System.Diagnostics.Debug.Print("IgSource:" + view.IgSource.ToString());
            System.Diagnostics.Debug.Print("FileName:" + view.FileName);
        }

        /// <summary>
        /// Same debug trace as CmbOpenImage_SelectionChanged, for the close icon box.
        /// </summary>
        private void CmbCloseImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            CComboBoxView view = (CComboBoxView)cmb.SelectedItem;
            if (view == null) return;
            System.Diagnostics.Debug.Print("IgSource:" + view.IgSource.ToString());
            System.Diagnostics.Debug.Print("FileName:" + view.FileName);
        }

        /// <summary>
        /// Same debug trace, for the offline icon box.
        /// </summary>
        private void CmbOffImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            CComboBoxView view = (CComboBoxView)cmb.SelectedItem;
            if (view == null) return;
            System.Diagnostics.Debug.Print("IgSource:" + view.IgSource.ToString());
            System.Diagnostics.Debug.Print("FileName:" + view.FileName);
        }

        /// <summary>
        /// Same debug trace, for the fourth icon box.
        /// </summary>
        private void CmbOtherImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            CComboBoxView view = (CComboBoxView)cmb.SelectedItem;
            if (view == null) return;
            System.Diagnostics.Debug.Print("IgSource:" + view.IgSource.ToString());
            System.Diagnostics.Debug.Print("FileName:" + view.FileName);
        }

        /// <summary>
        /// 选中指定的ComboBox中的指定的选项
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="imageName"></param>
        /// <returns></returns>
        private bool SetImageByComboBox(ComboBox comboBox, string imageName)
        {
            // The current index is kept so it can be restored if an entry cannot be read. The
            // method returns true when imageName is found, or when an unreadable entry is met
            // (after restoring the index and warning). It returns false when nothing matches,
            // leaving the last item selected.
            int selectedIndex = comboBox.SelectedIndex;
            var count = comboBox.Items.Count;
            for (int i = 0; i < count; i++)
            {
                comboBox.SelectedIndex = i;

                CComboBoxView view = (CComboBoxView)comboBox.SelectedItem;
                if (view == null)
                {
                    comboBox.SelectedIndex = selectedIndex;
                    MessageBox.Show("所选图片无法显示，请重启软件后，再操作！");
                    return true;
                }

                if (view.FileName == imageName)
                    return true;
            }
            return false;
        }

        private string SelectedImages()
        {
            // WinForms dialog opened at the image folder; it returns the full path on OK or an
            // empty string on cancel. Callers use only the file name, so a picked file is
            // selectable only if the image folder has a file of that name.
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.AutoUpgradeEnabled = false;
            fileDialog.InitialDirectory = GlobalVar.DevImage;
            fileDialog.Filter = "所有文件(*.*)|*.*";
            System.Windows.Forms.DialogResult result = fileDialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK) return "";

            return fileDialog.FileName;
        }

        private void CmbOpenImage_MouseUp(object sender, MouseButtonEventArgs e)
        {

            // Picks a file and selects the entry with the same file name in the clicked box; the
            // directory part of the path is dropped.
            var fileName = SelectedImages();
            if (fileName == "") return;

            SetImageByComboBox((ComboBox)sender, Path.GetFileName(fileName));
        }

        private void CmbOpenImage_MouseEnter(object sender, MouseEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            comboBox.Focus();
        }

        private void BtnImage1_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            // The button's Tag picks the target box: 0 open, 1 close, 2 offline, 3 other. Any
            // other value does nothing.
            int tagID = Convert.ToInt32(btn.Tag);
            var fileName = SelectedImages();
            if (fileName == "") return;

            //分割字符串，取得图片名
            string[] arr = fileName.Split('\\');
            // Keeps the part after the last backslash; for example, C:\img\a.png gives a.png.
            fileName = arr[arr.Length - 1];
            switch (tagID)
            {
                case 0:
                    SetImageByComboBox(cmbOpenImage, fileName);
                    break;
                case 1:
                    SetImageByComboBox(cmbCloseImage, fileName);
                    break;
                case 2:
                    SetImageByComboBox(cmbOffImage, fileName);
                    break;
                case 3:
                    SetImageByComboBox(cmbOtherImage, fileName);
                    break;
            }

        }

        /// <summary>
        /// Saves the current form as key/value pairs that ReadCfgFile reads back, so the keys must
        /// stay identical in both methods. Icons 1 to 3 assume a selection. Icon 4 falls back to
        /// icon 1 when the fourth box has none.
        /// </summary>
        private void WriteCfgFile()
        {
            NodeConfigCtl nodeConfigCtl = new NodeConfigCtl();

            nodeConfigCtl.WriteCfg("节点名称", tbNodeName.Text);
            nodeConfigCtl.WriteCfg("监控通道", cmbCH.Text);
            nodeConfigCtl.WriteCfg("通道类型", cmbCHType.Text);
            nodeConfigCtl.WriteCfg("所属区域", cmbAreaName.Text);
            nodeConfigCtl.WriteCfg("备注", tbRemark.Text);
            nodeConfigCtl.WriteCfg("子区域", cmbSubAreaName.Text);
            nodeConfigCtl.WriteCfg("单位符号", cmbUNIT.Text);
            nodeConfigCtl.WriteCfg("比例系数", tbProportyCoefficient.Text);
            nodeConfigCtl.WriteCfg("线性系数", tbLinearCoefficient.Text);
            nodeConfigCtl.WriteCfg("小数位数", tbDecimalDigits.Text);
            nodeConfigCtl.WriteCfg("定时读取", ComponentCtl.GetCheckBox(cbIsDataRecordMode));
            nodeConfigCtl.WriteCfg("定时控制", ComponentCtl.GetCheckBox(cbTimerCtl));
            nodeConfigCtl.WriteCfg("高限值", tbHightLimitValue.Text);
            nodeConfigCtl.WriteCfg("低限值", tbLowLimitValue.Text);
            nodeConfigCtl.WriteCfg("通讯协议", cmbCommProtocol.Text);
            nodeConfigCtl.WriteCfg("设备IP", tbDevIP.Text);
            nodeConfigCtl.WriteCfg("设备MAC", tbDevMac.Text);
            nodeConfigCtl.WriteCfg("默认动作", cmbDefaultAction.Text);

            nodeConfigCtl.WriteCfg("图标1", ((CComboBoxView)cmbOpenImage.SelectedItem).FileName);
            nodeConfigCtl.WriteCfg("图标2", ((CComboBoxView)cmbCloseImage.SelectedItem).FileName);
            nodeConfigCtl.WriteCfg("图标3", ((CComboBoxView)cmbOffImage.SelectedItem).FileName);
            nodeConfigCtl.WriteCfg("图标4", cmbOtherImage.SelectedItem == null ? ((CComboBoxView)cmbOpenImage.SelectedItem).FileName : ((CComboBoxView)cmbOtherImage.SelectedItem).FileName);



        }

        /// <summary>
        /// Restores the last saved form in add mode and returns at once when no config file exists.
        /// Icons go through FindImage, so a saved name that no longer exists leaves the last icon
        /// selected.
        /// </summary>
        private void ReadCfgFile()
        {
            NodeConfigCtl nodeConfigCtl = new NodeConfigCtl();

            if (!nodeConfigCtl.FileExists()) return;

            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("节点名称"), tbNodeName);
            ComponentCtl.SetComboBoxIndex(nodeConfigCtl.ReadCfg("监控通道"), cmbCH);
            ComponentCtl.SetComboBoxIndex(nodeConfigCtl.ReadCfg("通道类型"), cmbCHType);
            ComponentCtl.SetComboBoxIndex(nodeConfigCtl.ReadCfg("所属区域"), cmbAreaName);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("备注"), tbRemark);
            ComponentCtl.SetComboBoxIndex(nodeConfigCtl.ReadCfg("子区域"), cmbSubAreaName);
            ComponentCtl.SetComboBoxIndex(nodeConfigCtl.ReadCfg("单位符号"), cmbUNIT);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("比例系数"), tbProportyCoefficient);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("线性系数"), tbLinearCoefficient);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("小数位数"), tbDecimalDigits);
            ComponentCtl.SetCheckBox(nodeConfigCtl.ReadCfg("定时读取"), cbIsDataRecordMode);
            ComponentCtl.SetCheckBox(nodeConfigCtl.ReadCfg("定时控制"), cbTimerCtl);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("高限值"), tbHightLimitValue);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("低限值"), tbLowLimitValue);
            ComponentCtl.SetComboBoxIndex(nodeConfigCtl.ReadCfg("通讯协议"), cmbCommProtocol);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("设备IP"), tbDevIP);
            ComponentCtl.SetTextBoxText(nodeConfigCtl.ReadCfg("设备MAC"), tbDevMac);
            ComponentCtl.SetComboBoxIndex(nodeConfigCtl.ReadCfg("默认动作"), cmbDefaultAction);

            //图标1
            FindImage(cmbOpenImage, nodeConfigCtl.ReadCfg("图标1"));
            //图标2
            FindImage(cmbCloseImage, nodeConfigCtl.ReadCfg("图标2"));
            //图标3
            FindImage(cmbOffImage, nodeConfigCtl.ReadCfg("图标3"));
            //图标4
            FindImage(cmbOtherImage, nodeConfigCtl.ReadCfg("图标4"));
        }

        /// <summary>
        /// 选择区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbAreaName_DropDownClosed(object sender, EventArgs e)
        {
            // Does nothing unless sub-areas are enabled.
            if (GlobalVar.sysParam.IsSubArea == 0)
                return;
            ComboBox cmb = (ComboBox)sender;
            var areaNameSelected = cmb.SelectedItem.ToString();

            SysAreaGroupCtl sysArea = new SysAreaGroupCtl();
            // Single quotes in the name are doubled before it is placed in the SQL filter; for
            // example, a'b becomes a''b.
            var sysAreaGroupList = sysArea.QueryDataList(" AreaName='" + areaNameSelected.Replace("'", "''") + "' ");
            if (cmbSubAreaName.Items.Count > 0)
                cmbSubAreaName.Items.Clear();

            // OK stays disabled until a sub-area list is found, so an unknown area or an area
            // without sub-areas leaves it disabled.
            EnableOkButton(false);

            if (sysAreaGroupList.Count == 0) return;

            var areaId = sysAreaGroupList[0].ID;

            SysSubAreaGroupCtl subAreaGroupCtl = new SysSubAreaGroupCtl();
            var subAreaList = subAreaGroupCtl.QueryList(" PaternAreaId=" + areaId.ToString() + " ");
            //has sub list
            if (subAreaList.Count == 0)
            {
                MessageBox.Show("该区域没有子区域，请为该区域添加子区域后，再添加节点!");
                return;
            }

            EnableOkButton(true);
            foreach (var sub in subAreaList)
            {
                cmbSubAreaName.Items.Add(sub.SubAreaName);
            }
            if (cmbSubAreaName.Items.Count > 0)
                cmbSubAreaName.SelectedIndex = 0;
        }

        /// <summary>
        /// 显示子区域
        /// </summary>
        private void ShowSubAreaName()
        {
            // An IsSubArea value of 0 collapses the sub-area row; it then takes no layout space.
            if (GlobalVar.sysParam.IsSubArea == 0)
            {
                laSubAreaName.Visibility = Visibility.Collapsed;
                cmbSubAreaName.Visibility = Visibility.Collapsed;
            }
            else
            {
                laSubAreaName.Visibility = Visibility.Visible;
                cmbSubAreaName.Visibility = Visibility.Visible;
            }
        }

        private void EnableOkButton(bool flag)
        {
            btnOK.IsEnabled = flag;
        }
    }

}
