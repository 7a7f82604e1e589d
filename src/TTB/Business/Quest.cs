namespace TTB.Business
{
    /// <summary>
    /// A row of quest as QuestDao maps it.
    /// </summary>
    public class Quest
    {
        public int QuestId { get; set; }
        public string Type { get; set; }
        public int Location { get; set; }
        public long CoinUnlock { get; set; }
        public int PrerequisiteQuestId { get; set; }
        public int TaskGroupId { get; set; }
        public string RewardType { get; set; }
        public long RewardAmount { get; set; }
        public long RewardAmount2 { get; set; }
    }
}
