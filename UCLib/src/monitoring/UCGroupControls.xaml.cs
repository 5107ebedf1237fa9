/*
 * Shows the groups visible to the current user in dgGroups. It queries SysGroupControls through
 * the user filter when the panel loads, and again after the add-group dialog closes, so a group
 * just added appears without reloading the page.
 */
using System.Windows;
using System.Windows.Controls;
using DCL.DBTableCtl;
using DCL;
using UCBaseLib.WindowClass;

namespace UCLib.monitoring
{
    /// <summary>
    /// 组控制面板：列出当前用户所在的组（AddGroupWindow 写入的 SysGroupControls 行）。
    /// </summary>
    public partial class UCGroupControls : UserControl
    {
        public UCGroupControls()
        {
            InitializeComponent();
            Loaded += (s, e) => ShowGroups();
        }

        private void ShowGroups()
        {
            dgGroups.ItemsSource = new SysGroupControlsCtl().QueryList(GlobalVar.GetUsersFilter(false));
        }

        private void BtnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            new AddGroupWindow().ShowDialog();
            ShowGroups();
        }
    }
}
