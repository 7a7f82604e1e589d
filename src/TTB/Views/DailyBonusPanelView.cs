namespace TTB.Views
{
    public class DailyBonusPanelView : BasePanelView
    {
    }
}
