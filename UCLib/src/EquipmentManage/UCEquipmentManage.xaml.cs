/*
 * Lets an operator grant users access to device nodes. On load it builds the user list, leaving
 * out super administrators, and a device summary per IP. Picking a device row or a user fills the
 * output and input node grids. Each row's flag shows whether the selected user appears in that
 * node's pipe-separated Users list. The authorize button re-reads the selected device's nodes, and
 * UpdateNodeData adds or removes the user on each node whose flag differs from the stored list.
 * selectedIp or selectedMac, set in ShowDiDoInfo according to PublicNetwork, ties the shown grids
 * to the device that authorization writes to.
 */
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DBTableExt;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UCBaseLib.BaseClass;


namespace UCLib.EquipmentManage
{
    /// <summary>
    /// UCEquipmentManage.xaml 的交互逻辑
    /// </summary>
    public partial class UCEquipmentManage : UserControl
    {
        #region 变量声明
        private ButtonCaption queryText = new ButtonCaption() { Text = "刷新" };
        private ButtonCaption authorizationText = new ButtonCaption() { Text = "授权" };
        /// <summary>
        /// One summary row per device IP. QueryData rebuilds it and binds it to dgDevs.
        /// </summary>
        private List<DeviceManage> deviceManages = null;
        /// <summary>
        /// Node rows for the device being shown. Their AuthorFlag values are edited in the grids
        /// and read back by UpdateNodeData.
        /// </summary>
        private List<NodeInfo> doInfo = null;
        private List<NodeInfo> diInfo = null;
        private DeviceManage selectedDm = null;
        /// <summary>
        /// Each selection updates only one of selectedIp and selectedMac, chosen by PublicNetwork.
        /// BtnAuthorization_Click reads the same one.
        /// </summary>
        private string selectedIp = "";
        private string selectedMac = "";
        #endregion
        #region 主窗体
        public UCEquipmentManage()
        {
            InitializeComponent();
            this.Loaded += UCEquipmentManage_Loaded;
            btnQuery.Content = queryText;
            btnAuthorization.Content = authorizationText;
        }

        private void UCEquipmentManage_Loaded(object sender, RoutedEventArgs e)
        {
            // The thread only hands UpdateUserNames back to the dispatcher with Invoke. The
            // database work still runs on the UI thread, after the Loaded handler has returned.
            System.Threading.Thread th = new System.Threading.Thread(ShowUsersThread);
            th.IsBackground = true;
            th.Start();
        }
        private delegate void UpdateUIDelegate();
        //更新控件，使其显示内容
        private void ShowUsersThread()
        {
            UpdateUIDelegate ud = new UpdateUIDelegate(UpdateUserNames);
            this.Dispatcher.Invoke(ud);
        }
        private void UpdateUserNames()
        {
            SysUserCtl dbCtl = new SysUserCtl();
            List<SysUser> users = dbCtl.QueryDataList(null);
            // Users whose permission text is 超级管理员 are left out, so they are never offered in the
            // combo and cannot be granted nodes here.
            var lsQuery = from o in users
                          where o.PermissionLevelStr != "超级管理员"
                          select o;
            List<SysUser> users1 = lsQuery.ToList<SysUser>();
            if (cmbUserNames.Items.Count > 0) cmbUserNames.Items.Clear();
            foreach (SysUser user in users1) cmbUserNames.Items.Add(user.UserName);
            // Selecting the first user sets the combo text that ShowDiDoInfo compares against node
            // users. It also raises SelectionChanged, which queues another refresh of the node
            // grids.
            if (cmbUserNames.Items.Count > 0) cmbUserNames.SelectedIndex = 0;
            QueryData();
            if (deviceManages != null && deviceManages.Count > 0)
            {
                // The first device is shown by default, but selectedDm stays null until a row is
                // clicked. CmbUserNames_DropDownClosed falls back to the first device in that
                // case.
                ShowDiDoInfo(deviceManages[0]);
                dgDevs.SelectedIndex = 0;
                dgDevs.Focus();
            }
        }
        #endregion
        #region 计算机授权
        private void BtnQuery_Click(object sender, RoutedEventArgs e)
        {
            QueryData();
        }
        private void QueryData()
        {
            SysDeviceManageCtl devCtl = new SysDeviceManageCtl();
            // Makes two queries. The first returns every node row under the user filter; the
            // second returns one row per DevIP through GROUP BY. The first list is used to count
            // output and input nodes for each IP.
            List<SysDeviceManage> devices = devCtl.QueryDataList(GlobalVar.GetUsersFilter(false));
            List<SysDeviceManage> devs = devCtl.QueryDataList(GlobalVar.GetUsersFilter(true) + " 1=1 GROUP BY DevIP ");
            deviceManages = new List<DeviceManage>();
            // Id is a 1-based running number for display, not a database key. For example, three
            // IPs get Ids 1, 2 and 3.
            int id = 0;
            foreach (SysDeviceManage dev in devs)
            {
                id++;
                var lsQueryDo = from o in devices
                                where o.DevIP == dev.DevIP && o.NodeType == NodeTypeEnum.FK_Output
                                select o;
                List<SysDeviceManage> devicesDo = lsQueryDo.ToList<SysDeviceManage>();

                var lsQueryDi = from o in devices
                                where o.DevIP == dev.DevIP && o.NodeType == NodeTypeEnum.FK_Input
                                select o;
                List<SysDeviceManage> devicesDi = lsQueryDi.ToList<SysDeviceManage>();

                // Area, MAC, online state and dates come from whichever row the grouped query
                // returned for that IP.
                deviceManages.Add(new DeviceManage() { Id = id, AreaName = dev.AreaName, DevIp = dev.DevIP,MacStr = dev.DeviceMac,
                       IsOnlineStr = dev.IsOnlineStr, DoNodeNum = devicesDo.Count, DiNodeNum = devicesDi.Count,
                       CreateDate = dev.CreateDate, OnlineDate = dev.OnlineDate});
            }
            dgDevs.ItemsSource = deviceManages;
        }
        private void DgDevs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// With OutputType 0, a raw value of 0 reads as 断开 and anything else as 吸合. Any other
        /// OutputType inverts this, so RTValue 0 gives 吸合.
        /// </summary>
        private string GetCurrState(int rtVal)
        {
            if (GlobalVar.sysParam.OutputType == 0)
            {
                return rtVal == 0 ? "断开" : "吸合";
            }
            else
            {
                return rtVal == 0 ? "吸合" : "断开";
            }
        }
        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a single-quoted SQL
        /// literal. Null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null) return "";
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        private void ShowDiDoInfo(DeviceManage dm)
        {
            if (dm == null) return;
            // Stores the key that BtnAuthorization_Click will use. PublicNetwork 0 keys by IP; any
            // other value keys by MAC.
            if (GlobalVar.sysParam.PublicNetwork == 0) selectedIp = dm.DevIp;
            else selectedMac = dm.MacStr;
            SysDeviceManageCtl ctl = new SysDeviceManageCtl();
            List<SysDeviceManage> devices = null;
            if (GlobalVar.sysParam.PublicNetwork == 0)
            {
                // Reads the device's nodes through the user filter, keyed the same way as the
                // stored selection.
                devices = ctl.QueryDataList(GlobalVar.GetUsersFilter(true) + " DevIP='" + EscapeSql(dm.DevIp) + "' ");
            }
            else
            {
                devices = ctl.QueryDataList(GlobalVar.GetUsersFilter(true) + " DeviceMac='" + EscapeSql(dm.MacStr) + "' ");
            }
            bool authFlag = false;
            doInfo = new List<NodeInfo>();
            var lsQuery = from o in devices
                          where o.NodeType == NodeTypeEnum.FK_Output
                          select o;
            List<SysDeviceManage> objListDo = lsQuery.ToList<SysDeviceManage>();
            if (objListDo.Count > 0)
            {
                for (int i = 0; i < objListDo.Count; i++)
                {
                    authFlag = false;
                    // An empty user name leaves every flag unchecked. Otherwise a node is checked
                    // only when the name matches one pipe-separated entry exactly; for example,
                    // Users "a|b" checks for b but not for an empty or partial name.
                    if (cmbUserNames.Text == "") authFlag = false;
                    else if (objListDo[i].Users.Split('|').Contains(cmbUserNames.Text)) authFlag = true;
                    // Id restarts at 1 in each grid. CurrState is blank for offline nodes and
                    // otherwise holds the relay text from GetCurrState.
                    doInfo.Add(new NodeInfo()
                    {
                        Id = i + 1,
                        NodeName = objListDo[i].NodeName,
                        AreaName = objListDo[i].AreaName,
                        CurrState = objListDo[i].IsOnline == (byte)OnlineTypeEnum.Online ? GetCurrState(objListDo[i].RTValue) : "",
                        AuthorFlag = authFlag
                    });
                }
            }
            Update2DataGrid(dgDo, doInfo);
            diInfo = new List<NodeInfo>();
            var lsQueryDi = from o in devices
                          where o.NodeType == NodeTypeEnum.FK_Input
                          select o;
            List<SysDeviceManage> objListDi = lsQueryDi.ToList<SysDeviceManage>();
            if (objListDi.Count > 0)
            {
                for (int i = 0; i < objListDi.Count; i++)
                {
                    authFlag = false;
                    if (cmbUserNames.Text == "") authFlag = false;
                    else if (objListDi[i].Users.Split('|').Contains(cmbUserNames.Text)) authFlag = true;
                    // Inputs show 低 for a raw value of 0 and 高 otherwise, and blank when offline.
                    // OutputType does not affect them.
                    diInfo.Add(new NodeInfo()
                    {
                        Id = i + 1,
                        NodeName = objListDi[i].NodeName,
                        AreaName = objListDi[i].AreaName,
                        CurrState = objListDi[i].IsOnline == (byte)OnlineTypeEnum.Online ? objListDi[i].RTValue == 0 ? "低" : "高" : "",
                        AuthorFlag = authFlag
                    });
                }
            }
            Update2DataGrid(dgDi, diInfo);
        }

        private void DgDevs_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void DgDevs_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Handling mouse-up reads the selection after the click has changed it. The first
            // selected cell's row item is taken as the device.
            if (dgDevs.SelectedCells.Count == 0) return;
            DataGridCellInfo ci = dgDevs.SelectedCells[0];
            selectedDm = ci.Item as DeviceManage;
            ShowDiDoInfo(selectedDm);
        }

        private void CbDoAllSelect_Click(object sender, RoutedEventArgs e)
        {
            if (doInfo == null) return;
            foreach (var item in doInfo)
            {
                // The header checkbox overwrites every row's flag. Nothing is stored until the
                // authorize button is pressed.
                item.AuthorFlag = (bool)cbDoAllSelect.IsChecked;
            }
            Update2DataGrid(dgDo, doInfo);
        }

        private void CbDiAllSelect_Click(object sender, RoutedEventArgs e)
        {
            if (diInfo == null) return;
            foreach (var item in diInfo)
            {
                item.AuthorFlag = (bool)cbDiAllSelect.IsChecked;
            }
            Update2DataGrid(dgDi, diInfo);
        }
        private void Update2DataGrid(DataGrid dg,List<NodeInfo> info)
        {
            if (info != null)
            {
                // Setting null first makes the grid rebind even when the same list instance is
                // passed back, so changed flags are redrawn.
                dg.ItemsSource = null;
                dg.ItemsSource = info;
            }
        }

        /// <summary>
        /// Re-reads the stored device's nodes and applies both grids to them. The success message
        /// is shown whatever UpdateUsers returns.
        /// </summary>
        private void BtnAuthorization_Click(object sender, RoutedEventArgs e)
        {
            string userName = cmbUserNames.Text;
            SysDeviceManageCtl ctl = new SysDeviceManageCtl();
            List<SysDeviceManage> devices = null;
            if (GlobalVar.sysParam.PublicNetwork == 0)
            {
                devices = ctl.QueryDataList(" DevIP='" + EscapeSql(selectedIp) + "' ");
            }
            else
            {
                devices = ctl.QueryDataList(" DeviceMac='" + EscapeSql(selectedMac) + "' ");
            }
            UpdateNodeData(doInfo, devices);
            UpdateNodeData(diInfo, devices);
            MessageBox.Show("授权成功！");
        }
        /// <summary>
        /// Matches each grid row to the first stored node with the same name and compares the
        /// user's membership with the flag. When they agree the row is skipped. A cleared flag
        /// rebuilds the list without the user, and a set flag appends the user.
        /// </summary>
        private void UpdateNodeData(List<NodeInfo> infoList, List<SysDeviceManage> devices)
        {
            if (infoList == null || devices == null) return;
            SysDeviceManageCtl ctl = new SysDeviceManageCtl();
            string userName = cmbUserNames.Text;
            foreach (var item in infoList)
            {
                var lsQueryDi = from o in devices
                              where o.NodeName == item.NodeName
                              select o;
                List<SysDeviceManage> objList = lsQueryDi.ToList<SysDeviceManage>();
                if (objList.Count == 0) continue;
                string users = objList[0].Users;
                bool hasUser = users.Split('|').Contains(userName);
                if (hasUser && item.AuthorFlag) continue;
                if (!hasUser && !item.AuthorFlag) continue;
                if (hasUser && !item.AuthorFlag)
                {
                    // Example: Users "a|b|c" with user b unchecked becomes "a|c". Every occurrence
                    // of the name is dropped.
                    string[] steTemps = users.Split('|');
                    string userTemp = "";
                    foreach (var item1 in steTemps)
                    {
                        if (item1 == userName) continue;
                        if (userTemp != "") userTemp += "|";
                        userTemp += item1;
                    }
                    ctl.UpdateUsers(objList[0].ID, userTemp);
                }
                else if (!hasUser && item.AuthorFlag)
                {
                    // A separator is always added. For example, "a" becomes "a|b", and an empty
                    // list becomes "|b".
                    users = users + "|" + userName;
                    ctl.UpdateUsers(objList[0].ID, users);
                }
                else continue;
            }
        }
        private void CmbUserNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Text takes the new user only after this event, so the nodes are re-shown just after
            // it; a change made with the keyboard then shows that user's grants too.
            Dispatcher.BeginInvoke(new System.Action(() => CmbUserNames_DropDownClosed(sender, e)));
        }

        private void CmbUserNames_DropDownClosed(object sender, System.EventArgs e)
        {
            // Before any row is clicked, the first device stands in for the selection, matching
            // what UpdateUserNames showed.
            if (selectedDm == null)
            {
                if (deviceManages == null || deviceManages.Count == 0) return;
                ShowDiDoInfo(deviceManages[0]);
            }
            else
            {
                ShowDiDoInfo(selectedDm);
            }
        }
        #endregion
    }
}
