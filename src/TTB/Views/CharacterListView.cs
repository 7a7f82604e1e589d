namespace TTB.Views
{
    public class CharacterListView : BaseView
    {
    }
}
