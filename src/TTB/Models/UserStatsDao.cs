/*
 * Copies player statistics, field by field, between the business UserStats object and the
 * user_stats table row, and provides GetAll, Create, Save and Remove over that table. One static
 * row instance, _dbObject, is shared by every call. GetAll points it at the first loaded row,
 * Create points it at the row just inserted, and the business-to-model Map writes every value into
 * that same instance. As a result, Create, Save and Remove all act on one cached object. Reading
 * in the other direction builds a fresh business object for each row.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using SQLite4Unity3d;
using TTB.Business;
using TBM = TTB.Models.DB;
using TBB = TTB.Business;

namespace TTB.Models {
	/// <summary>
	/// UserStats dao.
	/// </summary>
	public static class UserStatsDao {
		/// <summary>
		/// The user stats.
		/// </summary>
		static TBM.UserStats _dbObject;
		/// <summary>
		/// Converts business object to database model.
		/// </summary>
		/// <returns>Data Model.</returns>
		/// <param name="userStats">Business object.</param>
		static TBM.UserStats Map(TTB.Business.UserStats userStats) {
			// The shared row is created here only when it is null, which happens when GetAll has
			// not run or found an empty table. From then on every call reuses the same instance.
			// For example, with an empty table GetAll sets _dbObject to null, so the first Create
			// builds a new row at this point.
			if(_dbObject == null) {
				_dbObject = new TBM.UserStats();
			}
			// Every column of the model, the id included, is assigned below, so no value from an
			// earlier call survives. A column added to the model must be added here and in the
			// reverse Map. Otherwise the shared instance keeps whatever value it held before.
			_dbObject.UserStatsId = userStats.UserStatsId;
			_dbObject.Tutorial = userStats.Tutorial;
			_dbObject.Retained = userStats.Retained;
			_dbObject.Paid = userStats.Paid;
			_dbObject.GemsBought = userStats.GemsBought;
			_dbObject.MailWithVideoGems = userStats.MailWithVideoGems;
			_dbObject.MailWithoutVideoGems = userStats.MailWithoutVideoGems;
			_dbObject.InvestorGems = userStats.InvestorGems;
			_dbObject.AchievementGems = userStats.AchievementGems;
			_dbObject.MakeItRainGemSpent = userStats.MakeItRainGemSpent;
			_dbObject.PowerOfHoldingGemSpent = userStats.PowerOfHoldingGemSpent;
			_dbObject.SkillRefreshGemSpent = userStats.SkillRefreshGemSpent;
			_dbObject.DecorationCoinSpent = userStats.DecorationCoinSpent;
			_dbObject.DecorationGemSpent = userStats.DecorationGemSpent;
			_dbObject.TraderCoinProfit = userStats.TraderCoinProfit;
			_dbObject.TraderCoinLoss = userStats.TraderCoinLoss;
			_dbObject.TraderGemProfit = userStats.TraderGemProfit;
			_dbObject.TraderGemLoss = userStats.TraderGemLoss;
			_dbObject.TraderUpgradeCoinsSpent = userStats.TraderUpgradeCoinsSpent;
			_dbObject.InvestorSuccessCount = userStats.InvestorSuccessCount;
			_dbObject.InvestorFailCount = userStats.InvestorFailCount;
			_dbObject.BondSellCount = userStats.BondSellCount;
			_dbObject.ArtifactSellCount = userStats.ArtifactSellCount;
			_dbObject.StockSellCount = userStats.StockSellCount;
			_dbObject.TraderCoinGetchaCount = userStats.TraderCoinGetchaCount;
			_dbObject.TraderGemGetchaCount = userStats.TraderGemGetchaCount;
			_dbObject.TraderCoinDuplicateCount = userStats.TraderCoinDuplicateCount;
			_dbObject.TraderGemDuplicateCount = userStats.TraderGemDuplicateCount;
			_dbObject.VideoViews = userStats.VideoViews;
			_dbObject.NoPayLeaveCount = userStats.NoPayLeaveCount;
			_dbObject.RecoverGemCount = userStats.RecoverGemCount;
			_dbObject.RecommendTraderGemCount = userStats.RecommendTraderGemCount;
			_dbObject.JapanTraderCoinProfit = userStats.JapanTraderCoinProfit;
			_dbObject.JapanTraderCoinLoss = userStats.JapanTraderCoinLoss;
			_dbObject.JapanTraderGemProfit = userStats.JapanTraderGemProfit;
			_dbObject.JapanTraderGemLoss = userStats.JapanTraderGemLoss;
			_dbObject.JapanTraderUpgradeCoinsSpent = userStats.JapanTraderUpgradeCoinsSpent;
			_dbObject.JapanInvestorSuccessCount = userStats.JapanInvestorSuccessCount;
			_dbObject.JapanInvestorFailCount = userStats.JapanInvestorFailCount;
			_dbObject.JapanBondSellCount = userStats.JapanBondSellCount;
			_dbObject.JapanArtifactSellCount = userStats.JapanArtifactSellCount;
			_dbObject.JapanStockSellCount = userStats.JapanStockSellCount;
			_dbObject.JapanDecorationCoinSpent = userStats.JapanDecorationCoinSpent;
			_dbObject.JapanDecorationGemSpent = userStats.JapanDecorationGemSpent;
			_dbObject.JapanInvestorGems = userStats.JapanInvestorGems;
			_dbObject.JapanMarginalTradeProfit = userStats.JapanMarginalTradeProfit;
			_dbObject.JapanMarginalTradeLoss = userStats.JapanMarginalTradeLoss;
			_dbObject.TokenCount = userStats.TokenCount;
			_dbObject.TokenBought = userStats.TokenBought;
			_dbObject.StarterPack = userStats.StarterPack;
			// The shared instance itself is returned, not a copy, so a caller still holding the
			// result of an earlier Map sees its values replaced on the next call.
			return _dbObject;
		}
		/// <summary>
		/// Converts database model to business object.
		/// </summary>
		/// <returns>Business object.</returns>
		/// <param name="userStats">Data Model.</param>
		static TBB.UserStats Map(TBM.UserStats userStats) {
			// A new business object is built for each row, so editing it leaves the cached row
			// untouched until Save maps the values back.
			return new TTB.Business.UserStats() {
				UserStatsId = userStats.UserStatsId,
				Tutorial = userStats.Tutorial,
				Retained = userStats.Retained,
				Paid = userStats.Paid,
				GemsBought = userStats.GemsBought,
				MailWithVideoGems = userStats.MailWithVideoGems,
				MailWithoutVideoGems = userStats.MailWithoutVideoGems,
				InvestorGems = userStats.InvestorGems,
				AchievementGems = userStats.AchievementGems,
				MakeItRainGemSpent = userStats.MakeItRainGemSpent,
				PowerOfHoldingGemSpent = userStats.PowerOfHoldingGemSpent,
				SkillRefreshGemSpent = userStats.SkillRefreshGemSpent,
				DecorationCoinSpent = userStats.DecorationCoinSpent,
				DecorationGemSpent = userStats.DecorationGemSpent,
				TraderCoinProfit = userStats.TraderCoinProfit,
				TraderCoinLoss = userStats.TraderCoinLoss,
				TraderGemProfit = userStats.TraderGemProfit,
				TraderGemLoss = userStats.TraderGemLoss,
				TraderUpgradeCoinsSpent = userStats.TraderUpgradeCoinsSpent,
				InvestorSuccessCount = userStats.InvestorSuccessCount,
				InvestorFailCount = userStats.InvestorFailCount,
				BondSellCount = userStats.BondSellCount,
				ArtifactSellCount = userStats.ArtifactSellCount,
				StockSellCount = userStats.StockSellCount,
				TraderCoinGetchaCount = userStats.TraderCoinGetchaCount,
				TraderGemGetchaCount = userStats.TraderGemGetchaCount,
				TraderCoinDuplicateCount = userStats.TraderCoinDuplicateCount,
				TraderGemDuplicateCount = userStats.TraderGemDuplicateCount,
				VideoViews = userStats.VideoViews,
				NoPayLeaveCount = userStats.NoPayLeaveCount,
				RecoverGemCount = userStats.RecoverGemCount,
				RecommendTraderGemCount = userStats.RecommendTraderGemCount,
				JapanTraderCoinProfit = userStats.JapanTraderCoinProfit,
				JapanTraderCoinLoss = userStats.JapanTraderCoinLoss,
				JapanTraderGemProfit = userStats.JapanTraderGemProfit,
				JapanTraderGemLoss = userStats.JapanTraderGemLoss,
				JapanTraderUpgradeCoinsSpent = userStats.JapanTraderUpgradeCoinsSpent,
				JapanInvestorSuccessCount = userStats.JapanInvestorSuccessCount,
				JapanInvestorFailCount = userStats.JapanInvestorFailCount,
				JapanBondSellCount = userStats.JapanBondSellCount,
				JapanArtifactSellCount = userStats.JapanArtifactSellCount,
				JapanStockSellCount = userStats.JapanStockSellCount,
				JapanDecorationCoinSpent = userStats.JapanDecorationCoinSpent,
				JapanDecorationGemSpent = userStats.JapanDecorationGemSpent,
				JapanInvestorGems = userStats.JapanInvestorGems,
				JapanMarginalTradeProfit = userStats.JapanMarginalTradeProfit,
				JapanMarginalTradeLoss = userStats.JapanMarginalTradeLoss,
				TokenCount = userStats.TokenCount,
				TokenBought = userStats.TokenBought,
				StarterPack = userStats.StarterPack
			};
		}
		/// <summary>
		/// The whole table is read eagerly by ToList. The first row, or null when the table is
		/// empty, becomes the shared instance. The returned Select is deferred, so the
		/// model-to-business Map runs on each enumeration and yields new business objects every
		/// time.
		/// </summary>
		public static IEnumerable<TBB.UserStats> GetAll() {
			var list = IDataAccessObjectExtensionMethods.Connection.Table<TBM.UserStats>().ToList();
			_dbObject = list.FirstOrDefault();
			return list.Select(x => Map(x));
		}
		public static void Create(this TBB.UserStats userData) {
			// Map writes into the shared instance, creating it first if it is null, and returns
			// that instance for insertion.
			var dataObject = Map(userData);
			dataObject.Create();
			// This keeps _dbObject pointing at the inserted row. It is the same object Map
			// returned.
			_dbObject = dataObject;
			// The id found on the row after Create is copied back, so later Save and Remove calls
			// address this row.
			userData.UserStatsId = dataObject.UserStatsId;
		}
		public static void Save(this TBB.UserStats userData) {
			// The business values go into the shared instance, including its id, and that instance
			// is saved. The row written is therefore the one whose id the business object carries.
			Map(userData).Save();
		}
		public static void Remove(this TBB.UserStats userData) {
			// Removal also goes through the shared instance. Afterwards _dbObject still holds the
			// removed row's id and values.
			Map(userData).Remove();
		}
	}
}
