/*
 * Plain data that pairs its InvestmentType, CurrencyType, TraderRank and WorldMapId with buy and
 * sell accuracies, price-step and coin-portion multipliers, a duration, and min and max portion
 * pairs.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of trader_investment_config as TraderInvestmentConfigDao maps it.
    /// </summary>
    public class TraderInvestmentConfig
    {
        public int TraderInvestmentConfigId { get; set; }
        public string InvestmentType { get; set; }
        public string CurrencyType { get; set; }
        public int TraderRank { get; set; }
        public float BuyAccuracy { get; set; }
        public float SellAccuracy { get; set; }
        public int BuyChangePriceUnitMultiplier { get; set; }
        public int SellChangePriceUnitMultiplier { get; set; }
        public float CoinPortionBuyMultiplier { get; set; }
        public float CoinPortionSellMultiplier { get; set; }
        public int InvestmentDuration { get; set; }
        /// <summary>
        /// Each min and max pair is held in two separate floats, and nothing here keeps the min at
        /// or below the max.
        /// </summary>
        public float MinPortion { get; set; }
        public float MaxPortion { get; set; }
        public float MinMarginalPortion { get; set; }
        public float MaxMarginalPortion { get; set; }
        public int RecoverGem { get; set; }
        public int WorldMapId { get; set; }
    }
}
