/*
 * Shows the device nodes of one area as label-image controls and provides toolbar actions for that
 * area. The two-argument constructor stores the area name, sets button captions from app config,
 * hides buttons whose config flag is not "true", and hooks Loaded. Each Loaded event rebuilds the
 * display from the global node table keyed by area name. When sysParam.IsSubArea is 1, nodes are
 * grouped into a grid of sub-area panels; otherwise they go into one panel. Button handlers ask
 * for a Yes/No confirmation, then queue area-wide control commands or open dialogs for adding
 * nodes or sub-areas.
 */
using DeviceInfoLib.DirEnum;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace UCLib.monitoring
{
    /// <summary>
    /// UCDevShowPage.xaml 的交互逻辑
    /// </summary>
    public partial class UCDevShowPage : UserControl
    {
        /// <summary>
        /// Key into DCL.GlobalImage.gDeviceNodeShow used when building the display. It stays empty
        /// under the parameterless constructor.
        /// </summary>
        private string _areaName = "";

        /// <summary>
        /// Caption objects used as button Content. The four open/close captions are replaced in the
        /// constructor from config, while these three keep their literal text.
        /// </summary>
        private UCBaseLib.BaseClass.ButtonCaption AddSubAreaText = new UCBaseLib.BaseClass.ButtonCaption { Text = "添加子区域" };

        private UCBaseLib.BaseClass.ButtonCaption AddDevText = new UCBaseLib.BaseClass.ButtonCaption { Text = "添加节点" };

        private UCBaseLib.BaseClass.ButtonCaption DefaultActionText = new UCBaseLib.BaseClass.ButtonCaption { Text = "默认动作" };

        private UCBaseLib.BaseClass.ButtonCaption AllCloseText = new UCBaseLib.BaseClass.ButtonCaption { Text = "全关" };

        private UCBaseLib.BaseClass.ButtonCaption AllOpenText = new UCBaseLib.BaseClass.ButtonCaption { Text = "全开" };

        private UCBaseLib.BaseClass.ButtonCaption DotOpenText = new UCBaseLib.BaseClass.ButtonCaption { Text = "点动开" };

        private UCBaseLib.BaseClass.ButtonCaption DotCloseText = new UCBaseLib.BaseClass.ButtonCaption { Text = "点动关" };

        /// <summary>
        /// Read from app config once per instance during field initialization. Only the exact
        /// string "true" keeps the matching button visible; any other value hides it.
        /// </summary>
        private string AreaDefaultActionButton = ConfigHelp.ConfigHelper.GetAppConfig("AreaDefaultActionButton");

        private string AreaCloseButton = ConfigHelp.ConfigHelper.GetAppConfig("AreaCloseButton");

        private string AreaOpenButton = ConfigHelp.ConfigHelper.GetAppConfig("AreaOpenButton");

        private string AreaDotOpenButton = ConfigHelp.ConfigHelper.GetAppConfig("AreaDotOpenButton");

        private string AreaDotCloseButton = ConfigHelp.ConfigHelper.GetAppConfig("AreaDotCloseButton");

        /// <summary>
        /// Parallel lists: element k of wraps, grids and laHeader belong to the same visible
        /// sub-area. They are indexed by the running index in the Loaded loop, not by position in
        /// the query result.
        /// </summary>
        private List<WrapPanel> wraps = new List<WrapPanel>();

        private List<Grid> grids = new List<Grid>();

        private List<Label> laHeader = new List<Label>();
        /// <summary>
        /// Builds only the XAML content; it hooks no Loaded handler and applies no captions or
        /// visibility flags.
        /// </summary>
        public UCDevShowPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// pageName is not used. Content is filled on Loaded rather than here.
        /// </summary>
        public UCDevShowPage(string pageName, string areaName):this()
        {
            _areaName = areaName;
            this.Loaded += UCDevShowPage_Loaded;
            AllCloseText.Text = ConfigHelp.ConfigHelper.GetAppConfig("BtnAllCloseText");
            AllOpenText.Text = ConfigHelp.ConfigHelper.GetAppConfig("BtnAllOpenText");
            DotOpenText.Text = ConfigHelp.ConfigHelper.GetAppConfig("BtnDotOpenText");
            DotCloseText.Text = ConfigHelp.ConfigHelper.GetAppConfig("BtnDotCloseText");
            btnAddSubArea.Content = AddSubAreaText;
            btnAddDev.Content = AddDevText;
            btnDefaultAction.Content = DefaultActionText;
            // Visibility.Hidden keeps the button's layout space, unlike Collapsed.
            if (AreaDefaultActionButton != "true")
                btnDefaultAction.Visibility = Visibility.Hidden;

            btnAllOpen.Content = AllOpenText;
            if (AreaOpenButton != "true")
                btnAllOpen.Visibility = Visibility.Hidden;

            btnAllClose.Content = AllCloseText;
            if (AreaCloseButton != "true")
                btnAllClose.Visibility = Visibility.Hidden;

            btnDotOpen.Content = DotOpenText;
            if (AreaDotOpenButton != "true")
                btnDotOpen.Visibility = Visibility.Hidden;

            btnDotClose.Content = DotCloseText;
            if (AreaDotCloseButton != "true")
                btnDotClose.Visibility = Visibility.Hidden;

        }

        private void UCDevShowPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Convert.ToInt32 throws FormatException on non-numeric config text and returns 0 for
            // null. The key is spelled as stored in config.
            int ImageHeight = System.Convert.ToInt32(ConfigHelp.ConfigHelper.GetAppConfig("ImageHeiht"));
            int ImageFontSize = System.Convert.ToInt32(ConfigHelp.ConfigHelper.GetAppConfig("ImageFontSize"));
            if (DCL.GlobalVar.sysParam.IsSubArea == 1)
            {
                // The parent area is found by DCL.GlobalVar.gCurrAreaName, not _areaName. If none
                // matches, the method returns before anything is built, and ShowAddSubAreaButton
                // is skipped as well.
                List<DeviceInfoLib.DBTable.SysAreaGroup> psys = DCL.GlobalVar.sysAreaGroups.Where(o => (o.AreaName == DCL.GlobalVar.gCurrAreaName)).ToList();
                if (psys.Count == 0)
                    return;
                int ParentAreaId = psys[0].ID;

                // Clearing these lists restarts index at zero so it lines up with the newly added
                // elements.
                if (wraps.Count > 0)
                    wraps.Clear();
                if (grids.Count > 0)
                    grids.Clear();
                if (laHeader.Count > 0)
                    laHeader.Clear();
                // The grid is emptied too, so a repeated Loaded does not pile up definitions and
                // sub-area panels.
                wpGrid.Children.Clear();
                wpGrid.ColumnDefinitions.Clear();
                wpGrid.RowDefinitions.Clear();

                int SubAreaNameFontSize = System.Convert.ToInt32(ConfigHelp.ConfigHelper.GetAppConfig("SubAreaNameFontSize"));

                DCL.DBTableCtl.SysSubAreaGroupCtl ctl = new DCL.DBTableCtl.SysSubAreaGroupCtl();
                // Filter text is built by concatenating the integer id, with the column name
                // exactly as spelled.
                List<DeviceInfoLib.DBTable.SysSubAreaGroup> ss = ctl.QueryList(" PaternAreaId=" + ParentAreaId.ToString() + " ");
                int Count = ss.Count;
                int index = 0;

                // Clamping to 1 prevents division by zero in the row count below.
                int ColumnsNum = System.Convert.ToInt32(ConfigHelp.ConfigHelper.GetAppConfig("SubregionColumnsNum"));
                if (ColumnsNum < 1)
                    ColumnsNum = 1;

                // Each logical column takes two grid columns: an Auto column for the panel and a
                // spacer wSeparated pixels wide. Panels therefore sit at even column indices.
                int wSeparated = System.Convert.ToInt32(ConfigHelp.ConfigHelper.GetAppConfig("SubregionApacing"));
                for (int i = 0; i < ColumnsNum; i++)
                {
                    wpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    wpGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(wSeparated) });
                }

                // Rounds up only when there is more than one column; with one column the division
                // is exact. Example: 7 sub-areas and 3 columns give 7/3 = 2 plus 1 for the
                // remainder, so 3 rows. Rows are sized for every queried sub-area, including any
                // later skipped for the user.
                int iRowNum = Count / ColumnsNum;
                if (ColumnsNum > 1)
                    iRowNum += (Count % ColumnsNum > 0) ? 1 : 0;

                for (int i = 0; i < iRowNum; i++)
                {
                    wpGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                int colIndex = 0;
                int rowIndex = 0;

                for (int i = 0; i < Count; i++)
                {
                    // Sub-areas whose '|'-separated Users list lacks the current user name are
                    // skipped without advancing index, colIndex or rowIndex, so visible panels
                    // pack together without gaps.
                    if (!ss[i].Users.Split('|').Contains(DCL.GlobalVar.sysUser.UserName))
                        continue;
                    grids.Add(new Grid { ShowGridLines = true });

                    grids[index].RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    grids[index].RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    // Row 0 holds the name label and row 1 the node panel. This fixed 30-pixel
                    // third row holds nothing and acts as spacing.
                    grids[index].RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });


                    laHeader.Add(new Label { FontSize = SubAreaNameFontSize });
                    laHeader[index].Content = ss[i].SubAreaName + ":";

                    grids[index].Children.Add(laHeader[index]);
                    Grid.SetRow(laHeader[index], 0);


                    wraps.Add(new WrapPanel(){Orientation = System.Windows.Controls.Orientation.Horizontal});

                    grids[index].Children.Add(wraps[index]);
                    Grid.SetRow(wraps[index], 1);

                    // An area with no entry in gDeviceNodeShow has no nodes, so its sub-areas stay
                    // empty.
                    List<DCL.DeviceNodeClass> ls = DCL.GlobalImage.gDeviceNodeShow.ContainsKey(_areaName) ? DCL.GlobalImage.gDeviceNodeShow[_areaName].Values.ToList() : new List<DCL.DeviceNodeClass>();
                    foreach (var n in ls)
                    {
                        // Only nodes whose SubAreaNameId equals this sub-area's ID appear here;
                        // nodes matching no listed sub-area are not shown in this mode.
                        if (n.SubAreaNameId != ss[i].ID)
                            continue;

                        // Sets these values on the shared node object itself before the image
                        // control is created from it.
                        n.ImageHeight = ImageHeight;
                        n.TbFontSize = ImageFontSize;
                        UCBaseLib.UCImage.UCLabelImage uci = new UCBaseLib.UCImage.UCLabelImage(n);
                        wraps[index].Children.Add(uci);
                    }

                    wpGrid.Children.Add(grids[index]);

                    Grid.SetRow(grids[index], rowIndex);
                    Grid.SetColumn(grids[index], colIndex);

                    // Steps by two to skip the spacer column. With 3 columns, colIndex goes 0, 2,
                    // 4, then 6 >= 6 resets it to 0 and moves to the next row.
                    colIndex += 2;
                    if (colIndex >= ColumnsNum * 2)
                    {
                        colIndex = 0;
                        rowIndex++;
                        if (rowIndex >= iRowNum)
                            rowIndex = 0;
                    }
                    index++;
                }
            }
            else
            {
                // In flat mode dp is cleared only when the area has an entry; otherwise its
                // existing children stay.
                if (DCL.GlobalImage.gDeviceNodeShow.ContainsKey(_areaName))
                {
                    dp.Children.Clear();

                    foreach (var node in DCL.GlobalImage.gDeviceNodeShow[_areaName].Values)
                    {

                        node.ImageHeight = ImageHeight;
                        node.TbFontSize = ImageFontSize;
                        UCBaseLib.UCImage.UCLabelImage uci = new UCBaseLib.UCImage.UCLabelImage(node);
                        dp.Children.Add(uci);
                    }
                }
            }
            // Runs after either layout mode, but not after the early return above.
            ShowAddSubAreaButton();
        }

        /// <summary>
        /// Reports the boolean result of the area-wide open/close calls as a success or failure
        /// message.
        /// </summary>
        private void ShowExecCmdResult(bool ret)
        {
            if (ret)
            {
                MessageBox.Show("控制指令添加成功！");
            }
            else
            {
                MessageBox.Show("控制指令添加失败！");
            }
        }

        /// <summary>
        /// Opens a modal AddDevWindow for the current area. Device data, then label image data, are
        /// reloaded and gUpdateWindows is set, unless DialogResult is false.
        /// </summary>
        private void AddNodes()
        {
            UCBaseLib.WindowClass.AddDevWindow w = new UCBaseLib.WindowClass.AddDevWindow(DCL.GlobalVar.gCurrAreaName);
            w.ShowDialog();
            if (w.DialogResult == false)
                return;

            DCL.GlobalVar.GetDeviceAllData();
            DCL.GlobalImage.InitLabelImageData();
            DCL.GlobalVar.gUpdateWindows = true;
        }

        private void AddScenario()
        {
        }
        /// <summary>
        /// Finds the current area's ID in the cached sysAreaGroups and opens AddAreaWindow in
        /// sub-area mode for it. This page is not rebuilt after the dialog closes.
        /// </summary>
        private void AddSubAreaName()
        {
            int ParentAreaId = 0;
            string tm = DCL.GlobalVar.gCurrAreaName;
            List<DeviceInfoLib.DBTable.SysAreaGroup> psys = DCL.GlobalVar.sysAreaGroups.Where(o => (o.AreaName == tm)).ToList();
            if (psys.Count == 0)
            {
                MessageBox.Show("当前区域名信息没找到！");
                return;

            }

            ParentAreaId = psys[0].ID;

            UCBaseLib.WindowClass.AddAreaWindow d = new UCBaseLib.WindowClass.AddAreaWindow(ParentAreaId, true);
            d.ShowDialog();
        }

        /// <summary>
        /// Dispatches on the menu item's Tag: 0 adds nodes, 1 adds a sub-area, and other values do
        /// nothing. Convert.ToInt32 accepts a numeric Tag string such as "0".
        /// </summary>
        private void AddDevs_Click(object sender, RoutedEventArgs e)
        {
            MenuItem el = sender as MenuItem;
            switch(System.Convert.ToInt32(el.Tag))
            {
                case 0:
                    AddNodes();
                    break;
                case 1:
                    AddSubAreaName();
                    break;
                case 2:
                    break;
            }
        }

        /// <summary>
        /// Only a Yes answer proceeds; the result of CurrAreaAllOutputOpen is then shown to the
        /// user.
        /// </summary>
        private void BtnAllOpen_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("是否断开当前区域所有输出？", "提示：", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (dr != MessageBoxResult.Yes)
                return;
            ShowExecCmdResult(DCL.GlobalVar.CurrAreaAllOutputOpen());
        }

        private void BtnAllClose_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("是否吸合当前区域所有输出？", "提示：", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (dr != MessageBoxResult.Yes)
                return;
            // Same flow as the open handler, using CurrAreaAllOutputClose.
            ShowExecCmdResult(DCL.GlobalVar.CurrAreaAllOutputClose());
        }

        private void BtnDefaultAction_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("是否执行当前分区所有输出的默认动作？", "提示：", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (dr != MessageBoxResult.Yes)
                return;
            // Queues an area-level DefaultAction command for the area ID returned by GetAreaId. No
            // result message is shown, unlike the all-open and all-close handlers.
            DCL.GlobalVar.AddGlobalControlCmd(ECtrlType.ctRealArea, 0, "", GetAreaId(), (int)EControlObject.DefaultAction, 100000);

        }

        /// <summary>
        /// Queries the database on every call, matching gCurrAreaName with single quotes doubled
        /// and null treated as empty, and returns the first row's ID. An empty result throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private int GetAreaId()
        {
            DCL.DBTableCtl.SysAreaGroupCtl ctl = new DCL.DBTableCtl.SysAreaGroupCtl();
            List<DeviceInfoLib.DBTable.SysAreaGroup> dps = ctl.QueryDataList(" AreaName='" + (DCL.GlobalVar.gCurrAreaName ?? "").Replace("'", "''") + "' ");
            return dps[0].ID;
        }

        private void BtnDotOpen_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("是否执行当前分区所有输出的点动开动作？", "提示：", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (dr != MessageBoxResult.Yes)
                return;

            DCL.GlobalVar.AddGlobalControlCmd(ECtrlType.ctRealArea, 0, "", GetAreaId(), (int)EControlObject.PointOpen, 100000);
        }

        private void BtnDotClose_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("是否执行当前分区所有输出的点动关动作？", "提示：", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            if (dr != MessageBoxResult.Yes)
                return;

            // Passes 1 as the second argument, where the dot-open handler passes 0.
            DCL.GlobalVar.AddGlobalControlCmd(ECtrlType.ctRealArea, 1, "", GetAreaId(), (int)EControlObject.PointClose, 100000);
        }

        private void BtnAddDev_Click(object sender, RoutedEventArgs e)
        {
            AddNodes();
        }

        private void BtnAddSubArea_Click(object sender, RoutedEventArgs e)
        {
            AddSubAreaName();
        }

        /// <summary>
        /// Any nonzero IsSubArea shows the button, while the Loaded layout uses sub-area mode only
        /// for the value 1.
        /// </summary>
        private void ShowAddSubAreaButton()
        {
            if (DCL.GlobalVar.sysParam.IsSubArea == 0)
            {
                btnAddSubArea.Visibility = Visibility.Hidden;
            }
            else
            {
                btnAddSubArea.Visibility = Visibility.Visible;
            }
        }
    }
}
