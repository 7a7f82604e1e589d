namespace TTB.Views
{
    public class ConfirmDebtPanelView : BasePanelView
    {
    }
}
