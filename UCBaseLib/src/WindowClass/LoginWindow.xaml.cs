/*
 * Runs the login dialog. The constructor fills the user combo box from DCL.GlobalVar.sysUsers,
 * shows how many backgrounds are online, and preselects the user remembered in the app config with
 * its password. The login button checks the typed password against the same user table and writes
 * or clears the remembered user in the config. On success it loads device data and closes with
 * DialogResult true; after repeated failures it shuts the application down. The passwords and
 * userNames lists follow the order of the combo items, so one index refers to one user in all
 * three.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;


using ConfigHelp;


namespace UCBaseLib.WindowClass
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>

    public partial class LoginWindow : Window
    {

        /// <summary>
        /// Number of failed logins allowed; the failure that brings _verifyCount to this value
        /// shuts the application down.
        /// </summary>
        const Int32 VERIFT_COUNT_MAX = 5;
        private int _verifyCount = 0;

        /// <summary>
        /// Empty means no remembered user; it is set only in the constructor, from the
        /// RecordPasswordUser config value.
        /// </summary>
        string recordUserName = "";
        /// <summary>
        /// Filled in the same loop as the combo items, so index i here matches combo item i;
        /// SelectionChanged depends on this.
        /// </summary>
        List<string> passwords = new List<string>();
        List<string> userNames = new List<string>();

        public LoginWindow()
        {
            InitializeComponent();

            ShowBackGroundOnlineInfo();

            foreach (var sysUser in DCL.GlobalVar.sysUsers.Values)
            {
                cmbuserName.Items.Add(sysUser.UserName);
                passwords.Add(sysUser.Password);
                userNames.Add(sysUser.UserName);
            }



            //设置用户名
            string record = ConfigHelper.GetAppConfig("RecordPasswordUser");
            if (record != "")
            {
                recordUserName = record;
            }
            
            if (recordUserName != "")
            {
                // Each index is selected in turn so that cmbuserName.Text shows that item and can
                // be compared with the remembered name.
                for (int i = 0; i < cmbuserName.Items.Count; i++)
                {
                    cmbuserName.SelectedIndex = i;
                    if (cmbuserName.Text == recordUserName)
                    {
                        tbuserPassowrd.Password = passwords[i];
                        cbRecordPassword.IsChecked = true;
                        break;
                    }
                }
            }
            else
            {
                if (cmbuserName.Items.Count > 0) cmbuserName.SelectedIndex = 0;
            }
 


        }

        private void ShowBackGroundOnlineInfo()
        {
            DCL.DBTableCtl.SysBackGroundManaCtl sysBackContrl = new DCL.DBTableCtl.SysBackGroundManaCtl();
            List<DeviceInfoLib.DBTable.SysBackGroundMana> allBackGround = sysBackContrl.QueryList(null);
            List<DeviceInfoLib.DBTable.SysBackGroundMana> onlineBackGround = new List<DeviceInfoLib.DBTable.SysBackGroundMana>();
            foreach (var back in allBackGround)
            {
                if (back.OnlineFlag == false) continue;
                // A background counts as online only if flagged and last seen within
                // BackGroundTimeInterval seconds. For example, with an interval of 30, one last
                // seen 45 seconds ago is left out.
                if ((DateTime.Now - back.OnlineTime).TotalSeconds > DCL.GlobalVar.sysParam.BackGroundTimeInterval) continue;
                onlineBackGround.Add(back);
            }
            Int32 allBackCount = allBackGround.Count;
            Int32 onlineBackCount = onlineBackGround.Count;
            tbBackGroundNum.Text = "后台总数：" + allBackCount.ToString() + "," +
                                   "后台在线数：" + onlineBackCount.ToString() ;
            // The text turns red whenever at least one background is offline or stale.
            if(allBackCount != onlineBackCount)
            {
                tbBackGroundNum.Foreground = System.Windows.Media.Brushes.Red;
            }
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Reads the SecurePassword through an unmanaged BSTR. ZeroFreeBSTR in the finally
            // block clears and frees that buffer even if the conversion throws.
            IntPtr passwordP = Marshal.SecureStringToBSTR(tbuserPassowrd.SecurePassword);
            string passWord;
            try
            {
                passWord = Marshal.PtrToStringBSTR(passwordP);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(passwordP);
            }

            string userName = cmbuserName.Text.Trim();
            // The trimmed combo text is used as the key into sysUsers.
            if (DCL.GlobalVar.sysUsers[userName].UserName == userName && DCL.GlobalVar.sysUsers[userName].Password == passWord)
            {
                DCL.GlobalVar.sysUser.UserName = userName;

                // Saving the name makes the next start preselect this user and fill in the
                // password. Writing an empty string means no user is remembered.
                if(cbRecordPassword.IsChecked == true)
                {
                    ConfigHelper.UpdateAppConfig("RecordPasswordUser", userName);
                }
                else
                {
                    ConfigHelper.UpdateAppConfig("RecordPasswordUser", "");
                }


                // Device data is loaded before DialogResult closes the dialog.
                DCL.GlobalVar.GetDeviceAllData();


                DialogResult = true;
            }
            else
            {
                // With a limit of 5, failures 1 to 4 report 4 down to 1 chances left; the fifth
                // closes the app.
                _verifyCount = _verifyCount + 1;
                if (_verifyCount < VERIFT_COUNT_MAX)
                    MessageBox.Show("密码错误，还有 " + (VERIFT_COUNT_MAX - _verifyCount).ToString() + " 次机会！");
                else
                {
                    DialogResult = false;
                    Application.Current.Shutdown();
                }
            }
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Application.Current.Shutdown();
        }

        private void TbuserPassowrd_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the password box runs the same login path; the handler does not
            // use the null arguments.
            if (e.Key == Key.Return) BtnLogin_Click(null, null);
        }

        private void CmbuserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the remembered user gets the password filled in and the box checked. Picking
            // any other user clears both.
            if (recordUserName != "" && userNames[cmbuserName.SelectedIndex] == recordUserName)
            {
                
                cbRecordPassword.IsChecked = true;
                tbuserPassowrd.Password = passwords[cmbuserName.SelectedIndex];
            }
            else 
            {
                cbRecordPassword.IsChecked = false;
                tbuserPassowrd.Password = "";
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by pressing the left button anywhere on it.
            this.DragMove();
        }
    }
}
