/*
 * Puts a MyFlowChat instance into wfhSample as its child, so this control shows that flow chart
 * once it is constructed.
 */
using FlowChat.UserControlDir;
using System.Windows.Controls;

namespace UCLib.DataBase
{
    /// <summary>
    /// UCSceneSet.xaml 的交互逻辑
    /// </summary>
    public partial class UCSceneSet : UserControl
    {
        MyFlowChat myFlowChat = new MyFlowChat();
        public UCSceneSet()
        {
            InitializeComponent();
            wfhSample.Child = myFlowChat;
        }
    }
}
