public class LoanElementView : TTB.Views.BaseElementView
{
}
