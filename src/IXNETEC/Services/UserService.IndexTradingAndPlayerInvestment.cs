/*
 * Runs index trading for the user's index companies and tracks the user's player investments. For
 * index trading it picks a weighted random recommendation, buys lots, pays out results and starts
 * a cooldown, and it computes invested amounts, profit, skill-scaled bonuses and lot caps.
 * UserIndexCompany.State moves from "Idle" (GenerateNextIndexRecommendation) to "Bought"
 * (BuyIndexCompanyOffer) to "Cooldown" (ClaimIndexCompanyOfferResult), and
 * RefreshIndexCompanyCooldown starts the cycle again with a fresh recommendation. Each of these
 * steps saves the company through UserIndexCompanyDao, then updates InvestedIndexCompanyList. For
 * player investments it loads the catalogue and holdings lazily, makes prices by a pattern-driven
 * random walk, steps cyclically through holdings and totals owned value by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using UnityEngine;
using TTB.Business;
using TTB.Models;
using Debug = UnityEngine.Debug;

namespace TTB.Services
{
    public partial class UserService
    {
        #region Index Trading

        /// <summary>
        /// Picks a recommendation for the given chart price, weighted by AppearChance, and resets
        /// the company to Idle with no lots, buy price or result. The chosen config is loaded into
        /// CurrentIndexRecommendation only after saving. With no candidates every field, including
        /// the cooldown, is zeroed and the recommendation is cleared, which makes CanBuyLot return
        /// false and the value getters return 0.
        /// </summary>
        private void GenerateNextIndexRecommendation(UserIndexCompany userIndexCompany, long indexTradingPrice)
        {
            List<IndexRecommendationConfig> candidates = GetIndexRecommendationList(userIndexCompany.IndexCompanyId, indexTradingPrice);
            if (candidates == null || candidates.Count == 0)
            {
                userIndexCompany.CurrentIndexRecommendationId = 0;
                userIndexCompany.RemainRefreshCount = 0;
                userIndexCompany.OwnedLots = 0;
                userIndexCompany.BuyPrice = 0;
                userIndexCompany.IsClaimed = false;
                userIndexCompany.ResultIndexPrice = 0;
                userIndexCompany.State = "Idle";
                userIndexCompany.CooldownRemainTime = 0;
                UserIndexCompanyDao.Save(userIndexCompany);
                userIndexCompany.CurrentIndexRecommendation = null;
                Debug.LogError(userIndexCompany.IndexCompany.CompanyName + " has no offers for IndexPrice: " + indexTradingPrice + "(candidates == null ? " + (candidates == null ));
                return;
            }

            // Roulette-wheel selection, for example with weights 1, 3 and 6: the total is 10, and
            // a roll of 4.2 passes the running sums 1 and 4 and stops at 10, so the third
            // candidate wins.
            float totalWeight = candidates.Sum(x => x.AppearChance);
            float probability = UnityEngine.Random.Range(0.0f, totalWeight);
            float sum = 0;
            IndexRecommendationConfig result = null;
            foreach (IndexRecommendationConfig candidate in candidates)
            {
                sum = sum + candidate.AppearChance;
                if (probability <= sum)
                {
                    result = candidate;
                    break;
                }
            }
            // Used when the running sum never reaches the roll. It picks a uniformly random
            // candidate so that result is set before its fields are read below.
            if (result == null)
            {
                result = candidates.OrderBy(x => UnityEngine.Random.value).First();
            }
            userIndexCompany.CurrentIndexRecommendationId = result.IndexRecommendationConfigId;
            // RemainRefreshCount starts equal to TargetPriceRefreshCount. CanBuyLot allows adding
            // to an existing position only while these two values are still equal.
            userIndexCompany.RemainRefreshCount = result.TargetPriceRefreshCount;
            userIndexCompany.OwnedLots = 0;
            userIndexCompany.BuyPrice = 0;
            userIndexCompany.IsClaimed = false;
            userIndexCompany.ResultIndexPrice = 0;
            userIndexCompany.State = "Idle";
            UserIndexCompanyDao.Save(userIndexCompany);

            userIndexCompany.CurrentIndexRecommendation = GetIndexRecommendationConfig(userIndexCompany.CurrentIndexRecommendationId);
        }

        public void UnlockIndexCompany(UserIndexCompany userIndexCompany)
        {
            userIndexCompany.IsUnlocked = true;
            UserIndexCompanyDao.Save(userIndexCompany);

            // Task progress is credited once for each call, whether or not a recommendation is
            // generated afterwards.
            TaskFullfill(TaskId.UnlockIndexCompany, userIndexCompany.IndexCompanyId, 1);

            // Uses the chart for world map id 0. If that chart is missing, the company stays
            // unlocked but gets no recommendation until one is generated later.
            UserIndexChart userIndexChart = GetUserIndexChart(0);
            if (userIndexChart != null)
            {
                GenerateNextIndexRecommendation(userIndexCompany, userIndexChart.ChartIndexCurrent);
            }
        }

        /// <summary>
        /// Adds to any existing position: lots and BuyPrice accumulate, while lotType replaces the
        /// stored type. CanBuyLot is what rejects mixing High and Low in one position.
        /// </summary>
        public void BuyIndexCompanyOffer(UserIndexCompany userIndexCompany, string lotType, int amount, long buyPrice)
        {
            userIndexCompany.OwnedLotType = lotType;
            userIndexCompany.OwnedLots += amount;
            userIndexCompany.State = "Bought";
            userIndexCompany.BuyPrice += buyPrice;

            UserIndexCompanyDao.Save(userIndexCompany);

            // Keeps each company in InvestedIndexCompanyList at most once, even after several
            // buys.
            if (!InvestedIndexCompanyList.Contains(userIndexCompany))
            {
                InvestedIndexCompanyList.Add(userIndexCompany);
            }
        }

        /// <summary>
        /// On a win it pays the invested coins plus profit, plus any bonus in a currency other than
        /// Coin. It then always clears the position, marks it claimed and starts a cooldown
        /// shortened by the company's upgrade skill. CurrentIndexRecommendation is read on the win
        /// path, so it must be set whenever IsWin is true.
        /// </summary>
        public void ClaimIndexCompanyOfferResult(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.IsWin)
            {
                long totalClaimCoin = GetTotalClaimCoin(userIndexCompany);
                EarnCoin(totalClaimCoin);

                // A Coin bonus is already included through GetTotalClaimCoin and GetCoinProfit, so
                // only bonuses in other currencies are paid here.
                if (userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType != "Coin")
                {
                    float bonusCurrencyAmount = 0;
                    // A positive WinBonus takes precedence. Otherwise a "High" lot earns HighBonus
                    // and any other lot type earns LowBonus. These are the raw config values, not
                    // the skill-scaled ones from GetHighBonus or GetLowBonus.
                    if (userIndexCompany.CurrentIndexRecommendation.WinBonus>0)
                    {
                        bonusCurrencyAmount = userIndexCompany.CurrentIndexRecommendation.WinBonus;
                    }
                    else
                    {
                        bonusCurrencyAmount = (userIndexCompany.OwnedLotType == "High") ? userIndexCompany.CurrentIndexRecommendation.HighBonus : userIndexCompany.CurrentIndexRecommendation.LowBonus;
                    }
                    // The cast truncates, so a bonus of 2.9 pays 2 units.
                    EarnCurrency(userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType, (int)bonusCurrencyAmount);
                }

                // Counts toward the token reward only on a win.
                CountIndexTradeSuccess();

                TaskFullfill(TaskId.ProfitIndexTrading, userIndexCompany.IndexCompanyId, 1);
            }

            userIndexCompany.BuyPrice = 0;
            userIndexCompany.OwnedLots = 0;
            userIndexCompany.IsClaimed = true;
            userIndexCompany.OwnedLotType = null;
            userIndexCompany.ResultIndexPrice = 0;
            int cooldownTime = userIndexCompany.IndexCompany.CooldownTime;
            // Shortens the cooldown by the skill's Duration, treats a negative duration as 0 and
            // never lets the cooldown fall below 1. For example, a 300 cooldown with a Duration of
            // 420 gives -120, which is clamped to 1.
            if (userIndexCompany.IndexCompany.UpgradeSkillId > 0)
            {
                UserSkill skill = GetUserSkill(userIndexCompany.IndexCompany.UpgradeSkillId);
                if (skill != null && skill.CurrentSkillUpgrade != null)
                {
                    int upgradeSkillBonus = skill.CurrentSkillUpgrade.Duration;
                    if (upgradeSkillBonus < 0) upgradeSkillBonus = 0;
                    cooldownTime -= upgradeSkillBonus;
                    if (cooldownTime < 1) cooldownTime = 1;
                }
            }
            userIndexCompany.CooldownRemainTime = cooldownTime;
            userIndexCompany.State = "Cooldown";

            UserIndexCompanyDao.Save(userIndexCompany);

            // Removes the company from the invested list whatever the outcome, mirroring the add
            // in BuyIndexCompanyOffer.
            if (InvestedIndexCompanyList.Contains(userIndexCompany))
            {
                InvestedIndexCompanyList.Remove(userIndexCompany);
            }
        }

        /// <summary>
        /// Both the recommendation and the company config must be present. Idle accepts any lot
        /// type. Bought accepts only the same lot type, below GetMaxLot, and only while no refresh
        /// count has been used; for example, Bought with High owned and Low requested gives false.
        /// Cooldown and every other state give false.
        /// </summary>
        public bool CanBuyLot(UserIndexCompany userIndexCompany, string lotType)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null || userIndexCompany.IndexCompany == null) 
            {
                return false;
            }
            if (userIndexCompany.State == "Idle")
            {
                return true;
            }
            if (userIndexCompany.State == "Bought")
            {
                return lotType == userIndexCompany.OwnedLotType && userIndexCompany.OwnedLots < GetMaxLot(userIndexCompany) && userIndexCompany.CurrentIndexRecommendation.TargetPriceRefreshCount==userIndexCompany.RemainRefreshCount;
            }
            return false;
        }

        /// <summary>
        /// Charges for each started minute. 61 seconds becomes 1.0167, which is ceiled to 2 minutes
        /// times the per-minute cost. 0 seconds costs nothing, and -30 seconds ceils to 0.
        /// </summary>
        public int GetIndexChartRefreshLearningCost(int remainTime)
        {
            double minute = remainTime / 60.0;
            int ceilingMinutes = (int)System.Math.Ceiling(minute);
            int cost = ceilingMinutes * GeneralConfig.IndexTradingRefreshLearningCostPerMinute;
            return cost;
        }

        /// <summary>
        /// Starts a new Idle round without checking the state or the remaining cooldown. A chart
        /// must exist for worldMapId, because its ChartIndexCurrent is read directly.
        /// </summary>
        public void RefreshIndexCompanyCooldown(UserIndexCompany userIndexCompany, int worldMapId = 0)
        {
            UserIndexChart userIndexChart = GetUserIndexChart(worldMapId);
            GenerateNextIndexRecommendation(userIndexCompany, userIndexChart.ChartIndexCurrent);
        }

        /// <summary>
        /// Exclusions compare by reference, and the list is shuffled by random sort keys. Returns
        /// null when every company is excluded or the list is empty.
        /// </summary>
        public IndexCompany GetRandomIndexCompany(IndexCompany notThis = null, IndexCompany notThisEither = null)
        {
            return IndexCompanyList.Where(x => x != notThis && x != notThisEither).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        /// <summary>
        /// Companies without a recommendation or config add 0, through GetInvestedAmount.
        /// </summary>
        public long GetTotalIndexInvestmentValue()
        {
            return UserIndexCompanyList.Sum(x => GetInvestedAmount(x));
        }

        public long GetCoinProfit(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null || userIndexCompany.IndexCompany == null) 
            {
                return 0;
            }
            // profit = |trading price - result price| × lots × PriceMultiplier. The absolute value
            // makes direction irrelevant here, and IsWin decides elsewhere whether it is paid. For
            // example, price 100, result 130, 2 lots and multiplier 1.5 give 30 × 2 × 1.5 = 90.
            long profit = (long)(Math.Abs(userIndexCompany.CurrentIndexRecommendation.IndexTradingPrice - userIndexCompany.ResultIndexPrice) * userIndexCompany.OwnedLots * userIndexCompany.IndexCompany.PriceMultiplier);
            if (userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType == "Coin")
            {
                long bonusAmount = GetCoinBonusAmount(userIndexCompany);
                profit = profit + bonusAmount;
            }
            return profit;
        }

        /// <summary>
        /// Returns the invested amount times the bonus rate, and only for Coin bonuses. It reads
        /// CurrentIndexRecommendation without a null check, so it relies on callers such as
        /// GetCoinProfit checking first. For example, invested 300 with a rate of 0.1 gives 30.
        /// </summary>
        public long GetCoinBonusAmount(UserIndexCompany userIndexCompany)
        {
            long bonusAmount = 0;
            if (userIndexCompany.CurrentIndexRecommendation.BonusCurrencyType == "Coin")
            {
                float bonusCurrencyAmount = 0;
                if (userIndexCompany.CurrentIndexRecommendation.WinBonus>0)
                {
                    bonusCurrencyAmount = userIndexCompany.CurrentIndexRecommendation.WinBonus;
                }
                else if (userIndexCompany.OwnedLotType == "High")
                { 
                    bonusCurrencyAmount = userIndexCompany.CurrentIndexRecommendation.HighBonus;
                }
                else if (userIndexCompany.OwnedLotType == "Low")
                {
                    bonusCurrencyAmount = userIndexCompany.CurrentIndexRecommendation.LowBonus;
                }
                // With no WinBonus and a lot type that is neither "High" nor "Low", for example
                // null after a claim, the rate stays 0 and the bonus is 0.
                bonusAmount = (long)(GetInvestedAmount(userIndexCompany) * bonusCurrencyAmount);
            }
            return bonusAmount;
        }

        public long GetTotalClaimCoin(UserIndexCompany userIndexCompany)
        {
            // Returns the stake plus profit, which is the full coin payout made by
            // ClaimIndexCompanyOfferResult on a win.
            return GetInvestedAmount(userIndexCompany) + GetCoinProfit(userIndexCompany);
        }

        public long GetInvestedAmount(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null || userIndexCompany.IndexCompany == null) 
            {
                return 0;
            }
            // Lots × trading price × PriceMultiplier, truncated to long. For example, 2 × 100 ×
            // 1.5 = 300.
            return (long)(userIndexCompany.OwnedLots * userIndexCompany.CurrentIndexRecommendation.IndexTradingPrice * userIndexCompany.IndexCompany.PriceMultiplier);
        }

        /// <summary>
        /// Raises the configured rate by the skill's Amount taken as a percentage. For example, 0.1
        /// with Amount 20 gives 0.1 + 0.02 = 0.12. Without the skill or an upgrade level, the raw
        /// rate is returned.
        /// </summary>
        public float GetLowBonus(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null) return 0;
            float lowBonus = userIndexCompany.CurrentIndexRecommendation.LowBonus;
            UserSkill skill = GetUserSkill(116);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                lowBonus = lowBonus + (lowBonus * (skill.CurrentSkillUpgrade.Amount / 100.0f));
            }
            return lowBonus;
        }

        /// <summary>
        /// Uses the same percentage scaling and the same skill as GetLowBonus, applied to
        /// HighBonus.
        /// </summary>
        public float GetHighBonus(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null) return 0;
            float highBonus = userIndexCompany.CurrentIndexRecommendation.HighBonus;
            UserSkill skill = GetUserSkill(116);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                highBonus = highBonus + (highBonus * (skill.CurrentSkillUpgrade.Amount / 100.0f));
            }
            return highBonus;
        }

        /// <summary>
        /// Uses the same percentage scaling and the same skill as GetLowBonus, applied to WinBonus.
        /// </summary>
        public float GetWinBonus(UserIndexCompany userIndexCompany)
        {
            if (userIndexCompany.CurrentIndexRecommendation == null) return 0;
            float winBonus = userIndexCompany.CurrentIndexRecommendation.WinBonus;
            UserSkill skill = GetUserSkill(116);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                winBonus = winBonus + (winBonus * (skill.CurrentSkillUpgrade.Amount / 100.0f));
            }
            return winBonus;
        }

        /// <summary>
        /// Raises IndexCompany.MaxLot by the skill's Amount as a percentage and truncates. For
        /// example, 10 with Amount 25 gives 12.5, which becomes 12. IndexCompany must be non-null.
        /// </summary>
        public int GetMaxLot(UserIndexCompany userIndexCompany)
        {
            float max = userIndexCompany.IndexCompany.MaxLot;
            UserSkill skill = GetUserSkill(115);
            if (skill != null && skill.CurrentSkillUpgrade != null)
            {
                max = max + (max * (skill.CurrentSkillUpgrade.Amount / 100.0f));
            }
            return (int)max;
        }

        /// <summary>
        /// Grants the token reward only once the success count reaches the threshold, and resets
        /// the count to 0 so the next reward needs a full run of successes again.
        /// </summary>
        public void ClaimIndexTradeTokenReward()
        {
            if (CanClaimIndexTradeTokenReward())
            {
                UserData.IndexTradingSuccessCount = 0;
                EarnToken(GeneralConfig.IndexTradingSuccessTokenReward);
            }
        }

        public bool CanClaimIndexTradeTokenReward()
        {
            return UserData.IndexTradingSuccessCount >= GeneralConfig.IndexTradingSuccessCount;
        }

        /// <summary>
        /// The count is capped at the threshold, so wins after that point do not carry over past a
        /// claim. The count is saved on every call.
        /// </summary>
        public void CountIndexTradeSuccess()
        {
            UserData.IndexTradingSuccessCount++;
            if (UserData.IndexTradingSuccessCount > GeneralConfig.IndexTradingSuccessCount)
            {
                UserData.IndexTradingSuccessCount = GeneralConfig.IndexTradingSuccessCount;
            }
            UserDataDao.Save(UserData);
        }

        public void GainIndexChartTutorialCoins()
        {
            //gives the remaining amount to reach the IndexTradingPrice x Multiple back to the user
            UserIndexCompany userIndexCompany = UserIndexCompanyList.Where(x => x.IsUnlocked).First();
            long amount = (long)(userIndexCompany.IndexCompany.PriceMultiplier * userIndexCompany.CurrentIndexRecommendation.IndexTradingPrice);
            long currentCoin = GetUserCoinByWorldId(GetCurrentWorldMapId());
            // The top-up is based on the coin balance of the current world. For example, a target
            // of 150 with 120 held earns 30, while 150 or more held earns nothing.
            long diffAmount = amount - currentCoin;
            if (diffAmount > 0)
            {
                EarnCoin(diffAmount);
            }
        }

        /// <summary>
        /// Spends the gems first, then returns the invested coins. This method does not check the
        /// gem balance.
        /// </summary>
        public void RecoverIndexTrade(long investedCoin, int recoverGemAmount)
        {
            SpendGem(recoverGemAmount);
            EarnCoin(investedCoin);
        }
        #endregion

        #region Player Investment

        /// <summary>
        /// Loaded from the DAO on first access and cached in _PlayerInvestmentList. Later reads
        /// return the same list without querying again.
        /// </summary>
        [Preload]
        public List<PlayerInvestment> PlayerInvestmentList
        {
            get
            {
                if (_PlayerInvestmentList == null)
                {
                    _PlayerInvestmentList = PlayerInvestmentDao.GetAll().ToList();
                }

                return _PlayerInvestmentList;
            }
        }

        /// <summary>
        /// Each investment type scales MaxLot by its own trading-license skill percentage and
        /// truncates. For example, MaxLot 10 with Amount 50 gives 15. An unknown type allows 0
        /// lots.
        /// </summary>
        public int GetMaxLot(PlayerInvestment playerInvestment)
        {
            switch (playerInvestment.InvestmentType)
            {
                case "Stock":
                    if (StockTradingLicense.CurrentSkillUpgrade != null)
                    {
                        return (int)(playerInvestment.MaxLot * (1 + (StockTradingLicense.CurrentSkillUpgrade.Amount / 100.0f)));
                    }
                    else
                    {
                        return playerInvestment.MaxLot;
                    }
                case "Artifact":
                    if (ArtifactTradingLicense.CurrentSkillUpgrade != null)
                    {
                        return (int)(playerInvestment.MaxLot * (1 + (ArtifactTradingLicense.CurrentSkillUpgrade.Amount / 100.0f)));
                    }
                    else
                    {
                        return playerInvestment.MaxLot;
                    }
                case "Bond":
                    if (BondTradingLicense.CurrentSkillUpgrade != null)
                    {
                        return (int)(playerInvestment.MaxLot * (1 + (BondTradingLicense.CurrentSkillUpgrade.Amount / 100.0f)));
                    }
                    else
                    {
                        return playerInvestment.MaxLot;
                    }
                default:
                    return 0;
            }
        }

        public PlayerInvestment GetPlayerInvestment(int playerInvestmentId)
        {
            return PlayerInvestmentList.FirstOrDefault(x => x.PlayerInvestmentId == playerInvestmentId);
        }

        /// <summary>
        /// Returns null when no investment of that type exists on the given world map.
        /// </summary>
        public PlayerInvestment GetRandomPlayerInvestment(string investmentType, int worldMapId)
        {
            return PlayerInvestmentList.Where(x => x.InvestmentType == investmentType && x.WorldMapId == worldMapId).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        /// <summary>
        /// Produces the next price on a grid of ChangePriceUnit steps inside [MinPrice, MaxPrice].
        /// A pattern is reloaded when none is set or its RemainPatternCount has run out. Each
        /// non-initial call decrements the count, and the call that produces the first price does
        /// not.
        /// </summary>
        public float GetPlayerInvestmentPrice(UserPlayerInvestment userPlayerInvestment, float previousPrice = 0)
        {
            //Next Price = Next Price + (Change Amount* Integer)
            //in a Range:1 to MaxPrice-Next Price / Change Amount *Chance Bound
            PlayerInvestment playerInvestment = userPlayerInvestment.PlayerInvestment;
            if (playerInvestment.MinPrice > playerInvestment.MaxPrice)
            {
                // This only logs; generation continues with the inverted range.
                Debug.LogWarning("player investment price min > max!");
            }

            if (userPlayerInvestment.PlayerInvestmentPattern == null || userPlayerInvestment.RemainPatternCount == 0)
            {
                // The current pattern is passed in when a new one is looked up. Its Pattern and
                // Count are copied onto the holding so they can be restored on load.
                PlayerInvestmentPattern pattern = GetPlayerInvestmentPattern(playerInvestment, userPlayerInvestment.PlayerInvestmentPattern);
                if (pattern == null)
                {
                    Debug.Log("null");
                }
                userPlayerInvestment.PlayerInvestmentPattern = pattern;
                userPlayerInvestment.CurrentPattern = pattern.Pattern;
                userPlayerInvestment.RemainPatternCount = pattern.Count;
            }

            float result = 0;

            float probability = UnityEngine.Random.value;
            // A first price is drawn uniformly from the whole grid. UnityEngine.Random.Range with
            // int arguments excludes its maximum, so Min 100, Max 200 and unit 10 give 0..10
            // steps, that is, 100 to 200.
            if (previousPrice == 0)
            {
                return UnityEngine.Random.Range(0, (int)((playerInvestment.MaxPrice - playerInvestment.MinPrice) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit + playerInvestment.MinPrice;
            }
            // With probability Accuracy the price rises by 0 to k units, where k is limited by the
            // room left below MaxPrice and by ChangePriceBound units. For example, prev 180, max
            // 200, unit 10 and bound 3 give min(20, 30) / 10 = 2, so the step is +0, +10 or +20.
            if (probability <= userPlayerInvestment.PlayerInvestmentPattern.Accuracy)
            {
                if (previousPrice == playerInvestment.MaxPrice)
                {
                    result = previousPrice;
                }
                else
                {
                    result = previousPrice + UnityEngine.Random.Range(0, (int)(Mathf.Min(playerInvestment.MaxPrice - previousPrice, playerInvestment.ChangePriceUnit * userPlayerInvestment.PlayerInvestmentPattern.ChangePriceBound) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit;
                }
                userPlayerInvestment.RemainPatternCount--;
            }
            else
            {
                // Otherwise the price falls by at least one unit, limited by the room above
                // MinPrice and by the bound. For example, prev 150, min 100 and bound 3 give
                // min(50, 30) / 10 = 3, so the drop is 10, 20 or 30. At MinPrice the price is
                // held.
                if (previousPrice == playerInvestment.MinPrice)
                {
                    result = previousPrice;
                }
                else
                {
                    result = previousPrice - UnityEngine.Random.Range(1, (int)(Mathf.Min(previousPrice - playerInvestment.MinPrice, playerInvestment.ChangePriceUnit * userPlayerInvestment.PlayerInvestmentPattern.ChangePriceBound) / playerInvestment.ChangePriceUnit) + 1) * playerInvestment.ChangePriceUnit;
                }
                userPlayerInvestment.RemainPatternCount--;
            }
            return result;
        }

        #endregion

        #region User Player Investment

        /// <summary>
        /// Loaded once, and each holding is linked to its catalogue entry, the pattern named by
        /// CurrentPattern, and its news. Holdings whose InvestmentId has no catalogue entry are
        /// dropped from the cached list only; no DAO call removes them.
        /// </summary>
        [Preload]
        public List<UserPlayerInvestment> UserPlayerInvestmentList
        {
            get
            {
                if (_UserPlayerInvestmentList == null)
                {
                    _UserPlayerInvestmentList = UserPlayerInvestmentDao.GetAll().ToList();

                    List<UserPlayerInvestment> toRequery = new List<UserPlayerInvestment>();
                    foreach (var up in _UserPlayerInvestmentList)
                    {
                        up.PlayerInvestment = GetPlayerInvestment(up.InvestmentId);
                        if (up.PlayerInvestment != null)
                        {
                            up.PlayerInvestmentPattern = GetPlayerInvestmentPattern(up.InvestmentId, up.CurrentPattern);
                            up.News = GetNews(up.NewsId);
                        }
                        else
                        {
                            toRequery.Add(up);
                        }
                    }
                    // Removal happens after the foreach, because changing a List while enumerating
                    // it throws InvalidOperationException.
                    if (toRequery.Count > 0)
                    {
                        for (int i = 0; i < toRequery.Count; i++)
                        {
                            _UserPlayerInvestmentList.Remove(toRequery[i]);
                        }
                        toRequery.Clear();
                    }
                }
                return _UserPlayerInvestmentList;
            }
        }

        public UserPlayerInvestment GetPrevUserPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            // Looks only at unlocked holdings of the same type in the current world, ordered by
            // UnlockCurrencyAmount. The query is re-evaluated on each call to First, Last and
            // Reverse.
            var userPlayerInvestmentsForSameInstrumentType = UserPlayerInvestmentList.Where(x => x.Unlocked && x.PlayerInvestment.InvestmentType == userPlayerInvestment.PlayerInvestment.InvestmentType && x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId()).OrderBy(x => x.PlayerInvestment.UnlockCurrencyAmount);
            if (userPlayerInvestment == userPlayerInvestmentsForSameInstrumentType.First()) 
            {
               // The first entry wraps around to the last one. For other entries the sequence is
               // reversed and skipped up to this one, then one more is skipped; for example, the
               // previous of B in A, B, C is found through C, B, A, giving A.
               return userPlayerInvestmentsForSameInstrumentType.Last();
            }
            else 
            {
                return userPlayerInvestmentsForSameInstrumentType.Reverse().SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
            }
            
        }

        public UserPlayerInvestment GetNextUserPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            var userPlayerInvestmentsForSameInstrumentType = UserPlayerInvestmentList.Where(x => x.Unlocked && x.PlayerInvestment.InvestmentType == userPlayerInvestment.PlayerInvestment.InvestmentType && x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId()).OrderBy(x => x.PlayerInvestment.UnlockCurrencyAmount);
            // The last entry wraps around to the first. Otherwise the entry after the one with a
            // matching InvestmentId is returned.
            if (userPlayerInvestment == userPlayerInvestmentsForSameInstrumentType.Last()) 
            {
                return userPlayerInvestmentsForSameInstrumentType.First();
            } 
            else 
            {
                return userPlayerInvestmentsForSameInstrumentType.SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
            }
        }

        /// <summary>
        /// Built once from holdings with LotCount &gt; 0. The getter never rebuilds it, so later
        /// LotCount changes show up only if the collection itself is edited, which also raises its
        /// change notifications.
        /// </summary>
        public ObservableCollection<UserPlayerInvestment> OwnedPlayerInvestmentList
        {
            get
            {
                if (_OwnedPlayerInvestmentList == null)
                {
                    _OwnedPlayerInvestmentList = new ObservableCollection<UserPlayerInvestment>(UserPlayerInvestmentList.Where(x => x.LotCount > 0).ToList());
                }
                return _OwnedPlayerInvestmentList;
            }
        }

        public UserPlayerInvestment GetPrevOwnedPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            // Keeps the owned collection's own order, with no sorting, filtered to the current
            // world. The first entry wraps around to the last.
            IEnumerable<UserPlayerInvestment> ownedPlayerInvestments = OwnedPlayerInvestmentList.Where(x => x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId());
            if (userPlayerInvestment == ownedPlayerInvestments.First())
            {
                return ownedPlayerInvestments.Last();
            }
            else
            {
                return ownedPlayerInvestments.Reverse().SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
            }

        }

        public UserPlayerInvestment GetNextOwnedPlayerInvestment(UserPlayerInvestment userPlayerInvestment)
        {
            // Uses the same order and world filter as GetPrevOwnedPlayerInvestment. The last entry
            // wraps around to the first.
            IEnumerable<UserPlayerInvestment> ownedPlayerInvestments = OwnedPlayerInvestmentList.Where(x => x.PlayerInvestment.WorldMapId == GetCurrentWorldMapId());
            if (userPlayerInvestment == ownedPlayerInvestments.Last())
            {
                return ownedPlayerInvestments.First();
            }
            else
            {
                return ownedPlayerInvestments.SkipWhile(x => x.InvestmentId != userPlayerInvestment.InvestmentId).Skip(1).First();
            }
        }

        /// <summary>
        /// Runs under _playerInvestmentLock and zeroes all six outputs before summing. Each owned
        /// holding is worth CurrentPrice × Lot × LotCount; for example, 12.5 × 100 × 3 = 3750.
        /// </summary>
        public void UpdatePlayerInvestmentValue(ref long bondValue, ref long artifactValue, ref long stockValue, ref long jpBondValue, ref long jpArtifactValue, ref long jpStockValue)
        {
            lock (_playerInvestmentLock)
            {
                bondValue = 0;
                artifactValue = 0;
                stockValue = 0;
                jpBondValue = 0;
                jpArtifactValue = 0;
                jpStockValue = 0;

                foreach (var up in OwnedPlayerInvestmentList)
                {
            
                    long val = (long)(up.CurrentPrice * up.PlayerInvestment.Lot * up.LotCount);
                    switch (up.PlayerInvestment.InvestmentType)
                    {
                        case "Bond":
                            bondValue += val;
                            // Value from WorldMapId 2 is also added to the jp totals, so each jp
                            // total is part of its overall total. Types other than Bond, Artifact
                            // and Stock add nothing.
                            if (up.PlayerInvestment.WorldMapId == 2)
                                jpBondValue += val;
                            break;
                        case "Artifact":
                            artifactValue += val;
                            if (up.PlayerInvestment.WorldMapId == 2)
                                jpArtifactValue += val;
                            break;
                        case "Stock":
                            if (up.PlayerInvestment.WorldMapId == 2)
                                jpStockValue += val;
                            stockValue += val;
                            break;

                    }
                }
            }
        }

        public UserPlayerInvestment GetUserPlayerInvestment(int investmentId)
        {
            // Returns null when the id is absent, including for holdings dropped during loading
            // because they had no catalogue entry.
            return UserPlayerInvestmentList.FirstOrDefault(x => x.InvestmentId == investmentId);
        }
        #endregion
    }
}
