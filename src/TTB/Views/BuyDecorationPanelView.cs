namespace TTB.Views
{
    public class BuyDecorationPanelView : BasePanelView
    {
    }
}
