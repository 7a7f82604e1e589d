namespace TTB.Views
{
    public class CurrencyStorePanelView : BasePanelView
    {
    }
}
