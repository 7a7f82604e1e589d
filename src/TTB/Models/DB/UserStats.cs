/*
 * Maps the user_stats row: an auto-incremented id, a tutorial string, and many counters and flags.
 * They cover purchases, gem and coin rewards and spending, trader, investor and sell results,
 * video views and tokens. A second set of japan_ columns repeats many of the general ones. Each
 * property is one column, so adding a statistic means adding a property with its own column
 * attribute.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_stats")]
    public class UserStats : IDataAccessObject {
        
        public UserStats() {
        }

        /// <summary>
        /// The key column is named user_stats, the same string as the table. The property name is
        /// different, and the ORM uses the column string.
        /// </summary>
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        [SQLite4Unity3d.ColumnAttribute("user_stats")]
        public int UserStatsId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("tutorial")]
        public string Tutorial {get;set;}

        [SQLite4Unity3d.ColumnAttribute("retained")]
        public bool Retained {get;set;}

        [SQLite4Unity3d.ColumnAttribute("paid")]
        public bool Paid {get;set;}

        /// <summary>
        /// The gem counters below are int, so each holds up to 2,147,483,647. In C#'s default
        /// unchecked arithmetic, adding past that wraps to a negative value.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("gems_bought")]
        public int GemsBought {get;set;}

        [SQLite4Unity3d.ColumnAttribute("mail_with_video_gems")]
        public int MailWithVideoGems {get;set;}

        [SQLite4Unity3d.ColumnAttribute("mail_without_video_gems")]
        public int MailWithoutVideoGems {get;set;}

        [SQLite4Unity3d.ColumnAttribute("investor_gems")]
        public int InvestorGems {get;set;}

        [SQLite4Unity3d.ColumnAttribute("achievement_gems")]
        public int AchievementGems {get;set;}

        [SQLite4Unity3d.ColumnAttribute("make_it_rain_gem_spent")]
        public int MakeItRainGemSpent {get;set;}

        [SQLite4Unity3d.ColumnAttribute("power_of_holding_gem_spent")]
        public int PowerOfHoldingGemSpent {get;set;}

        [SQLite4Unity3d.ColumnAttribute("skill_refresh_gem_spent")]
        public int SkillRefreshGemSpent {get;set;}

        /// <summary>
        /// Coin amounts such as this one are long while gem amounts are int, so coin totals can
        /// pass the int limit without wrapping.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("decoration_coin_spent")]
        public long DecorationCoinSpent {get;set;}

        /// <summary>
        /// The property is DecorationGemSpent but the column is decoration_gem_spend. Reads and
        /// writes go through the column string, so a query written against the table must use
        /// decoration_gem_spend.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("decoration_gem_spend")]
        public int DecorationGemSpent {get;set;}

        /// <summary>
        /// Profit and loss are separate columns, and nothing here stores their difference, so a net
        /// figure has to be computed from both.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("trader_coin_profit")]
        public long TraderCoinProfit {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_coin_loss")]
        public long TraderCoinLoss {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_gem_profit")]
        public int TraderGemProfit {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_gem_loss")]
        public int TraderGemLoss {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_upgrade_coins_spent")]
        public long TraderUpgradeCoinsSpent {get;set;}

        [SQLite4Unity3d.ColumnAttribute("investor_success_count")]
        public int InvestorSuccessCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("investor_fail_count")]
        public int InvestorFailCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("bond_sell_count")]
        public int BondSellCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("artifact_sell_count")]
        public int ArtifactSellCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("stock_sell_count")]
        public int StockSellCount {get;set;}

        /// <summary>
        /// Getcha and duplicate counts are kept separately for each currency, coin and gem, in
        /// their own columns.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("trader_coin_getcha_count")]
        public int TraderCoinGetchaCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_gem_getcha_count")]
        public int TraderGemGetchaCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_coin_duplicate_count")]
        public int TraderCoinDuplicateCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_gem_duplicate_count")]
        public int TraderGemDuplicateCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("video_views")]
        public int VideoViews {get;set;}

        [SQLite4Unity3d.ColumnAttribute("no_pay_leave_count")]
        public int NoPayLeaveCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recover_gem_count")]
        public int RecoverGemCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recommend_trader_gem_count")]
        public int RecommendTraderGemCount {get;set;}

        /// <summary>
        /// From here the japan_ columns repeat several general counters as a separate tally. Every
        /// one of them is long, including those whose general counterpart is int, so a value copied
        /// from an int counter widens without loss.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("japan_trader_coin_profit")]
        public long JapanTraderCoinProfit {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_trader_coin_loss")]
        public long JapanTraderCoinLoss {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_trader_gem_profit")]
        public long JapanTraderGemProfit {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_trader_gem_loss")]
        public long JapanTraderGemLoss {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_trader_upgrade_coins_spent")]
        public long JapanTraderUpgradeCoinsSpent {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_investor_success_count")]
        public long JapanInvestorSuccessCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_investor_fail_count")]
        public long JapanInvestorFailCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_bond_sell_count")]
        public long JapanBondSellCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_artifact_sell_count")]
        public long JapanArtifactSellCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_stock_sell_count")]
        public long JapanStockSellCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_decoration_coin_spent")]
        public long JapanDecorationCoinSpent {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_decoration_gem_spent")]
        public long JapanDecorationGemSpent {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_investor_gems")]
        public long JapanInvestorGems {get;set;}

        /// <summary>
        /// Marginal trade profit and loss exist only in the japan_ set; this table has no general
        /// counterpart for them.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("japan_marginal_trade_profit")]
        public long JapanMarginalTradeProfit {get;set;}

        [SQLite4Unity3d.ColumnAttribute("japan_marginal_trade_loss")]
        public long JapanMarginalTradeLoss {get;set;}

        /// <summary>
        /// Token count and tokens bought are separate columns, so changing one does not change the
        /// other.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("token_count")]
        public long TokenCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("token_bought")]
        public long TokenBought {get;set;}

        [SQLite4Unity3d.ColumnAttribute("starter_pack")]
        public bool StarterPack {get;set;}
    }
}
