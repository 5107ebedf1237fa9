/*
 * Shows and deletes stored device readings for a chosen date range, picked either from a tree of
 * areas and devices or from area, device and state combo boxes. On load the date pickers are set,
 * the tree and area list are built, and the readings of one current device are shown. Every query
 * builds an SQL filter string from the dates and the chosen state, reads rows per device from a
 * sub-table picked by device ID, then sorts them newest first and numbers them into the grid.
 * Deletes use the same filters, then query again. The current device, the area picked in the tree,
 * and the lists behind each combo index are shared state that later clicks rely on.
 */
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib;
using DeviceInfoLib.DBTable;
using DeviceInfoLib.DirEnum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using UCBaseLib.BaseClass;

namespace UCLib.HistoryCurve
{
    /// <summary>
    /// UCHistoryCurve.xaml 的交互逻辑
    /// </summary>
    public partial class UCHistoryCurve : UserControl
    {
        #region 变量       

        /// <summary>
        /// Rows bound to the grid. Each query replaces the list, and each row's ID is overwritten
        /// with its display row number.
        /// </summary>
        List<uDevRTData_x> _devData = null;
        /// <summary>
        /// Devices visible to the user, keyed by int, filled by LocalDev and used to build the
        /// tree.
        /// </summary>
        Dictionary<int, SysDeviceManage> dicSDM = null;
        /// <summary>
        /// Area list. LocalDev fills it, then LoadAreaName narrows it to areas that have devices,
        /// so area combo index n and the index found in QueryDevDatas both mean sags[n - 1].
        /// </summary>
        List<SysAreaGroup> sags = null;

        ButtonCaption bc = new ButtonCaption()
        {
            Text = "    查询    "
        };
        ButtonCaption bd = new ButtonCaption()
        {
            Text = "    删除    "
        };

        /// <summary>
        /// Devices of the area chosen in cmbAreaName. Device combo index n means sdms[n - 1], which
        /// AreaQuery and AreaDel read.
        /// </summary>
        List<SysDeviceManage> sdms = new List<SysDeviceManage>();

        uint startId = 0;
        uint endId = 0;
        /// <summary>
        /// Set when an area node is clicked in the tree, so BtnDel_Click deletes that area. A combo
        /// query or a click on a device node clears them.
        /// </summary>
        bool isArea = false;
        string selectAreaName = "";
        int selectAreaNameIndex = 0;

        #endregion
        public UCHistoryCurve()
        {
            InitializeComponent();
            this.Loaded += UCHistoryCurve_Loaded;
            btnQuery.Content = bc;
            btnDel.Content = bd;
            SysDeviceManageCtl sdc = new SysDeviceManageCtl();
        }

        /// <summary>
        /// Device used by the single-device query and delete. It stays 1 until LocalDev or a tree
        /// click sets it.
        /// </summary>
        int _nodeID = 1;
        void UCHistoryCurve_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Start is the first day of this month at 00:00:00 and end is tomorrow at 23:59:59.
            // Both are built by formatting the date and splitting the text on '-'.
            string tm = DateTime.Now.ToString("yyyy-MM-01");
            string[] ss = tm.Split('-');
            tm = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            string[] ee = tm.Split('-');
            dpStart.SelectedDate = new DateTime(Convert.ToInt32(ss[0]), Convert.ToInt32(ss[1]), Convert.ToInt32(ss[2]), 0, 0, 0);
            dpStart.SelectedDateFormat = DatePickerFormat.Long;
            dpEnd.SelectedDate = new DateTime(Convert.ToInt32(ee[0]), Convert.ToInt32(ee[1]), Convert.ToInt32(ee[2]), 23, 59, 59);
            dpEnd.SelectedDateFormat = DatePickerFormat.Long;

            // LocalDev must run first, because it fills sags and _nodeID. QueryDevData and
            // LoadAreaName use them, and LoadAreaName would throw on a null sags. The state combo
            // is still empty here, so its index is -1 and no state filter is added.
            LocalDev();
            QueryDevData();
            LoadAreaName();
            LoadState();
        }

        /// <summary>
        /// 加载区域编号
        /// </summary>
        void LoadAreaName()
        {
            if (cmbAreaName.Items.Count > 0) cmbAreaName.Items.Clear();
            // The blank entry at index 0 means "any area". If there are no areas at all, only the
            // blank entry is listed.
            cmbAreaName.Items.Add("");
            if (sags.Count == 0) return;

            SysDeviceManageCtl sdc = new SysDeviceManageCtl();
            List<SysDeviceManage> ss = sdc.QueryDataList(GlobalVar.GetUsersFilter(false));

            // sags keeps only the listed areas, so combo index n is sags[n - 1].
            sags = sags.FindAll(o => GlobalVar.AreaExistByDeviceList(o.AreaName, ss));
            foreach (SysAreaGroup item in sags)
            {
                cmbAreaName.Items.Add(item.AreaName);
            }
        }

        /// <summary>
        /// 加载状态
        /// </summary>
        void LoadState()
        {
            if (cmbState.Items.Count > 0) cmbState.Items.Clear();
            // Index 0 adds no state filter. Index 1 adds DevVal=1 and index 2 adds DevVal=0 in
            // QueryDevData, AreaQuery and AreaDel.
            cmbState.Items.Add("");
            cmbState.Items.Add("吸合或高");
            cmbState.Items.Add("断开或低");
        }

        /// <summary>
        /// 加载工程结构
        /// </summary>
        void LocalDev()
        {
            SysAreaGroupCtl sac = new SysAreaGroupCtl();
            sags = sac.QueryDataList();
            SysDeviceManageCtl sdc = new SysDeviceManageCtl();
            dicSDM = sdc.QueryDataDictionary_int(GlobalVar.GetUsersFilter(false));

            if (tvDevice.Items.Count > 0) tvDevice.Items.Clear();
            // The loop leaves _nodeID at the last device in the dictionary's enumeration order, so
            // that device's rows are shown first. With no devices, _nodeID keeps its value.
            if (dicSDM.Values.Count > 0)
            {
                foreach (SysDeviceManage item in dicSDM.Values)
                {
                    _nodeID = item.ID;
                }
            }

            // Areas with no visible device get no node. Area nodes carry Tag 0, and device nodes
            // carry the device ID as Tag, which QueryDevDatas reads back.
            foreach (SysAreaGroup item in sags)
            {
                if (!GlobalVar.AreaExistByDeviceList(item.AreaName, dicSDM.Values.ToList())) continue;

                TreeViewItem tvparent = new TreeViewItem() { Header = item.AreaName, Tag = 0, Name = "A" + item.ID.ToString() };
                foreach (SysDeviceManage item1 in dicSDM.Values)
                {
                    if (item1.AreaID != item.ID) continue;
                    TreeViewItem tvchild = new TreeViewItem() { Header = item1.NodeName, Tag = item1.ID.ToString(), Name = "D" + item1.ID.ToString() };
                    tvparent.Items.Add(tvchild);
                }
                tvDevice.Items.Add(tvparent);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        void BtnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The end of the range is cut from the end picker's text, so a cleared picker is
            // refused before any query or delete.
            if (dpEnd.SelectedDate == null) { System.Windows.MessageBox.Show("请选择结束时间！"); return; }
            // A combo query forgets any area picked in the tree, so a following delete follows the
            // combos or the current device.
            ClearSelectAreaNameInfo();
            // With neither combo set, the current device (_nodeID) is queried.
            if (cmbAreaName.SelectedIndex < 1 && cmbDev.SelectedIndex < 1)
            {
                QueryDevData();
            }
            else
            {
                AreaQuery(dpStart.SelectedDate.ToString(), dpEnd.SelectedDate.ToString(), cmbAreaName.SelectedIndex, cmbDev.SelectedIndex,cmbState.SelectedIndex);
            }
        }

        void QueryDevData()
        {
            string ss = dpStart.SelectedDate.ToString();
            string es = dpEnd.SelectedDate.ToString();
            // The end text is cut at its first space, keeping the date part, and given 23:59:59 so
            // the whole end day is included. For example, "d 0:00:00" becomes "d 23:59:59". The
            // start keeps its own time of day.
            es = es.Substring(0, es.IndexOf(" ")) + " 23:59:59";
            string filter = " DevID=" + _nodeID + " and CreateDate>='" + ss + "' and CreateDate<='" + es + "' ";
            if (cmbState.SelectedIndex == 1)
            {
                filter += " and DevVal=1 ";
            }
            else if (cmbState.SelectedIndex == 2)
            {
                filter += " and DevVal=0 ";
            }


            uDevRTData_xCtl udrc = new uDevRTData_xCtl();
            SysDeviceManageCtl sdmc = new SysDeviceManageCtl();
            List<SysDeviceManage> nodes = sdmc.QueryDataList(GlobalVar.GetUsersFilter(true) + " ID=" + _nodeID.ToString());
            // Rows live in sub-tables chosen by device ID modulo RTSubTableNum. For example,
            // device 7 with 4 sub-tables reads table 3. Every query and delete must use the same
            // formula. A node the user cannot see (or one deleted since) shows no rows.
            _devData = nodes.Count == 0 ? new List<uDevRTData_x>() : udrc.QueryList(_nodeID % GlobalVar.sysParam.RTSubTableNum, filter);
            // Each row takes the node and area names from the device record, then its shown state
            // value.
            foreach (uDevRTData_x item in _devData)
            {
                item.NodeName = nodes[0].NodeName;
                item.AreaName = nodes[0].AreaName;
                CheckState(item);
            }
            // Rows are sorted newest first and renumbered from 1. The renumbering replaces the
            // stored ID in these objects with a row number.
            _devData = _devData.OrderByDescending(o => o.CreateDate).ToList();
            for (int i = 0; i < _devData.Count; i++)
            {
                _devData[i].ID = (uint)(i + 1);
            }

            dgDevData.ItemsSource = _devData;
        }

        void CheckState(uDevRTData_x dev)
        {
            // When OutputType is 0, stored values are shown as they are. Otherwise state-type
            // devices flip: 0 shows as 1 and any other value shows as 0. This runs after the
            // database filter, so the state combo matches stored values, not shown ones.
            if (GlobalVar.sysParam.OutputType == 0) return;
            if (dev.DevType == EDeviceType.EState || dev.DevType == EDeviceType.EQuantityIOState)
            {
                dev.DevVal = dev.DevVal == 0 ? 1 : 0;
            }
        }

        void DeleteDevData()
        {
            string ss = dpStart.SelectedDate.ToString();
            string es = dpEnd.SelectedDate.ToString();
            es = es.Substring(0, es.IndexOf(" ")) + " 23:59:59";
            // The filter holds only the node and the date range. The state combo is not part of
            // it.
            string filter = " DevID=" + _nodeID + " and CreateDate>='" + ss + "' and CreateDate<='" + es + "' ";
            uDevRTData_xCtl udrc = new uDevRTData_xCtl();
            bool bRlt = udrc.DeleteDevData(_nodeID % GlobalVar.sysParam.RTSubTableNum, filter);
            // On success the grid is reloaded before the message box appears.
            if (bRlt)
            {
                QueryDevData();
                System.Windows.MessageBox.Show("删除成功！");
            }
            else
                System.Windows.MessageBox.Show("删除失败！");
        }

        /// <summary>
        /// 树节点双击
        /// </summary>
        void TvDevice_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 单击树节点
        /// </summary>
        void TvDevice_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 树节点选择后
        /// </summary>
        void TvDevice_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// 树节点选择后
        /// </summary>
        void TvDevice_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reads whichever tree item is selected when the mouse button is released.
            QueryDevDatas();
        }

        void QueryDevDatas()
        {
            TreeViewItem ti = tvDevice.SelectedItem as TreeViewItem;
            if (ti == null) return;
            if (dpEnd.SelectedDate == null) { System.Windows.MessageBox.Show("请选择结束时间！"); return; }
            // A Tag of 0 marks an area node.
            int tag = Convert.ToInt32(ti.Tag);
            if (tag == 0)
            {
                // id ends as the 1-based position of the matching area in sags, the same index the
                // area combo uses. For example, a match on the third area gives id 3, which means
                // sags[2]. With no match the loop ends at sags.Count + 1 and the method returns.
                int id = 1;
                foreach (SysAreaGroup item in sags)
                {
                    if (item.AreaName == ti.Header.ToString())
                    {
                        break;
                    }
                    id++;
                }
                if (id == 0 || id > sags.Count) return;
                // The area is remembered so that the next delete acts on it.
                isArea = true;
                selectAreaName = ti.Header.ToString();
                selectAreaNameIndex = id;
                AreaQuery(dpStart.SelectedDate.ToString(), dpEnd.SelectedDate.ToString(), id, 0,cmbState.SelectedIndex);
            }
            else
            {
                // A device node becomes the current device, and any remembered area is dropped.
                ClearSelectAreaNameInfo();
                _nodeID = tag;
                QueryDevData();
            }
        }

        /// <summary>
        /// 清除选择的区域名称
        /// </summary>
        void ClearSelectAreaNameInfo()
        {
            isArea = false;
            selectAreaName = "";
            selectAreaNameIndex = 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        void BtnDel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (dpEnd.SelectedDate == null) { System.Windows.MessageBox.Show("请选择结束时间！"); return; }
            System.Windows.MessageBoxResult rslt = System.Windows.MessageBox.Show("是否确定删除数据？", "提示：", System.Windows.MessageBoxButton.YesNo);
            if (rslt != System.Windows.MessageBoxResult.Yes) return;

            // An area picked in the tree takes priority over the combos. With nothing picked, only
            // the current device is deleted.
            if (!isArea && cmbAreaName.SelectedIndex < 1 && cmbDev.SelectedIndex < 1)
            {
                DeleteDevData();
            }
            else
            {
                if (isArea)
                {
                    AreaDel(dpStart.SelectedDate.ToString(), dpEnd.SelectedDate.ToString(), selectAreaNameIndex, 0,cmbState.SelectedIndex);
                }
                else
                {
                    AreaDel(dpStart.SelectedDate.ToString(), dpEnd.SelectedDate.ToString(), cmbAreaName.SelectedIndex, cmbDev.SelectedIndex,cmbState.SelectedIndex);
                }
            }
        }

        List<SysDeviceManage> Devices4Filter(string filter)
        {
            SysDeviceManageCtl ssc = new SysDeviceManageCtl();
            return ssc.QueryDataList(filter);
        }

        /// <summary>
        /// Narrows to the device chosen in cmbDev, or else to the chosen area, among devices the
        /// user may see. It then reads each device's rows from that device's own sub-table and
        /// merges them into one list.
        /// </summary>
        void AreaQuery(string startStr, string endStr, int areaNameIndex, int nodeIndex, int stateIndex)
        {
            endStr = endStr.Substring(0, endStr.IndexOf(" ")) + " 23:59:59";
            string filter = " CreateDate>='" + startStr + "' and CreateDate<='" + endStr + "' ";

            uDevRTData_xCtl udrc = new uDevRTData_xCtl();
            List<uDevRTData_x> rslt = null;
            _devData = new List<uDevRTData_x>();

            string filterStr = null;
            List<SysDeviceManage> sdCollect = null;
            if (nodeIndex > 0)
            {
                filterStr = " ID=" + sdms[nodeIndex - 1].ID.ToString();
            }
            else if (areaNameIndex > 0)
            {
                // Apostrophes in the name are doubled to keep the SQL literal intact.
                filterStr = " AreaName='" + sags[areaNameIndex - 1].AreaName.Replace("'", "''") + "' ";
            }
            if (stateIndex == 1)
            {
                filter += " and DevVal=1 ";
            }
            else if (stateIndex == 2)
            {
                filter += " and DevVal=0 ";
            }
            // When neither index is positive, filterStr is null and adds nothing to the
            // concatenated string.
            sdCollect = Devices4Filter(GlobalVar.GetUsersFilter(true) + filterStr);

            bool bFirst = false;
            uint i;
            foreach (SysDeviceManage item in sdCollect)
            {
                rslt = udrc.QueryList(item.ID % GlobalVar.sysParam.RTSubTableNum, filter + " and DevID=" + item.ID + " ");
                foreach (uDevRTData_x rtItem in rslt)
                {
                    rtItem.NodeName = item.NodeName;
                    rtItem.AreaName = item.AreaName;
                    _devData.Add(rtItem);
                }
                // The first device's rows are shown at once. The merged list replaces them at the
                // end.
                if (!bFirst)
                {
                    bFirst = true;

                    dgDevData.ItemsSource = rslt;
                }
            }

            // The merged rows are sorted newest first and renumbered, and the shown state is set
            // after sorting.
            _devData = _devData.OrderByDescending(o => o.CreateDate).ToList();
            i = 1;
            foreach (uDevRTData_x item in _devData)
            {
                item.ID = i++;
                CheckState(item);
            }
            dgDevData.ItemsSource = _devData;
        }

        void AreaDel(string startStr, string endStr, int areaNameIndex, int nodeIndex, int stateIndex)
        {
            // AreaQuery cuts the end text again at the end of this method, which leaves "d
            // 23:59:59" unchanged.
            endStr = endStr.Substring(0, endStr.IndexOf(" ")) + " 23:59:59";
            string filter = " CreateDate>='" + startStr + "' and CreateDate<='" + endStr + "' ";

            uDevRTData_xCtl udrc = new uDevRTData_xCtl();
            List<uDevRTData_x> rslt = null;
            _devData = new List<uDevRTData_x>();

            string filterStr = null;
            List<SysDeviceManage> sdCollect = null;
            if (nodeIndex > 0)
            {
                filterStr = " ID=" + sdms[nodeIndex - 1].ID.ToString();
            }
            else if (areaNameIndex > 0)
            {
                filterStr = " AreaName='" + sags[areaNameIndex - 1].AreaName.Replace("'", "''") + "' ";
            }
            if (stateIndex == 1)
            {
                filter += " and DevVal=1 ";
            }
            else if (stateIndex == 2)
            {
                filter += " and DevVal=0 ";
            }
            // Picks the same devices AreaQuery would, so the delete and the refresh cover the same
            // rows.
            sdCollect = Devices4Filter(GlobalVar.GetUsersFilter(true) + filterStr);
            foreach (SysDeviceManage item in sdCollect)
            {
                // Deletes go to the same per-device sub-table that AreaQuery reads, using the same
                // node, date and state filter.
                udrc.DeleteDevData(item.ID % GlobalVar.sysParam.RTSubTableNum, filter + " and DevID=" + item.ID + " ");
            }
            // Refreshes with the same arguments, so the grid shows whatever rows remain.
            AreaQuery(startStr, endStr, areaNameIndex, nodeIndex,stateIndex);
        }

        /// <summary>
        /// 区域切换选择后查询设备
        /// </summary>
        void CmbAreaName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = cmbAreaName.SelectedIndex;
            if (i < 1)
            {
                // Choosing the blank area, or none when LoadAreaName clears the list, clears the
                // device list, so nodeIndex becomes 0 and queries fall back to the area or the
                // current node.
                if (cmbDev.Items.Count > 0) cmbDev.Items.Clear(); cmbDev.SelectedIndex = -1;
            }
            else
            {
                // Combo index i maps to sags[i - 1] because LoadAreaName lists sags after the
                // blank entry.
                string areaName = sags[i - 1].AreaName;
                SysDeviceManageCtl sdc = new SysDeviceManageCtl();
                sdms = sdc.QueryDataList(GlobalVar.GetUsersFilter(true) + " AreaName='" + areaName.Replace("'", "''") + "' ");
                if (cmbDev.Items.Count > 0) cmbDev.Items.Clear();
                // An area with no visible devices leaves cmbDev empty, with no blank entry. Its
                // SelectedIndex then stays below 1, so queries use the area itself.
                if (sdms.Count == 0) return;
                cmbDev.Items.Add("");
                foreach (var item in sdms)
                {
                    cmbDev.Items.Add(item.NodeName);
                }
            }
        }
    }
}
