namespace Melsatra.MailService
{
    /// <summary>
    /// One reward of a mail: its type (a MailRewardType string such as "gem"), the amount or, for
    /// traders, decorations and player customs, the id, and the icon name.
    /// </summary>
    public class MailRewardInfo
    {
        public string RewardType { get; set; }

        public long RewardValue { get; set; }

        public string RewardIcon { get; set; }
    }
}
