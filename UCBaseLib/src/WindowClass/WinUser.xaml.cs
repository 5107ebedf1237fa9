/*
 * Runs a dialog that either adds a new user or changes an existing user's password, depending on
 * the title string passed to the constructor. The constructor stores the title and user ID, and
 * for the change-password title it hides the two role checkboxes and locks the user name box. Both
 * buttons go through BtnOK_Click, which reads the button's Tag: 0 checks the inputs and writes
 * through SysUserCtl, and 1 cancels. The two checkboxes behave as a single-choice group through
 * checkBoxes, and the first box decides the new user's PermissionLevel.
 */
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace UCBaseLib.WindowClass
{
    /// <summary>
    /// WinUser.xaml 的交互逻辑
    /// </summary>
    public partial class WinUser : Window
    {
        private string _title = "";
        private int _userID = 0;
        private LogClass.Log4Class _log4 = new LogClass.Log4Class("WinUser");
        /// <summary>
        /// Order matters here: CbGeneralManager_Click uses each box's Tag as an index into this
        /// list, and BtnOK_Click reads index 0 as the manager choice.
        /// </summary>
        private List<CheckBox> checkBoxes = new List<CheckBox>();

        public WinUser()
        {
            InitializeComponent();
            checkBoxes.Add(cbGeneralManager);
            checkBoxes.Add(cbObservers);
        }

        /// <summary>
        /// Chains to this() first, so the components and the checkbox list exist before they are
        /// touched here.
        /// </summary>
        public WinUser(string title,int userID, string userName = null):this()
        {
            _title = title;
            _userID = userID;
            this.laTitle.Content = title;
            // Only this exact title switches to password mode; any other title leaves the dialog
            // in add-user mode with the name box editable.
            if (title == "修改密码")
            {
                this.cbGeneralManager.Visibility = Visibility.Collapsed;
                this.cbObservers.Visibility = Visibility.Collapsed;
                this.tbUserName.Text = userName;
                this.tbUserName.IsEnabled= false;
            }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // Tag 0 confirms and 1 cancels; any other value matches no case, so nothing happens. A
            // null Tag converts to 0 and acts as confirm.
            switch(Convert.ToInt32(btn.Tag))
            {
                case 0:
                    // The checks run in order (empty name, empty first password, mismatch), only
                    // the first failure is shown, and the window stays open.
                    string userName = this.tbUserName.Text.Trim();
                    string userPwd1 = this.tbUserPwd1.Text.Trim();
                    string userPwd2 = this.tbUserPwd2.Text.Trim();
                    if(userName=="")
                    {
                        UCBaseLib.BaseClass.WinText dialog = new UCBaseLib.BaseClass.WinText("提示", "用户名不能为空！");
                        dialog.ShowDialog();
                    }
                    else if(userPwd1=="")
                    {
                        UCBaseLib.BaseClass.WinText dialog = new UCBaseLib.BaseClass.WinText("提示", "密码不能为空！");
                        dialog.ShowDialog();
                    }
                    else if(userPwd1!=userPwd2)
                    {
                        UCBaseLib.BaseClass.WinText dialog = new UCBaseLib.BaseClass.WinText("提示", "两次密码不一致！");
                        dialog.ShowDialog();
                    }
                    else
                    {
                        SysUserCtl sysUser = new SysUserCtl();
                        if (_title == "修改密码")
                        {
                            // The update is keyed on the ID given to the constructor; the name
                            // from the box only appears in the log and message.
                            bool flag = sysUser.UpdatePassword(_userID, userPwd1);
                            if (flag) _log4.PrintfLog(LogClass.Log4Class.INFO, "修改用户:" + userName + "密码成功",null);
                            else
                            {
                                _log4.PrintfLog(LogClass.Log4Class.INFO, "修改用户:" + userName + "密码失败", null);
                                new UCBaseLib.BaseClass.WinText("提示", "修改用户:" + userName + "密码失败").ShowDialog();
                                // Leaving the switch here skips setting DialogResult, so the
                                // window stays open for another try.
                                break;
                            }
                        }
                        else
                        {
                            //先查询是否此用户已经存在
                            List<SysUser> listUser = sysUser.QueryDataList(" UserName='"+userName.Replace("'", "''")+"'");
                            // Any existing row with this name blocks the insert and keeps the
                            // dialog open.
                            if(listUser.Count>0)
                            {
                                UCBaseLib.BaseClass.WinText dialog = new UCBaseLib.BaseClass.WinText("提示", "此用户名已存在！");
                                dialog.ShowDialog();
                                break;
                            }
                            // PermissionLevel is 3 when the first box is ticked and 4 otherwise,
                            // including when neither is ticked; SysOpt records the logged-in
                            // user's name from GlobalVar.sysUser.
                            bool flag = sysUser.InserData(new SysUser()
                            {
                                UserName = userName,
                                Password = userPwd1,
                                PermissionLevel = checkBoxes[0].IsChecked == true ? 3 : 4,
                                CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                SysOpt= GlobalVar.sysUser.UserName,
                                Remark = "",
                            });
                            if (flag) _log4.PrintfLog(LogClass.Log4Class.INFO, "增加用户:" + userName + "成功", null);
                            else
                            {
                                _log4.PrintfLog(LogClass.Log4Class.INFO, "增加用户:" + userName + "失败", null);
                                new UCBaseLib.BaseClass.WinText("提示", "增加用户:" + userName + "失败").ShowDialog();
                                break;
                            }
                        }
                        // Reached only after a successful update or insert, so the caller gets
                        // true only on success.
                        this.DialogResult = true;
                        this.Close();
                    }
                    break;
                case 1:
                    this.DialogResult = false;
                    this.Close();
                    break;
            }
        }

        private void CbGeneralManager_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            int tag = Convert.ToInt32(cb.Tag);
            foreach (CheckBox box in checkBoxes)
                box.IsChecked = false;
            // Clearing all boxes first means clicking an already ticked box leaves it ticked; a
            // Tag of 1 would tick checkBoxes[1], cbObservers, and clear cbGeneralManager.
            checkBoxes[tag].IsChecked = true;
        }
    }
}
