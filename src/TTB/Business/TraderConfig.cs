/*
 * Holds global trader settings as plain values with no logic, so callers read them as they are.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of trader_config as TraderConfigDao maps it.
    /// </summary>
    public class TraderConfig
    {
        public int TraderConfigId { get; set; }
        public int ActiveTraderCount { get; set; }
        public int NextBuyRecommendTime { get; set; }
        public int NextSellRecommendTime { get; set; }
        public int TraderSleepCooldownTime { get; set; }
        public float PremiumFrenzyChance { get; set; }
        public float NormalFrenzyChance { get; set; }
        public int InvestorTapEventAdd { get; set; }
        /// <summary>
        /// A float, unlike the int times above, so it can hold fractions.
        /// </summary>
        public float MarginalTradeCoolDownTime { get; set; }
    }
}
