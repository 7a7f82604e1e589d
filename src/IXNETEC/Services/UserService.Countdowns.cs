/*
 * Ticks the user's timed game state once per second of game time. Each method compares
 * CurrentGameTime with a LastUpdateTime stored on some record; when enough time has passed it
 * stamps the new time, lowers an integer remaining-time counter by one, and acts when that counter
 * reaches zero. UpdateUserData handles trader buy and sell recommendations, news, cooldowns, the
 * trader sleep timer and progress flags. The other methods tick trader investments, player
 * investment prices, mail, buffs, the NPC traders on each owned world map, decoration earnings,
 * store timers and the index and lend charts. Most records are saved only when their counter hits
 * a multiple of a constant, not on every tick, and shared lists are touched under the
 * _traderInvestmentLock, _traderSleepLock, _mailLock and _buffLock locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TTB.Models;
using TTB.Business;

namespace TTB.Services
{
	public partial class UserService
	{
		/// <summary>
		/// LastUpdateTime is set to the current time, not advanced by one second, so a long gap
		/// still counts as one tick for the integer counters; only MarginalTraderCoolDownRemainTime
		/// subtracts the real gap. Example: last 10.0, now 13.4 gives timeSpace 3.4, so each
		/// counter drops by 1 and the marginal cooldown drops by 3.4.
		/// </summary>
		private void UpdateUserData()
		{
			float timeSpace = CurrentGameTime - UserData.LastUpdateTime;
			if (timeSpace >= 1.0f)
			{
				UserData.LastUpdateTime = CurrentGameTime;

				if (_enableTraderRecommend && !IsUserPoliceActive(0))
				{
					lock (_traderInvestmentLock)
					{
						// A buy recommendation needs three things: no map-0 trader already in a
						// buy action, at least one idle trader holding no investment, and a
						// positive coin balance. The countdown only runs while all three hold.
						if (!GetActiveUserTraderList(0).Any(x => x.ActionType == "BuyTransition" || x.ActionType == "BuyRecommend" || x.ActionType == "BuyReturn" || x.ActionType == "BuyReturnFail") &&
							GetActiveUserTraderList(0).Any(x => !IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")) &&
							GetCurrentCoin() > 0)
						{
							if (UserData.BuyRecommendRemainTime > 0)
							{
								UserData.BuyRecommendRemainTime--;
							}
							// If no trader or investment list is found here, the counter stays at
							// zero and the pick is retried on the next tick. If a trader is found
							// but no investment, the counter is reset to 5.
							if (UserData.BuyRecommendRemainTime == 0)
							{
								UserTrader recommendTrader = null;
								var iu = GetActiveUserTraderList(0).Where(x => !IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop"));
								// While the marginal cooldown is running outside world map 1,
								// traders with skill id 228 are dropped from the candidates.
								if (UserData.MarginalTraderCoolDownRemainTime > 0 && GetCurrentWorldMapId() != 1)
								{
									iu = iu.Where(x => x.TraderSkill == null || x.TraderSkill.SkillId != 228);
								}
								// With two or more candidates, the last recommended trader is
								// excluded and one is chosen by ordering on a random key. A single
								// candidate is taken even if it repeats the last one.
								if (iu.Count() > 1)
								{
									recommendTrader = iu.Where(x => x.TraderId != _lastBuyRecommendTraderId).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
								}
								else
								{
									recommendTrader = iu.FirstOrDefault();
								}
								var traderInvestmentList = GetTraderInvestmentList(0);
								if (recommendTrader != null && traderInvestmentList != null)
								{
									// Example: a gem chance of 0.2 means about one pick in five is
									// limited to Gem-priced investments. If that roll wins but no
									// Gem investment can be bought, the pick is null and the
									// counter resets to 5; it does not fall back to other
									// currencies.
									bool gemChance = UnityEngine.Random.Range(0.0f, 1.0f) <= GetGemTradingChance();
									TraderInvestment gemTraderInvestment = null;
									if (gemChance)
									{
										gemTraderInvestment = traderInvestmentList.Where(x => CanBuyTraderInvestment(x, 0) && x.CurrencyType == "Gem").OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
									}
									// World map 1 calls RecommendBuyTraderInvestment and other
									// maps call RecommendBuyTraderInvestmentNew; the selection
									// logic is the same on both branches.
									if (GetCurrentWorldMapId() == 1)
									{
										TraderInvestment recommendTraderInvestment = null;
										if (gemChance)
										{
											recommendTraderInvestment = gemTraderInvestment;
										}
										else
										{
											recommendTraderInvestment = traderInvestmentList.Where(x => CanBuyTraderInvestment(x, 0)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
										}
										if (recommendTraderInvestment != null)
										{
											// Recording the trader lets the next pick with several
											// candidates skip them.
											_lastBuyRecommendTraderId = recommendTrader.TraderId;
											RecommendBuyTraderInvestment(recommendTraderInvestment, recommendTrader);
										}
										else
										{
											UserData.BuyRecommendRemainTime = 5;
										}
									}
									else
									{
										TraderInvestment recommendTraderInvestment = null;
										if (gemChance)
										{
											recommendTraderInvestment = gemTraderInvestment;
										}
										else
										{
											recommendTraderInvestment = traderInvestmentList.Where(x => CanBuyTraderInvestment(x, 0)).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
										}
										if (recommendTraderInvestment != null)
										{
											_lastBuyRecommendTraderId = recommendTrader.TraderId;
											RecommendBuyTraderInvestmentNew(recommendTraderInvestment, recommendTrader);
										}
										else
										{
											UserData.BuyRecommendRemainTime = 5;
										}
									}
								}
							}
						}
						
						// The sell side mirrors the buy side: no sell action may be in progress,
						// and an idle trader must hold an investment. It has no coin check.
						if (!GetActiveUserTraderList(0).Any(x => x.ActionType == "SellTransition" || x.ActionType == "SellRecommend" || x.ActionType == "SellReturn" || x.ActionType == "SellReturnFail") &&
							GetActiveUserTraderList(0).Any(x => IsHoldingTraderInvestment(x) && (x.ActionType == "Idle" || x.ActionType == "IdleFrenzy" || x.ActionType == "IdleStop")))
						{
							if (UserData.SellRecommendRemainTime > 0)
							{
								UserData.SellRecommendRemainTime--;
							}
							if (UserData.SellRecommendRemainTime == 0)
							{
								// Only investments that are Holding, whose timer has finished, and
								// whose spot still has a trader are eligible. With none, the
								// countdown restarts at 5.
								UserTraderInvestment recommendUserTraderInvestment = GetUserTraderInvestmentList(0).Where(x => x.ActionType == "Holding" && x.RemainTime == 0 && GetUserTraderBySpot(x.Spot) != null).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
								if (recommendUserTraderInvestment != null)
								{
									RecommendSellTraderInvestment(recommendUserTraderInvestment);
								}
								else
								{
									UserData.SellRecommendRemainTime = 5;
								}
							}
						}
					}
				}

				// Recomputed every tick. It is true when any achievement has reached its target
				// amount but its rating is still below the achievement's rating.
				UserData.HasAchievementReward = UserAchievementList.Any(x => x.Amount >= x.Achievement.Amount && x.Rating < x.Achievement.Rating);

				if (UserData.NewsRemainTime > 0)
				{
					UserData.NewsRemainTime--;
				}
				// While news is enabled and the counter sits at zero, this runs on every tick. An
				// empty entry is pushed first so the queue is never empty when a record is
				// assigned.
				if (_enableNews && UserData.NewsRemainTime == 0)
				{
					if (NewsRecordQueue.Count == 0)
					{
						PushNews(string.Empty);
					}
					AssignCurrentNewsRecord();
				}

				if (UserData.AdsGemRemainTime > 0)
				{
					UserData.AdsGemRemainTime--;
				}

				// Uses the real elapsed seconds, so this float can end below zero.
				if (UserData.MarginalTraderCoolDownRemainTime > 0)
				{
					UserData.MarginalTraderCoolDownRemainTime -= timeSpace;
				}

				// CheckDynamicQuestCoolDown runs only on ticks where the counter was positive,
				// including the tick that brings it to zero.
				if (UserData.DynamicQuestCooldown > 0)
				{
					UserData.DynamicQuestCooldown--;
					CheckDynamicQuestCoolDown();
				}

				
				// Any tap in the last second resets the sleep timer to the configured cooldown. It
				// only counts down on seconds with no taps, and it stops at zero.
				if (!_TraderNeverSleep)
				{
					lock (_traderSleepLock)
					{
						if (UserPlayer.TapCountPerSecond == 0)
						{
							if (UserData.TraderSleepRemainTime > 0)
							{
								UserData.TraderSleepRemainTime--;
							}
						}
						else
						{
							UserData.TraderSleepRemainTime = GetCurrentTraderConfig(false).TraderSleepCooldownTime;
						}
					}
				}
				
				// Set once, when coins reach 10^12 and neither world map tutorial has started.
				if (!UserData.BecomeTrillionaire && GetCurrentCoin() >= 1000000000000L && !IsTutorialStarted("WorldMapDialog") && !IsTutorialStarted("WorldMapButton"))
				{
					UserData.BecomeTrillionaire = true;
				}

				// Earns world key 0 once, after the WorldMapButton tutorial, as soon as coins
				// reach the key target. EarnKeyTrigger is left set so other code can react to it.
				if (IsTutorialFinished("WorldMapButton") && !IsKeyEarned(0) && GetEarnKeyTarget(0) <= GetCurrentCoin())
				{
					EarnWorldKey(0);
					UserData.EarnKeyTrigger = true;
				}

				if (UserData.LoadUIFinish && !UserData.WorldMapButtonActive &&
				    GetCurrentWorldMapId() == 1 && IsTutorialFinished("FinishDialog") && !IsTutorialFinished("WorldMapDialog") &&
				    GetCurrentCoin() >= 1000000 && HasCoolDownInvestor(0))
				{
					// With the coin, tutorial and investor conditions met, the button turns on
					// only if the NinethTraderDialog step is still open or SwitchTraderButton is
					// done. The police on map 0 must also be absent or in Cooldown.
					if (!IsTutorialFinished("NinethTraderDialog") || IsTutorialFinished("SwitchTraderButton"))
					{
						if (GetUserPolice(0) == null || GetUserPolice(0).ActionType == "Cooldown")
							UserData.WorldMapButtonActive = true;
					}
				}
				
				// UserData is saved on every tick, unlike the throttled saves below.
				UserDataDao.Save(UserData);

				if (TapjoyLogPlayerReachCoinCB != null)
					TapjoyLogPlayerReachCoinCB(GetCurrentCoin(), GetCurrentWorldMapId());
			}
		}
		
		/// <summary>
		/// Each investment that is not "None" keeps its own one-second clock.
		/// </summary>
		private void UpdateTraderInvestmentRemainTime()
		{
			foreach (UserTraderInvestment userTraderInvestment in GetUserTraderInvestmentList(0))
			{
				if (userTraderInvestment.ActionType != "None")
				{
					if (CurrentGameTime - userTraderInvestment.LastUpdateTime >= 1.0f)
					{
						userTraderInvestment.LastUpdateTime = CurrentGameTime;

						// A BuyRecommend offer is frozen until the PlayerInvestmentMenuButton
						// tutorial finishes. The time is stamped first, so the frozen seconds do
						// not pile up.
						if (userTraderInvestment.ActionType == "BuyRecommend" && !IsTutorialFinished("PlayerInvestmentMenuButton"))
						{
							continue;
						}

						UserTrader userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
						// The timer only runs while a trader occupies the spot and the investment
						// is not paused.
						if (userTrader != null && userTraderInvestment.RemainTime > 0 && !userTraderInvestment.Paused)
						{
							userTraderInvestment.RemainTime--;
						}
						if (userTraderInvestment.RemainTime == 0)
						{
							// A buy offer that runs out is rejected; other action types simply
							// stay at zero.
							if (userTraderInvestment.ActionType == "BuyRecommend")
							{
								RejectBuyTraderInvestment(userTraderInvestment, true);
							}
						}
						else
						{
							// Saved every 60 ticks while counting, to limit writes.
							if (userTraderInvestment.RemainTime % 60 == 0)
							{
								UserTraderInvestmentDao.Save(userTraderInvestment);
							}
						}
					}
				}
			}
		}
		
		private void UpdatePlayerInvestmentPrice()
		{
			foreach (UserPlayerInvestment userPlayerInvestment in UserPlayerInvestmentList.Where(x => x.Unlocked))
			{
				if (CurrentGameTime - userPlayerInvestment.LastUpdateTime >= 1.0f)
				{
					userPlayerInvestment.LastUpdateTime = CurrentGameTime;
					if (userPlayerInvestment.RemainRefreshTime > 0)
					{
						userPlayerInvestment.RemainRefreshTime--;
						if (userPlayerInvestment.RemainRefreshTime == 0)
						{
							RefreshPlayerInvestmentPrice(userPlayerInvestment, 1);
						}
					}
					// The check uses whatever value the refresh left behind, so zero also counts
					// as a multiple and triggers a save.
					if (userPlayerInvestment.RemainRefreshTime % NEWS_RECORD_COUNT == 0)
					{
						UserPlayerInvestmentDao.Save(userPlayerInvestment);
					}
				}
			}
		}
		
		/// <summary>
		/// noAds is passed through to UpdateMailAction. Only mail in "Cooldown" acts at zero, where
		/// it becomes "Present"; other types wait at zero.
		/// </summary>
		private void UpdateMailRemainTime(bool noAds = false)
		{
			if (!_enableMail)
			{
				return;
			}
			
			lock (_mailLock)
			{
				foreach (KeyValuePair<int, UserMail> item in UserMailDictionary)
				{
					var userMail = item.Value;
					if (CurrentGameTime - userMail.LastUpdateTime >= 1.0f)
					{
						userMail.LastUpdateTime = CurrentGameTime;
						if (userMail.ActionRemainTime > 0)
						{
							userMail.ActionRemainTime--;
						}
						if (userMail.ActionRemainTime == 0)
						{
							switch (userMail.ActionType)
							{
								case "Cooldown":
									UpdateMailAction("Present", userMail.UserMailId, noAds);
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only while the finger is down and the player is idle. Active skill 111 on map 0
		/// takes priority, and the CoinHold buff is used otherwise.
		/// </summary>
		public void UpdateCoinHoldBuffRemainTime()
		{
			if (_fingerDown && UserPlayer.ActionType == "Idle")
			{
				UserSkill userSkill = GetUserSkill(111, 0);
				if (userSkill != null && userSkill.ActionType == "Active" && userSkill.ActionRemainTime > 0)
				{
					// A negative HoldingLastUpdateTime means the time is not yet seeded. The first
					// call seeds it, so that call subtracts zero.
					if (userSkill.HoldingLastUpdateTime < 0)
					{
						userSkill.HoldingLastUpdateTime = CurrentGameTime;
					}
					var timeSpace = CurrentGameTime - userSkill.HoldingLastUpdateTime;
					userSkill.HoldingLastUpdateTime = CurrentGameTime;
					userSkill.HoldingCoolDownRemainTime -= timeSpace;
					// The float cooldown fires once it goes below zero and is then refilled in
					// full. Example: with a 0.5 cooldown and calls every 0.2 s, it goes 0.5, 0.3,
					// 0.1, -0.1 and fires on the third step.
					if (userSkill.HoldingCoolDownRemainTime < 0)
					{
						userSkill.HoldingCoolDownRemainTime = userSkill.HoldingCoolDownTime;
						UserPlayer.PopEarnCoin = _currentCoinHold;
						UserPlayer.TapCountPerSecond = (int)userSkill.CurrentSkillUpgrade.Amount;
						UpdateLearningTapCount();
						UpdateGemTapCount();
						UpdateTokenTapCount();
					}
				}
				else
				{
					// The buff path applies on every call, with no interval, as long as a CoinHold
					// buff has time left.
					var userBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "CoinHold" && x.RemainTime > 0);
					if (userBuff != null)
					{
						lock (_buffLock)
						{
							UserPlayer.PopEarnCoin = _currentCoinHold;
							UserPlayer.TapCountPerSecond = (int)userBuff.Amount;
							UpdateLearningTapCount();
							UpdateGemTapCount();
							UpdateTokenTapCount();
						}
					}
				}
			}
		}

		private void UpdateBuffRemainTime()
		{
			foreach (var item in UserBuffList.Where(x => x.RemainTime > 0))
			{
				// This uses a strict greater-than, unlike the other timers, which use at least one
				// second. RemainTime is checked again inside the lock.
				if (CurrentGameTime - item.LastUpdateTime > 1.0f)
				{
					lock (_buffLock)
					{
						item.LastUpdateTime = CurrentGameTime;
						if (item.RemainTime > 0)
						{
							item.RemainTime--;
						}

						switch (item.BuffType)
						{
							case "AutomatedTrading":
								if (item.WorldMapId == GetCurrentWorldMapId())
								{
									// Pays only for the current world map. The earn amount is the
									// buff amount times the CoinTap upgrade amount, truncated to
									// int; for example, 1.5 × 7 = 10.5 pays 10.
									var earnAmount = (int)(item.Amount * CoinTap.CurrentSkillUpgrade.Amount);
									EarnCoin(earnAmount, true);
									UserPlayer.PopEarnCoin = earnAmount;
								}
								break;
						}
						
						// An expired buff is turned into "None" and the current earn rate is
						// recomputed.
						if (item.RemainTime == 0)
						{
							item.BuffType = "None";
							UpdateCurrentEarnCoin();
						}
						
						// Saved every 5 ticks, and on the tick that reaches zero.
						if (item.RemainTime % 5 == 0)
						{
							UserBuffDao.Save(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles one world map's decoration trader. At zero it only changes state while the
		/// recommend trader on map 0 is in Cooldown; otherwise it stays at zero and checks again
		/// each tick.
		/// </summary>
		private void UpdateUserDecorationTraderRemainTime(UserDecorationTrader udt)
		{
			if (udt != null && CurrentGameTime - udt.LastUpdateTime >= 1.0f && !udt.Paused)
			{
				udt.LastUpdateTime = CurrentGameTime;
				if (udt.ActionRemainTime > 0)
				{
					udt.ActionRemainTime--;
				}
				if (udt.ActionRemainTime == 0)
				{
					if (GetUserRecommendTrader(0).ActionType == "Cooldown")
					{
						switch (udt.ActionType)
						{
							case "Active":
								UpdateDecorationTraderAction("LeaveTransition", udt.UserDecorationTraderId);
								break;
							case "Cooldown":
								// It comes back only if some unowned, trader-only decoration has a
								// WorldMapId equal to this trader's id. Otherwise the cooldown
								// restarts and is saved at once.
								if (UserDecorationList.Any(x => x.Decoration != null && !x.Owned && x.Decoration.TraderOnly && x.Decoration.WorldMapId == udt.UserDecorationTraderId))
								{
									UpdateDecorationTraderAction("ComeTransition", udt.UserDecorationTraderId);
								}
								else
								{
									udt.ActionRemainTime = GeneralConfig.DecorationTraderCooldownTime;
									UserDecorationTraderDao.Save(udt);
								}
								break;
						}
					}
				}
				else
				{
					// Saved every 30 ticks while counting.
					if (udt.ActionRemainTime % 30 == 0)
					{
						UserDecorationTraderDao.Save(udt);
					}
				}
			}
		}

		/// <summary>
		/// Visits only owned world maps. A missing trader is passed through as null and skipped by
		/// the overload.
		/// </summary>
		private void UpdateUserDecorationTraderRemainTime()
		{
			if (_enableNpc)
			{
				foreach (KeyValuePair<int, UserWorldMap> item in UserWorldMapDictionary)
				{
					if (item.Value.IsOwned)
					{
						int worldMapId = item.Key;
						UserDecorationTrader udt = GetUserDecorationTrader(worldMapId);
						UpdateUserDecorationTraderRemainTime(udt);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors the decoration trader with the roles swapped. At zero it acts only while the
		/// decoration trader on map 0 is in Cooldown, and it returns only if an unowned trader with
		/// a positive RecommendGem matches this map.
		/// </summary>
		private void UpdateUserRecommendTraderRemainTime(UserRecommendTrader urt)
		{
			if (urt != null && CurrentGameTime - urt.LastUpdateTime >= 1.0f && !urt.Paused)
			{
				urt.LastUpdateTime = CurrentGameTime;
				if (urt.ActionRemainTime > 0)
				{
					urt.ActionRemainTime--;
				}
				if (urt.ActionRemainTime == 0)
				{
					if (GetUserDecorationTrader(0).ActionType == "Cooldown")
					{
						switch (urt.ActionType)
						{
							case "Active":
								UpdateRecommendTraderAction("LeaveTransition", urt.UserRecommendTraderId);
								break;
							case "Cooldown":
								if (UserTraderList.Any(x => !x.IsOwned && x.Trader.RecommendGem > 0 && IsMatchWorldMap(x.Trader.UnlockWorldMapId, urt.UserRecommendTraderId)))
								{
									UpdateRecommendTraderAction("ComeTransition", urt.UserRecommendTraderId);
								}
								else
								{
									urt.ActionRemainTime = GeneralConfig.RecommendTraderCooldownTime;
									UserRecommendTraderDao.Save(urt);
								}
								break;
						}
					}
				}
				else
				{
					if (urt.ActionRemainTime % 30 == 0)
					{
						UserRecommendTraderDao.Save(urt);
					}
				}
			}
		}

		public void UpdateUserRecommendTraderRemainTime()
		{
			if (_enableNpc)
			{
				foreach (KeyValuePair<int, UserWorldMap> item in UserWorldMapDictionary)
				{
					if (item.Value.IsOwned)
					{
						int worldMapId = item.Key;
						UserRecommendTrader urt = GetUserRecommendTrader(worldMapId);
						UpdateUserRecommendTraderRemainTime(urt);
					}
				}
			}
		}
		
		public void UpdateUserDecorationTypeRemainTime()
		{
			foreach (UserDecorationType userDecorationType in GetUserDecorationTypeList(0))
			{
				// Only decorations with a positive earn amount tick.
				if (userDecorationType.Decoration != null && userDecorationType.Decoration.EarnCurrencyAmount > 0 && CurrentGameTime - userDecorationType.LastUpdateTime >= 1.0f)
				{
					userDecorationType.LastUpdateTime = CurrentGameTime;
					if (userDecorationType.EarnCurrencyRemainTime > 0)
					{
						userDecorationType.EarnCurrencyRemainTime--;
					}
					// Coin and Learning are credited here and also set a trigger field. Gem and
					// Token only set their trigger fields. The timer then restarts from
					// EarnCooldownTime.
					if (userDecorationType.EarnCurrencyRemainTime <= 0)
					{
						if (userDecorationType.Decoration.EarnCurrencyType == "Coin" || userDecorationType.Decoration.EarnCurrencyType == "Learning")
						{
							EarnCurrency(userDecorationType.Decoration.EarnCurrencyType, userDecorationType.Decoration.EarnCurrencyAmount);
							if (userDecorationType.Decoration.EarnCurrencyType == "Coin")
							{
								userDecorationType.TriggerEarnCoin = userDecorationType.Decoration.EarnCurrencyAmount;
							}
							else
							{
								userDecorationType.TriggerEarnLearning = userDecorationType.Decoration.EarnCurrencyAmount;
							}
						}
						else if (userDecorationType.Decoration.EarnCurrencyType == "Gem")
						{
							userDecorationType.TriggerPopGem = userDecorationType.Decoration.EarnCurrencyAmount;
						}
						else if (userDecorationType.Decoration.EarnCurrencyType == "Token")
						{
							userDecorationType.TriggerPopToken = userDecorationType.Decoration.EarnCurrencyAmount;
						}
						userDecorationType.EarnCurrencyRemainTime = userDecorationType.Decoration.EarnCooldownTime;
					}
					// The save check runs after the restart, so it tests the new cooldown value.
					if (userDecorationType.EarnCurrencyRemainTime % NEWS_RECORD_COUNT == 0)
					{
						UserDecorationTypeDao.Save(userDecorationType);
					}
				}
			}
		}

		public void UpdateUserStoreProductBundleRemainTime()
		{
			foreach (UserStoreProductBundle userStoreProductBundle in UserStoreProductBundleList)
			{
				// Counts down only while positive, and saves at each multiple of the constant,
				// including zero.
				if (userStoreProductBundle.RemainTime > 0 && CurrentGameTime - userStoreProductBundle.LastUpdateTime >= 1.0f)
				{
					userStoreProductBundle.LastUpdateTime = CurrentGameTime;
					if (userStoreProductBundle.RemainTime > 0)
					{
						userStoreProductBundle.RemainTime--;
					}
					if (userStoreProductBundle.RemainTime % NEWS_RECORD_COUNT == 0)
					{
						UserStoreProductBundleDao.Save(userStoreProductBundle);
					}
				}
			}
		}
		
		public void UpdateUserStoreProductCooldownRemainTime()
		{
			foreach (UserStoreProduct userStoreProduct in UserStoreProductDict.Values)
			{
				// Same pattern as bundles, applied to each product's purchase cooldown.
				if (userStoreProduct.RemainCooldownTime > 0 && CurrentGameTime - userStoreProduct.LastUpdateTime >= 1.0f)
				{
					userStoreProduct.LastUpdateTime = CurrentGameTime;
					if (userStoreProduct.RemainCooldownTime > 0)
					{
						userStoreProduct.RemainCooldownTime--;
					}
					if (userStoreProduct.RemainCooldownTime % NEWS_RECORD_COUNT == 0)
					{
						UserStoreProductDao.Save(userStoreProduct);
					}
				}
			}
		}
		
		private void UpdateIndexChart()
		{
			foreach (UserIndexChart userIndexChart in UserIndexChartDict.Values)
			{
				if (CurrentGameTime - userIndexChart.LastUpdateTime >= 1.0f)
				{
					userIndexChart.LastUpdateTime = CurrentGameTime;
					
					// The time is stamped before this gate, so a chart that is still locked gains
					// no backlog of seconds.
					if (!IsTutorialFinished("SpookyIndexBuyHighLowButton"))
					{
						continue;
					}
					
					if (userIndexChart.RemainRefreshTime > 0)
					{
						userIndexChart.RemainRefreshTime--;
					}
					// At zero the chart and its recommendations are rebuilt, and no save is made
					// here.
					if (userIndexChart.RemainRefreshTime <= 0)
					{
						UpdateUserIndexChart(userIndexChart, 1, true);
						UpdateUserIndexRecommendations(1, userIndexChart);
					}
					else
					{
						if (userIndexChart.RemainRefreshTime % NEWS_RECORD_COUNT == 0)
						{
							UserIndexChartDao.Save(userIndexChart);
						}
					}
					// Recommendation cooldowns advance by one on every ticked second, whether or
					// not the chart was refreshed.
					UpdateUserIndexRecommendationCooldowns(1, userIndexChart);
				}
			}
		}

		private void UpdateLendChart()
		{
			foreach (UserLendChart userLendChart in UserLendChartDictionary.Values)
			{
				if (CurrentGameTime - userLendChart.LastUpdateTime >= 1.0f)
				{
					userLendChart.LastUpdateTime = CurrentGameTime;
					if (userLendChart.RemainRefreshTime > 0)
					{
						userLendChart.RemainRefreshTime--;
					}
					if (userLendChart.RemainRefreshTime <= 0)
					{
						UpdateUserLendChart(userLendChart, 1, true);
					}
					else
					{
						if (userLendChart.RemainRefreshTime % NEWS_RECORD_COUNT == 0)
						{
							UserLendChartDao.Save(userLendChart);
						}
					}
					// Record cooldowns advance by 1.0 per tick; there is no tutorial gate here,
					// unlike the index chart.
					UpdateUserLendRecordCooldowns(1.0f, userLendChart);
				}
			}
		}
	}
}
