/*
 * Dialog that adds either a top-level area or a sub-area under a given parent; the constructor
 * used decides which. The OK handler rejects a blank trimmed name, then inserts one record through
 * the matching table controller. On success it reloads the area data in GlobalVar, sets
 * GlobalVar.createNewArea and closes with DialogResult true. A failed insert leaves the window
 * open. The clear button closes with DialogResult false.
 */
using System;
using System.Windows;
using DCL;
using System.Windows.Controls;
using DeviceInfoLib.DBTable;
using DCL.DBTableCtl;

namespace UCBaseLib.WindowClass
{
    /// <summary>
    /// Interaction logic for AddAreaWindow.xaml
    /// </summary>
    public partial class AddAreaWindow : Window
    {
        /// <summary>
        /// Decides which insert BtnOK_Click calls; only the two-argument constructor can set it to
        /// true.
        /// </summary>
        bool subAreaFlag = false;
        int paternAreaId = 0;

        public AddAreaWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the XAML controls exist before their labels
        /// are changed.
        /// </summary>
        public AddAreaWindow(int pAreaId, bool subArea = false)
            : this()
        {
            paternAreaId = pAreaId;
            subAreaFlag = subArea;

            laTitle.Content = "添加子区域";
            laAreaName.Content = "子区域：";
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // A name made only of whitespace counts as empty, and nothing is saved.
            if (tbAreaName.Text.Trim() == "")
            {
                if(subAreaFlag)
                   MessageBox.Show("子区域名不能为空！");
                else
                   MessageBox.Show("区域名不能为空！");
            }
            else
            {
                if (subAreaFlag)
                    AddSubAreaName();
                else
                   AddAreaName();
            }

        }

        /// <summary>
        /// 添加子区域名
        /// </summary>
        private void AddSubAreaName()
        {
            // One captured time feeds both CreateDate and ModifyDate, so the two strings match
            // exactly in 24-hour year-month-day form.
            DateTime createTime = DateTime.Now;
            SysSubAreaGroupCtl inforCtl = new SysSubAreaGroupCtl();

            SysSubAreaGroup subArea = new SysSubAreaGroup
            {
                SubAreaName = tbAreaName.Text.Trim(),
                PaternAreaId = paternAreaId,
                Users = GlobalVar.GetUsers(),
                CreateDate = createTime.ToString("yyyy-MM-dd HH:mm:ss"),
                ModifyDate = createTime.ToString("yyyy-MM-dd HH:mm:ss"),
                SysOpt = GlobalVar.sysUser.UserName,
                Remark = tbRemark.Text.Trim()
            };
            // A false result is reported as a possible duplicate, and the dialog stays open so the
            // name can be edited.
            if (inforCtl.InsertOneRow(subArea))
            {
                MessageBox.Show("子区域添加成功！");

                GlobalVar.GetAreaAllData();
                GlobalVar.createNewArea = true;
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                MessageBox.Show("子区域添加失败，可能已存在！");
            }
        }

        private void AddAreaName()
        {
            DateTime createTime = DateTime.Now;
            SysAreaGroupCtl inforCtl = new SysAreaGroupCtl();

            SysAreaGroup area = new SysAreaGroup
            {
                AreaName = tbAreaName.Text.Trim(),
                Users = GlobalVar.GetUsers(),
                CreateDate = createTime.ToString("yyyy-MM-dd HH:mm:ss"),
                SysOpt = GlobalVar.sysUser.UserName,
                Remark = tbRemark.Text.Trim()
            };
            if (inforCtl.InsertOneArea(area))
            {
                MessageBox.Show("区域添加成功！");

                GlobalVar.GetAreaAllData();
                GlobalVar.createNewArea = true;
                // Unlike the sub-area path, a new top-level area also becomes the current area
                // name.
                GlobalVar.SetCurrAreaName(tbAreaName.Text.Trim());
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                  MessageBox.Show("区域添加失败，可能已存在！");
            }
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
