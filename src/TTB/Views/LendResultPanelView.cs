namespace TTB.Views
{
    public class LendResultPanelView : BasePanelView
    {
    }
}
