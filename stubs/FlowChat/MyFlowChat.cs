// FlowChat: a STAND-IN for the outside flowchart editor control FlowChat.UserControlDir.MyFlowChat
// (not part of this program, not served by NuGet), written from its one caller in UCLib:
// UCSceneSet only creates it and places it in its WindowsFormsHost. It is an empty Windows Forms
// control; no flowchart editing.
namespace FlowChat.UserControlDir
{
    /// <summary>
    /// 场景维护页（UCSceneSet）中由 WindowsFormsHost 承载的 Windows Forms 控件；调用方只创建它。
    /// </summary>
    public class MyFlowChat : System.Windows.Forms.UserControl
    {
    }
}
