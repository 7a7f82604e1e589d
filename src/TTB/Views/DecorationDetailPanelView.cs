namespace TTB.Views
{
    public class DecorationDetailPanelView : BasePanelView
    {
    }
}
