/*
 * WPF user control code-behind whose only behavior is loading its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace UCLib.RegionalManage
{
    /// <summary>
    /// UCAreaManage.xaml 的交互逻辑
    /// </summary>
    public partial class UCAreaManage : UserControl
    {
        public UCAreaManage()
        {
            // Builds the paired XAML content; any named elements stay null until this returns.
            InitializeComponent();
        }
    }
}
