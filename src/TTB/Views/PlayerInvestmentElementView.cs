namespace TTB.Views
{
    public class PlayerInvestmentElementView : BaseElementView
    {
    }
}
