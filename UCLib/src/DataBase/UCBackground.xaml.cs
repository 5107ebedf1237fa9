/*
 * Shows background-run records in a grid. On load and on every refresh click it queries all
 * records, gives each one the configured background interval, and binds the list to dgBackground.
 */
using DCL;
using DCL.DBTableCtl;
using DeviceInfoLib.DBTable;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UCBaseLib.BaseClass;

namespace UCLib.DataBase
{
    /// <summary>
    /// UCBackground.xaml 的交互逻辑
    /// </summary>
    public partial class UCBackground : UserControl
    {
        #region 变量声明
        List<SysBackGroundMana> sysBacks = null;
        private ButtonCaption queryText = new ButtonCaption() { Text = "    刷新    " };
        #endregion
        #region 主窗体
        public UCBackground()
        {
            InitializeComponent();
            this.Loaded += UCBackground_Loaded;
            btnQuery.Content = queryText;
        }

        private void UCBackground_Loaded(object sender, RoutedEventArgs e)
        {
            QueryBackGroundData();
        }

        private void BtnQuery_Click(object sender, RoutedEventArgs e)
        {
            QueryBackGroundData();
        }
        #endregion
        #region 后台运行记录
        private void QueryBackGroundData()
        {
            SysBackGroundManaCtl ctl = new SysBackGroundManaCtl();
            // A null filter is passed. Which rows come back is decided by SysBackGroundManaCtl.
            sysBacks = ctl.QueryList(null);
            foreach (var item in sysBacks)
            {
                // Interval does not come from the queried rows. Every row shows the same global
                // setting, and it is written again on each query.
                item.Interval = GlobalVar.sysParam.BackGroundTimeInterval;
            }
            dgBackground.ItemsSource = sysBacks;
        }
        #endregion
    }
}
