namespace Melsatra.MailService
{
    /// <summary>
    /// Base of the string constants that name the reward types a game's mail can carry; each game
    /// derives its own list.
    /// </summary>
    public class MailRewardType
    {
    }
}
