/*
 * A plain property bag for one achievement row, with no logic of its own.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of achievement as AchievementDao maps it.
    /// </summary>
    public class Achievement
    {
        public int AchievementId { get; set; }
        public string SocialAchievementId { get; set; }
        public string Title { get; set; }
        public int Rating { get; set; }
        public string AchievementType { get; set; }
        public string Icon { get; set; }
        public string BackgroundIcon { get; set; }
        /// <summary>
        /// Amount is a long, unlike RewardAmount, so a goal can go beyond the int range.
        /// </summary>
        public long Amount { get; set; }
        public string RewardType { get; set; }
        public int RewardAmount { get; set; }
        public bool NewPlayerOnly { get; set; }
        public string AchievementTitleId { get; set; }
    }
}
