/*
 * Administers system users and their menu permissions. Double-clicking a row in the user grid
 * stores that user's ID and name in _userID and _selectUserName, enables buttons according to the
 * logged-in user's PermissionLevel, and shows the user's permissions as ticks in the menu grid.
 * All four action buttons share BtnAddUser_Click, which picks the action from the button's Tag and
 * afterwards disables the user-specific buttons again, so each further action needs a new
 * double-click. Editing permissions takes two steps: action 2 unlocks gridMenu, and BtnOK_Click
 * writes the ticks to the permission table and locks it again.
 */
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UCBaseLib.BaseClass;
using UCBaseLib.WindowClass;

namespace UCLib.UserManage
{
    /// <summary>
    /// UCUserManage.xaml 的交互逻辑
    /// </summary>
    public partial class UCUserManage : UserControl
    {
        private SysUserCtl suc = new SysUserCtl();
        /// <summary>
        /// Rows bound to dgUsers; replaced on each UpdateUserData and used to map the grid's
        /// selected item back to a user.
        /// </summary>
        private List<SysUser> sus = null;
        /// <summary>
        /// Menu rows bound to dgMenu; their SelectCheck flags are the ticks that ShowUserLevel sets
        /// and BtnOK_Click saves.
        /// </summary>
        private List<SysMenuList> smls = null;
        /// <summary>
        /// Stays 0 until a user is double-clicked, and BtnAddUser_Click treats 0 as no selection;
        /// it is not reset after an action.
        /// </summary>
        private int _userID = 0;
        private string _selectUserName = "";
        ButtonCaption AddUserText = new ButtonCaption { Text = "添加用户" };
        ButtonCaption ModifyUserText = new ButtonCaption { Text = "修改密码" };
        ButtonCaption ModifyLevelText = new ButtonCaption { Text = "修改权限" };
        ButtonCaption DelUserText = new ButtonCaption { Text = "删除用户" };
        ButtonCaption OKText = new ButtonCaption { Text = "    确定    " };
        ButtonCaption CancelText = new ButtonCaption { Text = "    取消    " };
        public UCUserManage()
        {
            InitializeComponent();
            Loaded += UCUserManage_Loaded;
            btnAddUser.Content = AddUserText;
            // The user-specific buttons start disabled and are enabled only by
            // DgUsers_MouseDoubleClick.
            btnModifyUser.Content = ModifyUserText; btnModifyUser.IsEnabled = false;
            btnModifyLevel.Content = ModifyLevelText; btnModifyLevel.IsEnabled = false;
            btnDeleteUser.Content = DelUserText; btnDeleteUser.IsEnabled = false;
            btnOK.Content = OKText; btnCancel.Content = CancelText;
            InitMenuList();
            UpdateUserData();
            // Permission ticks stay read-only until action 2 is chosen.
            gridMenu.IsEnabled = false;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example,
        /// O'Brien becomes O''Brien, and null is returned as null.
        /// </summary>
        private static string SqlText(string value)    //转义单引号
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// The logged-in user's row is looked up by name, and its first match decides. Any level
        /// other than 0, the administrator level, disables the add button, and nothing in this
        /// control enables it again.
        /// </summary>
        private void UCUserManage_Loaded(object sender, RoutedEventArgs e)
        {
            SysUserCtl suc = new SysUserCtl();
            List<SysUser> sus = suc.QueryDataList(" UserName='" + SqlText(GlobalVar.sysUser.UserName) + "'");
            if (sus[0].PermissionLevel != 0)
                btnAddUser.IsEnabled = false;   //只有管理员用户才能添加用户或其他操作
        }

        /// <summary>
        /// Loads the menu rows with a null filter, binds them, then clears every tick.
        /// </summary>
        private void InitMenuList()    //显示菜单列表
        {
            SysMenuListCtl smlc = new SysMenuListCtl();
            smls = smlc.QueryList(null);
            ShowMenuList();
            ClearMenuSelect();
        }

        private void ShowMenuList()
        {
            dgMenu.ItemsSource = smls;
        }

        private void UpdateUserData()     //更新userlist数据
        {
            sus = suc.QueryDataList(null);
            dgUsers.ItemsSource = sus;
        }

        /// <summary>
        /// Tag values are 0 add, 1 change password, 2 edit permissions and 3 delete. Only adding
        /// works without a selected user; the other three are refused while _userID is still 0.
        /// </summary>
        private void BtnAddUser_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            int opt = Convert.ToInt32(btn.Tag);
            if (_userID == 0 && opt > 0)
            {
                new WinText("提示", "请选择用户！").ShowDialog();
                return;
            }

            switch (opt)
            {
                case 0:     //增加用户
                    WinUser win = new WinUser("增加用户", 0, null);
                    win.ShowDialog();
                    // The list is reloaded only when the dialog reports success.
                    if (win.DialogResult == true)
                    {
                        new WinText("提示", "增加用户成功！").ShowDialog();
                        UpdateUserData();
                    }
                    break;
                case 1:     //修改用户
                    WinUser win1 = new WinUser("修改密码", _userID, _selectUserName);
                    win1.ShowDialog();
                    if (win1.DialogResult == true)
                    {
                        new WinText("提示", "修改密码成功！").ShowDialog();
                        UpdateUserData();
                    }
                    btnModifyUser.IsEnabled = false;
                    btnModifyLevel.IsEnabled = false;
                    btnDeleteUser.IsEnabled = false;
                    break;
                case 2:     //设置用户权限
                    // Nothing is saved here; the edit is committed by BtnOK_Click.
                    gridMenu.IsEnabled = true;
                    btnModifyUser.IsEnabled = false;
                    btnModifyLevel.IsEnabled = false;
                    btnDeleteUser.IsEnabled = false;
                    break;
                case 3:     //删除用户
                    SysUserCtl suc = new SysUserCtl();
                    // Deletion is by user name, not by _userID.
                    bool okDel = suc.DeleteData(_selectUserName);
                    string msg = "";
                    if (okDel)
                    {
                        msg = "删除用户成功！";
                    }
                    else
                    {
                        msg = "删除用户失败！";
                    }
                    new WinText("提示", msg).ShowDialog();
                    // Only a deleted user's name is removed from the device user lists.
                    if (okDel) UpdateNodeUserInfo(_selectUserName);
                    UpdateUserData();
                    btnModifyUser.IsEnabled = false;
                    btnModifyLevel.IsEnabled = false;
                    btnDeleteUser.IsEnabled = false;
                    break;
            }
        }

        private void UpdateNodeUserInfo(string userName)
        {
            SysDeviceManageCtl sdmc = new SysDeviceManageCtl();
            // LIKE also matches names that contain this one, but below only the whole name is
            // removed.
            List<SysDeviceManage> sdms = sdmc.QueryDataList(" Users like '%"+SqlText(userName)+"%'");
            foreach(SysDeviceManage sdm in sdms)
            {
                // Device user lists are stored as "|"-prefixed names, e.g. "|a|bob" becomes "|a"
                // when bob is removed, and "|bo|bob" becomes "|bob" when bo is removed.
                sdm.Users = string.Concat(sdm.Users.Split('|').Where(o => o != "" && o != userName).Select(o => "|" + o));
                sdmc.UpdateUsers(sdm.ID, sdm.Users);
            }
        }

        private void ClearMenuSelect()    //清除菜单列的选中状态
        {
            foreach(SysMenuList sml in smls)
            {
                sml.SelectCheck = false;
            }
        }

        private void DgUsers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            // Double-clicking an empty area leaves the current selection untouched.
            if (dg.SelectedIndex < 0) return;
            // The row's place in sus, not in the grid, which may be sorted.
            int sel = sus.IndexOf((SysUser)dg.SelectedItem);
            _selectUserName = sus[sel].UserName;
            _userID = sus[sel].ID;
            btnModifyUser.IsEnabled = true;
            SysUserCtl suc = new SysUserCtl();
            List<SysUser> curUsers = suc.QueryDataList(" UserName='" + SqlText(GlobalVar.sysUser.UserName) + "'");
            // Administrators get all three actions for any user; other users may only change their
            // own password.
            if (curUsers[0].PermissionLevel == 0)
            {
                btnModifyLevel.IsEnabled = true;        //只有管理员用户才能修改权限或删除
                btnDeleteUser.IsEnabled = true;                 
            }
            else
            {
                if (GlobalVar.sysUser.UserName != _selectUserName)
                {
                    btnModifyUser.IsEnabled = false;		//非本人且为非管理员则不能修改密码
                }
            }
            // Clearing first matters because ShowUserLevel only sets ticks, so the previous user's
            // ticks would otherwise remain.
            ClearMenuSelect();
            ShowUserLevel();
        }

        /// <summary>
        /// A menu is ticked when any permission row for the selected user has the same MenuName;
        /// menus without a row keep their current tick.
        /// </summary>
        private void ShowUserLevel()     //显示已有的权限
        {
            SysMenuPermissinsCtl smpc = new SysMenuPermissinsCtl();
            List<SysMenuPermissins> sMenuPermissins = smpc.QueryRowList(" UserName='"+SqlText(_selectUserName)+"'");
            foreach(SysMenuList sml in smls)
            {
                foreach (SysMenuPermissins sp in sMenuPermissins)
                {
                    if (sml.MenuName != sp.MenuName)
                        continue;
                    else
                        sml.SelectCheck = true;
                }
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            int opt = Convert.ToInt32(btn.Tag);
            // The notice is shown, but saving still goes on, limited to the 实时监控 menu.
            if (GlobalVar.IsObservers()) MessageBox.Show("观察者只有\"实时监控\"权限！");
            switch (opt)
            {
                case 0:
                    SysMenuPermissinsCtl smpc = new SysMenuPermissinsCtl();    //菜单权限
                    foreach(SysMenuList sml in smls)
                    {
                        // While GlobalVar.IsObservers() is true, every other menu is skipped, so
                        // its permission row is neither added nor removed.
                        if (GlobalVar.IsObservers() && sml.MenuName != "实时监控")
                            continue;
                        if (sml.SelectCheck)
                        {
                            List<SysMenuPermissins> sMenuPermissins = smpc.QueryRowList(" UserName='" + SqlText(_selectUserName) + "' and MenuName='"+SqlText(sml.MenuName)+"'");
                            // An existing row means the permission is already granted, so none is
                            // inserted twice.
                            if(sMenuPermissins.Count > 0)
                            {
                                continue;
                            }
                            // SysOpt records the logged-in user who granted the permission.
                            bool ok = smpc.InsertRow(new SysMenuPermissins
                            {
                                UserID=_userID,UserName=_selectUserName,
                                MenuName=sml.MenuName,
                                SysOpt=GlobalVar.sysUser.UserName
                            });
                        }
                        else
                            smpc.DeleteRow(" UserName='" + SqlText(_selectUserName) + "' and MenuName='" + SqlText(sml.MenuName) + "'");
                    }
                    break;
            }
            // Locks the ticks again whatever the Tag was.
            gridMenu.IsEnabled = false;
        }


    }
}
