namespace TTB.Views
{
    public class InitGamePanelView : BasePanelView
    {
    }
}
