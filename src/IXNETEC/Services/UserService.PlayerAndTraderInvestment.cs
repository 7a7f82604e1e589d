/*
 * Runs the player's investment market and the trader investment offers, keeping in-memory lists
 * and dictionaries in step with their DAO records. Player investments start with a generated price
 * chart. Each refresh shifts that chart one slot older and draws a new price, while buy and sell
 * calls move coins and lots and keep OwnedPlayerInvestmentList current. The four methods that
 * change an existing player investment (refresh, unlock, buy and sell) hold _playerInvestmentLock
 * while they run. Trader data loads lazily through the [Preload] getters, and GetTraderInvestment
 * only finds entries after WorldTraderInvestmentDictionary has been read once. A trader
 * recommendation picks a random matching config, sizes the stake from the user's currency and sets
 * the trader to "BuyTransition" until TraderArriveBuy hands the offer to UserData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;
using UnityEngine;

namespace TTB.Services
{
	public partial class UserService
	{
		/// <summary>
		/// Ensures every PlayerInvestmentList entry has a user record, creating the missing ones
		/// with no lots, no buy price and a full refresh timer; existing records are left
		/// untouched.
		/// </summary>
		public void InitAddAllPlayerInvestment()
		{
			foreach (var playerInvestment in this.PlayerInvestmentList) {
				var userPlayerInvestment = this.GetUserPlayerInvestment (playerInvestment.PlayerInvestmentId);
				if (userPlayerInvestment == null) {
					// An investment whose unlock cost is zero starts unlocked.
					userPlayerInvestment = new UserPlayerInvestment {
						PlayerInvestment = playerInvestment,
						InvestmentId = playerInvestment.PlayerInvestmentId,
						LotCount = 0,
						BuyPrice = 0,
						RemainRefreshTime = playerInvestment.InvestmentRefreshTime,
						PlayerInvestmentPattern = null,
						CurrentPattern = 0,
						RemainPatternCount = 0,
						Unlocked = playerInvestment.UnlockCurrencyAmount == 0
					};

					// The record is created before its chart prices are filled, then saved again
					// once the chart is complete.
					UserPlayerInvestmentDao.Create (userPlayerInvestment);

					//generate initial chart
					userPlayerInvestment.ChartPrice1 = GetPlayerInvestmentPrice (userPlayerInvestment, 0);
					// Each chart point is drawn from the one before it, starting from a previous
					// price of 0, so ChartPrice1 is the oldest point and CurrentPrice the newest.
					userPlayerInvestment.ChartPrice2 = GetPlayerInvestmentPrice (userPlayerInvestment, userPlayerInvestment.ChartPrice1);
					userPlayerInvestment.ChartPrice3 = GetPlayerInvestmentPrice (userPlayerInvestment, userPlayerInvestment.ChartPrice2);
					userPlayerInvestment.ChartPrice4 = GetPlayerInvestmentPrice (userPlayerInvestment, userPlayerInvestment.ChartPrice3);
					userPlayerInvestment.CurrentPrice = GetPlayerInvestmentPrice (userPlayerInvestment, userPlayerInvestment.ChartPrice4);

					UserPlayerInvestmentDao.Save (userPlayerInvestment);

					this.UserPlayerInvestmentList.Add (userPlayerInvestment);
				}
			}
		}

		/// <summary>
		/// Advances the price refreshCount times, then resets the refresh timer and saves once; a
		/// refreshCount of 0 or less only resets the timer.
		/// </summary>
		public void RefreshPlayerInvestmentPrice (UserPlayerInvestment userPlayerInvestment, int refreshCount = 1)
		{
			lock (this._playerInvestmentLock) {
				var refreshLoopCount = refreshCount;
				while (refreshLoopCount > 0) {
					refreshLoopCount--;
					//step chart down
					userPlayerInvestment.ChartPrice1 = userPlayerInvestment.ChartPrice2;
					userPlayerInvestment.ChartPrice2 = userPlayerInvestment.ChartPrice3;
					userPlayerInvestment.ChartPrice3 = userPlayerInvestment.ChartPrice4;
					userPlayerInvestment.ChartPrice4 = userPlayerInvestment.CurrentPrice;

					//generate current price
					if (userPlayerInvestment.News != null) {
						// News moves the price by PriceChangeFactor steps of ChangePriceUnit,
						// clamped to MaxPrice when rising and to MinPrice otherwise; e.g. price
						// 50, factor -2, unit 5, MinPrice 45 gives max(45, 40) = 45.
						if (userPlayerInvestment.News.PriceChangeFactor > 0) {
							userPlayerInvestment.CurrentPrice = Mathf.Min (userPlayerInvestment.PlayerInvestment.MaxPrice, userPlayerInvestment.CurrentPrice + userPlayerInvestment.News.PriceChangeFactor * userPlayerInvestment.PlayerInvestment.ChangePriceUnit);
						} else {
							userPlayerInvestment.CurrentPrice = Mathf.Max (userPlayerInvestment.PlayerInvestment.MinPrice, userPlayerInvestment.CurrentPrice + userPlayerInvestment.News.PriceChangeFactor * userPlayerInvestment.PlayerInvestment.ChangePriceUnit);
						}
						// News is used up by the first step, so any later steps in the same call
						// go through GetPlayerInvestmentPrice.
						userPlayerInvestment.News = null;
						userPlayerInvestment.NewsId = 0;
					} else {
						userPlayerInvestment.CurrentPrice = GetPlayerInvestmentPrice (userPlayerInvestment, userPlayerInvestment.ChartPrice4);
					}
				}

				//reset remaining refresh time
				var playerInvestmentRefreshTime = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
				// With the refresh-reduce buff the timer is shortened by
				// GetBuffReducedRefreshAmount; UnlockPlayerInvestment applies the same rule.
				if (IsUserBuffExist ("GrpPlayerInvestRefreshReduce")) {
					playerInvestmentRefreshTime = GetBuffReducedRefreshAmount (playerInvestmentRefreshTime);
				}
				userPlayerInvestment.RemainRefreshTime = playerInvestmentRefreshTime;

				UserPlayerInvestmentDao.Save (userPlayerInvestment);
			}
		}

		/// <summary>
		/// True if any locked investment of this type on the current world map has an unlock amount
		/// that CanSpendCoin accepts.
		/// </summary>
		public bool CanUnlockPlayerInvestment (string investmentType)
		{
			return this.UserPlayerInvestmentList.Any (x =>
				x.PlayerInvestment.InvestmentType == investmentType &&
				!x.Unlocked &&
				x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId () &&
				CanSpendCoin (x.PlayerInvestment.UnlockCurrencyAmount, 0));
		}

		/// <summary>
		/// Spends the unlock cost and marks the investment unlocked with no affordability check of
		/// its own, then records the task, starts a fresh refresh timer, saves and pushes news.
		/// </summary>
		public void UnlockPlayerInvestment (UserPlayerInvestment userPlayerInvestment)
		{
			lock (this._playerInvestmentLock) {
				//spend the currency
				SpendCurrency (userPlayerInvestment.PlayerInvestment.UnlockCurrencyType, userPlayerInvestment.PlayerInvestment.UnlockCurrencyAmount);

				userPlayerInvestment.Unlocked = true;

				TaskFullfill (TaskId.UnlockPlayerInvestment, userPlayerInvestment.InvestmentId, 1);

				//reset remaining refresh time
				var playerInvestmentRefreshTime = userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;
				if (IsUserBuffExist ("GrpPlayerInvestRefreshReduce")) {
					playerInvestmentRefreshTime = GetBuffReducedRefreshAmount (playerInvestmentRefreshTime);
				}
				userPlayerInvestment.RemainRefreshTime = playerInvestmentRefreshTime;

				UserPlayerInvestmentDao.Save (userPlayerInvestment);

				// push news
				PushNews ("UnlockPlayerInvestment", false, 0, userPlayerInvestment.PlayerInvestment.PlayerInvestmentId, 0L, 0);
			}
		}

		/// <summary>
		/// Buys up to lotCount lots, capped so the holding never passes GetMaxLot; e.g. max 5, held
		/// 3, request 4 buys 2.
		/// </summary>
		public void BuyPlayerInvestment (UserPlayerInvestment userPlayerInvestment, int lotCount = 1)
		{
			lock (this._playerInvestmentLock) {
				int maxLotCount = GetMaxLot (userPlayerInvestment.PlayerInvestment);
				int actualLotCount = (lotCount <= maxLotCount - userPlayerInvestment.LotCount) ? lotCount : maxLotCount - userPlayerInvestment.LotCount;

				// Cost is price × lots per unit × units bought, cut to a whole number of coins;
				// e.g. 12.5 × 100 × 2 = 2500.
				var investmentPriceCost = (long)(userPlayerInvestment.CurrentPrice * userPlayerInvestment.PlayerInvestment.Lot * actualLotCount);
				SpendCoin (investmentPriceCost, 0);

				// A BuyPrice of 0 means no price is recorded yet, so the current price is taken as
				// is.
				if (userPlayerInvestment.BuyPrice == 0) {
					userPlayerInvestment.BuyPrice = userPlayerInvestment.CurrentPrice;
				} else if (userPlayerInvestment.BuyPrice != userPlayerInvestment.CurrentPrice && userPlayerInvestment.LotCount + actualLotCount > 0) {
					//average buy price
					userPlayerInvestment.BuyPrice = (userPlayerInvestment.BuyPrice * userPlayerInvestment.LotCount + userPlayerInvestment.CurrentPrice * actualLotCount) / (userPlayerInvestment.LotCount + actualLotCount);
				}
				userPlayerInvestment.LotCount += actualLotCount;

				UserPlayerInvestmentDao.Save (userPlayerInvestment);

				// The task is given the averaged buy price, not the price of this purchase.
				TaskFullfill (TaskId.BuyPlayerInvestment, userPlayerInvestment.InvestmentId, userPlayerInvestment.BuyPrice);

				// The owned list is matched by InvestmentId, so a holding is added only once
				// however often it is bought.
				if (userPlayerInvestment.LotCount > 0 && !this.OwnedPlayerInvestmentList.Any (x => x.InvestmentId == userPlayerInvestment.InvestmentId)) {
					this.OwnedPlayerInvestmentList.Add (userPlayerInvestment);
				}
			}
		}

		/// <summary>
		/// Sells up to lotCount lots, capped at the lots held, and pays out at the current price.
		/// </summary>
		public void SellPlayerInvestment (UserPlayerInvestment userPlayerInvestment, int lotCount = 1)
		{
			lock (this._playerInvestmentLock) {
				int actualLotCount = (lotCount <= userPlayerInvestment.LotCount) ? lotCount : userPlayerInvestment.LotCount;
				var investmnetPriceEarn = (long)(userPlayerInvestment.CurrentPrice * userPlayerInvestment.PlayerInvestment.Lot * actualLotCount);
				// Sell statistics count only when the sale price differs from the buy price, and
				// only for the Bond, Artifact and Stock types.
				if (userPlayerInvestment.BuyPrice != userPlayerInvestment.CurrentPrice) {
					switch (userPlayerInvestment.PlayerInvestment.InvestmentType) {
					case "Bond":
						UpdateStatsAction ("BondSellCount", actualLotCount);
						break;
					case "Artifact":
						UpdateStatsAction ("ArtifactSellCount", actualLotCount);
						break;
					case "Stock":
						UpdateStatsAction ("StockSellCount", actualLotCount);
						break;
					}
				}
				EarnCoin (investmnetPriceEarn, false);

				userPlayerInvestment.LotCount -= actualLotCount;
				UserPlayerInvestmentDao.Save (userPlayerInvestment);

				TaskFullfill (TaskId.SellPlayerInvestment, userPlayerInvestment.InvestmentId, userPlayerInvestment.CurrentPrice);

				if (userPlayerInvestment.BuyPrice < userPlayerInvestment.CurrentPrice) {
					// Profit is a fraction, not a percent: buying at 10 and selling at 12 gives
					// 0.2.
					var profitPercentage = (userPlayerInvestment.CurrentPrice - userPlayerInvestment.BuyPrice) / userPlayerInvestment.BuyPrice;
					TaskFullfill (TaskId.ProfitPlayerInvestment, 0, profitPercentage);
				}
				CheckUpdateMaxProfit (investmnetPriceEarn);

				// Once no lots remain, the holding leaves the owned list; BuyPrice keeps its old
				// value.
				if (userPlayerInvestment.LotCount == 0 && this.OwnedPlayerInvestmentList.Any (x => x.InvestmentId == userPlayerInvestment.InvestmentId)) {
					this.OwnedPlayerInvestmentList.Remove (userPlayerInvestment);
				}
			}
		}

		/// <summary>
		/// Sums price × lot size × lots for every held investment on one world map, where 0 means
		/// the current map.
		/// </summary>
		public long GetTotalPlayerInvestmentValue (int worldMapId = 0)
		{
			long totalValue = 0;

			if (worldMapId == 0) {
				worldMapId = GetCurrentWorldMapId ();
			}

			foreach (var investment in this.UserPlayerInvestmentList) {
				if (investment.LotCount > 0 && investment.PlayerInvestment.WorldMapId == worldMapId) {
					totalValue += (long)(investment.CurrentPrice * investment.PlayerInvestment.Lot * investment.LotCount);
				}
			}
			return totalValue;
		}

		[Preload]
		public List<PlayerInvestmentPattern> PlayerInvestmentPatternList {
			get {
				if (_PlayerInvestmentPatternList == null) {
					_PlayerInvestmentPatternList = PlayerInvestmentPatternDao.GetAll ().ToList ();
				}
				return _PlayerInvestmentPatternList;
			}
		}

		/// <summary>
		/// Picks a random pattern for this investment by ordering matches by a random key. When
		/// prevPattern is given it is excluded, so the result is null if it was the only pattern.
		/// </summary>
		public PlayerInvestmentPattern GetPlayerInvestmentPattern (PlayerInvestment playerInvestment, PlayerInvestmentPattern prevPattern)
		{
			//pick a random pattern, different from the previous one if there is one
			if (prevPattern != null) {
				return this.PlayerInvestmentPatternList.Where (x => x.InvestmentId == playerInvestment.PlayerInvestmentId && x.PlayerInvestmentPatternId != prevPattern.PlayerInvestmentPatternId).OrderBy (x => UnityEngine.Random.value).FirstOrDefault ();
			} else {
				return this.PlayerInvestmentPatternList.Where (x => x.InvestmentId == playerInvestment.PlayerInvestmentId).OrderBy (x => UnityEngine.Random.value).FirstOrDefault ();
			}
		}

		/// <summary>
		/// Finds a pattern by its Pattern number, not by its id.
		/// </summary>
		public PlayerInvestmentPattern GetPlayerInvestmentPattern (int investmentId, int pattern)
		{
			return this.PlayerInvestmentPatternList.FirstOrDefault (x => x.InvestmentId == investmentId && x.Pattern == pattern);
		}

		/* Investment Record */
		[Preload]
		public List<UserInvestmentRecord> UserInvestmentRecordList {
			get {
				if (_UserInvestmentRecordList == null) {
					_UserInvestmentRecordList = UserInvestmentRecordDao.GetAll ().ToList ();
				}
				return _UserInvestmentRecordList;
			}
		}

		/// <summary>
		/// Creates and stores a record with a SellCount of 0 the first time a type is asked for, so
		/// the result is not null.
		/// </summary>
		public UserInvestmentRecord GetUserInvestmentRecord (string investmentType)
		{
			var record = this.UserInvestmentRecordList.FirstOrDefault (x => x.InvestmentType == investmentType);
			if (record == null) {
				record = new UserInvestmentRecord {
					InvestmentType = investmentType,
					SellCount = 0
				};

				UserInvestmentRecordDao.Create (record);
				this.UserInvestmentRecordList.Add (record);
			}

			return record;
		}

		public void UpdateUserInvestmentRecord (string investmentType)
		{
			var record = GetUserInvestmentRecord (investmentType);
			if (record != null) {
				record.SellCount++;
				UserInvestmentRecordDao.Save (record);
			}
		}

		[Preload]
		public List<TraderInvestmentConfig> TraderInvestmentConfigList {
			get {
				if (_TraderInvestmentConfigList == null) {
					_TraderInvestmentConfigList = TraderInvestmentConfigDao.GetAll ().ToList ();
				}
				return _TraderInvestmentConfigList;
			}
		}

		public TraderInvestmentConfig GetTraderInvestmentConfig (int traderInvestmentConfigId)
		{
			return this.TraderInvestmentConfigList.FirstOrDefault (x => x.TraderInvestmentConfigId == traderInvestmentConfigId);
		}

		/// <summary>
		/// Filled only as a side effect of the first read of WorldTraderInvestmentDictionary;
		/// before that, lookups through it find nothing.
		/// </summary>
		private Dictionary<int, TraderInvestment> TraderInvestmentDictionary {
			get {
				if (this._traderInvestmentDictionary == null) {
					this._traderInvestmentDictionary = new Dictionary<int, TraderInvestment> ();
				}
				return this._traderInvestmentDictionary;
			}
		}

		[Preload]
		public Dictionary<int, List<TraderInvestment>> WorldTraderInvestmentDictionary {
			get {
				if (_worldTraderInvestmentDictionary == null) {
					_worldTraderInvestmentDictionary = new Dictionary<int, List<TraderInvestment>> ();
					var worldTraderInvestmentList = TraderInvestmentDao.GetAll ();
					foreach (var worldTraderInvestment in worldTraderInvestmentList) {
						if (!this._worldTraderInvestmentDictionary.ContainsKey (worldTraderInvestment.WorldMapId)) {
							this._worldTraderInvestmentDictionary [worldTraderInvestment.WorldMapId] = new List<TraderInvestment> ();
						}
						this._worldTraderInvestmentDictionary [worldTraderInvestment.WorldMapId].Add (worldTraderInvestment);
						this.TraderInvestmentDictionary [worldTraderInvestment.TraderInvestmentId] = worldTraderInvestment;
					}
				}
				return _worldTraderInvestmentDictionary;
			}
		}

		[Preload]
		public List<TraderInvestment> TraderInvestmentList {
			get {
				if (_TraderInvestmentList == null) {
					_TraderInvestmentList = TraderInvestmentDao.GetAll ().ToList ();
				}
				return _TraderInvestmentList;
			}
		}

		/// <summary>
		/// Returns null for a world map with no trader investments; 0 means the current map.
		/// </summary>
		public List<TraderInvestment> GetTraderInvestmentList (int worldMapId = 0)
		{
			if (worldMapId == 0) {
				worldMapId = GetCurrentWorldMapId ();
			}
			if (this.WorldTraderInvestmentDictionary.ContainsKey (worldMapId)) {
				return this.WorldTraderInvestmentDictionary [worldMapId];
			} else {
				return null;
			}
		}

		public TraderInvestment GetTraderInvestment (int traderInvestmentId)
		{
			if (this.TraderInvestmentDictionary.ContainsKey (traderInvestmentId)) {
				return this.TraderInvestmentDictionary [traderInvestmentId];
			} else {
				return null;
			}
		}

		/// <summary>
		/// Coin offers are checked against the cost at MinPrice and Gem offers at MaxPrice; any
		/// other currency type returns false.
		/// </summary>
		public bool CanBuyTraderInvestment (TraderInvestment traderInvestment, int worldMapId = 0)
		{
			if (traderInvestment.CurrencyType == "Coin") {
				if (CanSpendCoin ((long)(traderInvestment.Lot * traderInvestment.MinPrice), 0)) {
					return true;
				}
			}
			if (traderInvestment.CurrencyType == "Gem") {
				if (CanSpendGem ((long)(traderInvestment.Lot * traderInvestment.MaxPrice))) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns min plus a random whole number of price steps; Unity's integer Random.Range
		/// excludes its upper bound. E.g. min 10, max 12, unit 0.5 gives Range(0, 5), so one of 10,
		/// 10.5, 11, 11.5 or 12.
		/// </summary>
		public float GetTraderInvestmentPrice (float min, float max, float unit)
		{
			if (min > max) {
				Debug.LogWarning ("trader investment price min > max!");
			}
			return UnityEngine.Random.Range (0, (int)((max - min) / unit) + 1) * unit + min;
		}

		[Preload]
		public Dictionary<int, List<UserTraderInvestment>> WorldToUserTraderInvestmentDictionary {
			get {
				if (this._worldToUserTraderInvestmentDictionary == null) {
					this._worldToUserTraderInvestmentDictionary = new Dictionary<int, List<UserTraderInvestment>> ();
					var userTraderInvestmentList = UserTraderInvestmentDao.GetAll ();
					foreach (UserTraderInvestment trader in userTraderInvestmentList) {
						if (!this._worldToUserTraderInvestmentDictionary.ContainsKey (trader.WorldMapId)) {
							this._worldToUserTraderInvestmentDictionary [trader.WorldMapId] = new List<UserTraderInvestment> ();
						}
						this._worldToUserTraderInvestmentDictionary [trader.WorldMapId].Add (trader);
					}
				}
				return this._worldToUserTraderInvestmentDictionary;
			}
		}

		/// <summary>
		/// Unlike GetTraderInvestmentList, a missing world gets an empty list that is stored, so
		/// items added to the result persist.
		/// </summary>
		public List<UserTraderInvestment> GetUserTraderInvestmentList (int worldMapId = 0)
		{
			if (worldMapId == 0) {
				worldMapId = GetCurrentWorldMapId ();
			}
			if (!this.WorldToUserTraderInvestmentDictionary.ContainsKey (worldMapId)) {
				this.WorldToUserTraderInvestmentDictionary [worldMapId] = new List<UserTraderInvestment> ();
			}
			return this.WorldToUserTraderInvestmentDictionary [worldMapId];
		}

		/// <summary>
		/// For every owned world map, makes sure spots 1 to MaxTraderSpot each have a record. It
		/// then relinks each record to its investment and config objects.
		/// </summary>
		public void InitAddAllTraderInvestment ()
		{
			foreach (var worldMap in this.UserWorldMapDictionary) {
				if (worldMap.Value.IsOwned) {
					var worldMapId = worldMap.Key;
					for (int i = 1; i <= this.GeneralConfig.MaxTraderSpot; i++) {
						var userTraderInvestment = this.GetUserTraderInvestmentBySpot (i, worldMapId);
						if (userTraderInvestment == null) {
							userTraderInvestment = new UserTraderInvestment {
								Spot = i,
								ActionType = "None",
								WorldMapId = worldMapId
							};
							UserTraderInvestmentDao.Create (userTraderInvestment);
							this.GetUserTraderInvestmentList (worldMapId).Add (userTraderInvestment);
						}

						userTraderInvestment.TraderInvestment = this.GetTraderInvestment (userTraderInvestment.TraderInvestmentId);
						userTraderInvestment.TraderInvestmentConfig = this.GetTraderInvestmentConfig (userTraderInvestment.TraderInvestmentConfigId);
						// A record is reset when it holds an id above 0 that no longer resolves to
						// loaded data.
						if ((userTraderInvestment.TraderInvestment == null && userTraderInvestment.TraderInvestmentId > 0) || (userTraderInvestment.TraderInvestmentConfig == null && userTraderInvestment.TraderInvestmentConfigId > 0)) {
							userTraderInvestment.Reset ();
						}
					}
				}
			}
		}

		public UserTraderInvestment GetUserTraderInvestmentBySpot (int spot, int worldMapId = 0)
		{
			return this.GetUserTraderInvestmentList (worldMapId).FirstOrDefault (x => x.Spot == spot);
		}

		/// <summary>
		/// Looks up the trader's spot and returns that spot's record on the current world map, or
		/// null if the trader has no spot.
		/// </summary>
		public UserTraderInvestment GetUserTraderInvestment (UserTrader userTrader)
		{
			var traderSpot = GetUserTraderSpot (userTrader, false);
			if (traderSpot != null) {
				return GetUserTraderInvestmentBySpot (traderSpot.Spot, 0);
			}
			return null;
		}

		public bool IsHoldingTraderInvestment (UserTrader userTrader)
		{
			var traderSpot = GetUserTraderSpot (userTrader, false);
			if (traderSpot != null) {
				var userTraderInvestment = GetUserTraderInvestmentBySpot (traderSpot.Spot, 0);
				return userTraderInvestment != null && userTraderInvestment.ActionType == "Holding";
			}
			return false;
		}

		public void RemoveUserTraderInvestment (UserTraderInvestment userTraderInvestment)
		{
			userTraderInvestment.Reset ();
			UserTraderInvestmentDao.Save (userTraderInvestment);
		}

		/// <summary>
		/// Fills the trader's spot with a buy offer whose BuyPrice is a unit price and whose
		/// LotCount is sized from the user's coins.
		/// </summary>
		public UserTraderInvestment RecommendBuyTraderInvestment (TraderInvestment traderInvestment, UserTrader userTrader)
		{
			var userTraderInvestment = GetUserTraderInvestment (userTrader);

			// Candidate configs must match the offer's world, type, currency and the trader's
			// rank, and need BuyAccuracy no higher than the trader's accuracy; one is chosen at
			// random.
			var traderInvestmentConfig = this.TraderInvestmentConfigList.Where (x => x.WorldMapId == traderInvestment.WorldMapId && x.InvestmentType == traderInvestment.InvestmentType && x.CurrencyType == traderInvestment.CurrencyType && x.TraderRank == userTrader.Trader.TraderRank && x.BuyAccuracy <= GetTraderAccuracy (userTrader)).OrderBy (x => UnityEngine.Random.value).FirstOrDefault ();
			userTraderInvestment.TraderInvestmentConfig = traderInvestmentConfig;

			userTraderInvestment.TraderInvestmentConfigId = userTraderInvestment.TraderInvestmentConfig.TraderInvestmentConfigId;
			userTraderInvestment.BuyPrice = GetTraderInvestmentPrice (traderInvestment.MinPrice, traderInvestment.MaxPrice, traderInvestment.ChangePriceUnit);

			// Until the FinishDialog tutorial is done, the offer always uses the minimum price.
			if (!IsTutorialFinished ("FinishDialog")) {
				userTraderInvestment.BuyPrice = traderInvestment.MinPrice;
			}

			// The target sits BuyPrice plus the config multiplier times the price step, with one
			// more such step per unit of Amount when the trader's skill id is 238.
			var targetPriceUnit = userTraderInvestment.TraderInvestmentConfig.BuyChangePriceUnitMultiplier * traderInvestment.ChangePriceUnit;
			userTraderInvestment.TargetPrice = userTraderInvestment.BuyPrice + targetPriceUnit;
			if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 238) {
				userTraderInvestment.TargetPrice += targetPriceUnit * userTrader.TraderSkill.Amount;
			}
			userTraderInvestment.TargetPercentage = (userTraderInvestment.TargetPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100;

			if (traderInvestment.CurrencyType == "Coin") {
				var cashPortion = (float)userTraderInvestment.TraderInvestmentConfig.MinPortion;
				var cashPortionMax = (float)userTraderInvestment.TraderInvestmentConfig.MaxPortion;

				long investmentPriceRequired = 0;

				//get the amount needed by portioning the user's available cash
				investmentPriceRequired = (long)(GetCurrentCoin () * (UnityEngine.Random.value * (cashPortionMax - cashPortion) + cashPortion));

				//if the amount needed is more than the investment pool, reduce it
				if (investmentPriceRequired >= traderInvestment.MaxTotalPrice) {
					//reduce the amount by a random ratio
					investmentPriceRequired = (long)(traderInvestment.MaxTotalPrice * (1 - UnityEngine.Random.Range (0.0f, traderInvestment.MaxTotalPriceReducePortion)));
				}

				if (!IsTutorialFinished ("FinishDialog")) {
					investmentPriceRequired = (long)(GetCurrentCoin () * cashPortion);
				}

				// Lots are stake / (unit price × lot size), at least 1; e.g. 2000 coins at price
				// 10 with lot 50 gives 4.
				userTraderInvestment.LotCount = Math.Max ((int)(investmentPriceRequired / (long)(userTraderInvestment.BuyPrice * traderInvestment.Lot)), 1);
			} else if (traderInvestment.CurrencyType == "Gem") {
				userTraderInvestment.LotCount = 1;
			}
			userTraderInvestment.TraderInvestmentId = traderInvestment.TraderInvestmentId;
			userTraderInvestment.ActionType = "BuyRecommend";
			userTraderInvestment.RemainTime = traderInvestment.InvestmentRecommendTime;
			userTraderInvestment.TraderInvestment = traderInvestment;
			UserTraderInvestmentDao.Save (userTraderInvestment);

			userTrader.ActionType = "BuyTransition";
			UserTraderDao.Save (userTrader);

			return userTraderInvestment;
		}

		/// <summary>
		/// Builds a buy offer like RecommendBuyTraderInvestment, but BuyPrice is the whole stake
		/// and LotCount is always 1. It returns null when no config matches.
		/// </summary>
		public UserTraderInvestment RecommendBuyTraderInvestmentNew (TraderInvestment traderInvestment, UserTrader userTrader)
		{
			var userTraderInvestment = GetUserTraderInvestment (userTrader);

			var traderInvestmentConfig = this.TraderInvestmentConfigList.Where (x => x.WorldMapId == traderInvestment.WorldMapId && x.InvestmentType == traderInvestment.InvestmentType && x.CurrencyType == traderInvestment.CurrencyType && x.TraderRank == userTrader.Trader.TraderRank && x.BuyAccuracy <= GetTraderAccuracy (userTrader)).OrderBy (x => UnityEngine.Random.value).FirstOrDefault ();


			// The config field is assigned before the null check, so a failed lookup leaves it
			// null on the record.
			userTraderInvestment.TraderInvestmentConfig = traderInvestmentConfig;
			if (traderInvestmentConfig == null) {
				Debug.Log ("fuck you tic null trader id:" + userTrader.TraderId + " trader investment:" + traderInvestment.TraderInvestmentId);
				return null;
			}

			userTraderInvestment.TraderInvestmentConfigId = traderInvestmentConfig.TraderInvestmentConfigId;

			bool hasWe = userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 237 && GetCurrentWorldMapId () == 3;
			bool hasMarginalTrade = userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 228;

			// The marginal-trade skill takes its stake share from the config's marginal portion
			// range instead.
			float minPortion = hasMarginalTrade ? traderInvestmentConfig.MinMarginalPortion : traderInvestmentConfig.MinPortion;
			float maxPortion = hasMarginalTrade ? traderInvestmentConfig.MaxMarginalPortion : traderInvestmentConfig.MaxPortion;

			var invesmentPortion = UnityEngine.Random.Range (minPortion, maxPortion);
			var totalInvestmentValue = 0.0f;
			var worldMap = GetWorldMap (userTraderInvestment.WorldMapId);
			if (traderInvestment.CurrencyType == "Coin") {
				var coinAvailable = GetCurrentCoin ();
				if (hasMarginalTrade) {
					// With marginal trade, the held player investment value on the current map
					// counts as available coins.
					coinAvailable += GetTotalPlayerInvestmentValue ();
				}
				totalInvestmentValue = invesmentPortion * coinAvailable;
				if (worldMap != null) {
					// A stake above the world's coin cap is replaced by a random amount between
					// the world's min and max caps.
					if (totalInvestmentValue > worldMap.MaxTraderInvestmentCap) {
						totalInvestmentValue = UnityEngine.Random.Range ((float)worldMap.MinTraderInvestmentCap, (float)worldMap.MaxTraderInvestmentCap);
					}
				}
			} else if (traderInvestment.CurrencyType == "Gem") {
				totalInvestmentValue = invesmentPortion * this.UserData.UserGem;
				if (worldMap != null) {
					if (totalInvestmentValue > worldMap.MaxGemInvestmentCap) {
						// Above the gem cap, the gem amount is redrawn from the gem cap range.
						totalInvestmentValue = UnityEngine.Random.Range ((float)worldMap.MinGemInvestmentCap, (float)worldMap.MaxGemInvestmentCap);
					}
				}
				// Gems are whole: the stake is a whole number of gems, at least one.
				totalInvestmentValue = Math.Max (1, (long)totalInvestmentValue);
			} else if (traderInvestment.CurrencyType == "Learning") {
				// Learning stakes have no world cap.
				totalInvestmentValue = invesmentPortion * GetCurrentLearning ();
			}

			// hasWe gives investment type 2, marginal trade outside gems gives 1, and anything
			// else gives 0.
			if (hasWe) {
				userTraderInvestment.InvestmentType = 2;
			} else if (hasMarginalTrade && traderInvestment.CurrencyType != "Gem") {
				userTraderInvestment.InvestmentType = 1;
				// A skill Amount outside (0, 1] falls back to a borrow share of 0.6; the buff
				// amount is added afterwards.
				var borrowAmount = userTrader.TraderSkill != null ? userTrader.TraderSkill.Amount : 0.6f;
				if (borrowAmount > 1.0f || borrowAmount <= 0.0f) {
					borrowAmount = 0.6f;
				}
				borrowAmount += GetMarginalTradeBorrowBuffAmount ();
				// The stake is split into the user's part and a debit; e.g. stake 1000 with borrow
				// 0.6 gives BuyPrice 400 and Debit 600. A multiplier of 1.2 then makes the target
				// 1200, which is 20 percent.
				userTraderInvestment.BuyPrice = totalInvestmentValue * (1 - borrowAmount);
				userTraderInvestment.Debit = totalInvestmentValue * borrowAmount;
				userTraderInvestment.TargetPrice = totalInvestmentValue * traderInvestmentConfig.CoinPortionBuyMultiplier;
				userTraderInvestment.TargetPercentage = (userTraderInvestment.TargetPrice - totalInvestmentValue) / totalInvestmentValue * 100;
			} else {
				userTraderInvestment.InvestmentType = 0;
				userTraderInvestment.BuyPrice = totalInvestmentValue;
				userTraderInvestment.TargetPrice = userTraderInvestment.BuyPrice * traderInvestmentConfig.CoinPortionBuyMultiplier;
				if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 238) {
					// Skill id 238 scales the gain by Amount; e.g. buy 100, target 120, Amount 0.5
					// gives 20 × 0.5 + 120 = 130, so 30 percent.
					userTraderInvestment.TargetPrice = (userTraderInvestment.TargetPrice - userTraderInvestment.BuyPrice) * userTrader.TraderSkill.Amount + userTraderInvestment.TargetPrice; 
				}
				userTraderInvestment.TargetPercentage = (userTraderInvestment.TargetPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice * 100;
			}

			userTraderInvestment.LotCount = 1;
			userTraderInvestment.TraderInvestmentId = traderInvestment.TraderInvestmentId;
			userTraderInvestment.ActionType = "BuyRecommend";
			userTraderInvestment.RemainTime = traderInvestment.InvestmentRecommendTime;
			// An investment with no positive recommend time falls back to
			// DefaultPlayerCustomIdBelow.
			if (userTraderInvestment.RemainTime <= 0) {
				userTraderInvestment.RemainTime = DefaultPlayerCustomIdBelow;
			}
			userTraderInvestment.TraderInvestment = traderInvestment;
			UserTraderInvestmentDao.Save (userTraderInvestment);

			userTrader.ActionType = "BuyTransition";
			UserTraderDao.Save (userTrader);

			return userTraderInvestment;
		}

		/// <summary>
		/// Moves the trader from "BuyTransition" to "BuyRecommend" and stores the spot's offer on
		/// UserData as the pending recommendation.
		/// </summary>
		public void TraderArriveBuy (UserTrader userTrader)
		{
			var userTraderInvestment = GetUserTraderInvestment (userTrader);
			userTrader.ActionType = "BuyRecommend";
			UserTraderDao.Save (userTrader);

			this.UserData.BuyRecommendInvestment = userTraderInvestment;
			UserDataDao.Save (this.UserData);
		}
	}
}
