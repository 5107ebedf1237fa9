/*
 * A WPF settings panel that shows the stored system parameters in combo boxes and a text box,
 * writes them back through SysParamCtl, and moves device, strategy and timer records between the
 * database and .xls spreadsheets through CExcelControl. Every combo box is refilled in a fixed
 * item order so that its SelectedIndex is the integer kept in GlobalVar.sysParam and handed to the
 * matching SysParamCtl update. Each export writes a header list, then one row of text per record,
 * in a column order that the matching import reads back by position. Each import loads Sheet1,
 * turns names back into IDs against the current device and area lists, skips records that already
 * exist and inserts the rest row by row. The device import also refreshes the global area, device
 * and image data once the loop ends.
 */
using UCBaseLib.BaseClass;

namespace UCLib.DataBase
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using DeviceInfoLib.DBTable;
    using DeviceInfoLib.DirEnum;
    using DeviceInfoLib.DirInfo;
    using DCL.DBTableCtl;
    using ConfigHelp;
    using DCL;
    using System.Windows.Forms;
    using MyLib2018;
    
    /// <summary>
    /// UCSystemParamSet.xaml 的交互逻辑
    /// </summary>
    public partial class UCSystemParamSet : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Folder that each export creates and passes to the CExcelControl constructor as its
        /// default path; the finished file itself goes to the path picked in the save dialog.
        /// </summary>
        private const string dir = "ExportData";
        /// <summary>
        /// Caption objects the constructor sets as the buttons' Content; the spaces around the save
        /// text pad that button's label.
        /// </summary>
        private ButtonCaption SaveText = new ButtonCaption() { Text = "    保存    " };
        private ButtonCaption ExportDevText = new ButtonCaption() { Text = "导出设备" };
        private ButtonCaption ImportDevText = new ButtonCaption() { Text = "导入设备" };
        private ButtonCaption ExportStrategy = new ButtonCaption() { Text = "导出策略" };
        private ButtonCaption ImportStrategy = new ButtonCaption() { Text = "导入策略" };
        private ButtonCaption ExportTimeInfoText = new ButtonCaption() { Text = "导出定时信息" };
        private ButtonCaption ImportTimeInfoText = new ButtonCaption() { Text = "导入定时信息" };
        /// <summary>
        /// Only sets the button captions and hooks Loaded; all control values are filled in the
        /// Loaded handler.
        /// </summary>
        public UCSystemParamSet()
        {
            InitializeComponent();
            this.btnSave.Content = SaveText;
            this.btnExportDev.Content = ExportDevText;
            this.btnImportDev.Content = ImportDevText;
            this.btnExportStrategy.Content = ExportStrategy;
            this.btnImportStrategy.Content = ImportStrategy;
            this.btnExportTimeInfo.Content = ExportTimeInfoText;
            this.btnImportTimeInfo.Content = ImportTimeInfoText;
            // WPF can raise Loaded more than once for the same control, which is why each combo
            // box below is cleared before it is refilled.
            this.Loaded += new RoutedEventHandler(UCSystemParamSet_Loaded);
        }

        /// <summary>
        /// Copies every current parameter from GlobalVar.sysParam into the controls; BtnSave_Click
        /// reads the same controls back in the same index form.
        /// </summary>
        void UCSystemParamSet_Loaded(object sender, RoutedEventArgs e)
        {
            // Shown as plain text; the save handler accepts only whole numbers from 10 to 50.
            tbReadTime.Text = GlobalVar.sysParam.ReadRTValueTime.ToString();

            #region 开出动作
            // Clearing first keeps a repeated Loaded event from adding the items a second time.
            if (cmbDODefAction.Items.Count > 0)
            {
                cmbDODefAction.Items.Clear();
            }
            // Item order is the stored DefAction value: 0 翻转, 1 吸合, 2 断开, then three entries whose
            // text comes from app config, so reordering these lines changes what saved values
            // mean.
            cmbDODefAction.Items.Add( "翻转");
            cmbDODefAction.Items.Add( "吸合");
            cmbDODefAction.Items.Add( "断开");
            // Only the display text of indexes 3 to 5 comes from configuration; the stored value
            // is still the position in the list.
            cmbDODefAction.Items.Add(ConfigHelper.GetAppConfig("FlashClosed"));
            cmbDODefAction.Items.Add(ConfigHelper.GetAppConfig("FlashOpen"));
            cmbDODefAction.Items.Add( ConfigHelper.GetAppConfig("LoopControl"));
            cmbDODefAction.SelectedIndex = GlobalVar.sysParam.DefAction;
            #endregion

            #region 声音部分
            if (cmbVoiceAlarm.Items.Count > 0)
            {
                cmbVoiceAlarm.Items.Clear();
            }
            cmbVoiceAlarm.Items.Add("禁用");
            cmbVoiceAlarm.Items.Add("启用");
            // Index 0 is disabled and 1 enabled, matching IsSystemAlarmVoice as saved.
            cmbVoiceAlarm.SelectedIndex = GlobalVar.sysParam.IsSystemAlarmVoice;
            #endregion

            #region 通讯部分
            if (this.cmbPublicNetwork.Items.Count > 0)
            {
                this.cmbPublicNetwork.Items.Clear();
            }
            this.cmbPublicNetwork.Items.Add("局域网");
            this.cmbPublicNetwork.Items.Add("互联网");            
            // PublicNetwork 0 means LAN and 1 Internet; the device export and import use this
            // value to choose between the IP and the MAC column.
            this.cmbPublicNetwork.SelectedIndex = GlobalVar.sysParam.PublicNetwork;
            #endregion

            #region 间隔控制部分
            if (this.cmbCtlInterval.Items.Count > 0)
            {
                this.cmbCtlInterval.Items.Clear();
            }
            // Index 0 is node central control and index n (1 to 10) reads "间隔n秒", so a stored
            // RelayCtlInterval of 3 selects the 3-second entry.
            this.cmbCtlInterval.Items.Add("节点集控");            
            for (int i = 1; i <= 10; i++)
            {
                this.cmbCtlInterval.Items.Add("间隔" + i.ToString() + "秒");
            }
            this.cmbCtlInterval.SelectedIndex = GlobalVar.sysParam.RelayCtlInterval;
            #endregion

            #region 输出类型选项
            if (this.cmbOutputType.Items.Count > 0)
            {
                this.cmbOutputType.Items.Clear();
            }
            this.cmbOutputType.Items.Add("常开输出");
            this.cmbOutputType.Items.Add("常闭输出");
            // Index 0 is normally open output and 1 normally closed, stored as OutputType.
            this.cmbOutputType.SelectedIndex = GlobalVar.sysParam.OutputType;
            #endregion

            #region 单击图标提示
            if (this.cmbOneClickTip.Items.Count > 0)
            {
                this.cmbOneClickTip.Items.Clear();
            }
            this.cmbOneClickTip.Items.Add("单击图标不提示");
            this.cmbOneClickTip.Items.Add("单击图标有提示");
            // Index 0 shows no tip on a single click and 1 shows one, stored as OneClickTip.
            this.cmbOneClickTip.SelectedIndex = GlobalVar.sysParam.OneClickTip;
            #endregion

            #region 是否启用二级目录
            if (this.cmbIsSubArea.Items.Count > 0)
            {
                this.cmbIsSubArea.Items.Clear();
            }
            this.cmbIsSubArea.Items.Add("禁用");
            this.cmbIsSubArea.Items.Add("启用");
            // As with the other on/off boxes, 0 is disabled and 1 enabled for IsSubArea.
            this.cmbIsSubArea.SelectedIndex = GlobalVar.sysParam.IsSubArea; 
            #endregion

            #region 是否超时重发机制
            if (this.cmbIsTimeoutResend.Items.Count > 0)
            {
                this.cmbIsTimeoutResend.Items.Clear();
            }
            this.cmbIsTimeoutResend.Items.Add("禁用");
            this.cmbIsTimeoutResend.Items.Add("启用");
            // Index 0 disabled, 1 enabled, stored as IsTimeoutResend.
            this.cmbIsTimeoutResend.SelectedIndex = GlobalVar.sysParam.IsTimeoutResend; 
            #endregion

            #region 是否启用组控制
            if (this.cmbIsGroupControl.Items.Count > 0)
            {
                this.cmbIsGroupControl.Items.Clear();
            }
            this.cmbIsGroupControl.Items.Add("禁用");
            this.cmbIsGroupControl.Items.Add("启用");
            // Index 0 disabled, 1 enabled, stored as IsGroupControl.
            this.cmbIsGroupControl.SelectedIndex = GlobalVar.sysParam.IsGroupControl;
            #endregion

        }

        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // The read interval is checked before anything is written, so an invalid value saves
            // no parameter at all.
            string str = this.tbReadTime.Text.Trim();
            int readVal = 0;
            try
            {
               // Convert.ToInt32 throws on empty, non-numeric or out-of-int-range text; the catch
               // below shows the same range message. For example "5" fails the range test and
               // "abc" lands in the catch.
               readVal = Convert.ToInt32(str);
               if (readVal < 10 || readVal > 50)
               {
                   System.Windows.Forms.MessageBox.Show("定时读间隔值异常，请在10-50之间进行设置，请重新设置");
                   return;
               }
            }
            catch
            {
                 
                System.Windows.Forms.MessageBox.Show("定时读间隔值异常，请在10-50之间进行设置，请重新设置");
                return;   
            }

            // Each of the ten updates runs whatever the result of the ones before it, so when one
            // fails the others may already be stored even though the failure message is shown.
            SysParamCtl sysParamCtl = new SysParamCtl();
            bool flag1 = sysParamCtl.UpdateDefAction(cmbDODefAction.SelectedIndex);
            bool flag2 = sysParamCtl.UpdateReadRTValueTime(readVal);
            bool flag3 = sysParamCtl.UpdateIsSystemAlarmVoice(this.cmbVoiceAlarm.SelectedIndex);
            // This update takes the index as a byte, while the others take the int index directly.
            bool flag4 = sysParamCtl.UpdatePublicNetwork((byte)this.cmbPublicNetwork.SelectedIndex);
            bool flag5 = sysParamCtl.UpdateRelayCtlInterval(this.cmbCtlInterval.SelectedIndex);
            bool flag6 = sysParamCtl.UpdateOutputType(this.cmbOutputType.SelectedIndex);
            bool flag7 = sysParamCtl.UpdateOneClickTip(this.cmbOneClickTip.SelectedIndex);
            bool flag8 = sysParamCtl.UpdateIsSubArea(this.cmbIsSubArea.SelectedIndex);
            bool flag9 = sysParamCtl.UpdateIsTimeoutResend(this.cmbIsTimeoutResend.SelectedIndex);
            bool flag10 = sysParamCtl.UpdateIsGroupControl(this.cmbIsGroupControl.SelectedIndex);
            if (flag1 && flag2 && flag3 && flag4 && flag5 && flag6 && flag7 && flag8 && flag9 && flag10)
            {
                System.Windows.Forms.MessageBox.Show("保存成功，可能需要重启后台软件才生效！");
                // GlobalVar.GetSysParam is called only when all ten updates reported success.
                GlobalVar.GetSysParam();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("保存失败！");
            }
        }


        /// <summary>
        /// 导出设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportDev_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first; only an explicit false DialogResult cancels, so a null
            // result lets the export go on.
            WinText th=new WinText("提示：","是否导出设备信息？");
            th.ShowDialog();
            if (th.DialogResult == false)
                return;
            // content holds the header row and row1 holds one data row at a time.
            List<string> content = new List<string>();
            List<string> row1 = new List<string>();
            // Nine columns in this order; BtnImportDev_Click requires exactly nine and reads them
            // by index, so any change here must match the import.
            content.Add("序号");
            content.Add("区域名");
            // The third header follows PublicNetwork, the same switch that picks which field each
            // row writes.
            if(GlobalVar.sysParam.PublicNetwork==0)
                content.Add("设备IP");
            else
                content.Add("设备MAC");
            content.Add("设备名");
            content.Add("通道号");
            content.Add("节点类型");
            content.Add("断开图标");
            content.Add("吸合图标");
            content.Add("离线图标");

            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            // The device list is read before the save dialog opens, so it is fetched even if the
            // user then cancels.
            List<SysDeviceManage> list = sysDeviceManageCtl.QueryDataList(null);

            #region 将设备导出到表格
            // Makes sure the default folder exists; the CExcelControl object gets that folder and
            // the default name, while Write2File later gets the path chosen in the dialog.
            CExcelControl.CreateDir(dir);
            string defPath = dir;
            string name = "DevData.xls";
                        
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "txt files (*.xls)|*.xls|All files (*.*)|*.*";
            // Filter indexes start at 1, so 2 preselects "All files"; any extension can be typed,
            // which is why the name is checked after the dialog closes.
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            dialog.FileName = name;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            string filePath = dialog.FileName;
            
            // This is a substring test anywhere in the path, not a check of the ending.
            if (!filePath.Contains(".xls"))
            {
                System.Windows.Forms.MessageBox.Show("文件尾缀必须为\".xls\"");
                return;
            }
            try
            {
                // Any exception from here to the write, including the constructor and Write2File,
                // shows the single "file may be open" message.
                CExcelControl excel = new CExcelControl(defPath, content, name);
                int sorid = 0;
                foreach (SysDeviceManage item in list)
                {
                    // One list is reused for every row and cleared before it is refilled.
                    if (row1.Count > 0)
                        row1.Clear();
                    // Serial numbers start at 1 and count every exported device.
                    sorid++;
                    row1.Add(sorid.ToString());
                    row1.Add(item.AreaName);
                    if(GlobalVar.sysParam.PublicNetwork==0)
                        row1.Add(item.DevIP);
                    else
                        row1.Add(item.DeviceMac);
                    row1.Add(item.NodeName);
                    row1.Add(item.NodeCH.ToString());
                    // The stored number is cast to EDeviceType and written as the member name, or
                    // as digits if no member has that value; the import turns the text back with
                    // OtherConvert.GetDevType.
                    row1.Add(((DeviceInfoLib.DirEnum.EDeviceType)item.NodeType).ToString());
                    // OpenImage goes under the "断开图标" header and CloseImage under "吸合图标"; the
                    // import reads column 6 into OpenImage and column 7 into CloseImage, so the
                    // round trip keeps each field in place.
                    row1.Add(item.OpenImage);
                    row1.Add(item.CloseImage);
                    row1.Add(item.NodeOffImage);
                    excel.DataWrite(row1);
                }
                excel.Write2File(filePath);
                System.Windows.MessageBox.Show("文件已导出到："+filePath);
            }
            catch
            {
                System.Windows.MessageBox.Show("同名文件可能已被打开！");
            }
            #endregion
        }

        /// <summary>
        /// 导入设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnImportDev_Click(object sender, RoutedEventArgs e)
        {
            string errInfo="";
            WinText win = null;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = "请选择文件";
            // The "*.xls*" pattern also lists .xlsx and other names that start with .xls.
            fileDialog.Filter = "所有文件(*xls*)|*.xls*";

            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            string filePath = fileDialog.FileName;
            // The check looks for the text anywhere in the full path, folders included.
            if (!filePath.Contains("DevData"))
            {
                System.Windows.MessageBox.Show("请选择设备信息文件，文件名，前缀固定为 DevData");
                return;
            }
            #region 导入处理函数
            // Yes makes a device that already exists be updated in place; No reports each existing
            // one and skips it.
            bool isUpdatePrevData = false;
            MessageBoxResult result = System.Windows.MessageBox.Show("是否覆盖以前的数据？", "提示：", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
                isUpdatePrevData = true;

            // Yes makes area names missing from the area table be inserted before the area lookup.
            bool isCreatePartition=false;
            result = System.Windows.MessageBox.Show("是否创建不存在的分区？", "提示：", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
                isCreatePartition = true;

            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            SysDeviceManage sysDeviceManage = null;

            SysAreaGroupCtl sysAreaGroupCtl = new SysAreaGroupCtl();
            // Area records keyed by area name; the lookup further down needs every row's area name
            // to be a key here.
            Dictionary<string, SysAreaGroup> areaDir = sysAreaGroupCtl.QueryDataDictionary(null);
            CExcelControl excelControl = new CExcelControl(filePath);
            // A missing table or any column count other than the nine the export writes stops the
            // import before any change.
            DataTable table = excelControl.ExcelToDataTable("Sheet1", true);
            if (table == null || table.Columns.Count != 9)
            {
                System.Windows.MessageBox.Show("导入的文件已被打开或数据格式错误！");
                return;
            }
            foreach (DataRow row in table.Rows)
            {
                // Reading stops at the first row with a blank area name; it is break, not
                // continue, so rows after a blank one are never read.
                if (row[1].ToString().Trim() == "")
                {
                    //不读取空行
                    break;
                }
                try
                {
                    sysDeviceManage = new SysDeviceManage();
                    sysDeviceManage.AreaName = row[1].ToString();
                    if (isCreatePartition)
                    {
                        // A false result leads to inserting the area, and on success the
                        // dictionary is read again so the new name can be found below.
                        bool flag = sysAreaGroupCtl.CheckAreaName(sysDeviceManage.AreaName);
                        if (!flag)
                        {
                            SysAreaGroup sas = new SysAreaGroup()
                            {
                                AreaName = sysDeviceManage.AreaName,
                                CreateDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                SysOpt = GlobalVar.sysUser.UserName,
                                Remark = "导入设备时，自动创建",
                            };
                            flag = sysAreaGroupCtl.InsertOneArea(sas);
                            if (flag)          
                                areaDir = sysAreaGroupCtl.QueryDataDictionary(null);
                        }
                    }
                    // A name that is not a key (area absent and not created, or the insert failed)
                    // throws KeyNotFoundException; the catch then shows a message and ends the
                    // loop, while rows already handled stay saved.
                    sysDeviceManage.AreaID = areaDir[sysDeviceManage.AreaName].ID;     
                    string str = row[2].ToString();
                    if(GlobalVar.sysParam.PublicNetwork==0)
                    {
                        if(str.IndexOf(".")>0)//如果是IP数据
                            sysDeviceManage.DevIP = row[2].ToString();
                        else
                            sysDeviceManage.DeviceMac = row[2].ToString();
                    }
                    else
                        sysDeviceManage.DeviceMac = row[2].ToString();
                    sysDeviceManage.NodeName = row[3].ToString();
                    // A non-numeric channel throws and ends the import through the catch.
                    sysDeviceManage.NodeCH = Convert.ToInt32(row[4].ToString());
                    string typeStr = row[5].ToString();
                    // Converts the type name written by the export back to its numeric type.
                    sysDeviceManage.NodeType = Convert.ToInt32(DeviceInfoLib.DirInfo.OtherConvert.GetDevType(typeStr));
                    sysDeviceManage.OpenImage = row[6].ToString();
                    sysDeviceManage.CloseImage = row[7].ToString();
                    sysDeviceManage.NodeOffImage = row[8].ToString();
                    sysDeviceManage.CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    sysDeviceManage.SysOpt = GlobalVar.sysUser.UserName;
                    sysDeviceManage.Users = GlobalVar.GetUsers();

                    // flag1 picks update (true) or insert (false); it becomes true only when
                    // overwriting was chosen and a matching device exists.
                    bool flag1 = false;//默认“存在”的情况下，不覆盖
                    SysDeviceManage tempSysDeviceManage=null;
                    // A device counts as existing when address, channel and type match, with the
                    // address kind picked by the same IP/MAC rule used above.
                    if(GlobalVar.sysParam.PublicNetwork==0)
                    {
                        if (str.IndexOf(".") > 0)
                            tempSysDeviceManage = sysDeviceManageCtl.NetDeviceIsExistsExt(sysDeviceManage.DevIP, sysDeviceManage.NodeCH, sysDeviceManage.NodeType);
                        else
                            tempSysDeviceManage = sysDeviceManageCtl.NetDeviceIsExistsExt2Mac(sysDeviceManage.DeviceMac, sysDeviceManage.NodeCH, sysDeviceManage.NodeType);                     
                    }
                    else
                        tempSysDeviceManage = sysDeviceManageCtl.NetDeviceIsExistsExt2Mac(sysDeviceManage.DeviceMac, sysDeviceManage.NodeCH, sysDeviceManage.NodeType);                     
                    if (isUpdatePrevData)
                    {
                        if (tempSysDeviceManage != null)
                        {
                            flag1 = true;
                            // Taking the existing ID lets UpdateNodeAllParam change that record
                            // instead of adding a second one.
                            sysDeviceManage.ID = tempSysDeviceManage.ID;
                        }
                    }
                    else
                    {
                        if (tempSysDeviceManage != null)
                        {
                            // Without overwrite, every duplicate shows its own message box and the
                            // row is skipped.
                            if(GlobalVar.sysParam.PublicNetwork==0)
                                System.Windows.MessageBox.Show("IP：" + sysDeviceManage.DevIP + "  第" + sysDeviceManage.NodeCH + "通道  节点类型：" + OtherConvert.GetNodeTypeString(sysDeviceManage.NodeType) + "  已存在，节点名为：" + tempSysDeviceManage.NodeName);
                            else
                                System.Windows.MessageBox.Show("MAC：" + sysDeviceManage.DeviceMac + "  第" + sysDeviceManage.NodeCH + "通道  节点类型：" + OtherConvert.GetNodeTypeString(sysDeviceManage.NodeType) + "  已存在，节点名为：" + tempSysDeviceManage.NodeName);
                            continue;
                        }
                    }
                    if (!flag1)
                    {
                        // A failed insert is reported as a duplicate device name and the loop goes
                        // on to the next row.
                        bool flag2 = sysDeviceManageCtl.InsertOneNode(sysDeviceManage);
                        if (!flag2)
                        {
                            errInfo = "设备：" + sysDeviceManage.NodeName + " 信息有误，设备名已存在，请检查！";
                            System.Windows.MessageBox.Show(errInfo);    
                        }
                    }
                    else
                    {
                        bool flag2=sysDeviceManageCtl.UpdateNodeAllParam(sysDeviceManage);
                        if (!flag2)
                        {
                            errInfo = "更新 设备 " + sysDeviceManage.NodeName + " 的信息失败，请检查！";
                            System.Windows.MessageBox.Show(errInfo);         
                        }
                    }
                }
                catch(Exception)
                {
                    System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    break;
                }
            }
            // This message appears even when the loop ended early on a bad row.
            System.Windows.MessageBox.Show("数据导入完成，请重启软件！");
            #endregion
            // Reloads areas, then devices, then label images, so the rest of the program sees the
            // imported rows and any newly created areas.
            GlobalVar.GetAreaAllData();
            GlobalVar.GetDeviceAllData();
            GlobalImage.InitLabelImageData();
        }

        /// <summary>
        /// 导出策略
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportStrategy_Click(object sender, RoutedEventArgs e)
        {
            // Same confirmation as the device export: only an explicit false cancels.
            WinText th = new WinText("提示：", "是否导出策略组信息？");
            th.ShowDialog();
            if (th.DialogResult == false)
                return;
            // Help text listing the accepted range and action wording; it fills the remark cell of
            // the first row only, and the import never reads the remark column.
            string strOtherInfo = "触发范围可填：触发指定输出节点、触发指定IP的所有输出、触发指定区域的所有输出、触发当前系统的所有输出；\r\n触发动作可填：正序联动触发、反序联动触发、高电平触发闭合、高电平触发断开、低电平触发吸合、低电平触发断开、高电平触发输出状态反转、低电平触发输出状态反转";

            List<string> content = new List<string>();
            List<string> row1 = new List<string>();
            // Six columns: serial, source node, range, action, target, remark; the import reads
            // columns 1 to 4 by position and does not check the column count.
            content.Add("序号");
            content.Add("触发节点(只限输入节点)");
            content.Add("触发范围");
            content.Add("触发动作");
            content.Add("触发对象(只限输出节点)");
            content.Add("备注");

            SysStrategyCtl sysStrategyCtl = new SysStrategyCtl();
            List<SysStrategy> list = sysStrategyCtl.QueryList(null);

            #region 将策略数据导出到表格
            CExcelControl.CreateDir(dir);
            string defPath = dir;
            string name = "StrategyData.xls";

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "txt files (*.xls)|*.xls|All files (*.*)|*.*";
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            dialog.FileName = name;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            string filePath = dialog.FileName;

            if (!filePath.Contains(".xls"))
            {
                System.Windows.Forms.MessageBox.Show("文件尾缀必须为\".xls\"");
                return;
            }
            try
            {
                CExcelControl excel = new CExcelControl(defPath, content, name);
                int sorid = 0;
                foreach (SysStrategy item in list)
                {
                    if (row1.Count > 0)
                        row1.Clear();
                    sorid++;
                    row1.Add(sorid.ToString());
                    row1.Add(item.SourceNodeName);
                    row1.Add(item.TriggerRangeStr);
                    row1.Add(item.TriggerActionStr);
                    // The target cell depends on the range: node name, device IP, area name, or
                    // fixed text for the whole system. The import reads that cell the same way and
                    // ignores it for the last case.
                    if (item.TriggerRange == (int)ETriggerRange.TriggerOutpuDev)
                    {
                        row1.Add(item.ObjectNodeName);
                    }
                    else if (item.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByIP)
                    {
                        row1.Add(item.ObjectDeviceIP);
                    }
                    else if (item.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByRealArea)
                    {
                        row1.Add(item.ObjectAreaName);
                    }
                    else
                    {
                        row1.Add("触发当前系统的所有输出");
                    }
                    // Only the first row carries the help text; each later row says "同上".
                    if (sorid == 1)
                    {
                        row1.Add(strOtherInfo);
                    }
                    else
                        row1.Add("同上");
                    excel.DataWrite(row1);
                }
                // With no strategies, one placeholder row (serial 1, blank cells, help text) is
                // written so the file still explains the format; its blank source cell makes the
                // import stop there without reading it.
                if (list.Count == 0)
                {
                    sorid++;
                    row1.Add(sorid.ToString());
                    row1.Add(" ");
                    row1.Add(" ");
                    row1.Add(" ");
                    row1.Add(" ");
                    row1.Add(strOtherInfo);
                    excel.DataWrite(row1);
                }
                excel.Write2File(filePath);
                System.Windows.MessageBox.Show("文件已导出到：" + filePath);
            }
            catch
            {
                System.Windows.MessageBox.Show("同名文件可能已被打开！");
            }
            #endregion
        }

        /// <summary>
        /// 导入策略
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnImportStrategy_Click(object sender, RoutedEventArgs e)
        {
            string errInfo = "";
            WinText win = null;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = "请选择文件";
            fileDialog.Filter = "所有文件(*xls*)|*.xls*";

            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            string filePath = fileDialog.FileName;
            // Same path-substring check as the device import, here for "StrategyData".
            if (!filePath.Contains("StrategyData"))
            {
                System.Windows.MessageBox.Show("请选择策略数据文件，文件名，前缀固定为 StrategyData");
                return;
            }
            #region 导入处理函数
            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            // Devices and areas are loaded once and used for every name-to-ID lookup in the loop.
            List<SysDeviceManage> listDevice = sysDeviceManageCtl.QueryDataList(null);

            SysAreaGroupCtl sysAreaGroupCtl = new SysAreaGroupCtl();
            List<SysAreaGroup> listArea = sysAreaGroupCtl.QueryDataList(null);
            CExcelControl excelControl = new CExcelControl(filePath);
            DataTable table = excelControl.ExcelToDataTable("Sheet1", true);
            // Only a missing table is rejected here; the column count is not checked.
            if (table == null)
            {
                System.Windows.MessageBox.Show("导入的文件已被打开或数据格式错误！");
                return;
            }
            SysStrategy sys = null;
            SysStrategyCtl sysCtl = new SysStrategyCtl();
            // Yes deletes all strategies before any row is parsed, so the deletion stands even if
            // the import aborts later.
            MessageBoxResult result = System.Windows.MessageBox.Show("是否先清除所有的旧策略？", "提示：", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                sysCtl.DeleteAllRow();
            }
            int index = 0;
            int index1 = 0;
            for (; index < table.Rows.Count; index++)
            {
                DataRow row = table.Rows[index];
                index1++;
                // i is a column cursor that starts after the serial column and moves on with each
                // i++ read: 1 source, 2 range, 3 action, 4 target.
                int i = 1;
                if (row[i].ToString().Trim() == "")
                {
                    //不读取空行
                    break;
                }
                try
                {
                    sys = new SysStrategy();
                    // GetNodeID returning 0 is the not-found signal; the whole import stops with
                    // return, skipping the completion message, while rows already inserted stay.
                    sys.SourceNodeID = OtherConvert.GetNodeID(listDevice, row[i].ToString());
                    if(sys.SourceNodeID==0)
                    {
                        System.Windows.MessageBox.Show("触发节点名 异常，请检查");
                        return;
                    }
                    sys.SourceNodeName= row[i++].ToString();
                    // Range and action are read as text and converted to their stored integer
                    // codes.
                    sys.TriggerRange = OtherConvert.GetTriggerRange(row[i++].ToString());
                    sys.TriggerAction = OtherConvert.GetTriggerAction(row[i++].ToString());
                    if (sys.TriggerRange == (int)ETriggerRange.TriggerOutpuDev)//触发指定输出节点
                    {
                        sys.ObjectNodeID = OtherConvert.GetNodeID(listDevice, row[i].ToString());
                        if (sys.ObjectNodeID == 0)
                        {
                            System.Windows.MessageBox.Show("触发对象 异常，请检查");
                            return;
                        }
                        sys.ObjectNodeName = row[i++].ToString(); 
                    }
                    else if (sys.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByIP)//触发指定IP的所有输出
                    {
                        // The IP target is stored as text without checking it against the device
                        // list.
                        sys.ObjectDeviceIP = row[i++].ToString(); 
                    }
                    else if (sys.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByRealArea) //触发指定区域的所有输出
                    {
                        // The area name is matched against every area; if several match the last
                        // one wins, and if none matches ObjectAreaID keeps its default value.
                        string ss = row[i++].ToString(); 
                        foreach (SysAreaGroup item in listArea)
                        {
                            if (item.AreaName != ss)
                                continue;
                            sys.ObjectAreaID = item.ID;
                            sys.ObjectAreaName = ss; 
                        }
                    }
                    sys.SysOpt = GlobalVar.sysUser.UserName;
                    // Only strategies with the same source node are fetched, and a row is skipped
                    // when range, action and all three target fields match one of them.
                    List<SysStrategy> strategyTs = sysCtl.QueryList(" SourceNodeID=" + sys.SourceNodeID.ToString() + " ");
                    if (strategyTs.Exists(o => o.SourceNodeID == sys.SourceNodeID && o.ObjectNodeID == sys.ObjectNodeID && o.ObjectDeviceIP == sys.ObjectDeviceIP &&
                        o.ObjectAreaID == sys.ObjectAreaID && o.TriggerAction == sys.TriggerAction && o.TriggerRange == sys.TriggerRange))
                        continue;
                    // A failed insert shows a message but the loop goes on.
                    bool flag = sysCtl.InsertOneRow(sys);
                    if (!flag)
                    {
                        System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    }
                }
                catch
                {
                    // Any exception while parsing ends the import at this row; earlier rows stay
                    // inserted.
                    System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    return;
                }
            }
            System.Windows.MessageBox.Show("数据导入完成！");
            #endregion
        }


        /// <summary>
        /// 导出定时信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportTimeInfo_Click(object sender, RoutedEventArgs e)
        {
            // Same confirmation as the other exports: only an explicit false cancels.
            WinText th = new WinText("提示：", "是否导出设备定时信息？");
            th.ShowDialog();
            if (th.DialogResult == false)
                return;
            List<string> content = new List<string>();
            List<string> row1 = new List<string>();
            // Twenty-two columns: serial, start, end, node name, mode, seven weekdays, then five
            // time/state pairs; the import requires exactly this count and order.
            content.Add("序号");
            content.Add("起始时间");
            content.Add("结束时间");
            content.Add("设备名");
            content.Add("工作模式");
            content.Add("周一");
            content.Add("周二");
            content.Add("周三");
            content.Add("周四");
            content.Add("周五");
            content.Add("周六");
            content.Add("周天");
            content.Add("时间1");
            content.Add("状态1");
            content.Add("时间2");
            content.Add("状态2");
            content.Add("时间3");
            content.Add("状态3");
            content.Add("时间4");
            content.Add("状态4");
            content.Add("时间5");
            content.Add("状态5");

            #region 将定时信息导出到表格
            CExcelControl.CreateDir(dir);
            string defPath = dir;
            string name = "DevTimeInfo.xls";

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "txt files (*.xls)|*.xls|All files (*.*)|*.*";
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            dialog.FileName = name;
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return;
            string filePath = dialog.FileName;

            if (!filePath.Contains(".xls"))
            {
                System.Windows.Forms.MessageBox.Show("文件尾缀必须为\".xls\"");
                return;
            }
            try
            {
                CExcelControl excel = new CExcelControl(defPath, content, name);

                SysTimeTriggerCtl sysTimeTriggerCtl = new SysTimeTriggerCtl();
                // The query runs inside the try, so a database error also ends with the "file may
                // be open" message.
                List<SysTimeTrigger> list = sysTimeTriggerCtl.QueryList(null);

                int sorid = 0;
                foreach (SysTimeTrigger item in list)
                {
                    if (row1.Count > 0)
                        row1.Clear();
                    sorid++;
                    row1.Add(sorid.ToString());
                    row1.Add(item.StartTime);
                    row1.Add(item.EndTime);
                    row1.Add(item.NodeName);
                    row1.Add(item.WorkModeStr);
                    row1.Add(item.Week1);
                    row1.Add(item.Week2);
                    row1.Add(item.Week3);
                    row1.Add(item.Week4);
                    row1.Add(item.Week5);
                    row1.Add(item.Week6);
                    row1.Add(item.Week7);
                    row1.Add(item.DOTime1);
                    // Each state is passed through GlobalVar.GetTimerStatuValStr before writing,
                    // and the import passes the cell through the same method.
                    row1.Add(GlobalVar.GetTimerStatuValStr(item.DOState1Str));
                    row1.Add(item.DOTime2);
                    row1.Add(GlobalVar.GetTimerStatuValStr(item.DOState2Str));
                    row1.Add(item.DOTime3);
                    row1.Add(GlobalVar.GetTimerStatuValStr(item.DOState3Str));
                    row1.Add(item.DOTime4);
                    row1.Add(GlobalVar.GetTimerStatuValStr(item.DOState4Str));
                    row1.Add(item.DOTime5);
                    row1.Add(GlobalVar.GetTimerStatuValStr(item.DOState5Str));
                    excel.DataWrite(row1);
                }
                excel.Write2File(filePath);
                System.Windows.MessageBox.Show("文件已导出到：" + filePath);
            }
            catch
            {
                System.Windows.MessageBox.Show("同名文件可能已被打开！");
            }
            #endregion
        }

        /// <summary>
        /// 导入定时信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnImportTimeInfo_Click(object sender, RoutedEventArgs e)
        {
            WinText win = null;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = "请选择文件";
            // Same filter as the other imports.
            fileDialog.Filter = "所有文件(*xls*)|*.xls*";

            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            string filePath = fileDialog.FileName;
            // Same path-substring check, here for "DevTimeInfo".
            if (!filePath.Contains("DevTimeInfo"))
            {
                System.Windows.MessageBox.Show("请选择定时信息文件，文件名，前缀固定为 DevTimeInfo");
                return;
            }
            #region 导入处理函数
            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            // Device list used to turn each row's node name into a device ID.
            List<SysDeviceManage> listDevice = sysDeviceManageCtl.QueryDataList(null);

            SysTimeTrigger sysTimeTrigger = null;
            SysTimeTriggerCtl sysTimeTriggerCtl = new SysTimeTriggerCtl();
            CExcelControl excelControl = new CExcelControl(filePath);
            DataTable table = excelControl.ExcelToDataTable("Sheet1", true);
            // Anything but the twenty-two columns the export writes is rejected before any change.
            if (table == null || table.Columns.Count != 22)
            {
                System.Windows.MessageBox.Show("导入的文件已被打开或数据格式错误！");
                return;
            }
            // Yes deletes all timer rows before parsing, so the deletion stands even if a later
            // row aborts the import.
            MessageBoxResult result = System.Windows.MessageBox.Show("是否先清除所有的旧定时信息？", "提示：", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                sysTimeTriggerCtl.DeleteAllRow();
            }
            foreach (DataRow row in table.Rows)
            {
                // Column cursor starting after the serial column; each i++ read moves it one
                // column to the right.
                int i = 1;
                // As in the other imports, the first blank cell in column 1 ends the loop.
                if (row[i].ToString().Trim() == "")
                {
                    //不读取空行
                    break;
                }
                try
                {
                    sysTimeTrigger = new SysTimeTrigger();
                    // Start keeps only the date; the end format's digits are literal, so the end
                    // becomes the last second of that day whatever time the cell held. Text that
                    // cannot be parsed as a date throws and ends the import.
                    sysTimeTrigger.StartTime = Convert.ToDateTime(row[i++].ToString()).ToString("yyyy-MM-dd");
                    sysTimeTrigger.EndTime = Convert.ToDateTime(row[i++].ToString()).ToString("yyyy-MM-dd 23:59:59");
                    sysTimeTrigger.NodeName = row[i++].ToString();
                    // A node name not found in the device list gives 0 and stops the whole import
                    // with return.
                    int devId = OtherConvert.GetNodeID(listDevice, sysTimeTrigger.NodeName);
                    if (devId == 0)
                    {
                        System.Windows.MessageBox.Show("请检查系统是否存在 \""+ sysTimeTrigger.NodeName +"\" 节点！");
                        return;
                    }
                    else
                        sysTimeTrigger.DevID = (uint)devId;
                    // Mode and states are assigned through their text properties, while the
                    // duplicate test below compares WorkMode and DOState1 to DOState5.
                    sysTimeTrigger.WorkModeStr = row[i++].ToString();
                    sysTimeTrigger.Week1 = row[i++].ToString();
                    sysTimeTrigger.Week2 = row[i++].ToString();
                    sysTimeTrigger.Week3 = row[i++].ToString();
                    sysTimeTrigger.Week4 = row[i++].ToString();
                    sysTimeTrigger.Week5 = row[i++].ToString();
                    sysTimeTrigger.Week6 = row[i++].ToString();
                    sysTimeTrigger.Week7 = row[i++].ToString();
                    sysTimeTrigger.DOTime1 = row[i++].ToString();
                    sysTimeTrigger.DOState1Str = GlobalVar.GetTimerStatuValStr(row[i++].ToString());
                    sysTimeTrigger.DOTime2 = row[i++].ToString();
                    sysTimeTrigger.DOState2Str = GlobalVar.GetTimerStatuValStr(row[i++].ToString());
                    sysTimeTrigger.DOTime3 = row[i++].ToString();
                    sysTimeTrigger.DOState3Str = GlobalVar.GetTimerStatuValStr(row[i++].ToString());
                    sysTimeTrigger.DOTime4 = row[i++].ToString();
                    sysTimeTrigger.DOState4Str = GlobalVar.GetTimerStatuValStr(row[i++].ToString());
                    sysTimeTrigger.DOTime5 = row[i++].ToString();
                    sysTimeTrigger.DOState5Str = GlobalVar.GetTimerStatuValStr(row[i++].ToString());
                    sysTimeTrigger.CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    sysTimeTrigger.SysOpt = GlobalVar.sysUser.UserName; 
                    // Only timer rows for the same device are fetched; a row is skipped when mode,
                    // all seven weekdays and all five time/state pairs match one of them.
                    List<SysTimeTrigger> timeTs = sysTimeTriggerCtl.QueryList(" DevID=" + sysTimeTrigger.DevID.ToString() + " ");
                    if (timeTs.Exists(o => o.DevID == sysTimeTrigger.DevID && o.WorkMode == sysTimeTrigger.WorkMode && o.Week1 == sysTimeTrigger.Week1 && o.Week2 == sysTimeTrigger.Week2 && o.Week3 == sysTimeTrigger.Week3 &&
                        o.Week4 == sysTimeTrigger.Week4 && o.Week5 == sysTimeTrigger.Week5 && o.Week6 == sysTimeTrigger.Week6 && o.Week7 == sysTimeTrigger.Week7 && o.DOTime1 == sysTimeTrigger.DOTime1 && o.DOState1 == sysTimeTrigger.DOState1 &&
                        o.DOTime2 == sysTimeTrigger.DOTime2 && o.DOState2 == sysTimeTrigger.DOState2 && o.DOTime3 == sysTimeTrigger.DOTime3 && o.DOState3 == sysTimeTrigger.DOState3 && o.DOTime4 == sysTimeTrigger.DOTime4 &&
                        o.DOState4 == sysTimeTrigger.DOState4 && o.DOTime5 == sysTimeTrigger.DOTime5 && o.DOState5 == sysTimeTrigger.DOState5))
                        continue;
                    bool flag2 = sysTimeTriggerCtl.InsertOneRow(sysTimeTrigger);
                    if (!flag2)
                    {
                        // The message names the row by its serial-number cell, and the loop goes
                        // on to the next row.
                        System.Windows.MessageBox.Show("第 "+ row[0].ToString() +" 数据有误，请检查！");      
                    }
                }
                catch
                {
                    // Any exception ends the import at this row; rows inserted before it stay.
                    System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    return;
                }
            }
            System.Windows.MessageBox.Show("数据导入完成！");
            #endregion
        }
    }
}
