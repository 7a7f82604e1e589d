namespace TTB.Views
{
    public class ConfirmLendPanelView : BasePanelView
    {
    }
}
