/*
 * Keeps the user's investor, tap-event and trader-investment state: lazily built dictionaries
 * cache DAO rows by id, and the rest of the code reads through them. Each unlocked investor
 * follows a random path of user world maps to a target map and moves through states such as
 * Cooldown, ComeTransition, Active, Complete and LeaveTransition, advanced by
 * UpdateUserInvestorRemainTime at most once per game second. Trader investments go from
 * BuyRecommend to Holding to SellRecommend. Buying, rejecting, recovering and selling them each
 * spend or earn currency, save the trader and the investment, and reset the UserData
 * recommendation timers under _traderInvestmentLock. The ConfigTest methods change player
 * investment patterns and prices directly under _playerInvestmentLock.
 */
using UnityEngine;
using TTB.Business;
using TTB.Models;

using System;
using System.Collections.Generic;
using System.Linq;

namespace TTB.Services
{
    public partial class UserService
    {
		#region TapEvent

		/// <summary>
		/// Built on first access from every TapEventNewDao row, keyed by TapEventNewId; a later row
		/// with the same id overwrites an earlier one.
		/// </summary>
		[Preload]
		public Dictionary<int, TapEventNew> TapEventNewDictionary
		{
			get
			{
				if (_tapEventNewDictionary == null) {
					_tapEventNewDictionary = new Dictionary<int, TapEventNew> ();

					var allItems = TapEventNewDao.GetAll ();
					foreach (var item in allItems) {
						_tapEventNewDictionary [item.TapEventNewId] = item;
					}
				}

				return _tapEventNewDictionary;
			}
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing; the first read of the property
		/// triggers the DAO load.
		/// </summary>
		public TapEventNew GetTapEventNew(int tapEventNewId)
		{
			if (TapEventNewDictionary.ContainsKey (tapEventNewId)) {
				return TapEventNewDictionary [tapEventNewId];
			}

			return null;
		}

		#endregion

		#region Investor

		/// <summary>
		/// Loaded once on first access and keyed by InvestorId; if ids repeat, the last row wins.
		/// </summary>
		[Preload]
		public Dictionary<int, Investor> InvestorDictionary
		{
			get
			{
				if (_investorDictionary == null) {
					_investorDictionary = new Dictionary<int, Investor> ();

					var allItems = InvestorDao.GetAll ();
					foreach (var item in allItems) {
						_investorDictionary [item.InvestorId] = item;
					}
				}

				return _investorDictionary;
			}
		}

		/// <summary>
		/// Returns null when the id has no config row.
		/// </summary>
		public Investor GetInvestor(int investorId)
		{
			if (InvestorDictionary.ContainsKey (investorId)) {
				return InvestorDictionary [investorId];
			}

			return null;
		}

		/// <summary>
		/// Keyed by InvestorId rather than by a user-row id, so each investor has at most one user
		/// row and GetUserInvestor takes an investor id.
		/// </summary>
		[Preload]
		public Dictionary<int, UserInvestor> UserInvestorDictionary
		{
			get
			{
				if (_userInvestorDictionary == null) {
					_userInvestorDictionary = new Dictionary<int, UserInvestor> ();

					var allItems = UserInvestorDao.GetAll ();
					foreach (var item in allItems) {
						_userInvestorDictionary [item.InvestorId] = item;
					}
				}

				return _userInvestorDictionary;
			}
		}

		/// <summary>
		/// Null means no UserInvestor has been created yet for this investor; InitAddUserInvestor
		/// creates the missing ones.
		/// </summary>
		public UserInvestor GetUserInvestor(int investorId)
		{
			if (UserInvestorDictionary.ContainsKey (investorId)) {
				return UserInvestorDictionary [investorId];
			}

			return null;
		}

		/// <summary>
		/// Makes sure each investor whose unlock world map has a user record has a UserInvestor
		/// row. New rows start in Cooldown with zero remain time, and Unlocked is copied from the
		/// map's ownership. Existing locked rows become unlocked once the map is owned; nothing
		/// here locks a row again.
		/// </summary>
		public void InitAddUserInvestor()
		{
			bool isAssigned = false;
			foreach (var investor in InvestorDictionary.Values) {
				var uwm = GetUserWorldMap (investor.UnlockWorldMapId);
				var ui = GetUserInvestor (investor.InvestorId);

                // An investor whose unlock map has no user record is skipped entirely, so it gets
                // no row and no path.
                if (uwm == null)
                {
                    continue;
                }


				if (ui == null) {
					// The new row's TargetWorldMapId is still 0, which AssignLocationPath treats
					// as map 1. So the first path runs from map 1 to the unlock map. save is false
					// because Create writes the row right after.
					ui = new UserInvestor() { InvestorId = investor.InvestorId, TapSeqId = 1, Amount = 0, RequireAmount = InitialConfig.InitialTapEventRequireAmount, ActionType = "Cooldown", ActionRemainTime = 0, Unlocked=uwm.IsOwned };
					AssignInvestorTargetWorldMap (ui, uwm.WorldMapId, 0, false);

					UserInvestorDao.Create (ui);
					UserInvestorDictionary [ui.InvestorId] = ui;
					isAssigned = true;
				} else {
					// Only the locked-to-owned change is saved; an already unlocked row is not
					// written again.
					if (!ui.Unlocked && uwm.IsOwned) {
						ui.Unlocked = uwm.IsOwned;
						UserInvestorDao.Save (ui);
						isAssigned = true;
					}
				}

                // The config investor is attached and the location list is rebuilt from the stored
                // JSON. For a new row this is the JSON AssignLocationPath just wrote. An empty
                // list gets a fresh path starting at map 1.
                ui.Investor = investor;
                ui.ConvertJsonStrToLocationDataList ();

                if (ui.InvestorLocationDataList.Count == 0)
                {
                    AssignLocationPath(0, ui.TargetWorldMapId, ui);
                }
			}

			// Clearing the cached id list makes AvailUserInvestorIdList recompute with the newly
			// created or unlocked investors.
			if (isAssigned) {
				_availUserInvestorIdList = null;
			}

        }

		/// <summary>
		/// Cached ids of unlocked investors. Any code that changes Unlocked has to set
		/// _availUserInvestorIdList to null, as InitAddUserInvestor does, or the list stays stale.
		/// </summary>
		public List<int> AvailUserInvestorIdList
		{
			get
			{
				if (_availUserInvestorIdList == null) {
					_availUserInvestorIdList = UserInvestorDictionary.Values.Where (x => x.Unlocked).Select (x => x.InvestorId).ToList ();
				}

				return _availUserInvestorIdList;
			}
		}

		/// <summary>
		/// Created on demand. The timer loop writes the investor chosen for ComeTransition into it,
		/// along with the remaining time of that investor while it is Active.
		/// </summary>
		public CurrentUserInvestor CurrentUserInvestor
		{
			get
			{
				if (_currentUserInvestor == null) {
					_currentUserInvestor = new CurrentUserInvestor ();
				}
				return _currentUserInvestor;
			}
		}

		/// <summary>
		/// The path is built from the current target to the new one before TargetWorldMapId is
		/// overwritten, because the path's start is read from the old value. Passing the same map,
		/// as the retry calls do, gives a path that starts and ends on it. LastUpdateTime is
		/// stamped so the next one-second tick counts from now.
		/// </summary>
		public void AssignInvestorTargetWorldMap(UserInvestor ui, int worldMapId, int coolDownTime, bool save = true)
		{
			int orgWorldId = ui.TargetWorldMapId;

			AssignLocationPath (orgWorldId, worldMapId, ui);
			
			ui.TargetWorldMapId = worldMapId;

			ui.ActionRemainTime = coolDownTime;
			ui.OrgCoolDownTime = coolDownTime;
			ui.ActionType = "Cooldown";
			ui.LastUpdateTime = CurrentGameTime;

			if (save) {
				UserInvestorDao.Save (ui);
			}
		}

        /// <summary>
        /// The path runs from the origin (ratio 0) through a random subset of the other user world
        /// maps to the target (ratio 1), with the middle stops evenly spaced. Example: with 4 spare
        /// maps and a drawn pathCount of 2, the step is 1/3, so the stops get ratios 1/3 and 2/3.
        /// </summary>
        private void AssignLocationPath(int orgWorldId, int targetWorldId, UserInvestor ui)
        {
            if (orgWorldId == 0)
            {
                orgWorldId = 1;
            }

            // The origin and the target are excluded, and the rest are shuffled by sorting on a
            // random key; the first pathCount entries become stops.
            var wmOrgReaminIds = GetOrderedUserWorldMapId().Where(x => x != orgWorldId && x != targetWorldId).OrderBy(x => UnityEngine.Random.value).ToList();

			// The integer Random.Range leaves out its upper bound, so this gives 0 to Count-1.
			// Zero is raised to 1 below, so any spare map yields at least one stop. With exactly
			// one spare map, that map is always used.
			int pathCount = UnityEngine.Random.Range (0, wmOrgReaminIds.Count);

			if (pathCount == 0 && wmOrgReaminIds.Count > 0) {
				pathCount = 1;
			}

            // The list is cleared so it holds only the new path. It is turned into JSON at the end
            // so the path is stored when the row is saved.
            ui.InvestorLocationDataList.Clear ();

            ui.InvestorLocationDataList.Add (new InvestorLocationData(){ WorldMapId = orgWorldId, Ratio = 0f});

            if (pathCount > 0)
            {
                float remainTime = 1f / (pathCount+1);
                float ratio = remainTime;

				for (int i = 0;i < pathCount;i++) {
					ui.InvestorLocationDataList.Add (new InvestorLocationData () { WorldMapId = wmOrgReaminIds [i], Ratio = ratio });

					ratio += remainTime;
				}
            }

			ui.InvestorLocationDataList.Add (new InvestorLocationData(){ WorldMapId = targetWorldId, Ratio = 1f});

			ui.ConvertLocationDataListToJsonStr ();
		}

		/// <summary>
		/// Does nothing while tap events are disabled. Each investor advances by at most one second
		/// per call, measured against LastUpdateTime, so a jump of several game seconds still takes
		/// only one second off.
		/// </summary>
		public void UpdateUserInvestorRemainTime()
		{
			if (!_enableTapEvent) {
                return;
            }

            for (int i = 0; i < AvailUserInvestorIdList.Count; i++)
			{
				// Every id in the available list comes from UserInvestorDictionary, so the lookup
				// finds a row.
				var ui = GetUserInvestor(AvailUserInvestorIdList[i]);

				if (CurrentGameTime - ui.LastUpdateTime >= 1)
				{
					ui.LastUpdateTime = CurrentGameTime;
					if (ui.ActionRemainTime > 0)
					{
						ui.ActionRemainTime--;
					}
                    

                    //force refresh
                    if (CurrentUserInvestor.UserInvestor == ui && ui.ActionType == "Active")
                    {
                        // Only the followed investor, and only while it is Active, mirrors its
                        // timer into CurrentUserInvestor.
                        CurrentUserInvestor.InvestorRemainTime = (int)ui.ActionRemainTime;
                    }

					// While police are active on the target map, the timer stays at zero and the
					// state holds until they leave.
					if (ui.ActionRemainTime <= 0 && !IsUserPoliceActive(ui.TargetWorldMapId) )
					{
						// On the player's current map the state goes Active to Complete to
						// LeaveTransition, and Cooldown goes to ComeTransition, so the transitions
						// play out there.
						if (ui.TargetWorldMapId == GetCurrentWorldMapId())
						{
							switch (ui.ActionType)
							{
								case "Active":
									UpdateUserInvesterAction(ui, "Complete");
									break;
								case "Complete":
									UpdateUserInvesterAction(ui, "LeaveTransition");
									break;
								case "Cooldown":
                                    // Only one investor may be Active or in a transition on the
                                    // same map. If another holds it, this one restarts a 90-tick
                                    // cooldown on the same map.
                                    if (CanInvestorSetActive(ui))
                                    {
                                        CurrentUserInvestor.UserInvestor = ui;
                                        UpdateUserInvesterAction(ui, "ComeTransition");
                                    }
									else
                                    {
                                        AssignInvestorTargetWorldMap(ui, ui.TargetWorldMapId, 90);
                                    }
									break;
							}
						} else
						{
							// Off the current map, the transition states are skipped: any finished
							// phase goes straight to Cooldown, and Cooldown or ComeTransition goes
							// straight to Active.
							switch (ui.ActionType)
							{
								case "Active":
								case "Complete":
								case "LeaveTransition":
									UpdateUserInvesterAction(ui, "Cooldown");
									break;
								case "Cooldown":
								case "ComeTransition":
                                    if (CanInvestorSetActive(ui))
									{
										UpdateUserInvesterAction(ui, "Active");
									} else
									{
                                        AssignInvestorTargetWorldMap(ui, ui.TargetWorldMapId, 90);
                                    }
									break;
							}
						}

					} else if ((int)ui.ActionRemainTime % NEWS_RECORD_COUNT == 0)
					{
						UserInvestorDao.Save (ui);
					}
				}
			}
		}

		/// <summary>
		/// Returns false when any other unlocked investor is Active, ComeTransition or
		/// LeaveTransition on the same target map; Cooldown and Complete investors do not block.
		/// </summary>
		private bool CanInvestorSetActive(UserInvestor ui)
		{
			for (int i = 0; i < AvailUserInvestorIdList.Count; i++)
			{
				if (ui.InvestorId != AvailUserInvestorIdList[i])
				{
					var ui2 = GetUserInvestor(AvailUserInvestorIdList[i]);

					if (ui2.ActionType == "Active" || ui2.ActionType == "ComeTransition" || ui2.ActionType == "LeaveTransition")
					{
						if (ui2.TargetWorldMapId == ui.TargetWorldMapId)
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// A worldMapId of 0 means the player's current map. Returns the first Active investor in
		/// list order that targets the map, or null.
		/// </summary>
		public UserInvestor GetActiveInvestor(int worldMapId=0)
		{
			if (worldMapId == 0)
			{
				worldMapId = GetCurrentWorldMapId();
			}

			for (int i = 0; i < AvailUserInvestorIdList.Count; i++)
			{
                var ui = GetUserInvestor(AvailUserInvestorIdList[i]);

				if (ui != null && ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
				{
					return ui;
				}
			}

			return null;
		}
        
		#endregion

		#region TraderInvestment

        //
        // TraderInvestment
        //

        #region TraderInvestment

        public void BuyTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            // Only an investment in BuyRecommend is bought; any other state leaves everything
            // untouched. The lock keeps this from running at the same time as reject, recover or
            // sell on the shared lock.
            lock (_traderInvestmentLock)
            {
                if (userTraderInvestment.ActionType == "BuyRecommend")
                {
                    // Any CurrencyType other than Coin is paid in gems.
                    if (userTraderInvestment.TraderInvestment.CurrencyType == "Coin")
                    {
                        SpendCoin(userTraderInvestment.TotalBuyPrice);
                    }
                    else
                    {
                        SpendGem(userTraderInvestment.TotalBuyPrice);
                    }

                    //update trader
                    var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                    userTraderInvestment.ActionType = "Holding";

                    // Holding lasts the configured InvestmentDuration, or 8 while the
                    // TraderInvestmentBuyButton tutorial is unfinished.
                    userTraderInvestment.RemainTime = IsTutorialFinished("TraderInvestmentBuyButton") ? userTraderInvestment.TraderInvestmentConfig.InvestmentDuration : 8;

                    UserTraderInvestmentDao.Save(userTraderInvestment);

                    userTrader.ActionType = "BuyReturn";

                    UserTraderDao.Save(userTrader);

                    PushNews("BuyTraderInvestment", false, userTrader.TraderId, userTraderInvestment.TraderInvestmentId, userTraderInvestment.TotalBuyPrice);

                    // Clears UserData.BuyRecommendInvestment and restarts the timer for the next
                    // buy recommendation.
                    UpdateBuyRecommendRemainTime();

                    //player
                    TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentBuyAccept", "Player"));

                    //fraud marginal trading
                    if (userTraderInvestment.InvestmentType == 1)
                    {
                        // For InvestmentType 1, counts the active traders with skill 228 and sets
                        // the margin cooldown from the config for that count, shortened by the
                        // reduce fraction. Example: a 100 cooldown with a 0.2 reduction gives 80.
                        int fraudMarginalTradingCount = GetActiveUserTraderList().Where(x => x.TraderSkill != null && x.TraderSkill.SkillId == 228).Count();

                        if (fraudMarginalTradingCount > 0)
                        {
                            var tc = GetTraderConfigByTraderCount(fraudMarginalTradingCount);
                            float coolDownTime = tc.MarginalTradeCoolDownTime * (1f - GetMarginalTradingCooldownReduceAmount());
                            UserData.MarginalTraderCoolDownRemainTime = coolDownTime;
                        }
                    }
                    // The trader sleep timer is reset on every purchase, margin or not.
                    UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
                    UserDataDao.Save(UserData);

                    TaskFullfill(TaskId.InvestTraderInvestment, userTrader.TraderId);
                }
            }
        }

        private void TriggerPlayerBubbleText(BubbleText bt)
        {
            // A null bubble is ignored, so a missing bubble-text entry shows nothing.
            if (bt != null)
            {
                UserPlayer.TriggerBubbleText = GetTranslatedNewMessage(bt.BubbleTextKey);
            }
        }

        public void RejectBuyTraderInvestment(UserTraderInvestment userTraderInvestment, bool showBubble = true)
        {
            // Uses the same BuyRecommend guard as buying. The investment is reset and saved first.
            // The recommend timer restarts only when a trader sits at the spot, but the police
            // reject count is updated either way.
            lock (_traderInvestmentLock)
            {
                if (userTraderInvestment.ActionType == "BuyRecommend")
                {
                    userTraderInvestment.Reset();
                    UserTraderInvestmentDao.Save(userTraderInvestment);

                    var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                    if (userTrader != null)
                    {
                        userTrader.ActionType = "BuyReturn";
                        UserTraderDao.Save(userTrader);

                        UpdateBuyRecommendRemainTime();
                    }


                    //player
                    if (showBubble)
                    {
                        TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentBuyReject", "Player"));
                    }
                    UpdatePoliceRejectCount();
                }
            }
        }

        public void UpdateBuyRecommendRemainTime()
        {
            // Clears the pending buy recommendation, restarts its timer from the current trader
            // config and saves UserData.
            UserData.BuyRecommendInvestment = null;
            UserData.BuyRecommendRemainTime = GetCurrentTraderConfig().NextBuyRecommendTime;

            UserDataDao.Save(UserData);
        }

        public bool IsWithinInitialProfitCount()
        {
            // True between the JapanStartDialog and JapanMargineTradeFinishDialog tutorials.
            // Otherwise it is true while the total of the three sell achievements is at most
            // InitialTraderInvestmentProfitCount. RecommendSellTraderInvestment uses it to force a
            // profitable sell.
            if (IsTutorialFinished("JapanStartDialog") && !IsTutorialFinished("JapanMargineTradeFinishDialog"))
            {
                return true;
            }

            long totalProfitCount = GetUserAchievement("TraderSellStock").Amount + GetUserAchievement("TraderSellArtifact").Amount + GetUserAchievement("TraderSellBond").Amount;

            return totalProfitCount <= InitialConfig.InitialTraderInvestmentProfitCount;
        }

        private void UpdateSellPriceByTraderSkill(UserTrader ut, UserTraderInvestment uti)
        {
            if (ut != null && uti != null)
            {

                // Skill 239 sets a floor of BuyPrice times the skill amount; it only raises
                // SellPrice. Example: with buy 100 and amount 0.9, a sell of 80 becomes 90, while
                // 95 stays.
                if ( ut.TraderSkill != null && ut.TraderSkill.SkillId == 239)
                {
                    var temp = uti.BuyPrice * ut.TraderSkill.Amount;
                    if (temp > uti.SellPrice)
                    {
                        uti.SellPrice = temp;
                    }
                }
            }
        }

        public void RecommendSellTraderInvestment(UserTraderInvestment userTraderInvestment)
        {

            // Acts only on a Holding investment whose trader is idle; otherwise nothing is changed
            // or saved. The hit chance is trader accuracy times (1 + ActualBuffer), capped at
            // MaxTradeChance.
            if (userTraderInvestment.ActionType == "Holding")
            {
                var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);

                // double confirm again, because we don’t know its exact time
                if (userTrader.ActionType == "Idle" || userTrader.ActionType == "IdleFrenzy" || userTrader.ActionType =="IdleStop")
                {
                    float r = UnityEngine.Random.value;
                    float val = GetTraderAccuracy(userTrader) * (1f + GeneralConfig.ActualBuffer);
                    if (val > GeneralConfig.MaxTradeChance)
                    {
                        val = GeneralConfig.MaxTradeChance;
                    }

                    // A hit or the initial-profit period sells at the target price. Example:
                    // accuracy 0.5 with buffer 0.2 gives 0.6, so a roll of 0.55 hits and 0.7
                    // misses.
                    if (r <= val || IsWithinInitialProfitCount())
                    {
                        userTraderInvestment.SellPrice = userTraderInvestment.TargetPrice;
                        userTraderInvestment.SellPercentage = userTraderInvestment.TargetPercentage;
                        if (userTraderInvestment.InvestmentType == 1)//margin
                        {
                            UpdateStatsAction("JapanMarginalTradeProfit", (long)userTraderInvestment.SellPrice);
                        }
                    }
                    else
                    {
                        // On map 1, a miss picks a random matching config whose SellAccuracy is at
                        // most the trader's accuracy. The price then drops by its multiplier times
                        // ChangePriceUnit, with a floor of 0. Example: buy 100, multiplier 3 and
                        // unit 2 give a sell of 94 and -6 percent.
                        if (userTraderInvestment.WorldMapId == 1)
                        {
                            //japan market ,change price in magnitude of price move unit

                            var traderInvestmentConfig = TraderInvestmentConfigList.Where(x => x.InvestmentType == userTraderInvestment.TraderInvestment.InvestmentType && x.CurrencyType == userTraderInvestment.TraderInvestment.CurrencyType && x.TraderRank == userTrader.Trader.TraderRank && x.SellAccuracy <= GetTraderAccuracy(userTrader) && x.WorldMapId == userTraderInvestment.TraderInvestment.WorldMapId).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();

                            userTraderInvestment.SellPrice = Math.Max(0, userTraderInvestment.BuyPrice - traderInvestmentConfig.SellChangePriceUnitMultiplier * userTraderInvestment.TraderInvestment.ChangePriceUnit);

                            UpdateSellPriceByTraderSkill(userTrader, userTraderInvestment);
                            userTraderInvestment.SellPercentage = (int)((userTraderInvestment.SellPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice*100f);
                        }
                        else
                        {
                            var traderInvestmentConfig = userTraderInvestment.TraderInvestmentConfig;
                            if (userTraderInvestment.InvestmentType == 0)
                            {
                                // Elsewhere, a non-margin miss sells at BuyPrice times
                                // CoinPortionSellMultiplier, and the skill floor then applies.
                                userTraderInvestment.SellPrice = userTraderInvestment.BuyPrice * traderInvestmentConfig.CoinPortionSellMultiplier;

                                UpdateSellPriceByTraderSkill(userTrader, userTraderInvestment);
                                userTraderInvestment.SellPercentage = (int)((userTraderInvestment.SellPrice - userTraderInvestment.BuyPrice) / userTraderInvestment.BuyPrice*100f);
                            }
                            else
                            {
                                // A margin loss is measured against the buy price plus debit, with
                                // no skill floor. Example: buy 100, debit 50 and multiplier 0.8
                                // give a sell of 120 and -20 percent.
                                var buyPriceWithDebit = userTraderInvestment.BuyPrice + userTraderInvestment.Debit;
                                userTraderInvestment.SellPrice = buyPriceWithDebit * traderInvestmentConfig.CoinPortionSellMultiplier;
                                userTraderInvestment.SellPercentage = (int)((userTraderInvestment.SellPrice - buyPriceWithDebit) / buyPriceWithDebit*100f);

                                UpdateStatsAction("JapanMarginalTradeLoss", (long)userTraderInvestment.SellPrice);
                            }
                        }
                    }

                    // The investment waits at SellRecommend with no timer, while the trader walks
                    // over in SellTransition.
                    userTraderInvestment.ActionType = "SellRecommend";
                    userTraderInvestment.RemainTime = 0;
                    UserTraderInvestmentDao.Save(userTraderInvestment);

                    userTrader.ActionType = "SellTransition";
                    UserTraderDao.Save(userTrader);
                }
            }
        }

        public void TraderArriveSell(UserTrader userTrader)
        {
            // Called when the trader arrives. It puts the trader in SellRecommend and publishes
            // its investment as UserData.SellRecommendInvestment.
            var userTraderInvestment = GetUserTraderInvestment(userTrader);
            userTrader.ActionType = "SellRecommend";
            UserTraderDao.Save(userTrader);

            UserData.SellRecommendInvestment = userTraderInvestment;
            UserDataDao.Save(UserData);
        }

        public void RecoverTraderInvestment(UserTraderInvestment userTraderInvestment, int gemAmount)
        {
            // Pays gemAmount to refund the full TotalBuyPrice in the investment's currency,
            // whatever the investment's ActionType. The trader is marked as a failed sell only if
            // it is in SellRecommend, and the investment is always removed.
            lock (_traderInvestmentLock)
            {
                SpendGem(gemAmount);
                UpdateStatsAction("RecoverGemCount", gemAmount);
                TaskFullfill(TaskId.RecoverTraderInvestment);
                //获得投资金额
                if (userTraderInvestment.TraderInvestment.CurrencyType == "Coin")
                {
                    EarnCoin(userTraderInvestment.TotalBuyPrice,false);
                }
                else
                {
                    EarnGem(userTraderInvestment.TotalBuyPrice);
                }

                var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                if (userTrader.ActionType == "SellRecommend")
                {
                    userTrader.ActionType = "SellReturnFail";
                    UserTraderDao.Save(userTrader);
                }

                

                //player
                TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentSellRecover", "Player"));
                UpdateSellRecommendRemainTime();

                RemoveUserTraderInvestment(userTraderInvestment);
            }
        }

        public void SellTraderInvestment(UserTraderInvestment userTraderInvestment)
        {
            lock (_traderInvestmentLock)
            {
                // Only SellRecommend investments are settled. Stats compare the totals against
                // TotalBuyPrice plus the debit. Success, learning and rewards compare the unit
                // SellPrice with BuyPrice plus the debit.
                if (userTraderInvestment.ActionType == "SellRecommend")
                {

                    var earnAmount = userTraderInvestment.TotalSellPrice;

                    //trader
                    var userTrader = GetUserTraderBySpot(userTraderInvestment.Spot);
                    PushNews("SellTraderInvestment", false, userTrader.TraderId, userTraderInvestment.TraderInvestmentId, userTraderInvestment.TotalSellPrice);

                    CheckUpdateMaxProfit(userTraderInvestment.TotalSellPrice);

                    // Only InvestmentType 1 carries a debit; for other types the margin is 0.
                    float margin = userTraderInvestment.InvestmentType == 1 ? userTraderInvestment.Debit : 0;
                    if (userTraderInvestment.TotalSellPrice > userTraderInvestment.TotalBuyPrice + margin) //margin
                    {
                        UpdateStatsAction(userTraderInvestment.TraderInvestment.CurrencyType == "Coin" ? "TraderCoinProfit" : "TraderGemProfit", userTraderInvestment.TotalSellPrice - userTraderInvestment.TotalBuyPrice - (long)margin);
                    }
                    else
                    {
                        UpdateStatsAction(userTraderInvestment.TraderInvestment.CurrencyType == "Coin" ? "TraderCoinLoss" : "TraderGemLoss", userTraderInvestment.TotalBuyPrice + (long)margin - userTraderInvestment.TotalSellPrice);
                    }

                    float priceBase = userTraderInvestment.BuyPrice + margin;
                    // A sell price equal to the base counts as success.
                    bool isSuccess = userTraderInvestment.SellPrice >= priceBase;

                    if (isSuccess)
                    {
                        SoundManager.Play("sfx_trader_sell_profit");

                        //leaning
                        int learning = (int)((userTraderInvestment.SellPrice - priceBase) / priceBase * 100f * userTrader.Trader.TradeSuccessLearningMultiplier);
                        if (learning > 0)
                        {
                            userTrader.TriggerPopLearning = (int)(learning * TradingLearningBuff(userTrader, userTraderInvestment.TraderInvestment));
                        }

                        //extral reward
                        float chance = UnityEngine.Random.value;
                        if (chance <= userTrader.Trader.TradeSuccessRewardChance)
                        {
                            EarnCurrency(userTrader.Trader.TradeSuccessRewardCurrencyType, userTrader.Trader.TradeSuccessRewardCurrencyAmount);
                        }

                        if (userTrader.ActionType == "SellRecommend")
                        {
                            userTrader.ActionType = "SellReturn";
                            UserTraderDao.Save(userTrader);
                        }
                        
                        //player
                        TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentSellProfit", "Player"));
                        // Traders with skill 230 do not add to the police earn count.
                        if (userTrader.TraderSkill == null || userTrader.TraderSkill.SkillId != 230)
                        {
                            UpdatePoliceEarnCount(userTrader, userTraderInvestment.TraderInvestmentId);
                        }
                        
                        TaskFullfill(TaskId.ProfitAllTraderInvestment);
                        TaskFullfill(TaskId.ProfitTraderInvestment, userTrader.TraderId);
                        if (margin > 0)
                        {
                            // The ratio of sell price to base is passed on. Example: 180 over 150
                            // gives 1.2.
                            float numberOfTimes = userTraderInvestment.SellPrice / priceBase;
                            TaskFullfill(TaskId.ProfitMarginalTrading, 0, numberOfTimes);
                        }
                    }
                    else
                    {
                        SoundManager.Play("sfx_trader_sell_lost");

                        //leaning
                        int learning = (int)((priceBase - userTraderInvestment.SellPrice) / priceBase * 100f * userTrader.Trader.TradeFailLearningMultiplier);
                        // On a loss, learning is assigned even when it rounds to 0.
                        userTrader.TriggerPopLearning = (int)(learning * TradingLearningBuff(userTrader, userTraderInvestment.TraderInvestment));

                        if (userTrader.ActionType == "SellRecommend")
                        {
                            userTrader.ActionType = "SellReturnFail";
                            UserTraderDao.Save(userTrader);
                        }
                        
                        //player
                        TriggerPlayerBubbleText(GetBubbleText("TraderInvestmentSellLoss", "Player"));
                        UpdatePoliceRejectCount();
                    }

                    UpdateSellRecommendRemainTime();

                    // The achievement switch reads the config's InvestmentType string, while the
                    // margin check below reads the user investment's integer InvestmentType.
                    switch (userTraderInvestment.TraderInvestment.InvestmentType)
                    {
                        case "Stock":
                            UpdateAchievementAmount("TraderSellStock", 1);
                            break;
                        case "Bond":
                            UpdateAchievementAmount("TraderSellBond", 1);
                            break;
                        case "Artifact":
                            UpdateAchievementAmount("TraderSellArtifact", 1);
                            break;
                    }

                    if (userTraderInvestment.InvestmentType == 1)
                    {
                        UpdateAchievementAmount("MarginalTradingCount", 1);
                    }


                    // The debit is taken out of the payout, and a negative result is charged back.
                    // Example: a sell total of 120 with debit 150 gives -30, so 30 is spent.
                    earnAmount -= (long)margin;

                    if (earnAmount < 0)
                    {
                        SpendCurrency(userTraderInvestment.TraderInvestment.CurrencyType, -earnAmount);
                    }
                    else
                    {
                        //兑现回账
                        if (userTraderInvestment.TraderInvestment.CurrencyType == "Coin")
                        {
                            EarnCoin(earnAmount,false);
                        }
                        else
                        {
                            EarnGem(earnAmount);
                        }
                    }


                    RemoveUserTraderInvestment(userTraderInvestment);
                }
            }
        }

        public void TraderArriveSeat(UserTrader userTrader)
        {
            // A null trader is ignored.
            if (userTrader == null)
            {
                return;
            }

            // A trader back from a failed buy or sell is disabled for TradeFailDisablePeriod. The
            // trader that matches the police's TraderId becomes PoliceActive with an accused
            // bubble. Any other trader goes Idle for the idle animation's length.
            if (userTrader.ActionType == "BuyReturnFail" || userTrader.ActionType == "SellReturnFail")
            {
                userTrader.ActionRemainTime = userTrader.Trader.TradeFailDisablePeriod;
                userTrader.ActionType = "Disabled";
            }
            else if(userTrader.TraderId == GetUserPolice().TraderId)
            {
                userTrader.ActionRemainTime = 0;
                userTrader.ActionType = "PoliceActive";
                userTrader.TriggerBubbleText = GetTranslatedNewMessage(GetBubbleText("TraderAccused", "Trader", userTrader.TraderId).BubbleTextKey);
            } else
            {
                userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
                userTrader.ActionType = "Idle";
            }

            UserTraderDao.Save(userTrader);
        }

        public void UpdateSellRecommendRemainTime()
        {
            // Clears the pending sell recommendation and restarts its timer from the current
            // trader config.
            UserData.SellRecommendInvestment = null;
            UserData.SellRecommendRemainTime = GetCurrentTraderConfig().NextSellRecommendTime;

            UserDataDao.Save(UserData);
        }

		#endregion

		#region PlayerInvestment

		public void ConfigTest_ChangePattern(UserPlayerInvestment userPlayerInvestment, int pattern, int remainCount)
		{
			// An unknown pattern logs a warning and changes nothing. A remainCount of 0 means the
			// pattern's full Count.
			lock (_playerInvestmentLock)
			{
				var patternConfig = GetPlayerInvestmentPattern (userPlayerInvestment.InvestmentId, pattern);
			
				if (patternConfig == null) {
					UnityEngine.Debug.LogWarning ("no such pattern");
					return;
				}

				userPlayerInvestment.PlayerInvestmentPattern = patternConfig;
				userPlayerInvestment.CurrentPattern = pattern;
				userPlayerInvestment.RemainPatternCount = (remainCount == 0 ? patternConfig.Count : remainCount);
				UserPlayerInvestmentDao.Save(userPlayerInvestment);
			}
		}

		public void ConfigTest_RefreshPrice(UserPlayerInvestment userPlayerInvestment)
		{
			lock (_playerInvestmentLock)
			{
				// Runs a single price refresh under the same lock the other player-investment
				// changes use.
				RefreshPlayerInvestmentPrice (userPlayerInvestment, 1);
			}
		}

		public void ConfigTest_GenerateFile(UserPlayerInvestment userPlayerInvestment, int refreshCount)
		{
			// Writes refreshCount lines of price and current pattern to investment_<id>.txt,
			// replacing any existing file.
			if (userPlayerInvestment == null) {
				UnityEngine.Debug.LogWarning ("open PlayerInvestmentPanelView to use");
				return;
			}

			lock (_playerInvestmentLock)
			{
				string filename = "investment_" + userPlayerInvestment.InvestmentId.ToString() + ".txt";

				if (System.IO.File.Exists (filename)) {
					System.IO.File.Delete (filename);
				}

				var file = System.IO.File.CreateText (filename);

                int i = refreshCount;
                float lastPrice = 0;
				float currentPrice = GetPlayerInvestmentPrice (userPlayerInvestment, 0);
				// _initTime restarts at 0 and UnityEngine.Random is reseeded with it on each step,
				// so the sequence can be repeated. This also overwrites the shared _initTime and
				// the global random state.
				_initTime = 0;
                while (i > 0)
                {
                    i--;

					// Each line is written before the next price is computed, so the first line is
					// the price generated from a last price of 0.
					file.WriteLine (currentPrice.ToString () + "\t" + userPlayerInvestment.CurrentPattern.ToString ());

					_initTime += userPlayerInvestment.PlayerInvestment.InvestmentRefreshTime;

                    UnityEngine.Random.seed = _initTime;

                    lastPrice = currentPrice;
					currentPrice = GetPlayerInvestmentPrice (userPlayerInvestment, lastPrice);
                }
				file.Close ();

				UnityEngine.Debug.Log (filename + " generated");
			}
		}

        #endregion

        #endregion
    }
}
