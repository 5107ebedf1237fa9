/*
 * WPF user control that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace UCLib.HistoryCurve
{
    /// <summary>
    /// UCCurve.xaml 的交互逻辑
    /// </summary>
    public partial class UCCurve : UserControl
    {
        public UCCurve() : base()
        {
            // Loads the markup; XAML-named elements stay null until this runs.
            InitializeComponent();



        }
    }
}
