namespace TTB.Views
{
    public class TraderCollectionElementView : BaseElementView
    {
    }
}
