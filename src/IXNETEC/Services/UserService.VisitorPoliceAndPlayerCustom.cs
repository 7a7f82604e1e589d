/*
 * Keeps one record per owned world map, keyed by world map id, for a decoration trader, a
 * recommend trader and a police visitor, and loads the player customization catalogue. The Init
 * methods create or repair these records. The Update…Action methods move a record through string
 * action types under the shared _npcLock and persist it through its Dao. For the police, earn and
 * reject counters move it from Cooldown to Standby and pick a trader to accuse; bribing, watching
 * ads or confirming then decides whether that trader is jailed and for how long. Customization
 * items are indexed by id, type and gender, and ownership rows, unlock queues and default wear are
 * built from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TTB.Business;
using TTB.Models;
using UnityEngine;
using System.Linq;


namespace TTB.Services
{
	public partial class UserService
	{
		/// <summary>
		/// Covers only owned world maps. A missing record is created already in cooldown and stored
		/// under the map id, so GetUserDecorationTrader(worldMapId) finds it later. An existing
		/// record gets its Decoration object re-linked from the stored id.
		/// </summary>
		public void InitUserDecorationTrader() {
			foreach(var kv in UserWorldMapDictionary) {
				int worldMapId = kv.Key;
				if (kv.Value.IsOwned) {
					var userDecorationTrader = GetUserDecorationTrader(worldMapId);		
					if (userDecorationTrader == null) {
						userDecorationTrader = new UserDecorationTrader { UserDecorationTraderId = worldMapId };
						userDecorationTrader.Reset(GeneralConfig.DecorationTraderCooldownTime);
						UserDecorationTraderDao.Create(userDecorationTrader);
						UserDecorationTraderDictionary[userDecorationTrader.UserDecorationTraderId] = userDecorationTrader;
					}
					else {
						// The check below resets only when the id is positive but resolves to
						// nothing, so a trader with id 0 (nothing on offer) is left as it is.
						userDecorationTrader.Decoration = GetDecoration(userDecorationTrader.DecorationId);
						if (userDecorationTrader.DecorationId > 0 && userDecorationTrader.Decoration == null) {
							userDecorationTrader.Reset(GeneralConfig.DecorationTraderCooldownTime);
							UserDecorationTraderDao.Save(userDecorationTrader);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only traders whose ActionType is Active count. This keeps the selection below from
		/// offering the same decoration on two world maps at once, while a leftover DecorationId on
		/// an idle trader does not block it.
		/// </summary>
		private bool IsDecorationOnDecorationTrader(int decorationId) {
			foreach(var kv in UserDecorationTraderDictionary) {
				if (kv.Value.ActionType == "Active" && kv.Value.DecorationId == decorationId) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A worldMapId of 0 means the current map, and a map without a record is ignored. Any
		/// action other than Cooldown and Active is stored verbatim and saved.
		/// </summary>
		public void UpdateDecorationTraderAction(string actionType, int worldMapId=0) {
			
			if (worldMapId == 0) {
				worldMapId = GetCurrentWorldMapId();
			}

			var userDecorationTrader = GetUserDecorationTrader(worldMapId);		
			if (userDecorationTrader == null) {
				return;
			}

			lock(_npcLock) {
				switch(actionType) {
					case "Cooldown":
						userDecorationTrader.Reset(GeneralConfig.DecorationTraderCooldownTime);
						UserDecorationTraderDao.Save(userDecorationTrader);
						break;
					// Nothing happens and nothing is saved until the timer has run out and at
					// least one unowned trader-only decoration exists. The pool below filters on
					// DecorationTraderChance and affordability instead, so it can still come out
					// empty; the trader then goes back to cooldown.
					case "Active":  
						
						// find random available decoration
						if (userDecorationTrader.ActionRemainTime == 0 &&
							UserDecorationList.Any(x => 
								!x.Owned && 
								x.Decoration.TraderOnly && 
								IsMatchWorldMap(x.Decoration.WorldMapId, 0) &&
								!IsDecorationOnDecorationTrader(x.DecorationId))) {

							// Budget for coin-priced items, e.g. max coin 10000 with multiplier
							// 0.5 allows items costing up to 5000; Gem-priced items skip this
							// check.
							long availCost = (long)((float)GetPlayerMaxCoin() * GeneralConfig.DecorationTraderMaxCoinMultiplier);
							// This is a deferred query, so Sum and the foreach below each re-run
							// it, including the trader scan. Both runs happen inside the lock, so
							// they see the same state.
							var eligibleDecorations = UserDecorationList.Where(x => 
								!x.Owned && 
								x.Decoration.DecorationTraderChance > 0.0f && 
								IsMatchWorldMap(x.Decoration.WorldMapId, 0) &&
								!IsDecorationOnDecorationTrader(x.DecorationId) &&
								(x.Decoration.CurrencyType=="Gem" || availCost >= x.Decoration.CurrencyAmount)
								);

							float totalChance = eligibleDecorations.Sum(x => x.Decoration.DecorationTraderChance);
							// Weighted pick. The value is uniform in [0, total], and each weight
							// is subtracted until the value fits. Example: weights 0.2, 0.5, 0.3
							// with value 0.6 give 0.6 > 0.2, leaving 0.4, and 0.4 ≤ 0.5 picks the
							// second item. An empty pool gives a total of 0, so nothing is picked.
							float value = UnityEngine.Random.value * totalChance;
							UserDecoration selectedUserDecoration = null;
							foreach (var userDecoration in eligibleDecorations) {
								if (value <= userDecoration.Decoration.DecorationTraderChance) {
									selectedUserDecoration = userDecoration;
									break;
								}
								value -= userDecoration.Decoration.DecorationTraderChance;						
							}

							if (selectedUserDecoration != null) {
								userDecorationTrader.Decoration = selectedUserDecoration.Decoration;
								userDecorationTrader.DecorationId = selectedUserDecoration.Decoration.DecorationId;

								// Discounts are scaled to tenths so the integer Range, whose upper
								// bound is exclusive (hence b + 1), yields 0.1 steps. Example: Min
								// 0.1 and Max 0.3 give Range(1, 4), which returns 1–3 and so 0.1,
								// 0.2 or 0.3.
								int a = (int)Mathf.Round(userDecorationTrader.Decoration.MinDiscount * 10.0f);
								int b = (int)Mathf.Round(userDecorationTrader.Decoration.MaxDiscount * 10.0f);
								userDecorationTrader.Discount = UnityEngine.Random.Range(a, b + 1) * 0.1f;

								// Starts the offer period; the record now shows as Active to
								// IsDecorationOnDecorationTrader.
								userDecorationTrader.ActionRemainTime = GeneralConfig.DecorationTraderPeriod;
								userDecorationTrader.ActionType = "Active";
								UserDecorationTraderDao.Save(userDecorationTrader);
							}
							else {
								userDecorationTrader.Reset(GeneralConfig.DecorationTraderCooldownTime);
								UserDecorationTraderDao.Save(userDecorationTrader);
							}							
						}

						break;
					// Any other action string, such as a transition name, is stored as given.
					default:
						userDecorationTrader.ActionType = actionType;
						UserDecorationTraderDao.Save(userDecorationTrader);
						break;
				}				
			}

		}





		/* UserRecommendTrader */
		[Preload]
		public Dictionary<int, UserRecommendTrader> UserRecommendTraderDictionary {
			// Loaded once on first access and keyed by id, which is the world map id; a later row
			// with the same id overwrites an earlier one.
			get {
				if (_userRecommendTraderDictionary == null) {
					_userRecommendTraderDictionary = new Dictionary<int, UserRecommendTrader>();

					var userRecommendTraderList = UserRecommendTraderDao.GetAll();
					foreach (var urt in userRecommendTraderList) {
						_userRecommendTraderDictionary[urt.UserRecommendTraderId] = urt;
					}
				}
				return _userRecommendTraderDictionary;
			}
		}

		/// <summary>
		/// A worldMapId of 0 means the current map; returns null when that map has no record.
		/// </summary>
		public UserRecommendTrader GetUserRecommendTrader(int worldMapId=0) {
			if (worldMapId == 0) {
				worldMapId = GetCurrentWorldMapId();
			}
			if (UserRecommendTraderDictionary.ContainsKey(worldMapId)) {
				return UserRecommendTraderDictionary[worldMapId];
			}
			return null;
		}

		/// <summary>
		/// Follows the same create-or-repair pattern as InitUserDecorationTrader, but resets with
		/// 600 rather than a config value.
		/// </summary>
		public void InitUserRecommendTrader() {
			foreach(var kv in UserWorldMapDictionary) {
				int worldMapId = kv.Key;
				if (kv.Value.IsOwned) {
					var userRecommendTrader = GetUserRecommendTrader(worldMapId);		
					if (userRecommendTrader == null) {
						userRecommendTrader = new UserRecommendTrader { UserRecommendTraderId = worldMapId };
						userRecommendTrader.Reset(600);
						UserRecommendTraderDao.Create(userRecommendTrader);
						UserRecommendTraderDictionary[worldMapId] = userRecommendTrader;
					}
					else {
						userRecommendTrader.Trader = GetTrader(userRecommendTrader.TraderId);
						if (userRecommendTrader.TraderId > 0 && userRecommendTrader.Trader == null) {
							userRecommendTrader.Reset(600);
							UserRecommendTraderDao.Save(userRecommendTrader);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// States: Cooldown restarts the timer, ComeTransition picks a candidate trader, and Active
		/// starts the offer only if that trader is still locked. Any other string is stored and
		/// saved.
		/// </summary>
		public void UpdateRecommendTraderAction(string actionType, int worldMapId=0) {
			UserRecommendTrader urt = GetUserRecommendTrader(worldMapId);
			if (urt == null) {
				return;
			}

			lock(_npcLock) {
				switch(actionType) {
					case "Cooldown":
						urt.Reset(GeneralConfig.RecommendTraderCooldownTime);
						UserRecommendTraderDao.Save(urt);				
						break;
					case "Active":

						// Needs the expired timer plus a Trader chosen earlier by ComeTransition;
						// otherwise the record falls back to cooldown.
						if (urt.ActionRemainTime == 0 && urt.Trader != null) {
							// check if trader already unlocked
							var userTrader = GetUserTraderByTraderId(urt.TraderId);
							// The trader may have been unlocked since it was chosen; recommending
							// it then is pointless, so the record cools down instead.
							if (userTrader.IsOwned) {
								urt.Reset(GeneralConfig.RecommendTraderCooldownTime);
								UserRecommendTraderDao.Save(urt);
							} else {
								urt.ActionRemainTime = GeneralConfig.RecommendTraderPeriod;
								urt.ActionType = "Active";
								UserRecommendTraderDao.Save(urt);							
							}					
						} else {
							urt.Reset(GeneralConfig.RecommendTraderCooldownTime);
							UserRecommendTraderDao.Save(urt);
						}

						break;
					case "ComeTransition":
						
						// Candidates are unowned traders with a positive RecommendGem that unlock
						// on this record's map (UserRecommendTraderId is the map id).
						var eligibleTraders = UserTraderList.Where(x => 
							!x.IsOwned && 
							x.Trader.RecommendGem > 0 &&
							IsMatchWorldMap(x.Trader.UnlockWorldMapId, urt.UserRecommendTraderId));
						if (urt.ActionRemainTime == 0 && eligibleTraders != null && eligibleTraders.Count() > 0) {
							// Ordering by a random key and taking the first item picks one
							// candidate at random. When the timer is still running or there are no
							// candidates, nothing changes and nothing is saved.
							var userTrader = eligibleTraders.OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
							if (userTrader != null && userTrader.Trader != null) {
								urt.Trader = userTrader.Trader;
								urt.TraderId = userTrader.Trader.TraderId;
								// Stores ComeTransition; the next Active call then checks the
								// Trader set here.
								urt.ActionType = actionType;
							} else {
								urt.Reset(GeneralConfig.RecommendTraderCooldownTime);
							}

							UserRecommendTraderDao.Save(urt);
						}

						break;
					default :
						urt.ActionType = actionType;
						UserRecommendTraderDao.Save(urt);				
						break;
				}


			}
		}







		/*** PoliceConfig ***/
		[Preload]
		public List<PoliceConfig> PoliceConfigList {
			// Loaded once, in Dao order, which GetCurrentPoliceConfig's fallback depends on.
			get {
				if (_PoliceConfigList == null) {
					_PoliceConfigList = PoliceConfigDao.GetAll().ToList();
				}
				return _PoliceConfigList;
			}
		}

		/// <summary>
		/// Uses the config whose TraderCount equals OwnedTraderCount, or else the last config in
		/// the list. Example: configs for 1, 2 and 3 traders with 5 owned fall back to the last
		/// one. At least one config is required, because Last() throws on an empty list.
		/// </summary>
		public PoliceConfig GetCurrentPoliceConfig() {


			var policeConfig = PoliceConfigList.FirstOrDefault(x => x.TraderCount == OwnedTraderCount);
			return (policeConfig != null) ? policeConfig : PoliceConfigList.Last();
		}









		/*** UserPolice ***/
		[Preload]
		public Dictionary<int, UserPolice> UserPoliceDictionary {
			// Loaded once and keyed by UserPoliceId, which is the world map id.
			get {
				if (_userPoliceDictionary == null) {
					_userPoliceDictionary = new Dictionary<int, UserPolice>();


					var userPoliceList = UserPoliceDao.GetAll();
					foreach (var up in userPoliceList) {
						_userPoliceDictionary[up.UserPoliceId] = up;
					}
				}
				return _userPoliceDictionary;
			}
		}

		/// <summary>
		/// A worldMapId of 0 means the current map; returns null when that map has no record.
		/// </summary>
		public UserPolice GetUserPolice(int worldMapId=0) {
			if (worldMapId == 0) {
				worldMapId = GetCurrentWorldMapId();
			}
			if (UserPoliceDictionary.ContainsKey(worldMapId)) {
				return UserPoliceDictionary[worldMapId];
			}
			return null;
		}

		/// <summary>
		/// A new police record starts in Cooldown with no trader, and RefreshPoliceCount then draws
		/// its requirement counts. An existing record whose TraderId no longer resolves is
		/// refreshed, which clears the accusation and all counters.
		/// </summary>
		public void InitAddUserPolice() {
			foreach(var kv in UserWorldMapDictionary) {
				int worldMapId = kv.Key;
				if (kv.Value.IsOwned) {
					var userPolice = GetUserPolice(worldMapId);		
					if (userPolice == null) {
						userPolice = new UserPolice { UserPoliceId = worldMapId, TraderId=0, ActionType="Cooldown", ActionRemainTime=0 };
						UserPoliceDao.Create(userPolice);
						UserPoliceDictionary[userPolice.UserPoliceId] = userPolice;

						RefreshPoliceCount(userPolice.UserPoliceId);
					}
					else {
						userPolice.Trader = GetTrader(userPolice.TraderId);
						if (userPolice.TraderId>0 && userPolice.Trader == null) {
							RefreshPoliceCount(userPolice.UserPoliceId);
						}
					}
				}
			}
		}


		/// <summary>
		/// Clears the counters and the accused trader and returns to Cooldown. It draws new
		/// requirements inclusively, e.g. active min 3 and max 5 use Range(3, 6) and give 3–5. With
		/// PoliceStandbyCount 0 both requirements are 0, and UpdatePoliceEarnCount then ignores
		/// earnings. ActionRemainTime is not touched here.
		/// </summary>
		public void RefreshPoliceCount(int worldMapId=0) {
			UserPolice up = GetUserPolice(worldMapId);		
			var policeConfig = GetCurrentPoliceConfig();
			if (up != null) {
				up.EarnCount = 0;
				up.RejectCount = 0;
				up.AdsWatched = false;
				if (policeConfig.PoliceStandbyCount > 0) {
					up.RequireActiveCount = UnityEngine.Random.Range(policeConfig.PoliceActiveMinCount, policeConfig.PoliceActiveMaxCount+1);
					up.RequireLeaveCount = UnityEngine.Random.Range(policeConfig.PoliceLeaveMinCount, policeConfig.PoliceLeaveMaxCount+1);
				} else {
					up.RequireActiveCount = 0;
					up.RequireLeaveCount = 0;
				}
				up.ActionType = "Cooldown";
				up.TraderId = 0;
				up.Trader = null;
				UserPoliceDao.Save(up);
			}
		}

		/// <summary>
		/// Runs for the current map on each earning, with the trader that earned. In Cooldown,
		/// earnings count toward PoliceStandbyCount, and reaching it exactly moves the police to
		/// StandbyComeTransition. Earnings made in other states, such as the transition itself, are
		/// not counted.
		/// </summary>
		public void UpdatePoliceEarnCount(UserTrader userTrader, int investmentId) {
			UserPolice up = GetUserPolice(0);		
			if (up.RequireActiveCount > 0) {
				if (up.ActionType == "Cooldown") {
					up.EarnCount ++;
					var policeConfig = GetCurrentPoliceConfig();
					// Because the test is equality, the transition fires once per cycle.
					if (up.EarnCount == policeConfig.PoliceStandbyCount) {
						UpdatePoliceAction("StandbyComeTransition", up.UserPoliceId);
					}
					// Saves the incremented EarnCount even when UpdatePoliceAction has already
					// saved.
					UserPoliceDao.Save(up);
				} else if (up.ActionType == "Standby") {
					// EarnCount keeps running from the Cooldown phase. Example: standby count 3
					// and RequireActiveCount 5 mean the fifth earning overall, the second in
					// Standby, triggers the accusation. If RequireActiveCount is not above the
					// standby count, the first Standby earning triggers it.
					up.EarnCount ++;
					Debug.Log("police earn count: " + up.EarnCount + "/" + up.RequireActiveCount);
					// TraderId == 0 lets only the first qualifying earning choose the accused
					// trader; later earnings just raise the count.
					if (up.EarnCount >= up.RequireActiveCount && up.TraderId == 0) {
						var policeConfig = GetCurrentPoliceConfig();

						up.TraderId = userTrader.TraderId;
						up.Trader = userTrader.Trader;

						// The portion is drawn in hundredths. Example: min 0.1 and max 0.2 give
						// Range(10, 21), so 0.10–0.20; with 5000 current coins and 0.15 the bribe
						// is 750. The int casts truncate, so 0.155 becomes 15.
						float briberyCoinPortion = UnityEngine.Random.Range((int)(policeConfig.BriberyMinCoinPortion*100.0f), (int)(policeConfig.BriberyMaxCoinPortion*100.0f) + 1) / 100.0f;

						up.BribeCoin = (long)((float)GetCurrentCoin() * briberyCoinPortion);
						up.Accuracy = UnityEngine.Random.Range((int)(policeConfig.BriberyMinSuccessChance*100.0f), (int)(policeConfig.BriberyMaxSuccessChance*100.0f) + 1) / 100.0f;

						// This is the base jail time; Cooldown in UpdatePoliceAction doubles it
						// unless AdsWatched is set.
						up.AccusePeriod = policeConfig.JailTime;

						// NPC text
						up.PoliceIntroText = GetNpcText("PoliceIntro");
						up.TraderAccuseText = GetNpcText("TraderAccuse");

						up.TraderInvestmentId = investmentId;
					}

					UserPoliceDao.Save(up);
				}
			}
		}

		/// <summary>
		/// Counts only while on Standby with no trader accused yet. Reaching RequireLeaveCount
		/// sends the police away, and with RequireLeaveCount 0 the first reject already does so.
		/// </summary>
		public void UpdatePoliceRejectCount() {
			UserPolice up = GetUserPolice(0);		
			if (up.ActionType == "Standby" && up.TraderId == 0) {
				up.RejectCount ++;
				Debug.Log("police reject count: " + up.RejectCount + "/" + up.RequireLeaveCount);
				if (up.RejectCount >= up.RequireLeaveCount) {
					UpdatePoliceAction("StandbyLeaveTransition", up.UserPoliceId);
				}
				UserPoliceDao.Save(up);
			}
		}

		/// <summary>
		/// Cooldown ends a visit. If a trader is accused, it is jailed for AccusePeriod when an ad
		/// was watched and for twice that otherwise (JailTime 60 gives 60 or 120).
		/// RefreshPoliceCount then resets and saves the record. Any other action is stored and
		/// saved.
		/// </summary>
		public void UpdatePoliceAction(string actionType, int worldMapId=0) {
			UserPolice up = GetUserPolice(worldMapId);		
			if (up == null) {
				return;
			}

			lock(_npcLock) {
				switch(actionType) {
					case "Cooldown":
						if (up.TraderId > 0) {
							JailUserTrader(GetUserTraderByTraderId(up.TraderId), (up.AdsWatched) ? up.AccusePeriod : up.AccusePeriod * 2);
						}

						// reset police to "Cooldown"
						up.ActionType = "Cooldown";
						// Cleared here because RefreshPoliceCount leaves ActionRemainTime as it
						// is.
						up.ActionRemainTime = 0;
						RefreshPoliceCount(up.UserPoliceId);

						break;
					default:
						up.ActionType = actionType;
						UserPoliceDao.Save(up);
						break;
				}
			}
			
		}

		/// <summary>
		/// Cooldown, Standby and the standby transitions do not count as the police being present.
		/// </summary>
		public bool IsUserPoliceActive(int worldMapId=0) {
			UserPolice up = GetUserPolice(worldMapId);					
			return up != null && (up.ActionType == "Active" || up.ActionType == "ComeTransition" || up.ActionType == "LeaveTransition" || up.ActionType == "BribeSuccess" || up.ActionType == "BribeFail");
		}


		/// <summary>
		/// Adds the bonus from player custom skill 301, the target trader's skill 222 (its Amount
		/// is a percent, e.g. 15 becomes 0.15) and the GrpPoliceBribeChanceAmount buff.
		/// </summary>
		public float GetBuffPoliceBribeChanceRatio(int targetTraderId) {
			float totalAmount = 0.0f;

			// bribery success rate: custom skill
			if (HasPlayerCustomSkill(301)) {
				totalAmount += GetPlayerCustomSkillAmount(301);
			}

			// bribery success rate: trader skill
			var targetTrader = GetUserTraderByTraderId(targetTraderId);
			if (targetTrader != null && targetTrader.TraderSkill != null) {
				if (targetTrader.TraderSkill.SkillId == 222) {
					totalAmount += (targetTrader.TraderSkill.Amount/100.0f);
				}
			}

			// bribery success rate: buff
			totalAmount += GrpPoliceBribeChanceAmount;

			return totalAmount;
		}
		
		/// <summary>
		/// The bribe is paid before the roll, whatever the outcome. Success needs luck ≤ Accuracy
		/// plus bonus; e.g. 0.4 + 0.15 = 0.55 succeeds on a luck of 0.5. A total bonus of zero or
		/// less is ignored.
		/// </summary>
		public bool BribePolice() {
			UserPolice up = GetUserPolice(0);		
			SpendCoin(up.BribeCoin);

			float luck = UnityEngine.Random.value;
			float bribeChance = up.Accuracy;
			float totalAdd = GetBuffPoliceBribeChanceRatio(up.TraderId);
			if (totalAdd > 0.0f) {
				bribeChance += totalAdd;
			}
			
			if (luck <= bribeChance) {
				UpdatePoliceAction("BribeSuccess", up.UserPoliceId);
				return true;
			}
			else {
				UpdatePoliceAction("BribeFail", up.UserPoliceId);
				return false;
			}
		}

		/// <summary>
		/// Setting AdsWatched gives the single jail period. The flag is persisted when
		/// ConfirmPolice's LeaveTransition saves the record.
		/// </summary>
		public void RejectBribePolice() {
			UserPolice up = GetUserPolice(0);		
			// treat as ads watched
			up.AdsWatched = true;
			ConfirmPolice();
		}

		/// <summary>
		/// Also records a VideoViews stat, inside the same lock as the save.
		/// </summary>
		public void WatchAdsUserPolice() {
			UserPolice up = GetUserPolice(0);		
			lock(_npcLock) {
				up.AdsWatched = true;
				UserPoliceDao.Save(up);
				UpdateStatsAction("VideoViews");
			}
		}

		// jail user if confirm
		public void ConfirmPolice() {
			// Needs an accused trader. After BribeSuccess the trader shows PoliceSuccess for a
			// short timer and the accusation is cleared, so the later Cooldown does not jail
			// anyone. Otherwise the trader goes to JailTransition and TraderId stays set, so the
			// Cooldown action jails it.
			UserPolice up = GetUserPolice(0);					
			var userTrader = GetUserTraderByTraderId(up.TraderId);
			if (up.ActionType == "BribeSuccess") {
				userTrader.ActionType = "PoliceSuccess";
				userTrader.ActionRemainTime = 2;

				up.TraderId = 0;
				up.Trader = null;
			}
			else {
				userTrader.ActionType = "JailTransition"; // Jail
				userTrader.ActionRemainTime = 0;
			}
			
			UserTraderDao.Save(userTrader);
			UpdatePoliceAction("LeaveTransition", up.UserPoliceId);
		}







		/// <summary>
		/// The message id is "NpcText" plus the type, e.g. "PoliceIntro" becomes
		/// "NpcTextPoliceIntro".
		/// </summary>
		public string GetNpcText(string npcTextType) {
			string messageId = string.Format("NpcText{0}", npcTextType);
			return GetTranslatedNewMessage(messageId);
		}

		/// <summary>
		/// In Cooldown, draws fresh requirements and sets EarnCount one below RequireActiveCount,
		/// then jumps to StandbyComeTransition, so a single Standby earning accuses a trader. In
		/// other states it behaves like UpdatePoliceRejectCount.
		/// </summary>
		public void CheatRefreshPoliceCount(int worldMapId=0) {
			UserPolice up = GetUserPolice(worldMapId);		
			var policeConfig = GetCurrentPoliceConfig();

			if (up.ActionType == "Cooldown") {
				if (policeConfig.PoliceStandbyCount > 0 && up != null) {
					up.RejectCount = 0;
					up.AdsWatched = false;

					up.RequireActiveCount = UnityEngine.Random.Range(policeConfig.PoliceActiveMinCount, policeConfig.PoliceActiveMaxCount+1);
					up.RequireLeaveCount = UnityEngine.Random.Range(policeConfig.PoliceLeaveMinCount, policeConfig.PoliceLeaveMaxCount+1);
					up.EarnCount = up.RequireActiveCount-1;
					up.TraderId = 0;
					up.Trader = null;

					up.ActionType = "StandbyComeTransition";
					UserPoliceDao.Save(up);
				}
			} else {
				if (up.ActionType == "Standby" && up.TraderId == 0) {
					up.RejectCount ++;
					Debug.Log("police reject count: " + up.RejectCount + "/" + up.RequireLeaveCount);
					if (up.RejectCount >= up.RequireLeaveCount) {
						UpdatePoliceAction("StandbyLeaveTransition", up.UserPoliceId);
					}
					UserPoliceDao.Save(up);
				}
			}
		}







		/**** PlayerCustom ****/
		private Dictionary<string, Dictionary<string, List<int>>> PlayerCustomTypeToGenderDictionary {
			// Starts empty; filled only while PlayerCustomDictionary loads, mapping type to gender
			// to item ids.
			get {
				if (_playerCustomTypeToGenderDictionary == null) {
					_playerCustomTypeToGenderDictionary = new Dictionary<string, Dictionary<string, List<int>>>();
				}
				return _playerCustomTypeToGenderDictionary;
			}
		}

		/// <summary>
		/// Holds, per type and gender, the ids below DefaultPlayerCustomIdBelow in Dao order;
		/// filled while PlayerCustomDictionary loads.
		/// </summary>
		private Dictionary<string, Dictionary<string, List<int>>> DefaultPlayerCustom {
			get {
				if (_defaultPlayerCustom == null) {
					_defaultPlayerCustom = new Dictionary<string, Dictionary<string, List<int>>>();
				}
				return _defaultPlayerCustom;
			}
		}

		/// <summary>
		/// Loading the catalogue also fills the type/gender and default maps and links each item's
		/// skill. An item for both genders appears in both gender lists.
		/// </summary>
		[Preload]
		private Dictionary<int, PlayerCustom> PlayerCustomDictionary {
			get {
				if (_playerCustomDictionary == null) {
					_playerCustomDictionary = new Dictionary<int, PlayerCustom>();

					var playerCustomList = PlayerCustomDao.GetAll();
					foreach (var pc in playerCustomList) {
						_playerCustomDictionary[pc.PlayerCustomId] = pc;

						if (!PlayerCustomTypeToGenderDictionary.ContainsKey(pc.Type)) {
							PlayerCustomTypeToGenderDictionary[pc.Type] = new Dictionary<string, List<int>>();
						}
						if (!DefaultPlayerCustom.ContainsKey(pc.Type)) {
							DefaultPlayerCustom[pc.Type] = new Dictionary<string, List<int>>();
						}

						for (int i=0; i < 2; i++) {
							string gender = (i==0) ? "Male" : "Female";
							if ((i==0 && pc.ForMale()) ||
									(i==1 && pc.ForFemale())) {
								if (!PlayerCustomTypeToGenderDictionary[pc.Type].ContainsKey(gender)) {
									PlayerCustomTypeToGenderDictionary[pc.Type][gender] = new List<int>();
								}
								PlayerCustomTypeToGenderDictionary[pc.Type][gender].Add(pc.PlayerCustomId);

								// These default lists are never re-sorted, so InitDefaultWear
								// equips the first default in Dao order.
								if (pc.PlayerCustomId < DefaultPlayerCustomIdBelow) {
									if (!DefaultPlayerCustom[pc.Type].ContainsKey(gender)) {
										DefaultPlayerCustom[pc.Type][gender] = new List<int>();
									}
									DefaultPlayerCustom[pc.Type][gender].Add(pc.PlayerCustomId);									
								}
							}
						}

						pc.PlayerCustomSkill = (pc.SkillId>0) ? GetSkill(pc.SkillId) : null;
					}
				}
				return _playerCustomDictionary;
			}
		}

		public PlayerCustom GetPlayerCustom(int playerCustomId) {
			if (!PlayerCustomDictionary.ContainsKey(playerCustomId)) {
				return null;
			}
			return PlayerCustomDictionary[playerCustomId];
		}

		/// <summary>
		/// Reading GetPlayerCustom here forces the catalogue to load first. Owned items marked as
		/// worn are registered through SetWearDictionary.
		/// </summary>
		[Preload]
		private Dictionary<int, UserPlayerCustom> UserPlayerCustomDictionary {
			get {
				if (_userPlayerCustomDictionary == null) {
					_userPlayerCustomDictionary = new Dictionary<int, UserPlayerCustom>();

					var userPlayerCustomList = UserPlayerCustomDao.GetAll();
					foreach (var upc in userPlayerCustomList) {
						_userPlayerCustomDictionary[upc.PlayerCustomId] = upc;
						upc.PlayerCustom = GetPlayerCustom(upc.PlayerCustomId);
						if (upc.IsOwned() && upc.Wear) {
							SetWearDictionary(upc.PlayerCustom.Type, upc.PlayerCustomId);
						}
					}
				}
				return _userPlayerCustomDictionary;
			}
		}

		public UserPlayerCustom GetUserPlayerCustom(int playerCustomId) {
			if (!UserPlayerCustomDictionary.ContainsKey(playerCustomId)) {
				return null;
			}
			return UserPlayerCustomDictionary[playerCustomId];
		}

		/// <summary>
		/// Copies the keys into lists before the loops, because assigning a dictionary entry while
		/// enumerating its Keys would invalidate the enumerator. The type lists exist only once
		/// PlayerCustomDictionary has been read; before that, no keys are found and nothing is
		/// sorted. Next, a row is created for each catalogue item the user lacks, owned when it is
		/// a default. Finally the unlock queues and default wear are built.
		/// </summary>
		public void InitAddAllUserPlayerCustom() {
			// sort List
			var keys = PlayerCustomTypeToGenderDictionary.Keys.ToList();
			foreach (var key in keys) {
				var genderKeys = PlayerCustomTypeToGenderDictionary[key].Keys.ToList();
				foreach (var genderKey in genderKeys) {
					var sortedList = PlayerCustomTypeToGenderDictionary[key][genderKey].OrderBy(x => GetPlayerCustom(x).Sequence).ToList();
					PlayerCustomTypeToGenderDictionary[key][genderKey] = sortedList;
				}
			}


			foreach(var kv in PlayerCustomDictionary) {
				var userPlayerCustom = GetUserPlayerCustom(kv.Key);
				if (userPlayerCustom == null) {
					userPlayerCustom = new UserPlayerCustom { 
						PlayerCustomId = kv.Key,
						Owned = 0,
						Wear = false
					};
					if (userPlayerCustom.PlayerCustomId < DefaultPlayerCustomIdBelow) {
						userPlayerCustom.SetOwned();
					}
					UserPlayerCustomDao.Create(userPlayerCustom);
					UserPlayerCustomDictionary[kv.Key] = userPlayerCustom;
					userPlayerCustom.PlayerCustom = kv.Value;
				}
			}

			InitUnlockPlayerCustomQueue();
			InitDefaultWear();
		}

		private Dictionary<string, Queue<int>> UnlockMaxCoinPlayerCustom {
			get {
				if (_unlockMaxCoinPlayerCustom == null) {
					_unlockMaxCoinPlayerCustom = new Dictionary<string, Queue<int>>();
				}
				return _unlockMaxCoinPlayerCustom;
			}
		}

		private Dictionary<string, Dictionary<string, int>> UnlockAchievementPlayerCustomDictionary {
			get {
				if (_unlockAchievementPlayerCustomDictionary == null) {
					_unlockAchievementPlayerCustomDictionary = new Dictionary<string, Dictionary<string, int>>();
				}
				return _unlockAchievementPlayerCustomDictionary;
			}
		}

		/// <summary>
		/// Rebuilt per gender from locked, not yet claimable claim items. "Max Coin" items go into
		/// a queue, and "Achievement" items are keyed by UnlockValue, where a later item with the
		/// same value overwrites an earlier one.
		/// </summary>
		private void InitUnlockPlayerCustomQueue() {
			var lockedUserPlayerCustomList = UserPlayerCustomDictionary.Values.Where(x => !x.IsOwned() && !x.CanClaim() && x.PlayerCustom.IsClaimCustom());
			var maleLockedUserPlayerCustomList = lockedUserPlayerCustomList.Where(x => x.PlayerCustom.ForMale());
			var femaleLockedUserPlayerCustomList = lockedUserPlayerCustomList.Where(x => x.PlayerCustom.ForFemale());

			for (int i=0; i < 2; i++) {
				string gender = (i==0) ? "Male" : "Female";
				UnlockMaxCoinPlayerCustom[gender] = new Queue<int>();
				UnlockAchievementPlayerCustomDictionary[gender] = new Dictionary<string, int>();

				var applicableUserPlayerList = (i==0) ? maleLockedUserPlayerCustomList : femaleLockedUserPlayerCustomList;
				var sortedUserPlayerList = new List<UserPlayerCustom>();

				foreach (var userPlayer in applicableUserPlayerList) {
					if (userPlayer.PlayerCustom.UnlockType == "Max Coin") {
						sortedUserPlayerList.Add(userPlayer);
					} else if (userPlayer.PlayerCustom.UnlockType == "Achievement") {
						UnlockAchievementPlayerCustomDictionary[gender][userPlayer.PlayerCustom.UnlockValue] = userPlayer.PlayerCustomId;
					}
				}

				// Sorted ascending so the queue head is the next threshold, e.g. values 1000, 500,
				// 2000 enqueue as 500, 1000, 2000.
				sortedUserPlayerList = sortedUserPlayerList.OrderBy(x => x.PlayerCustom.GetIntUnlockValue()).ToList();
				for (int j=0; j < sortedUserPlayerList.Count; j++) {
					UnlockMaxCoinPlayerCustom[gender].Enqueue(sortedUserPlayerList[j].PlayerCustomId);
				}
			}
		}

		/// <summary>
		/// Runs only when nothing is worn or force is set. It equips the first default per type for
		/// the player's gender, and types without a default are left as they are.
		/// </summary>
		public void InitDefaultWear(bool force=false) {
			if (WearedDictionary.Count == 0 || force) {
				string gender = (UserPlayer.IsMale()) ? "Male" : "Female";
				foreach (string type in PlayerCustomType.PlayerCustomTypeArr) {
					if (DefaultPlayerCustom.ContainsKey(type) &&
							DefaultPlayerCustom[type].ContainsKey(gender) &&
							DefaultPlayerCustom[type][gender].Count > 0) {
						EquipPlayerCustom(DefaultPlayerCustom[type][gender][0]);
					}
				}
			}
		}

		/// <summary>
		/// Returns 0 for an unknown type or gender.
		/// </summary>
		public int GetPlayerCustomItemTypeCount(string type, string gender) {
			if (!PlayerCustomTypeToGenderDictionary.ContainsKey(type) || !PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender)) {
				return 0;
			}
			return PlayerCustomTypeToGenderDictionary[type][gender].Count;
		}

		/// <summary>
		/// Returns the stored list itself, so a caller's changes affect it; returns null for an
		/// unknown type or gender.
		/// </summary>
		public List<int> GetPlayerCustomIdListByType(string type, string gender) {
			if (!PlayerCustomTypeToGenderDictionary.ContainsKey(type) || !PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender)) {
				return null;
			}
			return PlayerCustomTypeToGenderDictionary[type][gender];
		}
			
	}

}
