namespace TTB.Views
{
    public class IndexChartElementView : BaseElementView
    {
    }
}
