/*
 * A dialog that, on OK, joins the names of all users with permission level 0 or below, adds the
 * current user, and inserts a group row with the entered name and remark, the operator and
 * timestamps. The insert's boolean result chooses the message, and the window closes only on
 * success.
 */
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using System;
using System.Collections.Generic;
using System.Windows;

namespace UCBaseLib.WindowClass
{
    /// <summary>
    /// AddGroupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddGroupWindow : Window
    {
        public AddGroupWindow()
        {
            InitializeComponent();
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            string tmpUser = "";
            SysUserCtl sysUserCtl = new SysUserCtl();
            List<SysUser> sysUsersList = sysUserCtl.QueryDataList(null);
            // Keeps users whose PermissionLevel is 0 or below; for example a(0), b(2), c(0) gives
            // "a|c".
            foreach (SysUser tmpItem in sysUsersList)
            {
                if (tmpItem.PermissionLevel > 0)
                    continue;
                // A pipe goes before every name but the first, so none leads the string.
                if (tmpUser != "")
                    tmpUser = tmpUser + "|";
                tmpUser = tmpUser + tmpItem.UserName;
            }
            
            //向数据库中写入记录
            SysGroupControlsCtl sysGroupControlsCtl = new SysGroupControlsCtl();
            // A current user at level 0 is already among the level-0 names. Anyone else is
            // appended to them, giving "a|b|c".
            bool flag = sysGroupControlsCtl.InsertOneRow(new SysGroupControls()
            {
                GroupName = tbGroupName.Text,
                Users = DCL.GlobalVar.sysUser.PermissionLevel == 0 ? tmpUser : tmpUser + "|" + DCL.GlobalVar.sysUser.UserName,
                SysOpt = DCL.GlobalVar.sysUser.UserName,
                ModifyDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                CreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Remark = tbRemark.Text
            });
            //弹出添加结果的对话框
            if(flag == true)
            {
                MessageBox.Show("添加成功！");
                this.Close();
            }
            else
            {
                // The window stays open so the name can be changed and OK pressed again.
                MessageBox.Show("添加失败，请检查组名是否已存在！");
            }
        }

        /// <summary>
        /// Closes without writing anything to the database.
        /// </summary>
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            //直接关闭
            this.Close();
        }
    }
}
