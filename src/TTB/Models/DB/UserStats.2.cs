using Melsatra.Data;
using SQLite4Unity3d;
using TTB.DB;

namespace TTB.Models.DB {
	/// <summary>
	/// UserStats.
	/// </summary>
	[DB(EndUser.DataStoreName), Table("user_stats")]
	public partial class UserStats : IDataAccessObject<UserStats> {
		/// <summary>
		/// Gets or sets the user stats identifier.
		/// </summary>
		/// <value>The user stats identifier.</value>
		[PrimaryKey, AutoIncrement, NotNull]
		public int UserStatsId { get; set; }
		/// <summary>
		/// Gets or sets the Tutorial.
		/// 是否經過新手教學
		/// </summary>
		/// <value>The Tutorial.</value>
		[NotNull]
		public bool Tutorial { get; set; }
		/// <summary>
		/// Gets or sets the Retained.
		/// 舊玩家回來 true反之false
		/// </summary>
		/// <value>The Retained.</value>
		[NotNull]
		public bool Retained { get; set; }
		/// <summary>
		/// Gets or sets the Paid.
		/// 玩家是否有課金過
		/// </summary>
		/// <value>The Paid.</value>
		[NotNull]
		public bool Paid { get; set; }
		/// <summary>
		/// Gets or sets the GemsBought.
		/// 玩家購買寶石數量
		/// </summary>
		/// <value>The GemsBought.</value>
		[NotNull]
		public int GemsBought { get; set; }
		/// <summary>
		/// Gets or sets the MailWithVideoGems.
		/// 玩家於郵件獲取寶石數量(包含回顧後發的)
		/// </summary>
		/// <value>The MailWithVideoGems.</value>
		[NotNull]
		public int MailWithVideoGems { get; set; }
		/// <summary>
		/// Gets or sets the MailWithoutVideoGems.
		/// 玩家於郵件獲取寶石數量(未包含回顧後發的)
		/// </summary>
		/// <value>The MailWithoutVideoGems.</value>
		[NotNull]
		public int MailWithoutVideoGems { get; set; }
		/// <summary>
		/// Gets or sets the InvestorGems.
		/// 玩家於投資獲取寶石數量
		/// </summary>
		/// <value>The InvestorGems.</value>
		[NotNull]
		public int InvestorGems { get; set; }
		/// <summary>
		/// Gets or sets the AchievementGems.
		/// 玩家於任務獲取寶石數量
		/// </summary>
		/// <value>The AchievementGems.</value>
		[NotNull]
		public int AchievementGems { get; set; }
		/// <summary>
		/// Gets or sets the MakeItRainGemSpent.
		/// 玩家於降雨大道花費寶石數量
		/// </summary>
		/// <value>The MakeItRainGemSpent.</value>
		[NotNull]
		public int MakeItRainGemSpent { get; set; }
		/// <summary>
		/// Gets or sets the PowerOfHoldingGemSpent.
		/// 玩家於軸心力量花費寶石數量
		/// </summary>
		/// <value>The PowerOfHoldingGemSpent.</value>
		[NotNull]
		public int PowerOfHoldingGemSpent { get; set; }
		/// <summary>
		/// Gets or sets the SkillRefreshGemSpent.
		/// 玩家於技能刷新花費寶石數量
		/// </summary>
		/// <value>The SkillRefreshGemSpent.</value>
		[NotNull]
		public int SkillRefreshGemSpent { get; set; }
		/// <summary>
		/// Gets or sets the DecorationCoinSpent.
		/// 玩家於獲得裝飾品花費金幣數量
		/// </summary>
		/// <value>The DecorationCoinSpent.</value>
		[NotNull]
		public int DecorationCoinSpent { get; set; }
		/// <summary>
		/// Gets or sets the DecorationGemSpent.
		/// 玩家於獲得裝飾品花費寶石數量
		/// </summary>
		/// <value>The DecorationGemSpent.</value>
		[NotNull]
		public int DecorationGemSpent { get; set; }
		/// <summary>
		/// Gets or sets the TraderCoinProfit.
		/// 玩家交易於金幣池獲得收入
		/// </summary>
		/// <value>The TraderCoinProfit.</value>
		[NotNull]
		public int TraderCoinProfit { get; set; }
		/// <summary>
		/// Gets or sets the TraderCoinLoss.
		/// 玩家交易於金幣池損失
		/// </summary>
		/// <value>The TraderCoinLoss.</value>
		[NotNull]
		public int TraderCoinLoss { get; set; }
		/// <summary>
		/// Gets or sets the TraderGemProfit.
		/// 玩家交易於寶石池獲得收入
		/// </summary>
		/// <value>The TraderGemProfit.</value>
		[NotNull]
		public int TraderGemProfit { get; set; }
		/// <summary>
		/// Gets or sets the TraderGemLoss.
		/// 玩家交易於寶石池損失
		/// </summary>
		/// <value>The TraderGemLoss.</value>
		[NotNull]
		public int TraderGemLoss { get; set; }
		/// <summary>
		/// Gets or sets the TraderUpgradeCoinsSpent.
		/// 玩家於交易升級花費金幣總和
		/// </summary>
		/// <value>The TraderUpgradeCoinsSpent.</value>
		[NotNull]
		public int TraderUpgradeCoinsSpent { get; set; }
		/// <summary>
		/// Gets or sets the InvestorSuccessCount.
		/// 成功投資次數
		/// </summary>
		/// <value>The InvestorSuccessCount.</value>
		[NotNull]
		public int InvestorSuccessCount { get; set; }
		/// <summary>
		/// Gets or sets the InvestorFailCount.
		/// 失敗投資次數
		/// </summary>
		/// <value>The InvestorFailCount.</value>
		[NotNull]
		public int InvestorFailCount { get; set; }
		/// <summary>
		/// Gets or sets the BondSellCount.
		/// 債券出售數量
		/// </summary>
		/// <value>The BondSellCount.</value>
		[NotNull]
		public int BondSellCount { get; set; }
		/// <summary>
		/// Gets or sets the ArtifactSellCount.
		/// 古物出售數量
		/// </summary>
		/// <value>The ArtifactSellCount.</value>
		[NotNull]
		public int ArtifactSellCount { get; set; }
		/// <summary>
		/// Gets or sets the StockSellCount.
		/// 股票出售數量
		/// </summary>
		/// <value>The StockSellCount.</value>
		[NotNull]
		public int StockSellCount { get; set; }
		/// <summary>
		/// Gets or sets the TraderCoinGetchaCount.
		/// 交易轉蛋(金幣)十連抽次數
		/// </summary>
		/// <value>The TraderCoinGetchaCount.</value>
		[NotNull]
		public int TraderCoinGetchaCount { get; set; }
		/// <summary>
		/// Gets or sets the TraderGemGetchaCount.
		/// 交易轉蛋(寶石)十連抽次數
		/// </summary>
		/// <value>The TraderGemGetchaCount.</value>
		[NotNull]
		public int TraderGemGetchaCount { get; set; }
		/// <summary>
		/// Gets or sets the TraderCoinDuplicateCount.
		/// 交易轉蛋(金幣)重複抽到交易者次數
		/// </summary>
		/// <value>The TraderCoinDuplicateCount.</value>
		[NotNull]
		public int TraderCoinDuplicateCount { get; set; }
		/// <summary>
		/// Gets or sets the TraderGemDuplicateCount.
		/// 交易轉蛋(寶石)重複抽到交易者次數
		/// </summary>
		/// <value>The TraderGemDuplicateCount.</value>
		[NotNull]
		public int TraderGemDuplicateCount { get; set; }
		/// <summary>
		/// Gets or sets the VideoViews.
		/// 影片觀看次數
		/// </summary>
		/// <value>The VideoViews.</value>
		[NotNull]
		public int VideoViews { get; set; }
		/// <summary>
		/// Gets or sets the NoPayLeaveCount.
		/// 尚未付費就離開
		/// </summary>
		/// <value>The NoPayLeaveCount.</value>
		[NotNull]
		public int NoPayLeaveCount { get; set; }
		/// <summary>
		/// Gets or sets the RecoverGemCount.
		/// 恢復寶石次數
		/// </summary>
		/// <value>The RecoverGemCount.</value>
		[NotNull]
		public int RecoverGemCount { get; set; }
		/// <summary>
		/// Gets or sets the RecommendTraderGemCount.
		/// 交易轉蛋(寶石)推薦轉蛋次數
		/// </summary>
		/// <value>The RecommendTraderGemCount.</value>
		[NotNull]
		public int RecommendTraderGemCount { get; set; }
		/// <summary>
		/// Gets or sets the JapanTraderCoinProfit.
		/// 日交易於金幣池獲得收入
		/// </summary>
		/// <value>The JapanTraderCoinProfit.</value>
		[NotNull]
		public int JapanTraderCoinProfit { get; set; }
		/// <summary>
		/// Gets or sets the JapanTraderCoinLoss.
		/// 日交易於金幣池損失
		/// </summary>
		/// <value>The JapanTraderCoinLoss.</value>
		[NotNull]
		public int JapanTraderCoinLoss { get; set; }
		/// <summary>
		/// Gets or sets the JapanTraderGemProfit.
		/// 日交易於寶石池獲得收入
		/// </summary>
		/// <value>The JapanTraderGemProfit.</value>
		[NotNull]
		public int JapanTraderGemProfit { get; set; }
		/// <summary>
		/// Gets or sets the JapanTraderGemLoss.
		/// 日交易於寶石池損失
		/// </summary>
		/// <value>The JapanTraderGemLoss.</value>
		[NotNull]
		public int JapanTraderGemLoss { get; set; }
		/// <summary>
		/// Gets or sets the JapanTraderUpgradeCoinsSpent.
		/// 日玩家於交易升級花費金幣總和
		/// </summary>
		/// <value>The JapanTraderUpgradeCoinsSpent.</value>
		[NotNull]
		public int JapanTraderUpgradeCoinsSpent { get; set; }
		/// <summary>
		/// Gets or sets the JapanInvestorSuccessCount.
		/// 日成功投資次數
		/// </summary>
		/// <value>The JapanInvestorSuccessCount.</value>
		[NotNull]
		public int JapanInvestorSuccessCount { get; set; }
		/// <summary>
		/// Gets or sets the JapanInvestorFailCount.
		/// 日失敗投資次數
		/// </summary>
		/// <value>The JapanInvestorFailCount.</value>
		[NotNull]
		public int JapanInvestorFailCount { get; set; }
		/// <summary>
		/// Gets or sets the JapanBondSellCount.
		/// 日債券出售數量
		/// </summary>
		/// <value>The JapanBondSellCount.</value>
		[NotNull]
		public int JapanBondSellCount { get; set; }
		/// <summary>
		/// Gets or sets the JapanArtifactSellCount.
		/// 日古物出售數量
		/// </summary>
		/// <value>The JapanArtifactSellCount.</value>
		[NotNull]
		public int JapanArtifactSellCount { get; set; }
		/// <summary>
		/// Gets or sets the JapanStockSellCount.
		/// 日股票出售數量
		/// </summary>
		/// <value>The JapanStockSellCount.</value>
		[NotNull]
		public int JapanStockSellCount { get; set; }
		/// <summary>
		/// Gets or sets the JapanDecorationCoinSpent.
		/// 日玩家於獲得裝飾品花費金幣數量
		/// </summary>
		/// <value>The JapanDecorationCoinSpent.</value>
		[NotNull]
		public int JapanDecorationCoinSpent { get; set; }
		/// <summary>
		/// Gets or sets the JapanDecorationGemSpent.
		/// 日玩家於獲得裝飾品花費寶石數量
		/// </summary>
		/// <value>The JapanDecorationGemSpent.</value>
		[NotNull]
		public int JapanDecorationGemSpent { get; set; }
		/// <summary>
		/// Gets or sets the JapanInvestorGems.
		/// 日玩家於投資獲取寶石數量
		/// </summary>
		/// <value>The JapanInvestorGems.</value>
		[NotNull]
		public int JapanInvestorGems { get; set; }
		/// <summary>
		/// Gets or sets the JapanMarginalTradeProfit.
		/// 日玩家於信用交易獲得額度
		/// </summary>
		/// <value>The JapanMarginalTradeProfit.</value>
		[NotNull]
		public int JapanMarginalTradeProfit { get; set; }
		/// <summary>
		/// Gets or sets the JapanMarginalTradeLoss.
		/// 日玩家於信用交易損失額度
		/// </summary>
		/// <value>The JapanMarginalTradeLoss.</value>
		[NotNull]
		public int JapanMarginalTradeLoss { get; set; }
		/// <summary>
		/// Gets or sets the TokenCount.
		/// 玩家取得代幣數量
		/// </summary>
		/// <value>The TokenCount.</value>
		[NotNull]
		public int TokenCount { get; set; }
		/// <summary>
		/// Gets or sets the TokenBought.
		/// 玩家購買代幣數量
		/// </summary>
		/// <value>The TokenBought.</value>
		[NotNull]
		public int TokenBought { get; set; }
		/// <summary>
		/// Gets or sets the StarterPack.
		/// 玩家有無購買迎新禮包
		/// </summary>
		/// <value>The StarterPack.</value>
		[NotNull]
		public int StarterPack { get; set; }
	}
}
