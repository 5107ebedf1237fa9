// WpfPageTransitions: a STAND-IN for the outside WpfPageTransitions control (assembly
// WpfPageTransitions, not served by NuGet), written from its callers in UCLib: UCSystem.xaml
// and UCRTMonitoring.xaml place a <pt:PageTransition> and call ShowPage(UserControl).
// ShowPage shows the given page in place of the one shown before, without an animation.
using System.Windows.Controls;

namespace WpfPageTransitions
{
    public class PageTransition : UserControl
    {
        public void ShowPage(UserControl newPage)
        {
            Content = newPage;
        }
    }
}
