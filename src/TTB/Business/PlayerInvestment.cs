/*
 * A plain property bag for one player_investment row. Its two computed properties build
 * translation keys from the id.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of player_investment as PlayerInvestmentDao maps it.
    /// </summary>
    public class PlayerInvestment
    {
        public int PlayerInvestmentId { get; set; }
        public string Icon { get; set; }
        public string InvestmentType { get; set; }
        public string UnlockCurrencyType { get; set; }
        public long UnlockCurrencyAmount { get; set; }
        public float MaxPrice { get; set; }
        public float MinPrice { get; set; }
        public float AccuracyPrice { get; set; }
        public float ChangePriceUnit { get; set; }
        public int Lot { get; set; }
        public int MaxLot { get; set; }
        public float MaxCoinPortion { get; set; }
        public int InvestmentRefreshTime { get; set; }
        public int WorldMapId { get; set; }

        /// <summary>
        /// Gives a translation key, not display text: id 3 gives "PlayerInvestmentName3".
        /// </summary>
        public string InvestmentName
        {
            get { return string.Format("PlayerInvestmentName{0}", PlayerInvestmentId); }
        }

        public string InvestmentDescription
        {
            // Follows the same pattern: id 3 gives "PlayerInvestmentDescription3".
            get { return string.Format("PlayerInvestmentDescription{0}", PlayerInvestmentId); }
        }
    }
}
