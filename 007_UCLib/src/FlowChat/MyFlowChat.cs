namespace FlowChat.UserControlDir
{
    /// <summary>
    /// 场景维护页（UCSceneSet）中由 WindowsFormsHost 承载的 Windows Forms 控件；调用方只创建它。
    /// </summary>
    public class MyFlowChat : System.Windows.Forms.UserControl
    {
    }
}
