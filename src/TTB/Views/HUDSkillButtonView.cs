namespace TTB.Views
{
    public class HUDSkillButtonView : BaseView
    {
    }
}
