namespace TTB.Views
{
    public class TaskElementView : BaseElementView
    {
    }
}
