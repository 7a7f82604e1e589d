namespace TTB.Views
{
    public class BuyPlayerInvestmentPanelView : BasePanelView
    {
    }
}
