namespace TTB.Business
{
    /// <summary>
    /// A row of user_trader_investment as Dao maps it.
    /// </summary>
    public class UserTraderInvestment
    {
        public int UserTraderInvestmentId { get; set; }
        public int TraderInvestmentId { get; set; }
        public int Spot { get; set; }
        public int LotCount { get; set; }
        public int TraderInvestmentConfigId { get; set; }
        public float BuyPrice { get; set; }
        public float TargetPrice { get; set; }
        public float TargetPercentage { get; set; }
        public float SellPrice { get; set; }
        public float SellPercentage { get; set; }
        public string ActionType { get; set; }
        public int RemainTime { get; set; }
        public int WorldMapId { get; set; }
        public int InvestmentType { get; set; }
        public float Debit { get; set; }
    }
}
