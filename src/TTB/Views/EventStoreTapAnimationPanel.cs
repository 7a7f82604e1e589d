namespace TTB.Views
{
    public class EventStoreTapAnimationPanel : BaseView
    {
    }
}
