/*
 * Code-behind for a WPF user control whose constructor does nothing beyond loading the layout
 * defined in its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace UCLib.CommSet
{
    /// <summary>
    /// UCCommSet.xaml 的交互逻辑
    /// </summary>
    public partial class UCCommSet : UserControl
    {
        public UCCommSet()
        {
            InitializeComponent();
        }
    }
}
