/*
 * Plain data for one investment offer: its price range and step, lot size, total-price cap and
 * world map. No member here checks how the values relate, such as MinPrice against MaxPrice.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of trader_investment as TraderInvestmentDao maps it.
    /// </summary>
    public class TraderInvestment
    {
        public int TraderInvestmentId { get; set; }
        public string Icon { get; set; }
        public string InvestmentType { get; set; }
        public string CurrencyType { get; set; }
        public float MaxPrice { get; set; }
        public float MinPrice { get; set; }
        public float ChangePriceUnit { get; set; }
        public int Lot { get; set; }
        public long MaxTotalPrice { get; set; }
        public float MaxTotalPriceReducePortion { get; set; }
        public int InvestmentRecommendTime { get; set; }
        public int WorldMapId { get; set; }
        public string Tid { get; set; }
    }
}
