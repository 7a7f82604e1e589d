namespace TTB.Business
{
    /// <summary>
    /// The kinds of quest reward (quest.reward_type).
    /// </summary>
    public static class QuestRewardItemType
    {
        /// <summary>
        /// A currency reward shows an amount; a trader reward shows the trader.
        /// </summary>
        public static bool IsCurrencyReward(string type)
        {
            return type == CurrencyType.Coin || type == CurrencyType.Gem || type == CurrencyType.Learning
                || type == CurrencyType.Token || type == CurrencyType.Key;
        }
    }
}
