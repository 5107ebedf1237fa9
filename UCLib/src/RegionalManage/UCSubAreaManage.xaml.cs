/*
 * Manages sub-areas the same way the area control manages areas. The grid lists all sub-areas, the
 * combo lists each user who is not a super administrator, and each row's AuthorFlag tells whether
 * that user is in the row's '|'-separated Users string. A double-click stores the row's index in
 * ssags and enables delete and rename, and one Click handler, switched on the button's Tag,
 * deletes, renames or saves grants. Deleting first passes every device whose SubAreaNameId is the
 * sub-area's ID to DCL.GlobalImage.DelDevNode, then deletes the sub-area by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UCBaseLib.BaseClass;
using UCBaseLib.WindowClass;

namespace UCLib.RegionalManage
{
    /// <summary>
    /// UCSubAreaManage.xaml 的交互逻辑
    /// </summary>
    public partial class UCSubAreaManage : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only the delete and rename buttons are disabled here. The name box is enabled by a
        /// double-click and disabled again after a successful delete or rename.
        /// </summary>
        public UCSubAreaManage()
        {
            InitializeComponent();

            btnAddSubArea.Content = this.AddSubAreaText;
            btnDelArea.Content = this.DelAreaText;
            btnModifyArea.Content = this.ModifyAreaText;
            btnAutohor.Content = this.AutohorText;

            btnDelArea.IsEnabled = false;
            btnModifyArea.IsEnabled = false;

            Loaded += UCSubAreaManage_Loaded;
        }

        /// <summary>
        /// GetUsers runs first so the combo has a user before ShowAreaData derives the ticks from
        /// its text.
        /// </summary>
        private void UCSubAreaManage_Loaded(object sender, RoutedEventArgs e)
        {
            GetUsers();
            ShowAreaData();
        }

        ButtonCaption AddSubAreaText = new ButtonCaption() { Text = "添加子区域" };
        ButtonCaption DelAreaText = new ButtonCaption() { Text = "删除子区域" };
        ButtonCaption ModifyAreaText = new ButtonCaption() { Text = "修改子区域" };
        ButtonCaption AutohorText = new ButtonCaption() { Text = "授权" };

        List<DeviceInfoLib.DBTable.SysSubAreaGroup> ssags = null;

        /// <summary>
        /// This is -1 until a double-click sets it. The delete and rename branches index ssags with
        /// it unchecked, so their buttons stay disabled until then.
        /// </summary>
        int selectedIndex = -1;

        void GetUsers()
        {
            DCL.DBTableCtl.SysUserCtl userCtl = new DCL.DBTableCtl.SysUserCtl();
            List<DeviceInfoLib.DBTable.SysUser> sus1 = userCtl.QueryDataList();
            List<DeviceInfoLib.DBTable.SysUser> sus = sus1.Where(o => o.PermissionLevelStr != "超级管理员").ToList();
            if (cmbUsersName.Items.Count > 0)
                cmbUsersName.Items.Clear();
            foreach (var su in sus)
            {
                cmbUsersName.Items.Add(su.UserName);
            }
            if (cmbUsersName.Items.Count > 0)
                cmbUsersName.SelectedIndex = 0;
        }

        /// <summary>
        /// Re-reads every sub-area and rebinds the grid, which drops any ticks not yet saved with
        /// the grant button.
        /// </summary>
        void ShowAreaData()
        {
            DCL.DBTableCtl.SysSubAreaGroupCtl sagCtl = new DCL.DBTableCtl.SysSubAreaGroupCtl();
            if (ssags != null && ssags.Count > 0)
                ssags.Clear();
            ssags = sagCtl.QueryList();
            UpdateDataGrid(dgAreaGroup, ssags);
        }

        /// <summary>
        /// Setting ItemsSource to null forces the grid to rebind. AuthorFlag is an exact match
        /// against Users split on '|'. For example, with "u1|u2", user "u2" ticks the row and "u"
        /// does not.
        /// </summary>
        void UpdateDataGrid(System.Windows.Controls.DataGrid dg, List<DeviceInfoLib.DBTable.SysSubAreaGroup> sags)
        {
            dg.ItemsSource = null;
            foreach (var sag in sags)
            {
                sag.AuthorFlag = sag.Users.Split('|').Contains(cmbUsersName.Text);
            }
            dg.ItemsSource = sags;
        }

        private void DgAreaGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.DataGrid dg = sender as System.Windows.Controls.DataGrid;
            if (dg.SelectedIndex < 0)
                return;
            // The row's place in ssags, not in the grid, which may be sorted.
            selectedIndex = ssags.IndexOf((DeviceInfoLib.DBTable.SysSubAreaGroup)dg.SelectedItem);
            btnDelArea.IsEnabled = true;
            btnModifyArea.IsEnabled = true;
            tbAreaName.IsEnabled = true;
            tbAreaName.Text = ssags[selectedIndex].SubAreaName;
        }

        /// <summary>
        /// Tag 0 has no action of its own and only reloads. Tag 1 deletes, 2 renames and 3 saves
        /// grants.
        /// </summary>
        private void BtnDelArea_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            int flag = Convert.ToInt32(btn.Tag);
            switch (flag)
            {
                case 0:
                    break;
                case 1: //删除子区域
                    // Answering anything but Yes returns before the reload, which leaves the grid
                    // and the selection untouched.
                    MessageBoxResult result1 = MessageBox.Show("在子区域中的设备也将被删除，是否确定执行删除操作？","提示：",MessageBoxButton.YesNo);
                    if (result1 != MessageBoxResult.Yes)
                        return;
                    DCL.DBTableCtl.SysDeviceManageCtl diCtl = new DCL.DBTableCtl.SysDeviceManageCtl();
                    // The condition string is built from the sub-area's numeric ID. Each matching
                    // device's area name and ID go to DelDevNode before the sub-area row is
                    // removed.
                    var devInfos = diCtl.QueryDataList(" SubAreaNameId=" + ssags[selectedIndex].ID.ToString() + " ");
                    foreach(var devInfo in devInfos)
                    {
                        DCL.GlobalImage.DelDevNode(devInfo.AreaName, devInfo.ID);
                    }
                    DCL.DBTableCtl.SysSubAreaGroupCtl delSagCtl = new DCL.DBTableCtl.SysSubAreaGroupCtl();
                    // The sub-area is deleted by its name, not its ID. The success message reads
                    // that name before the reload replaces ssags.
                    bool res1 = delSagCtl.DeleteBySubAreaName(ssags[selectedIndex].SubAreaName);
                    if (res1)
                    {
                        MessageBox.Show("删除子区域：" + ssags[selectedIndex].SubAreaName + " 成功！");
                        btnDelArea.IsEnabled = false;
                        btnModifyArea.IsEnabled = false;
                        tbAreaName.IsEnabled = false;
                    }
                    break;
                case 2: //修改区域名字
                    DCL.DBTableCtl.SysSubAreaGroupCtl updSagCtl = new DCL.DBTableCtl.SysSubAreaGroupCtl();
                    // Only the sub-area table is renamed, keyed by ID with the trimmed text. On
                    // failure the controls stay enabled for a retry.
                    bool res2 = updSagCtl.UpdateSubAreaName(ssags[selectedIndex].ID, tbAreaName.Text.Trim());
                    if (res2)
                    {
                        MessageBox.Show("更改子区域名成功！");
                        btnDelArea.IsEnabled = false;
                        btnModifyArea.IsEnabled = false;
                        tbAreaName.IsEnabled = false;
                    }
                    else
                    {
                        MessageBox.Show("更改子区域名失败！");
                    }
                    break;
                case 3: //授权
                    DCL.DBTableCtl.SysSubAreaGroupCtl authorCtl = new DCL.DBTableCtl.SysSubAreaGroupCtl();
                    var cmbText = cmbUsersName.Text;
                    // Only rows whose tick differs from the stored Users are written, and each
                    // successful write shows its own message.
                    foreach (var sag in ssags)
                    {
                        bool hasUser = sag.Users.Split('|').Contains(cmbText);
                        if (hasUser && sag.AuthorFlag)
                        {
                            continue;
                            //已有
                        }
                        else if (!hasUser && !sag.AuthorFlag)
                        {
                            continue;
                            //没有
                        }
                        else if (hasUser && !sag.AuthorFlag) //去掉
                        {
                            string[] us = null;
                            if (sag.Users.Contains("|"))
                            {
                                us = sag.Users.Split('|');
                            }
                            else
                            {
                                us = new string[] { sag.Users };
                            }
                            // Rebuilds Users without the user. For example, "u1|u2|u3" minus u2
                            // gives "u1|u3", and "u2" alone gives an empty string.
                            string ustr = "";
                            foreach (var u in us)
                            {
                                if (u == cmbText)
                                    continue;
                                if (ustr != "")
                                    ustr += "|";
                                ustr += u;
                            }
                            if (authorCtl.UpdateUsers(sag.ID, ustr))
                                MessageBox.Show("授权成功！");
                        }
                        else if (!hasUser && sag.AuthorFlag) //加上
                        {
                            // A separator is added only when Users is not empty. For example, ""
                            // gives "u2" and "u1" gives "u1|u2".
                            if (sag.Users != "")
                                sag.Users += "|";
                            sag.Users += cmbText;
                            if (authorCtl.UpdateUsers(sag.ID, sag.Users))
                                MessageBox.Show("授权成功！");
                        }
                    }
                    break;
            }
            ShowAreaData();
        }

        private void CmbUsersName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Text takes the new user only after this event, so the check boxes are re-derived
            // just after it; a change made with the keyboard then shows that user's grants too.
            Dispatcher.BeginInvoke(new Action(ShowAreaData));
        }

        /// <summary>
        /// This reloads when the list closes even without a new selection, so unsaved ticks are
        /// discarded.
        /// </summary>
        private void CmbUsersName_DropDownClosed(object sender, EventArgs e)
        {
            ShowAreaData();
        }
    }
}
