namespace TTB.Views
{
    public class PlayerCustomPanelView : BasePanelView
    {
    }
}
