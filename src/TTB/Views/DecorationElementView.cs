namespace TTB.Views
{
    public class DecorationElementView : BaseElementView
    {
    }
}
