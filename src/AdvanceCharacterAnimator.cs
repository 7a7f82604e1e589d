/// <summary>
/// Subclass carrying four integer ids, whose animation dictionary override does nothing.
/// </summary>
public class AdvanceCharacterAnimator : CharacterAnimator
{
    public int AccessoryId;
    public int HeadId;
    public int BodyId;
    public int FireId;

    public override void UpdateAnimationDictionary(int characterId = 0, string body = "")
    {
    }
}
