namespace TTB.Business
{
    /// <summary>
    /// A row of user_stats as UserStatsDao maps it.
    /// </summary>
    public class UserStats
    {
        public int UserStatsId { get; set; }
        public string Tutorial { get; set; }
        public bool Retained { get; set; }
        public bool Paid { get; set; }
        public int GemsBought { get; set; }
        public int MailWithVideoGems { get; set; }
        public int MailWithoutVideoGems { get; set; }
        public int InvestorGems { get; set; }
        public int AchievementGems { get; set; }
        public int MakeItRainGemSpent { get; set; }
        public int PowerOfHoldingGemSpent { get; set; }
        public int SkillRefreshGemSpent { get; set; }
        public long DecorationCoinSpent { get; set; }
        public int DecorationGemSpent { get; set; }
        public long TraderCoinProfit { get; set; }
        public long TraderCoinLoss { get; set; }
        public int TraderGemProfit { get; set; }
        public int TraderGemLoss { get; set; }
        public long TraderUpgradeCoinsSpent { get; set; }
        public int InvestorSuccessCount { get; set; }
        public int InvestorFailCount { get; set; }
        public int BondSellCount { get; set; }
        public int ArtifactSellCount { get; set; }
        public int StockSellCount { get; set; }
        public int TraderCoinGetchaCount { get; set; }
        public int TraderGemGetchaCount { get; set; }
        public int TraderCoinDuplicateCount { get; set; }
        public int TraderGemDuplicateCount { get; set; }
        public int VideoViews { get; set; }
        public int NoPayLeaveCount { get; set; }
        public int RecoverGemCount { get; set; }
        public int RecommendTraderGemCount { get; set; }
        public long JapanTraderCoinProfit { get; set; }
        public long JapanTraderCoinLoss { get; set; }
        public long JapanTraderGemProfit { get; set; }
        public long JapanTraderGemLoss { get; set; }
        public long JapanTraderUpgradeCoinsSpent { get; set; }
        public long JapanInvestorSuccessCount { get; set; }
        public long JapanInvestorFailCount { get; set; }
        public long JapanBondSellCount { get; set; }
        public long JapanArtifactSellCount { get; set; }
        public long JapanStockSellCount { get; set; }
        public long JapanDecorationCoinSpent { get; set; }
        public long JapanDecorationGemSpent { get; set; }
        public long JapanInvestorGems { get; set; }
        public long JapanMarginalTradeProfit { get; set; }
        public long JapanMarginalTradeLoss { get; set; }
        public long TokenCount { get; set; }
        public long TokenBought { get; set; }
        public bool StarterPack { get; set; }
    }
}
