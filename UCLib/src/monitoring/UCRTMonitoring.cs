/*
 * Hosts the real-time monitoring screen: one tab and one device page for each area the current
 * user may see, plus system-wide and per-area output commands and Excel export/import of devices,
 * timer entries and strategies. The lists menuButton, dp.Children and _monitorPage are filled and
 * emptied in step, so one position names the same tab and page in all three. The constructor hides
 * or disables buttons and starts a background loop. The Loaded handler loads data from GlobalVar,
 * builds the tabs and picks which one to show. The background loop polls every 500 ms to redraw
 * the page on request and to drive the clear-alarm button through a binding.
 */
using DCL;
using DCL.ControlerClass;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirInfo;
using DeviceInfoLib.DirEnum;
using MyLib2018;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using UCLib.BaseClass;
using UCBaseLib.BaseClass;
using UCBaseLib.WindowClass;
using ConfigHelp;
using Button = System.Windows.Controls.Button;

namespace UCLib.monitoring
{
    /// <summary>
    /// UCRTMonitoring.xaml 的交互逻辑
    /// </summary>
    public partial class UCRTMonitoring
    {
        /// <summary>
        /// Folder created before each export and handed to CExcelControl with the default file
        /// name; the finished workbook is then written to the path picked in the save dialog.
        /// </summary>
        private const string dir     = "ExportData";
        /// <summary>
        /// One page per visible area, kept in the same order as menuButton and dp.Children.
        /// ShowPage and the paging buttons index into it with _pageIndex.
        /// </summary>
        List<AreaClass>      _monitorPage = new List<AreaClass>();
        /// <summary>
        /// Position of the shown page in _monitorPage. ShowPage clamps it when reading, and the
        /// paging buttons wrap it around.
        /// </summary>
        private int          _pageIndex   = 0;
        private List<Button>  menuButton  = new List<Button> ();
        /// <summary>
        /// Caption objects set as button Content in the constructor. The four output captions are
        /// overwritten from app config there, so their initial texts only cover construction.
        /// </summary>
        private ButtonCaption AddAreaText           = new ButtonCaption () { Text = "添加区域" };
        private ButtonCaption AddDevText            = new ButtonCaption () { Text = "添加节点" };
        private ButtonCaption ExportDevText         = new ButtonCaption () { Text = "导出设备" };
        private ButtonCaption ImportDevText         = new ButtonCaption () { Text = "导入设备" };
        private ButtonCaption ExportStrategy        = new ButtonCaption () { Text = "导出策略" };
        private ButtonCaption ImportStrategy        = new ButtonCaption () { Text = "导入策略" };
        private ButtonCaption ExportTimeInfoText    = new ButtonCaption () { Text = "导出定时信息" };
        private ButtonCaption ImportTimeInfoText    = new ButtonCaption () { Text = "导入定时信息" };
        private ButtonCaption ClearAlarmInfoText    = new ButtonCaption () { Text = "清除报警" };
        private ButtonCaption DefaultActionText     = new ButtonCaption () { Text = "默认动作" };
        private ButtonCaption AllCloseText          = new ButtonCaption () { Text = "全关" };
        private ButtonCaption AllOpenText           = new ButtonCaption () { Text = "全开" };
        private ButtonCaption DotOpenText           = new ButtonCaption () { Text = "点动开" };
        private ButtonCaption DotCloseText          = new ButtonCaption () { Text = "点动关" };
        /// <summary>
        /// Read once, when the field initializers run. Only the exact string "true" keeps the
        /// matching button visible. Any other value, including a missing key, collapses it.
        /// </summary>
        string GlobalDefaultActionButton = ConfigHelper.GetAppConfig("GlobalDefaultActionButton"  );
        string GlobalCloseButton         = ConfigHelper.GetAppConfig("GlobalCloseButton"           );
        string GlobalOpenButton          = ConfigHelper.GetAppConfig("GlobalOpenButton"            );
        string GlobalDotOpenButton       = ConfigHelper.GetAppConfig("GlobalDotOpenButton"         );
        string GlobalDotCloseButton      = ConfigHelper.GetAppConfig("GlobalDotCloseButton"        );
        /// <summary>
        /// Binding source for btnClearAlarm.IsEnabled. The background loop writes ButtonEnable and
        /// the button follows it.
        /// </summary>
        ButtonEnableController bec = new ButtonEnableController();
        /// <summary>
        /// Added to the layout only when group control is turned on in the system parameters.
        /// </summary>
        UCGroupControls groupControls = new UCGroupControls();
        public UCRTMonitoring()
        {
            // Controls from the XAML exist only after this call, so every line below that touches
            // a button must come after it.
            InitializeComponent();

            // Runs before any buttons are set up. It only changes the grid columns and adds the
            // group panel.
            ShowGroupControls();

            // Button texts come from app config keys, so the labels can change without rebuilding.
            AllCloseText.Text  = ConfigHelper.GetAppConfig("BtnAllCloseText"   );
            AllOpenText.Text   = ConfigHelper.GetAppConfig("BtnAllOpenText"    );
            DotOpenText.Text   = ConfigHelper.GetAppConfig("BtnDotOpenText"    );
            DotCloseText.Text  = ConfigHelper.GetAppConfig("BtnDotCloseText"   );

            btnAddArea.Content            = AddAreaText           ;
            btnExportDev.Content          = ExportDevText         ;
            btnImportDev.Content          = ImportDevText         ;
            btnExportStrategy.Content     = ExportStrategy        ;
            btnImportStrategy.Content     = ImportStrategy        ; 
            btnExportTimeInfo.Content     = ExportTimeInfoText    ;
            btnImportTimeInfo.Content     = ImportTimeInfoText    ;
            btnDefaultAction.Content      = DefaultActionText     ;
            if (GlobalDefaultActionButton  != "true") btnDefaultAction.Visibility = Visibility.Collapsed;
            btnAllClose.Content           = AllCloseText          ;
            if (GlobalCloseButton          != "true") btnAllClose.Visibility = Visibility.Collapsed;
            btnAllOpen.Content            = AllOpenText           ;
            if (GlobalOpenButton           != "true") btnAllOpen.Visibility = Visibility.Collapsed;
            btnDotOpen.Content            = DotOpenText           ;
            if (GlobalDotOpenButton        != "true") btnDotOpen.Visibility = Visibility.Collapsed;
            btnDotClose.Content           = DotCloseText          ;
            if (GlobalDotCloseButton       != "true") btnDotClose.Visibility = Visibility.Collapsed;
            btnClearAlarm.Content         = ClearAlarmInfoText    ;
            // Everything that needs at least one area starts disabled. ButtonIsEnable turns these
            // on in the Loaded handler once the area table has been checked.
            btnExportDev.IsEnabled        = false;
            btnExportStrategy.IsEnabled   = false;
            btnImportStrategy.IsEnabled   = false;
            btnExportTimeInfo.IsEnabled   = false;
            btnImportTimeInfo.IsEnabled   = false;
            btnDefaultAction.IsEnabled    = false;
            btnAllClose.IsEnabled         = false;
            btnAllOpen.IsEnabled          = false;
            btnCurrAreaClose.IsEnabled    = false;
            btnCurrAreaOpen.IsEnabled     = false;
            btnDotOpen.IsEnabled          = false;
            btnDotClose.IsEnabled         = false;

            // This value holds only until the binding below is applied. SetBinding replaces the
            // local IsEnabled value, and from then on bec.ButtonEnable controls the button.
            btnClearAlarm.IsEnabled = GlobalVar.IsSystemAlarmVoice;

            // Data loading and tab creation wait until Loaded, so they run once the control is in
            // the visual tree rather than during construction.
            Loaded += UCRTMonitoring_Loaded;

            // The image path is GlobalVar.MainMenuImage with "L.png" appended, read as an absolute
            // URI. A relative base path makes the Uri constructor throw.
            btnMain.Content = new ContextClassMini(new System.Windows.Media.Imaging.BitmapImage(new Uri(GlobalVar.MainMenuImage + "L.png", UriKind.Absolute)));


            System.Windows.Data.Binding binding = new System.Windows.Data.Binding();
            binding.Source = bec;
            binding.Path = new PropertyPath("ButtonEnable");
            btnClearAlarm.SetBinding(IsEnabledProperty, binding);
            // The polling loop never ends. IsBackground lets the process exit without waiting for
            // it.
            Thread thread = new Thread(CheckIsSystemAlarmVoice2Button);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// With group control on, the grid gets a flexible first column, a 5-pixel gap and a fixed
        /// 500-pixel column. The group panel goes into column 2. With IsGroupControl equal to 0 the
        /// grid keeps its XAML layout.
        /// </summary>
        private void ShowGroupControls()
        {
            if (GlobalVar.sysParam.IsGroupControl == 0) return;

            showGrid.ColumnDefinitions.Add(new ColumnDefinition());
            showGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(5) });
            showGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(500) });
            showGrid.Children.Add(groupControls);
            Grid.SetColumn(groupControls, 2);
        }

        /// <summary>
        /// Enables or disables the area-dependent buttons together. They are enabled only when the
        /// area table holds at least one row. This runs on every call, so call it again after
        /// anything that adds or removes areas.
        /// </summary>
        private void ButtonIsEnable()
        {
            SysAreaGroupCtl sysAreaGroupCtl = new SysAreaGroupCtl();
            if (sysAreaGroupCtl.QueryDataList().Count > 0)
            {
                btnExportDev.IsEnabled = true;
                btnExportStrategy.IsEnabled = true;
                btnImportStrategy.IsEnabled = true;
                btnExportTimeInfo.IsEnabled = true;
                btnImportTimeInfo.IsEnabled = true;
                btnAllClose.IsEnabled = true;
                btnAllOpen.IsEnabled = true;
                btnCurrAreaClose.IsEnabled = true;
                btnCurrAreaOpen.IsEnabled = true;
                btnDefaultAction.IsEnabled = true;
                btnDotOpen.IsEnabled = true;
                btnDotClose.IsEnabled = true;
            }
            else
            {
                btnExportDev.IsEnabled        = false;
                btnExportStrategy.IsEnabled   = false;
                btnImportStrategy.IsEnabled   = false;
                btnExportTimeInfo.IsEnabled   = false;
                btnImportTimeInfo.IsEnabled   = false;
                btnAllClose.IsEnabled         = false;
                btnAllOpen.IsEnabled          = false;
                btnCurrAreaClose.IsEnabled    = false;
                btnCurrAreaOpen.IsEnabled     = false;
                btnDefaultAction.IsEnabled    = false;
                btnDotOpen.IsEnabled          = false;
                btnDotClose.IsEnabled         = false;
            }
        }
        /// <summary>
        /// The order matters. Device, label-image and area data are loaded first because
        /// ButtonIsEnable and CreateMenuButton read them. Permission limits come after
        /// ButtonIsEnable so they are not undone by it.
        /// </summary>
        void UCRTMonitoring_Loaded(object sender, RoutedEventArgs e)
        {
            GlobalVar.GetDeviceAllData();
            GlobalImage.InitLabelImageData();
            GlobalVar.GetAreaAllData();

            ButtonIsEnable();

            // Users at this permission level lose area and output control. This must follow
            // ButtonIsEnable, which would otherwise turn those buttons back on.
            if (GlobalVar.sysUser.PermissionLevelStr == "观察者")
                FunctionButtonEnabled(false);

            CreateMenuButton();
            // The flag is consumed here, so only the first load after an area is created jumps to
            // that area. Later loads start on the first tab.
            if (GlobalVar.createNewArea)
            {
                GlobalVar.createNewArea = false;
                SelectNewArea();
            }
            else
            {
                SelectMainArea();
            }
        }
        /// <summary>
        /// Affects only the add-area and the four all/current-area output buttons. Import/export,
        /// default action and jog buttons keep whatever ButtonIsEnable set.
        /// </summary>
        private void FunctionButtonEnabled(bool flag)
        {
            btnAddArea.IsEnabled = flag;
            btnAddArea.IsEnabled = flag;
            btnAllClose.IsEnabled = flag;
            btnAllOpen.IsEnabled = flag;
            btnCurrAreaClose.IsEnabled = flag;
            btnCurrAreaOpen.IsEnabled = flag;
        }
        /// <summary>
        /// Marks the first tab selected and the rest not, makes its area the global current area,
        /// and shows page 0 scrolled to the top. With no tabs nothing changes, so the current area
        /// name stays as it was.
        /// </summary>
        private void SelectMainArea()
        {
            if (menuButton.Count == 0)
                return;
            for (int i = 1; i < menuButton.Count; i++)
                menuButton[i].ContentTemplate = (System.Windows.DataTemplate)FindResource("DevMenuButtonNotSelect");

            menuButton[0].ContentTemplate = (System.Windows.DataTemplate)FindResource("DevMenuButtonSelect");
            // The global current area drives the current-area commands through GetAreaId and the
            // add-device dialog. It must match the shown page.
            GlobalVar.SetCurrAreaName(((DeviceAreaData)menuButton[0].Content).AreaName);
            _pageIndex = 0;
            ShowPage(_pageIndex);
            scr.ScrollToVerticalOffset(0);
        }
        /// <summary>
        /// Selects the tab whose area name equals GlobalVar.gCurrAreaName and shows its page. When
        /// the loop ends with j equal to the tab count, no tab matched and the first tab is
        /// selected instead. Label image data is rebuilt in both cases.
        /// </summary>
        private void SelectNewArea()
        {
            if (menuButton.Count == 0)
                return;
            for (int i = 1; i < menuButton.Count; i++)
                menuButton[i].ContentTemplate = (System.Windows.DataTemplate)FindResource("DevMenuButtonNotSelect");

            int j = 0;
            for (j = 0; j < menuButton.Count; j++)
            {
                if (((DeviceAreaData)menuButton[j].Content).AreaName == GlobalVar.gCurrAreaName)
                {
                    menuButton[j].ContentTemplate = (System.Windows.DataTemplate)FindResource("DevMenuButtonSelect");
                    _pageIndex = j;
                    ShowPage(_pageIndex);
                    scr.ScrollToVerticalOffset(0);
                    break;
                }
            }

            // The loop only leaves j equal to Count when no break happened. For example, with
            // three tabs and no match, j ends at 3.
            if (j == menuButton.Count)
            {
                SelectMainArea();
            }
            GlobalImage.InitLabelImageData();
        }
        /// <summary>
        /// Rebuilds all tabs and pages from GlobalVar.sysAreaGroups, skipping areas whose Users
        /// field does not list the current user. Each tab's Tag holds its index in sysAreaGroups,
        /// not its place in menuButton, which differs once any area is skipped.
        /// </summary>
        private void CreateMenuButton()
        {
            ClearMenuButtons();

            for (int i = 0; i < GlobalVar.sysAreaGroups.Count; i++)
            {
                // Users is a '|'-separated list compared token by token. For example, "admin|op1"
                // admits "op1" but not "op".
                if (!GlobalVar.sysAreaGroups[i].Users.Split('|').Contains(GlobalVar.sysUser.UserName))
                {
                    continue;
                }
                CreateOneMenuButtons(i);
            }
        }
        /// <summary>
        /// Empties the three parallel lists together, but only when pages exist. The current area
        /// name is cleared unless a new area is waiting to be selected, because SelectNewArea still
        /// needs that name.
        /// </summary>
        private void ClearMenuButtons()
        {
            if (_monitorPage.Count > 0)
            {
                _monitorPage.Clear();
                dp.Children.Clear();

                if (menuButton.Count > 0)
                    menuButton.Clear();
                if (_monitorPage.Count > 0)
                    _monitorPage.Clear();

                if(!GlobalVar.createNewArea)
                    GlobalVar.SetCurrAreaName("");
            }
        }

        /// <summary>
        /// Adds the tab, its place in the dock panel and its page in the same order. This keeps
        /// menuButton, dp.Children and _monitorPage index-aligned, which MenuButton_Click and
        /// DelOneMenuButton depend on.
        /// </summary>
        private void CreateOneMenuButtons(int i)
        {
            var tmpBtn = CreateOneMenuButton(i);
            tmpBtn.Click += MenuButton_Click;
            menuButton.Add(tmpBtn);
            dp.Children.Add(tmpBtn);
            // The area name is passed twice to the page constructor and once more as the AreaClass
            // key.
            _monitorPage.Add(new AreaClass(new UCDevShowPage(GlobalVar.sysAreaGroups[i].AreaName, GlobalVar.sysAreaGroups[i].AreaName), GlobalVar.sysAreaGroups[i].AreaName));

        }
        /// <summary>
        /// The tag parameter is an index into GlobalVar.sysAreaGroups and must be in range. The
        /// button shows a DeviceAreaData holding the area name through the not-selected template.
        /// </summary>
        private Button CreateOneMenuButton(int tag)
        {
            return new Button()
            {
                BorderThickness = new System.Windows.Thickness(0),
                Padding = new System.Windows.Thickness(0),
                Height = 34,
                Margin = new System.Windows.Thickness(3, 1, 3, 1),
                Content = new DeviceAreaData() { AreaName = GlobalVar.sysAreaGroups[tag].AreaName },
                Tag = tag,                             
                ContentTemplate = (System.Windows.DataTemplate)FindResource("DevMenuButtonNotSelect")
            };
        }
        /// <summary>
        /// Adds tabs only for visible areas that have no tab yet, found by comparing names against
        /// each tab's DeviceAreaData. Existing tabs keep their place, so the current selection
        /// survives. It returns at once when there are already at least as many tabs as areas.
        /// </summary>
        private void AddMenuButton()
        {
            if (menuButton.Count >= GlobalVar.sysAreaGroups.Count)
                return;

            int i = 0;
            int j = 0;
            string areaName = string.Empty;
            DeviceNodeClass item = null;

            for (i = 0; i < GlobalVar.sysAreaGroups.Count; i++)
            {
                // As in CreateMenuButton, only areas whose Users list contains the current user
                // get a tab and a page.
                if (!GlobalVar.sysAreaGroups[i].Users.Split('|').Contains(GlobalVar.sysUser.UserName))
                    continue;
                for (j = 0; j < menuButton.Count; j++)
                {
                    areaName = (menuButton[j].Content as DeviceAreaData).AreaName;
                    if (GlobalVar.sysAreaGroups[i].AreaName == areaName)
                    {
                        break;
                    }
                }
                // j below the tab count means the loop broke on a match, so this area already has
                // a tab.
                if (j != menuButton.Count) 
                    continue; 

                CreateOneMenuButtons(i);

                // A new, empty node object is registered as the label image data of the area just
                // added.
                item = new DeviceNodeClass();
                GlobalImage.AddLabelImageData(GlobalVar.sysAreaGroups[i].AreaName, GlobalVar.sysAreaGroups[i].ID, item);
            }
        }
        /// <summary>
        /// Removes the same index from all three lists to keep them aligned. The index must be
        /// valid in each list.
        /// </summary>
        private void DelOneMenuButton(int i)
        {
            _monitorPage.RemoveAt(i);
            dp.Children.RemoveAt(i);
            menuButton.RemoveAt(i);
        }
        /// <summary>
        /// Runs only when there are more tabs than areas in sysAreaGroups. For each area whose name
        /// matches no tab, it calls DelOneMenuButton with that area's index.
        /// </summary>
        private void DelMenuButton()
        {
            if (menuButton.Count <= GlobalVar.sysAreaGroups.Count)
                return;

            int i = 0;
            int j = 0;

            for (i = 0; i < GlobalVar.sysAreaGroups.Count; i++)
            {
                for (j = 0; j < menuButton.Count; j++)
                {
                    string areaName = (menuButton[j].Content as DeviceAreaData).AreaName;
                    if (GlobalVar.sysAreaGroups[i].AreaName == areaName)
                    {
                        break;
                    }
                }
                if (j != menuButton.Count) 
                    continue; 

                DelOneMenuButton(i); 
            }
        }
        /// <summary>
        /// Every tab, the clicked one included, is reset to the not-selected template first, and
        /// then the clicked tab alone is marked selected.
        /// </summary>
        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            for (int j = 0; j < menuButton.Count; j++)
                menuButton[j].ContentTemplate = (System.Windows.DataTemplate)FindResource("DevMenuButtonNotSelect");
            b.ContentTemplate = (System.Windows.DataTemplate)FindResource("DevMenuButtonSelect");
            // The page index is the tab's place in menuButton, which lines up with _monitorPage;
            // Tag holds the area's index, which differs once an area has no tab.
            _pageIndex = menuButton.IndexOf(b);
            ShowPage(_pageIndex);
            // Updates the global current area after the page switch, so the current-area commands
            // act on the area shown.
            GlobalVar.SetCurrAreaName(((DeviceAreaData)b.Content).AreaName);
        }
        /// <summary>
        /// The main button always goes back to the first tab.
        /// </summary>
        private void btnMain_Click(object sender, RoutedEventArgs e)
        {
            SelectMainArea();
        }
        /// <summary>
        /// Does nothing when there are no pages. An index past the end shows the last page; for
        /// example, with 3 pages an index of 5 shows page 2. Only the local copy is clamped, so
        /// _pageIndex keeps its value. A negative index is not clamped here.
        /// </summary>
        void ShowPage(int index)
        {
            if (_monitorPage.Count == 0)
                return;
            if (_monitorPage.Count <= index)
                index = _monitorPage.Count - 1;
            ptcMonitor.ShowPage(_monitorPage[index].UcPage);
        }
        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {

            // Wraps backwards: with 3 pages, stepping back from 0 gives -1, which becomes 2.
            _pageIndex--;
            if (_pageIndex > _monitorPage.Count || _pageIndex < 0)
                _pageIndex = _monitorPage.Count - 1;
            ShowPage(_pageIndex);
        }
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {

            // Wraps forwards: with 3 pages, stepping on from 2 gives 3, which equals the count and
            // becomes 0. With no pages, _pageIndex goes from 0 to 1 and ShowPage returns early.
            _pageIndex++;
            if (_pageIndex == _monitorPage.Count)
                _pageIndex = 0;
            ShowPage(_pageIndex);
        }

        /// <summary>
        /// A dialog result of false means nothing was added. Otherwise new tabs are appended, the
        /// button states are recomputed, and the permission limits are applied again because
        /// ButtonIsEnable may have re-enabled them.
        /// </summary>
        private void btnAddArea_Click(object sender, RoutedEventArgs e)
        {
            AddAreaWindow nw = new AddAreaWindow();
            nw.ShowDialog();
            if (nw.DialogResult == false)
                return;

            AddMenuButton();
            ButtonIsEnable();
            if (GlobalVar.sysUser.PermissionLevelStr == "观察者") FunctionButtonEnabled(false);
        }

        /// <summary>
        /// The dialog receives the current area name. After a confirmed add, device and label data
        /// are reloaded and the current page is redrawn so the new node appears.
        /// </summary>
        private void btnAddDev_Click(object sender, RoutedEventArgs e)
        {
            AddDevWindow nw = new AddDevWindow(GlobalVar.gCurrAreaName);
            nw.ShowDialog();
            if (nw.DialogResult == false)
                return;
            GlobalVar.GetDeviceAllData();
            GlobalImage.InitLabelImageData();
            ShowPage(_pageIndex);
        }
        /// <summary>
        /// Writes every device row to a 9-column sheet whose layout BtnImportDev_Click reads back:
        /// sequence number, area, IP or MAC, name, channel, node type, three image fields. The
        /// address column holds IP in private-network mode (PublicNetwork 0) and MAC otherwise.
        /// </summary>
        private void BtnExportDev_Click(object sender, RoutedEventArgs e)
        {
            WinText win = new WinText("提示：", "是否导出设备信息？");
            win.ShowDialog();
            if (win.DialogResult == false)
                return;

            List<string> headerList = new List<string>();
            List<string> excelStrings = new List<string>();
            headerList.Add("序号");
            headerList.Add("区域名");
            if (GlobalVar.sysParam.PublicNetwork == 0)
                headerList.Add("设备IP");
            else
                headerList.Add("设备MAC");
            headerList.Add("设备名");
            headerList.Add("通道号");
            headerList.Add("节点类型");
            headerList.Add("断开图标");
            headerList.Add("吸合图标");
            headerList.Add("离线图标");
            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            List<SysDeviceManage> listNode = sysDeviceManageCtl.QueryDataList();

            CExcelControl.CreateDir(dir);
            string dirStr = dir;
            string fileName = "DevData.xls";
            // FilterIndex is 1-based, so 2 preselects "All files". The user can therefore type any
            // name, which is why the ".xls" check follows.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "txt files (*.xls)|*.xls|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = fileName;
            DialogResult res = saveFileDialog.ShowDialog();
            if (res != System.Windows.Forms.DialogResult.OK)
                return;

            string fullFileName = saveFileDialog.FileName;
            // Only checks that ".xls" appears somewhere in the path. For example, "DevData.xlsx"
            // passes.
            if (!fullFileName.Contains(".xls"))
            {
                System.Windows.Forms.MessageBox.Show("文件尾缀必须为\".xls\"");
                return;
            }
            try
            {
                CExcelControl excelDevInfo = new CExcelControl(dirStr, headerList, fileName);
                int i = 0;
                // excelStrings is reused for each row and cleared first, so each DataWrite call
                // gets exactly the 9 cells of one device.
                foreach (var node in listNode)
                {
                    if (excelStrings.Count > 0)
                        excelStrings.Clear();

                    i++;
                    excelStrings.Add(i.ToString());
                    excelStrings.Add(node.AreaName);
                    if (GlobalVar.sysParam.PublicNetwork == 0)
                        excelStrings.Add(node.DevIP);
                    else
                        excelStrings.Add(node.DeviceMac);
                    excelStrings.Add(node.NodeName);
                    excelStrings.Add(node.NodeCH.ToString());
                    // The node type is written as the EDeviceType member name. The import turns
                    // that text back into a number with OtherConvert.GetDevType.
                    excelStrings.Add(((EDeviceType)(node.NodeType)).ToString());
                    // Image fields are written in the order OpenImage, CloseImage, NodeOffImage.
                    // The import reads columns 6, 7 and 8 back into the same fields, so a round
                    // trip keeps them matched.
                    excelStrings.Add(node.OpenImage);
                    excelStrings.Add(node.CloseImage);
                    excelStrings.Add(node.NodeOffImage);
                    excelDevInfo.DataWrite(excelStrings);

                }
                excelDevInfo.Write2File(fullFileName);
                System.Windows.MessageBox.Show("文件已导出到："+ fullFileName);
            }
            catch
            {
                // Any failure while building or writing the workbook ends up here, and it is
                // reported as a file that is already open.
                System.Windows.MessageBox.Show("同名文件可能已被打开！");
            }
        }

        /// <summary>
        /// Reads a DevData sheet and inserts or updates one device per row. Two prompts decide
        /// whether existing devices are overwritten and whether unknown areas are created.
        /// Afterwards area, tab, device and label data are reloaded so new areas and nodes show up.
        /// </summary>
        private void BtnImportDev_Click(object sender, RoutedEventArgs e)
        {
            string strInfo = "";
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = "请选择文件";
            fileDialog.Filter = "所有文件(*xls*)|*.xls*";
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            string fileName = fileDialog.FileName;
            // The chosen path must contain "DevData", matching the default export name. Checking
            // the name is the only file-type check before the sheet is parsed.
            if (!fileName.Contains("DevData"))
            {
                System.Windows.MessageBox.Show("请选择设备信息文件，文件名，前缀固定为 DevData");
                return;
            }
            // 是否覆盖以前的数据
            bool isUpdatePrevData = false;
            var resultRet = System.Windows.MessageBox.Show("是否覆盖以前的数据？", "提示：", System.Windows.MessageBoxButton.YesNo);
            if (resultRet == System.Windows.MessageBoxResult.Yes)
                isUpdatePrevData = true;

            // 分区不存在时，是否创建
            bool isCreateMissArea = false;
            resultRet = System.Windows.MessageBox.Show("是否创建不存在的分区？", "提示：", System.Windows.MessageBoxButton.YesNo);
            if (resultRet == System.Windows.MessageBoxResult.Yes)
                isCreateMissArea = true;

            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            SysDeviceManage sys = null;

            SysAreaGroupCtl sysAreaGroupCtl = new SysAreaGroupCtl();
            // Maps area name to area row, used to fill AreaID. It is queried again after an area
            // is created so the new row can be looked up.
            Dictionary<string, SysAreaGroup> dicAreaGroup = sysAreaGroupCtl.QueryDataDictionary();

            var excel = new CExcelControl(fileName);
            DataTable dt = excel.ExcelToDataTable("Sheet1", true);
            // Column count 9 matches the device export. A null table covers a file that could not
            // be read.
            if (dt == null || dt.Columns.Count != 9)
            {
                System.Windows.MessageBox.Show("导入的文件已被打开或数据格式错误！");
                return;
            }
            foreach(var tmpRow in dt.Rows)
            {
                DataRow row = tmpRow as DataRow;
                // A blank area name ends the import, so anything below the first such row is
                // ignored.
                if (row[1].ToString().Trim() == "")
                {
                    break;
                }
                try
                {
                    sys = new SysDeviceManage();
                    sys.AreaName = row[1].ToString();

                    if(isCreateMissArea)
                    {
                        bool ret = sysAreaGroupCtl.CheckAreaName(sys.AreaName);                         
                        if (!ret)
                        { 
                            var tmpArea = new SysAreaGroup() { AreaName = sys.AreaName, CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SysOpt = GlobalVar.sysUser.UserName, Remark = "导入设备时，自动创建" };
                            ret = sysAreaGroupCtl.InsertOneArea(tmpArea);                           
                            if (ret)
                            {
                                dicAreaGroup = sysAreaGroupCtl.QueryDataDictionary();
                            }                        
                        }                        
                    }
                    // Throws KeyNotFoundException when the area does not exist and was not
                    // created. The catch below then shows a data-error message and stops the loop.
                    sys.AreaID = dicAreaGroup[sys.AreaName].ID;

                    string tmpStr = row[2].ToString();
                    // IP is used only in private-network mode and only when the cell has a dot
                    // after its first character. Any other value, including an IP in
                    // public-network mode, is stored as MAC. The same test picks the lookup below.
                    if (GlobalVar.sysParam.PublicNetwork == 0 && tmpStr.IndexOf(".") > 0)
                        sys.DevIP = row[2].ToString();
                    else
                        sys.DeviceMac = row[2].ToString();
                    sys.NodeName = row[3].ToString();
                    // A non-numeric channel throws here and lands in the catch, which ends the
                    // whole import.
                    sys.NodeCH = Convert.ToInt32(row[4].ToString());
                    string nodeType = row[5].ToString();
                    sys.NodeType = Convert.ToInt32(OtherConvert.GetDevType(nodeType));
                    sys.OpenImage = row[6].ToString();
                    sys.CloseImage = row[7].ToString();
                    sys.NodeOffImage = row[8].ToString();
                    sys.CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    sys.SysOpt = GlobalVar.sysUser.UserName;
                    bool isUpdate = false;
                    SysDeviceManage sysFinded = null;
                    // An existing device is matched on address, channel and node type together,
                    // not on name.
                    if (GlobalVar.sysParam.PublicNetwork == 0 && tmpStr.IndexOf(".") > 0)
                        sysFinded = sysDeviceManageCtl.NetDeviceIsExistsExt(sys.DevIP, sys.NodeCH, sys.NodeType);
                    else
                        sysFinded = sysDeviceManageCtl.NetDeviceIsExistsExt2Mac (sys.DeviceMac, sys.NodeCH, sys.NodeType);


                    // With overwrite chosen, a match becomes an update that keeps the matched
                    // row's ID. Without overwrite, a match is reported and the row is skipped, and
                    // no insert is tried.
                    if (isUpdatePrevData)
                    {
                        if (sysFinded != null)
                        {
                            isUpdate = true;
                            sys.ID = sysFinded.ID;
                        }
                    }
                    else
                    {
                        if (sysFinded != null)
                        {
                            if (GlobalVar.sysParam.PublicNetwork == 0)
                                System.Windows.MessageBox.Show("IP：" + sys.DevIP + "  第" + sys.NodeCH + "通道  节点类型：" + OtherConvert.GetNodeTypeString(sys.NodeType) + "  已存在，节点名为：" + sysFinded.NodeName);
                            else
                                System.Windows.MessageBox.Show("MAC：" + sys.DeviceMac + "  第" + sys.NodeCH + "通道  节点类型：" + OtherConvert.GetNodeTypeString(sys.NodeType) + "  已存在，节点名为：" + sysFinded.NodeName);

                            continue;
                        }
                    }

                    if (!isUpdate)
                    {
                        // InsertOneNode returning false is reported as a duplicate device name.
                        // The loop then goes on to the next row.
                        var ret = sysDeviceManageCtl.InsertOneNode(sys);
                        if (!ret)
                        {
                            strInfo = "设备：" + sys.NodeName + " 信息有误，设备名已存在，请检查！";
                            System.Windows.MessageBox.Show(strInfo);
                        }
                    }
                    else
                    {
                        var ret = sysDeviceManageCtl.UpdateNodeAllParam(sys);
                        if (!ret)
                        {
                            strInfo = "更新 设备 " + sys.NodeName + " 的信息失败，请检查！";
                            System.Windows.MessageBox.Show(strInfo);
                        }
                    }
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    // The first row that throws stops the import. Rows already saved stay saved,
                    // and the completion message and reload below still run.
                    break;
                }
            }
            System.Windows.MessageBox.Show("数据导入完成！");
            // 重新加载
            GlobalVar.GetAreaAllData();
            // AddMenuButton runs after GetAreaAllData so areas created during the import get tabs.
            AddMenuButton();
            GlobalVar.GetDeviceAllData();
            GlobalImage.InitLabelImageData();
            ShowPage(_pageIndex);
        }

        /// <summary>
        /// Writes every timer entry to a 22-column sheet whose layout BtnImportTimeInfo_Click reads
        /// back: sequence number, start, end, node name, work mode, seven weekday fields and five
        /// time/state pairs.
        /// </summary>
        private void BtnExportTimeInfo_Click(object sender, RoutedEventArgs e)
        {
            WinText win = new WinText("提示：", "是否导出设备定时信息？");
            win.ShowDialog();
            if (win.DialogResult == false)
                return;

            List<string> headerList = new List<string>();
            List<string> excelStrings = new List<string>();
            headerList.Add("序号");
            headerList.Add("起始时间");
            headerList.Add("结束时间");
            headerList.Add("设备名");
            headerList.Add("工作模式");
            headerList.Add("周一");
            headerList.Add("周二");
            headerList.Add("周三");
            headerList.Add("周四");
            headerList.Add("周五");
            headerList.Add("周六");
            headerList.Add("周天");
            headerList.Add("时间1");
            headerList.Add("状态1");
            headerList.Add("时间2");
            headerList.Add("状态2");
            headerList.Add("时间3");
            headerList.Add("状态3");
            headerList.Add("时间4");
            headerList.Add("状态4");
            headerList.Add("时间5");
            headerList.Add("状态5");

            CExcelControl.CreateDir(dir);
            string dirStr = dir;
            string fileName = "DevTimeInfo.xls";
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "txt files (*.xls)|*.xls|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = fileName;
            DialogResult res = saveFileDialog.ShowDialog();
            if (res != System.Windows.Forms.DialogResult.OK)
                return;

            string fullFileName = saveFileDialog.FileName;
            if (!fullFileName.Contains(".xls"))
            {
                System.Windows.Forms.MessageBox.Show("文件尾缀必须为\".xls\"");
                return;
            }
            try
            {
                CExcelControl excelDevInfo = new CExcelControl(dirStr, headerList, fileName);
                SysTimeTriggerCtl sysTimeTriggerCtl = new SysTimeTriggerCtl();
                var listTimeTrigger = sysTimeTriggerCtl.QueryList();
                int i = 0;
                foreach (var one in listTimeTrigger)
                {
                    if (excelStrings.Count > 0)
                        excelStrings.Clear();

                    i++;
                    excelStrings.Add(i.ToString());
                    excelStrings.Add(one.StartTime);
                    excelStrings.Add(one.EndTime);
                    excelStrings.Add(one.NodeName);
                    excelStrings.Add(one.WorkModeStr);
                    excelStrings.Add(one.Week1);
                    excelStrings.Add(one.Week2);
                    excelStrings.Add(one.Week3);
                    excelStrings.Add(one.Week4);
                    excelStrings.Add(one.Week5);
                    excelStrings.Add(one.Week6);
                    excelStrings.Add(one.Week7);
                    excelStrings.Add(one.DOTime1);
                    excelStrings.Add(one.DOState1Str);
                    excelStrings.Add(one.DOTime2);
                    excelStrings.Add(one.DOState2Str);
                    excelStrings.Add(one.DOTime3);
                    excelStrings.Add(one.DOState3Str);
                    excelStrings.Add(one.DOTime4);
                    excelStrings.Add(one.DOState4Str);
                    excelStrings.Add(one.DOTime5);
                    excelStrings.Add(one.DOState5Str);

                    excelDevInfo.DataWrite(excelStrings);

                }
                excelDevInfo.Write2File(fullFileName);
                System.Windows.MessageBox.Show("文件已导出到：" + fullFileName);
            }
            catch
            {
                System.Windows.MessageBox.Show("同名文件可能已被打开！");
            }
        }

        /// <summary>
        /// Reads a DevTimeInfo sheet and inserts one timer entry per row. It can first delete every
        /// existing entry, and it skips rows that repeat a stored entry for the same device.
        /// </summary>
        private void BtnImportTimeInfo_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = "请选择文件";
            fileDialog.Filter = "所有文件(*xls*)|*.xls*";
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            string fileName = fileDialog.FileName;
            if (!fileName.Contains("DevTimeInfo"))
            {
                System.Windows.MessageBox.Show("请选择定时信息文件，文件名，前缀固定为 DevTimeInfo");
                return;
            }

            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            var listNode = sysDeviceManageCtl.QueryDataList();

            SysTimeTrigger stt = null;
            SysTimeTriggerCtl sysTimeTriggerCtl = new SysTimeTriggerCtl();

            var excel = new CExcelControl(fileName);
            DataTable dt = excel.ExcelToDataTable("Sheet1", true);

            // 22 columns: 1 sequence + 2 dates + node name + work mode + 7 weekdays + 5×2
            // time/state cells = 22.
            if (dt == null || dt.Columns.Count != 22)
            {
                System.Windows.MessageBox.Show("导入的文件已被打开或数据格式错误！");
                return;
            }

            // 先清除旧的定时信息
            var rt = System.Windows.MessageBox.Show("是否先清除所有的旧定时信息？", "提示：", System.Windows.MessageBoxButton.YesNo);
            // Deleting all entries happens after the format check but before any row is parsed. A
            // row that fails later leaves the table partly refilled.
            if (rt == System.Windows.MessageBoxResult.Yes)
            {
                sysTimeTriggerCtl.DeleteAllRow();
            }
            foreach (var tmpRow in dt.Rows)
            {
                DataRow row = tmpRow as DataRow;
                // Column 0 holds only the sequence number, used in the error message. Parsing
                // starts at column 1 and each index++ moves one column to the right, ending on
                // column 21.
                int index = 1;
                if (row[index].ToString().Trim() == "")
                {
                    break;
                }
                try
                {
                    stt = new SysTimeTrigger();
                    // The start keeps only the date. The end is given 23:59:59 so the whole last
                    // day is included; for example, an end cell holding a date becomes that date
                    // at 23:59:59.
                    stt.StartTime = Convert.ToDateTime(row[index++].ToString()).ToString("yyyy-MM-dd");
                    stt.EndTime = Convert.ToDateTime(row[index++].ToString()).ToString("yyyy-MM-dd 23:59:59");
                    stt.NodeName = row[index++].ToString();
                    // Node names are resolved against the device list loaded once before the loop.
                    // An ID of 0 means the name was not found, and the whole import stops there.
                    int devId = OtherConvert.GetNodeID(listNode, stt.NodeName);
                    if (devId == 0)
                    {
                        System.Windows.MessageBox.Show("请检查系统是否存在 \"" + stt.NodeName + "\" 节点！");
                        return;
                    }
                    stt.DevID = (uint)devId;
                    stt.WorkModeStr = row[index++].ToString();
                    stt.Week1 = row[index++].ToString();
                    stt.Week2 = row[index++].ToString();
                    stt.Week3 = row[index++].ToString();
                    stt.Week4 = row[index++].ToString();
                    stt.Week5 = row[index++].ToString();
                    stt.Week6 = row[index++].ToString();
                    stt.Week7 = row[index++].ToString();
                    stt.DOTime1 = row[index++].ToString();
                    stt.DOState1Str = row[index++].ToString();
                    stt.DOTime2 = row[index++].ToString();
                    stt.DOState2Str = row[index++].ToString();
                    stt.DOTime3 = row[index++].ToString();
                    stt.DOState3Str = row[index++].ToString();
                    stt.DOTime4 = row[index++].ToString();
                    stt.DOState4Str = row[index++].ToString();
                    stt.DOTime5 = row[index++].ToString();
                    stt.DOState5Str = row[index++].ToString();
                    stt.CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    stt.SysOpt = GlobalVar.sysUser.UserName;

                    // Only entries of the same device are fetched. The row is skipped when one of
                    // them equals it on work mode, all weekday fields and all five time/state
                    // pairs; start and end dates are not compared.
                    var listTime = sysTimeTriggerCtl.QueryList(" DevID=" + stt.DevID.ToString() + " ");
                    if (listTime.Exists(o => o.DevID == stt.DevID && o.WorkMode == stt.WorkMode
                        && o.Week1 == stt.Week1 && o.Week2 == stt.Week2 && o.Week3 == stt.Week3 && o.Week4 == stt.Week4 && o.Week5 == stt.Week5 && o.Week6 == stt.Week6 && o.Week7 == stt.Week7
                        && o.DOTime1 == stt.DOTime1 && o.DOState1 == stt.DOState1 && o.DOTime2 == stt.DOTime2 && o.DOState2 == stt.DOState2 && o.DOTime3 == stt.DOTime3 && o.DOState3 == stt.DOState3
                        && o.DOTime4 == stt.DOTime4 && o.DOState4 == stt.DOState4 && o.DOTime5 == stt.DOTime5 && o.DOState5 == stt.DOState5
                        ))
                    {
                        continue;
                    }
                    var ret = sysTimeTriggerCtl.InsertOneRow(stt);
                    if (!ret)
                    {
                        // A failed insert is reported using the row's sequence cell and the loop
                        // goes on. A thrown exception instead stops the import in the catch below.
                        System.Windows.MessageBox.Show("第 " + row[0].ToString() + " 数据有误，请检查！");
                    }
                }
                catch
                {
                    System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    return;
                }
            }
            System.Windows.MessageBox.Show("数据导入完成！");
        }

        /// <summary>
        /// Writes every strategy to a 6-column sheet: sequence, source node, range, action, target,
        /// remark. The first row's remark holds the allowed range and action texts, and later rows
        /// say "同上" in that column.
        /// </summary>
        private void BtnExportStrategy_Click(object sender, RoutedEventArgs e)
        {
            WinText win = new WinText("提示：", "是否导出策略组信息？");
            win.ShowDialog();
            if (win.DialogResult == false)
                return;

            string comment = "触发范围可填：触发指定输出节点、触发指定IP的所有输出、触发指定区域的所有输出、触发当前系统的所有输出；\r\n触发动作可填：" +
                    "正序联动触发、反序联动触发、高电平触发吸合、高电平触发断开、低电平触发吸合、低电平触发断开、高电平触发输出状态反转、低电平触发输出状态反转";

            List<string> headerList = new List<string>();
            List<string> excelStrings = new List<string>();
            headerList.Add("序号");
            headerList.Add("触发节点(只限输入节点)");
            headerList.Add("触发范围");
            headerList.Add("触发动作");
            headerList.Add("触发对象(只限输出节点)");
            headerList.Add("备注");
            SysStrategyCtl sysStrategyCtl = new SysStrategyCtl();
            List<SysStrategy> listNode = sysStrategyCtl.QueryList();

            CExcelControl.CreateDir(dir);
            string dirStr = dir;
            string fileName = "StrategyData.xls";
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "txt files (*.xls)|*.xls|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = fileName;
            DialogResult res = saveFileDialog.ShowDialog();
            if (res != System.Windows.Forms.DialogResult.OK)
                return;

            string fullFileName = saveFileDialog.FileName;
            if (!fullFileName.Contains(".xls"))
            {
                System.Windows.Forms.MessageBox.Show("文件尾缀必须为\".xls\"");
                return;
            }
            try
            {
                CExcelControl excelDevInfo = new CExcelControl(dirStr, headerList, fileName);
                int i = 0;
                foreach (var node in listNode)
                {
                    if (excelStrings.Count > 0)
                        excelStrings.Clear();

                    i++;
                    excelStrings.Add(i.ToString());
                    excelStrings.Add(node.SourceNodeName);
                    excelStrings.Add(node.TriggerRangeStr);
                    excelStrings.Add(node.TriggerActionStr);
                    // The target column depends on the range: node name for a single output,
                    // device IP for outputs by IP, area name for an area, and fixed text for the
                    // whole system.
                    if (node.TriggerRange == (int)ETriggerRange.TriggerOutpuDev)
                    {
                        excelStrings.Add(node.ObjectNodeName);
                    }
                    else if (node.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByIP)
                    {
                        excelStrings.Add(node.ObjectDeviceIP);
                    }
                    else if (node.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByRealArea)
                    {
                        excelStrings.Add(node.ObjectAreaName);
                    }
                    else
                    {
                        excelStrings.Add("触发当前系统的所有输出");
                    }

                    if (i == 1)
                    {
                        excelStrings.Add(comment);
                    }
                    else
                        excelStrings.Add("同上");

                    excelDevInfo.DataWrite(excelStrings);
                }
                // With no strategies, one placeholder row of blank cells still carries the remark
                // text, so the file can serve as a template. excelStrings is still empty here
                // because the loop never ran.
                if (listNode.Count == 0)
                {
                    i++;
                    excelStrings.Add(i.ToString());
                    excelStrings.Add(" ");
                    excelStrings.Add(" ");
                    excelStrings.Add(" ");
                    excelStrings.Add(" ");
                    excelStrings.Add(comment);
                    excelDevInfo.DataWrite(excelStrings);
                }
                excelDevInfo.Write2File(fullFileName);
                System.Windows.MessageBox.Show("文件已导出到：" + fullFileName);
            }
            catch
            {
                System.Windows.MessageBox.Show("同名文件可能已被打开！");
            }
        }

        /// <summary>
        /// Reads a StrategyData sheet and inserts one strategy per row, optionally after deleting
        /// all existing ones. Node and area names are resolved against lists loaded once before the
        /// loop. Unlike the other imports, the column count is not checked.
        /// </summary>
        private void BtnImportStrategy_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Title = "请选择文件";
            fileDialog.Filter = "所有文件(*xls*)|*.xls*";
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            string fileName = fileDialog.FileName;
            if (!fileName.Contains("StrategyData"))
            {
                System.Windows.MessageBox.Show("请选择策略数据文件，文件名，前缀固定为 StrategyData");
                return;
            }

            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();
            var listNode = sysDeviceManageCtl.QueryDataList();

            SysAreaGroupCtl sysAreaGroupCtl = new SysAreaGroupCtl();
            var listArea = sysAreaGroupCtl.QueryDataList();

            var excel = new CExcelControl(fileName);
            DataTable dt = excel.ExcelToDataTable("Sheet1", true);

            if (dt == null)
            {
                System.Windows.MessageBox.Show("导入的文件已被打开或数据格式错误！");
                return;
            }

            // 先清除旧的数据
            SysStrategy ssy = null;
            SysStrategyCtl sysStrategyCtl = new SysStrategyCtl();
            var rt = System.Windows.MessageBox.Show("是否先清除所有的旧策略？", "提示：", System.Windows.MessageBoxButton.YesNo);
            if (rt == System.Windows.MessageBoxResult.Yes)
            {
                sysStrategyCtl.DeleteAllRow();
            }
            // Columns read: 1 source node, 2 range, 3 action, 4 target. The target is read only
            // for the node, IP and area ranges.
            foreach (var tmpRow in dt.Rows)
            {
                DataRow row = tmpRow as DataRow;
                int index = 1;
                if (row[index].ToString().Trim() == "")
                {
                    break;
                }
                try
                {
                    ssy = new SysStrategy();
                    // The source name is looked up before index is advanced, and the same cell is
                    // then stored as the name. An ID of 0 stops the whole import, leaving earlier
                    // rows saved.
                    ssy.SourceNodeID = OtherConvert.GetNodeID(listNode, row[index].ToString());
                    if (ssy.SourceNodeID == 0)
                    {
                        System.Windows.MessageBox.Show("触发节点名 异常，请检查");
                        return;
                    }

                    ssy.SourceNodeName = row[index++].ToString();
                    ssy.TriggerRange = OtherConvert.GetTriggerRange(row[index++].ToString());
                    ssy.TriggerAction = OtherConvert.GetTriggerAction(row[index++].ToString());

                    if (ssy.TriggerRange == (int)ETriggerRange.TriggerOutpuDev)
                    {
                        // For a single-output target the node must exist, or the import stops just
                        // as for an unknown source.
                        ssy.ObjectNodeID = OtherConvert.GetNodeID(listNode, row[index].ToString());
                        if (ssy.ObjectNodeID == 0)
                        {
                            System.Windows.MessageBox.Show("触发对象 异常，请检查");
                            return;
                        }
                        ssy.ObjectNodeName = row[index++].ToString();
                    }
                    else if (ssy.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByIP)
                    {
                        ssy.ObjectDeviceIP = row[index++].ToString();
                    }
                    else if (ssy.TriggerRange == (int)ETriggerRange.TriggerOutpuDevByRealArea)
                    {
                        string area = row[index++].ToString();
                        // If no area has this name, ObjectAreaID and ObjectAreaName keep their
                        // defaults and the row is still inserted.
                        foreach (var tmpArea in listArea)
                        {
                            if (tmpArea.AreaName != area)
                                continue;
                            ssy.ObjectAreaID = tmpArea.ID;
                            ssy.ObjectAreaName = area;
                        }
                    }
                    ssy.SysOpt = GlobalVar.sysUser.UserName;

                    // The duplicate check compares source, target node, target IP, target area,
                    // action and range. An identical strategy is skipped even when the delete-all
                    // prompt was declined.
                    var listTmp = sysStrategyCtl.QueryList(" SourceNodeID=" + ssy.SourceNodeID.ToString() + " ");
                    if (listTmp.Exists(o => o.SourceNodeID == ssy.SourceNodeID && o.ObjectNodeID == ssy.ObjectNodeID && o.ObjectDeviceIP == ssy.ObjectDeviceIP && o.ObjectAreaID == ssy.ObjectAreaID && o.TriggerAction == ssy.TriggerAction && o.TriggerRange == ssy.TriggerRange
                        ))
                    {
                        continue;
                    }
                    var ret = sysStrategyCtl.InsertOneRow(ssy);
                    if (!ret)
                    {
                        System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    }
                }
                catch
                {
                    System.Windows.MessageBox.Show("表格数据有误，请检查！");
                    return;
                }
            }
            System.Windows.MessageBox.Show("数据导入完成！");
        }
        /// <summary>
        /// Runs forever on the background thread, once every 500 ms. The clear-alarm button is
        /// enabled only when alarm voice is on, at least one alarm entry is enabled, and some
        /// enabled entry's source node is among the devices returned for the current user's filter.
        /// </summary>
        private void CheckIsSystemAlarmVoice2Button()
        {
            SysAlarmVoiceCtl sysAlarmVoiceCtl = new SysAlarmVoiceCtl();
            SysDeviceManageCtl sysDeviceManageCtl = new SysDeviceManageCtl();

            while (true)
            {
                Thread.Sleep(500);
                // The flag is cleared before the redraw is queued, so one request causes one
                // redraw.
                if (GlobalVar.gUpdateWindows)
                {
                    GlobalVar.gUpdateWindows = false;
                    // The page control belongs to the UI thread.
                    Dispatcher.Invoke(new Action(() => ShowPage(_pageIndex)));
                }
                if (!GlobalVar.IsSystemAlarmVoice)
                {
                    bec.ButtonEnable = false;
                    continue;
                }
                var listAlarmVoice = sysAlarmVoiceCtl.QueryList();
                var listAlarm = listAlarmVoice.Where(o => o.IsEnabled == 1).ToList();
                if (listAlarm.Count == 0)
                {
                    bec.ButtonEnable = false;
                    continue;
                }
                var listDev = sysDeviceManageCtl.QueryDataList(GlobalVar.GetUsersFilter());

                // The first enabled alarm whose source device is visible sets true and ends the
                // loop. Misses before it set false. For example, with enabled sources 7 and 9 and
                // only device 9 visible, the value goes false and then true.
                foreach (var node in listAlarm)
                {
                    if (listDev.Where(o => o.ID == node.SourceNodeID).ToList().Count == 0)
                    {
                        bec.ButtonEnable = false;
                        continue;
                    }
                    bec.ButtonEnable = true;
                    break;
                }

            }
        }
        /// <summary>
        /// Does nothing when alarm voice is off in the system parameters. Otherwise all alarms are
        /// cleared through GlobalVar and a confirmation is shown.
        /// </summary>
        private void BtnClearAlarm_Click(object sender, RoutedEventArgs e)
        {
            if (GlobalVar.sysParam.IsSystemAlarmVoice == 0)
                return;

            GlobalVar.ClearAllAlarm();
            System.Windows.MessageBox.Show("已清除报警信息！");
        }
        /// <summary>
        /// Turns the bool returned by the output commands into a success or failure message.
        /// </summary>
        private void ShowExecCmdResult(bool ret)
        {
            if (ret)
            {
                System.Windows.MessageBox.Show("控制指令添加成功！");
            }
            else
            {
                System.Windows.MessageBox.Show("控制指令添加失败！");
            }
        }
        /// <summary>
        /// Each output command asks for Yes first. Any other answer, including closing the box,
        /// cancels.
        /// </summary>
        private void BtnAllClose_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否吸合系统所有输出？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;

            ShowExecCmdResult(GlobalVar.AllOutputClose());
        }

        private void BtnAllOpen_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否断开系统所有输出？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;
            ShowExecCmdResult(GlobalVar.AllOutputOpen());
        }

        private void BtnCurrAreaClose_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否吸合当前区域所有输出？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;
            ShowExecCmdResult(GlobalVar.CurrAreaAllOutputClose());
        }

        private void BtnCurrAreaOpen_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否断开当前区域所有输出？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;
            ShowExecCmdResult(GlobalVar.CurrAreaAllOutputOpen());
        }

        private void BtnSystemAllDefaultAction_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行系统所有输出的默认动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;

            // System-wide commands pass 0 as the area ID and the current-area versions pass
            // GetAreaId(). Jog-close calls pass 1 as the second argument where jog-open and
            // default-action calls pass 0.
            GlobalVar.AddGlobalControlCmd(ECtrlType.ctSystem, 0, "", 0, (int)EControlObject.DefaultAction, 100000);  
        }

        private void BtnSystemDotClose_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行系统所有输出的点动关动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;

            GlobalVar.AddGlobalControlCmd(ECtrlType.ctSystem, 1, "", 0, (int)EControlObject.PointClose, 100000);  
        }

        private void BtnSystemDotOpen_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行系统所有输出的点动开动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;

            GlobalVar.AddGlobalControlCmd(ECtrlType.ctSystem, 0, "", 0, (int)EControlObject.PointOpen, 100000);
        }

        private void BtnCurrAreaDefaultAction_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行当前分区所有输出的默认动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;

            // GetAreaId runs only after the user confirms, so the database lookup is skipped on
            // cancel.
            GlobalVar.AddGlobalControlCmd(ECtrlType.ctRealArea, 0, "", GetAreaId(), (int)EControlObject.DefaultAction, 100000);  
        }

        private void BtnCurrAreaDotClose_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行当前分区所有输出的点动关动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;
            GlobalVar.AddGlobalControlCmd(ECtrlType.ctRealArea, 1, "", GetAreaId(), (int)EControlObject.PointClose, 100000); 
        }

        private void BtnCurrAreaDotOpen_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行当前分区所有输出的点动开动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;
            GlobalVar.AddGlobalControlCmd(ECtrlType.ctRealArea, 0, "", GetAreaId(), (int)EControlObject.PointOpen, 100000); 
        }

        /// <summary>
        /// Looks up the ID of GlobalVar.gCurrAreaName by name. Single quotes are doubled so the
        /// name fits in the quoted SQL literal; for example, O'Neil becomes O''Neil. A null name is
        /// searched as empty. The first match is returned, and if nothing matches, indexing [0]
        /// throws.
        /// </summary>
        private int GetAreaId()
        {
            SysAreaGroupCtl sysAreaGroupCtl = new SysAreaGroupCtl();
            string areaName = (GlobalVar.gCurrAreaName ?? "").Replace("'", "''");
            var listArea = sysAreaGroupCtl.QueryDataList(" AreaName='" + areaName + "' ");

            return listArea[0].ID;
        }

        /// <summary>
        /// Sends the same system-wide default-action command as BtnSystemAllDefaultAction_Click.
        /// </summary>
        private void BtnDefaultAction_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行系统所有输出的默认动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;

            GlobalVar.AddGlobalControlCmd(ECtrlType.ctSystem, 0, "", 0, (int)EControlObject.DefaultAction, 100000);
        }

        /// <summary>
        /// Sends the same system-wide jog-open command as BtnSystemDotOpen_Click.
        /// </summary>
        private void BtnDotOpen_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行系统所有输出的点动开动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;

            GlobalVar.AddGlobalControlCmd(ECtrlType.ctSystem, 0, "", 0, (int)EControlObject.PointOpen, 100000);
        }

        /// <summary>
        /// Sends the same system-wide jog-close command as BtnSystemDotClose_Click, with 1 as the
        /// second argument.
        /// </summary>
        private void BtnDotClose_Click(object sender, RoutedEventArgs e)
        {
            var rt = System.Windows.MessageBox.Show("是否执行系统所有输出的点动关动作？", "提示：", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk);
            if (rt != System.Windows.MessageBoxResult.Yes)
                return;
            GlobalVar.AddGlobalControlCmd(ECtrlType.ctSystem, 1, "", 0, (int)EControlObject.PointClose, 100000);
        }
    }
}
