/*
 * Holds one trader's stats as plain settable values, with no checks or logic on them. The three
 * read-only properties below are built from TraderId each time they are read, so they follow any
 * change to the id and are never stored.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of trader as TraderDao maps it.
    /// </summary>
    public class Trader
    {
        public int TraderId { get; set; }
        public string TraderType { get; set; }
        public string TraderGrade { get; set; }
        public int TraderRank { get; set; }
        public string Platform { get; set; }
        public string Body { get; set; }
        public int MaxLevel { get; set; }
        public float GetchaChance { get; set; }
        public float BaseAccuracy { get; set; }
        public int BaseEarnCoin { get; set; }
        public int EarnCoinPeriod { get; set; }
        public int EarnLearningPeriod { get; set; }
        public int FrenzyCoinPerSecond { get; set; }
        public float TradeSuccessRewardChance { get; set; }
        public string TradeSuccessRewardCurrencyType { get; set; }
        public int TradeSuccessRewardCurrencyAmount { get; set; }
        public float TradeSuccessLearningMultiplier { get; set; }
        public float TradeFailLearningMultiplier { get; set; }
        public int TradeFailDisablePeriod { get; set; }
        public float MovementSpeed { get; set; }
        public int RecommendGem { get; set; }
        public int UnlockWorldMapId { get; set; }

        /// <summary>
        /// A key, not display text: TraderId 12 gives "TraderName12".
        /// </summary>
        public string Name
        {
            get { return string.Format("TraderName{0}", TraderId); }
        }

        /// <summary>
        /// Same pattern: TraderId 12 gives "TraderDescription12".
        /// </summary>
        public string Description
        {
            get { return string.Format("TraderDescription{0}", TraderId); }
        }

        /// <summary>
        /// TraderId 12 gives "TraderRecommendDialog12"; a negative id would give a key such as
        /// "TraderRecommendDialog-3".
        /// </summary>
        public string RecommendDialog
        {
            get { return string.Format("TraderRecommendDialog{0}", TraderId); }
        }
    }
}
