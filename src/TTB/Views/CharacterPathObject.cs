namespace TTB.Views
{
    public class CharacterPathObject
    {
    }
}
