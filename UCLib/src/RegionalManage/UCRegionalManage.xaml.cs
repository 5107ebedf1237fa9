/*
 * Manages area groups in a WPF control. A grid lists every area group, and a combo box lists each
 * user who is not a super administrator. Each row's AuthorFlag shows whether the chosen user is in
 * that row's '|'-separated Users string. A double-click stores the row's index in sags and enables
 * delete and rename. One Click handler, switched on each button's Tag, adds, deletes, renames or
 * saves the ticked grants, and every path then reloads the grid from the database.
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
    /// UCRegionalManage.xaml 的交互逻辑
    /// </summary>
    public partial class UCRegionalManage : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Field initializers run before this body, so the caption objects already exist here.
        /// Delete, rename and the name box start disabled because they need a row chosen by
        /// double-click.
        /// </summary>
        public UCRegionalManage()
        {
            InitializeComponent();

            btnAddArea.Content = this.AddAreaText;
            btnDelArea.Content = this.DelAreaText;
            btnModifyArea.Content = this.ModifyAreaText;
            btnAutohor.Content = this.AutohorText;
            
            btnDelArea.IsEnabled = false;
            btnModifyArea.IsEnabled = false;
            tbAreaName.IsEnabled = false;

            Loaded += UCRegionalManage_Loaded;
        }

        /// <summary>
        /// GetUsers runs first so the combo holds a user before ShowAreaData derives each row's
        /// tick from its text.
        /// </summary>
        private void UCRegionalManage_Loaded(object sender, RoutedEventArgs e)
        {
            GetUsers();
            ShowAreaData();
        }

        ButtonCaption AddAreaText = new ButtonCaption() { Text = "添加区域" };
        ButtonCaption DelAreaText = new ButtonCaption() { Text = "删除区域" };
        ButtonCaption ModifyAreaText = new ButtonCaption() { Text = "修改区域" };
        ButtonCaption AutohorText = new ButtonCaption() { Text = "授权" };

        List<DeviceInfoLib.DBTable.SysAreaGroup> sags = null;

        /// <summary>
        /// This is -1 until a double-click sets it. The delete and rename branches index sags with
        /// it unchecked, which is why their buttons stay disabled until then.
        /// </summary>
        int selectedIndex = -1;

        void ShowAreaData()
        {
            DCL.DBTableCtl.SysAreaGroupCtl sagCtl = new DCL.DBTableCtl.SysAreaGroupCtl();
            if (sags != null && sags.Count > 0)
                sags.Clear();
            // A new list replaces the old one on every reload, so an index taken from the old list
            // is only meaningful while the rows keep the same order.
            sags = sagCtl.QueryDataList();
            UpdateDataGrid(dgAreaGroup, sags);
        }
        
        private void GetUsers()
        {
            DCL.DBTableCtl.SysUserCtl userCtl = new DCL.DBTableCtl.SysUserCtl();
            List<DeviceInfoLib.DBTable.SysUser> sus1 = userCtl.QueryDataList();
            // Super administrators are left out of the combo, so their grants are not edited here.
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
        /// Setting ItemsSource to null first makes the grid rebind even when the same list object
        /// comes back. AuthorFlag is true only when the combo's user is an exact element of Users
        /// split on '|'. For example, with "u1|u2", user "u2" gives true and "u" gives false.
        /// </summary>
        void UpdateDataGrid(System.Windows.Controls.DataGrid dg, List<DeviceInfoLib.DBTable.SysAreaGroup> sags)
        {
            dg.ItemsSource = null;
            foreach(var sag in sags)
            {
                sag.AuthorFlag = sag.Users.Split('|').Contains(cmbUsersName.Text);
            }
            dg.ItemsSource = sags;
        }

        /// <summary>
        /// Each button's Tag picks the branch: 0 adds, 1 deletes, 2 renames, 3 saves grants. Any
        /// other number only reloads.
        /// </summary>
        private void BtnAddArea_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            int flag = Convert.ToInt32(btn.Tag);
            switch (flag)
            {
                case 0:
                    btnDelArea.IsEnabled = false;
                    btnModifyArea.IsEnabled = false;
                    tbAreaName.IsEnabled = false;
                    // The dialog is modal, so the reload after the switch runs only once it closes
                    // and shows whatever it stored.
                    AddAreaWindow window = new AddAreaWindow();
                    window.ShowDialog();
                    break;
                case 1: //删除区域
                    DCL.DBTableCtl.SysAreaGroupCtl delSagCtl = new DCL.DBTableCtl.SysAreaGroupCtl();
                    // The area is deleted by name. The message reads that name from sags before
                    // the reload replaces the list.
                    bool res1 = delSagCtl.DeleteOneArea(sags[selectedIndex].AreaName);
                    if(res1)
                    {
                        MessageBox.Show("删除区域："+sags[selectedIndex].AreaName+" 成功！");
                        btnDelArea.IsEnabled = false;
                        btnModifyArea.IsEnabled = false;
                        tbAreaName.IsEnabled = false;
                    }
                    break;
                case 2: //修改区域名字
                    DCL.DBTableCtl.SysAreaGroupCtl updSagCtl = new DCL.DBTableCtl.SysAreaGroupCtl();
                    // The trimmed name is written to the area group and, under the same area ID,
                    // to the device table. Both calls must return true for the success message.
                    // Otherwise the controls stay enabled for another try.
                    bool res2 = updSagCtl.UpdateAreaName(sags[selectedIndex].ID,tbAreaName.Text.Trim());
                    DCL.DBTableCtl.SysDeviceManageCtl updDevCtl = new DCL.DBTableCtl.SysDeviceManageCtl();
                    bool res21 = updDevCtl.UpdateAreaName(sags[selectedIndex].ID, tbAreaName.Text.Trim());
                    if (res2 && res21)
                    {
                        MessageBox.Show("更改区域名成功！");
                        btnDelArea.IsEnabled = false;
                        btnModifyArea.IsEnabled = false;
                        tbAreaName.IsEnabled = false;
                    }
                    else
                    {
                        MessageBox.Show("更改区域名失败！");
                    }
                    break;
                case 3: //授权
                    DCL.DBTableCtl.SysAreaGroupCtl authorCtl = new DCL.DBTableCtl.SysAreaGroupCtl();
                    var cmbText = cmbUsersName.Text;
                    // Each row's tick is compared with what is stored. Rows where they agree are
                    // skipped. A cleared tick removes the user and a new tick appends it, with one
                    // message box per row saved.
                    foreach (var sag in sags)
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
                            // Rebuilds the list without the user, joined by '|'. For example,
                            // "u1|u2|u3" without u2 becomes "u1|u3", and "u2" alone becomes an
                            // empty string.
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
                            // A separator is added only when something is already stored. For
                            // example, "" becomes "u2" and "u1" becomes "u1|u2".
                            if (sag.Users != "")
                                sag.Users += "|";
                            sag.Users += cmbText;
                            if (authorCtl.UpdateUsers(sag.ID, sag.Users))
                                MessageBox.Show("授权成功！");
                        }
                    }
                    break;
            }
            // Reloading re-derives every tick from the saved Users strings. selectedIndex is not
            // reset here.
            ShowAreaData();
        }

        private void DgAreaGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.DataGrid dg = sender as System.Windows.Controls.DataGrid;
            if (dg.SelectedIndex < 0)
                return;
            // The row's place in sags (not in the grid, which may be sorted) is stored for the
            // buttons to use. It is only correct while the grid still shows the same sags list.
            selectedIndex = sags.IndexOf((DeviceInfoLib.DBTable.SysAreaGroup)dg.SelectedItem);
            btnDelArea.IsEnabled = true;
            btnModifyArea.IsEnabled = true;
            tbAreaName.IsEnabled = true;
            tbAreaName.Text = sags[selectedIndex].AreaName;
        }
        
        private void CmbUsersName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Text takes the new user only after this event, so the check boxes are re-derived
            // just after it; a change made with the keyboard then shows that user's grants too.
            Dispatcher.BeginInvoke(new Action(ShowAreaData));
        }

        /// <summary>
        /// This also reloads when the list closes with no new selection, so ticks not yet saved
        /// with the grant button are lost.
        /// </summary>
        private void CmbUsersName_DropDownClosed(object sender, EventArgs e)
        {
            ShowAreaData();
        }
    }
}
