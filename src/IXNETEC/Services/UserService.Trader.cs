/*
 * Keeps the player's traders: it builds in-memory caches from the DAOs on first read, and the game
 * logic runs on those caches. The caches hold the trader catalog, the upgrade table keyed by world
 * map, rank and level, per-trader level records and the player's UserTrader rows. The write
 * methods change cache state and persist it through the DAOs: hiring, upgrading, assigning to and
 * dismissing from spots, jailing and rescuing. Some helpers depend on side effects of getters. The
 * premium id list and the trader-id to user-trader-id map are filled only inside the
 * TraderDictionary and UserTraderDictionary getters, so those must be read first. Hiring,
 * assigning and dismissing run under _traderInvestmentLock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Built once on first read. Catalog rows whose Platform is "IOS" are skipped. As a side
        /// effect it rebuilds _premiumTraderIdList, which the menu-button rotation depends on. If
        /// two rows share a TraderId, the later one overwrites the earlier in the dictionary.
        /// </summary>
        [Preload]
        public Dictionary<int, Trader> TraderDictionary
        {
            get
            {
                if (_traderDictionary == null)
                {
                    _traderDictionary = new Dictionary<int, Trader>();
                    _premiumTraderIdList = new List<int>();

                    foreach (var trader in TraderDao.GetAll().Where(x => x.Platform != "IOS"))
                    {
                        if (trader.TraderGrade == "Premium")
                        {
                            _premiumTraderIdList.Add(trader.TraderId);
                        }
                        _traderDictionary[trader.TraderId] = trader;
                    }
                }
                return _traderDictionary;
            }
        }

        /// <summary>
        /// Returns null for ids not in the catalog, including traders excluded by platform; callers
        /// such as the UserTraderDictionary getter use that null to skip rows.
        /// </summary>
        public Trader GetTrader(int traderId)
        {
            if (TraderDictionary.ContainsKey(traderId))
            {
                return TraderDictionary[traderId];
            }
            return null;
        }

        /// <summary>
        /// Hands out three premium traders per call from a shuffled list and advances
        /// _startRandomIndex by three. It reshuffles when the index is negative or index + 3 &gt;=
        /// Count. With 7 ids, calls use 0-2, then 3-5; at 6 the check 6+3&gt;=7 reshuffles and
        /// starts at 0 again. The list must hold at least three ids for the indexing below to
        /// succeed.
        /// </summary>
        public void GetTraderForTraderMenuButton(out Trader trader1, out Trader trader2, out Trader trader3)
        {
            if (_startRandomIndex < 0 || _startRandomIndex + 3 >= _premiumTraderIdList.Count)
            {
                // In-place Fisher-Yates shuffle; Unity's integer Random.Range excludes its max, so
                // each slot swaps with a random index from i to Count-1.
                for (var i = 0; i < _premiumTraderIdList.Count; i++)
                {
                    var temp = _premiumTraderIdList[i];
                    var randIndex = UnityEngine.Random.Range(i, _premiumTraderIdList.Count);
                    _premiumTraderIdList[i] = _premiumTraderIdList[randIndex];
                    _premiumTraderIdList[randIndex] = temp;
                }

                _startRandomIndex = 0;
            }

            trader1 = GetTrader(_premiumTraderIdList[_startRandomIndex++]);
            trader2 = GetTrader(_premiumTraderIdList[_startRandomIndex++]);
            trader3 = GetTrader(_premiumTraderIdList[_startRandomIndex++]);
        }

        /// <summary>
        /// Picks one random trader of the given rank that can be drawn on the current world map.
        /// When notOwned is set, the cached id list is filtered into a new list, so the cache
        /// itself is not changed. An empty candidate list gives Random.Range(0,0)=0 and the index
        /// at 74 then fails, so callers need at least one candidate.
        /// </summary>
        private Trader GetGetchaTrader(int rank, bool notOwned)
        {
            var traderIdList = GetCanGetchaTraderIdList(rank, GetCurrentWorldMapId());
            if (notOwned)
            {
                traderIdList = traderIdList.Where(x => !(GetUserTraderByTraderId(x).IsOwned)).ToList();
            }
            var randIndex = UnityEngine.Random.Range(0, traderIdList.Count);
            var trader = GetTrader(traderIdList[randIndex]);
            return trader;
        }

        /// <summary>
        /// Memoizes candidate ids per world map and rank. The rank, world-map, event-item and
        /// easter-egg filters run only on the first request for a pair; later calls return the same
        /// list instance, so later changes in those conditions are not reflected.
        /// </summary>
        private List<int> GetCanGetchaTraderIdList(int rank, int worldMapId)
        {
            if (_traderGetchaWorldToRankIdDictionary == null)
            {
                _traderGetchaWorldToRankIdDictionary = new Dictionary<int, Dictionary<int, List<int>>>();
            }

            if (!_traderGetchaWorldToRankIdDictionary.ContainsKey(worldMapId))
            {
                _traderGetchaWorldToRankIdDictionary[worldMapId] = new Dictionary<int, List<int>>();
            }

            if (!_traderGetchaWorldToRankIdDictionary[worldMapId].ContainsKey(rank))
            {
                _traderGetchaWorldToRankIdDictionary[worldMapId][rank] = TraderDictionary.Values.Where(x =>
                    (x.TraderRank == rank
                     && IsMatchWorldMap(x.UnlockWorldMapId, worldMapId)
                     && !IsEventItem("Trader", x.TraderId)
                     && !IsEasterEggTrader(x.TraderId))).Select(x => x.TraderId).ToList();
            }

            return _traderGetchaWorldToRankIdDictionary[worldMapId][rank];
        }

        /// <summary>
        /// Nested table world map -&gt; trader rank -&gt; level. On duplicate (map, rank, level)
        /// rows the first one read is kept, unlike TraderDictionary where the last wins.
        /// </summary>
        [Preload]
        public Dictionary<int, Dictionary<int, Dictionary<int, TraderUpgrade>>> TraderUpgradeDictionary
        {
            get
            {
                if (_traderUpgradeDictionary == null)
                {
                    _traderUpgradeDictionary = new Dictionary<int, Dictionary<int, Dictionary<int, TraderUpgrade>>>();

                    var upgradeList = TraderUpgradeDao.GetAll();

                    foreach (var upgrade in upgradeList)
                    {
                        if (!_traderUpgradeDictionary.ContainsKey(upgrade.WorldMapId))
                        {
                            _traderUpgradeDictionary[upgrade.WorldMapId] =
                                new Dictionary<int, Dictionary<int, TraderUpgrade>>();
                        }
                        if (!_traderUpgradeDictionary[upgrade.WorldMapId].ContainsKey(upgrade.TraderRank))
                        {
                            _traderUpgradeDictionary[upgrade.WorldMapId][upgrade.TraderRank] =
                                new Dictionary<int, TraderUpgrade>();
                        }
                        if (!_traderUpgradeDictionary[upgrade.WorldMapId][upgrade.TraderRank].ContainsKey(upgrade.Level))
                        {
                            _traderUpgradeDictionary[upgrade.WorldMapId][upgrade.TraderRank][upgrade.Level] = upgrade;
                        }
                    }
                }

                return _traderUpgradeDictionary;
            }
        }

        /// <summary>
        /// A worldMapId of 0 means the current world map. Returns null when any of the three keys
        /// is missing, e.g. map 3, rank 2, level 5 needs entries [3][2][5].
        /// </summary>
        public TraderUpgrade GetTraderUpgrade(int traderRank, int level, int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            if (TraderUpgradeDictionary.ContainsKey(worldMapId) && TraderUpgradeDictionary[worldMapId].ContainsKey(traderRank) && TraderUpgradeDictionary[worldMapId][traderRank].ContainsKey(level))
            {
                return TraderUpgradeDictionary[worldMapId][traderRank][level];
            }
            return null;
        }

        /// <summary>
        /// Looks up level + 1, so at the top level of a rank this returns null;
        /// GetTraderNextUpgradeCost turns that into long.MaxValue.
        /// </summary>
        public TraderUpgrade GetNextTraderUpgrade(int traderRank, int level, int worldMapId = 0)
        {
            return GetTraderUpgrade(traderRank, level + 1, worldMapId);
        }

        /// <summary>
        /// Keyed by TraderId, not UserTraderId; on duplicate rows the last one read wins.
        /// </summary>
        [Preload]
        public Dictionary<int, UserTraderLevel> UserTraderLevelDictionary
        {
            get
            {
                if (_userTraderLevelDictionary == null)
                {
                    _userTraderLevelDictionary = new Dictionary<int, UserTraderLevel>();

                    var userTraderLevels = UserTraderLevelDao.GetAll();

                    foreach (var userTraderLevel in userTraderLevels)
                    {
                        _userTraderLevelDictionary[userTraderLevel.TraderId] = userTraderLevel;
                    }
                }
                return _userTraderLevelDictionary;
            }
        }

        public UserTraderLevel GetUserTraderLevel(int traderId)
        {
            if (UserTraderLevelDictionary.ContainsKey(traderId))
            {
                return UserTraderLevelDictionary[traderId];
            }
            return null;
        }

        /// <summary>
        /// Built once. Each row is linked to its catalog Trader, and rows whose trader is missing
        /// from TraderDictionary are left out of both maps. The field is assigned before the loop,
        /// so the nested read of UserTraderDictionary that UpdateTraderNeverSleep makes through the
        /// active lists sees the filled dictionary instead of rebuilding it.
        /// </summary>
        [Preload]
        public Dictionary<int, UserTrader> UserTraderDictionary
        {
            get
            {
                if (_userTraderDictionary == null)
                {
                    _userTraderDictionary = new Dictionary<int, UserTrader>();
                    _traderIdToUserTraderIdDictionary = new Dictionary<int, int>();

                    var userTraders = UserTraderDao.GetAll();

                    foreach (var userTrader in userTraders)
                    {
                        userTrader.Trader = GetTrader(userTrader.TraderId);
                        if (userTrader.Trader != null)
                        {
                            // Skill and current/next upgrade data are derived here and are not
                            // loaded from storage, so every loaded trader gets them before the
                            // first use.
                            UpdateTraderSkill(userTrader);
                            UpdateTraderInfo(userTrader, userTrader.Level);
                            _userTraderDictionary[userTrader.UserTraderId] = userTrader;
                            _traderIdToUserTraderIdDictionary[userTrader.TraderId] = userTrader.UserTraderId;
                        }
                    }
                    UpdateTraderNeverSleep();
                }

                return _userTraderDictionary;
            }
        }

        /// <summary>
        /// Returns the backing field without building it; it stays null until the
        /// UserTraderDictionary getter has run.
        /// </summary>
        private Dictionary<int, int> TraderIdToUserTraderIdDictionary
        {
            get { return _traderIdToUserTraderIdDictionary; }
        }

        /// <summary>
        /// A snapshot of UserTraderDictionary values taken on first read; later additions must go
        /// to both collections, as InitAddAllUserTrader does.
        /// </summary>
        [Preload]
        public ObservableCollection<UserTrader> UserTraderList
        {
            get
            {
                if (_UserTraderList == null)
                {
                    _UserTraderList = new ObservableCollection<UserTrader>(UserTraderDictionary.Values);
                }
                return _UserTraderList;
            }
        }

        /// <summary>
        /// Makes sure every catalog trader whose Platform is empty or "Android" has an unowned
        /// UserTrader row and a level record with all ten world-map levels at 1. It depends on
        /// UserTraderDictionary having been read, because the lookup at 243 uses the reverse id
        /// map.
        /// </summary>
        public void InitAddAllUserTrader()
        {
            foreach (var pair in TraderDictionary)
            {
                var trader = pair.Value;

                if (!string.IsNullOrEmpty(trader.Platform) && trader.Platform != "Android")
                {
                    continue;
                }

                var userTrader = GetUserTraderByTraderId(trader.TraderId);
                if (userTrader == null)
                {
                    userTrader = new UserTrader()
                    {
                        TraderId = trader.TraderId,
                        IsOwned = false,
                    };

                    // The new row is keyed by UserTraderId only after Create has run.
                    UserTraderDao.Create(userTrader);

                    UserTraderList.Add(userTrader);
                    UserTraderDictionary[userTrader.UserTraderId] = userTrader;

                    TraderIdToUserTraderIdDictionary[userTrader.TraderId] = userTrader.UserTraderId;
                    userTrader.Trader = trader;
                    // Clears the cached owned list so it is rebuilt with the new row included.
                    ResetOwnedList();

                    UpdateTraderInfo(userTrader, userTrader.Level);

                    UpdateTraderSkill(userTrader);
                }

                var userTraderLevel = GetUserTraderLevel(trader.TraderId);
                if (userTraderLevel == null)
                {
                    userTraderLevel = new UserTraderLevel()
                    {
                        TraderId = trader.TraderId,
                        LevelWm1 = 1,
                        LevelWm2 = 1,
                        LevelWm3 = 1,
                        LevelWm4 = 1,
                        LevelWm5 = 1,
                        LevelWm6 = 1,
                        LevelWm7 = 1,
                        LevelWm8 = 1,
                        LevelWm9 = 1,
                        LevelWm10 = 1,
                    };
                    UserTraderLevelDictionary[trader.TraderId] = userTraderLevel;
                    UserTraderLevelDao.Create(userTraderLevel);
                }
                // Attached for existing rows as well, so every processed trader carries its level
                // record.
                userTrader.UserTraderLevel = userTraderLevel;
            }
            // Runs the map-change pass once after all rows exist.
            ChangeTraderLevelByChangeMap();
        }

        /// <summary>
        /// For owned traders where GetWordlMapIdByUserTrader returns 0, sets the current world map
        /// and refreshes their upgrade data for that map, highest rank first.
        /// </summary>
        public void ChangeTraderLevelByChangeMap()
        {
            foreach (var ut in OwnedUserTraderList.Where(x => GetWordlMapIdByUserTrader(x) == 0).OrderByDescending(x => x.Trader.TraderRank))
            {
                ut.CurrentWorldMapId = GetCurrentWorldMapId();
                UpdateTraderInfo(ut, ut.Level);
            }
        }
        /// <summary>
        /// True when any trader active on the current map has skill id 218; AssignUserTrader
        /// matches the same id to wake sleeping traders.
        /// </summary>
        public void UpdateTraderNeverSleep()
        {
            TraderNeverSleep = GetActiveUserTraderList(0, false).Any(x => x.TraderSkill != null
                && x.TraderSkill.SkillId == 218);
        }

        /// <summary>
        /// Steps backward through owned traders that hold no spot, wrapping at the ends. For
        /// [A,B,C], prev of B reverses to [C,B,A], skips to B and then one more, giving A; prev of
        /// A gives C. First throws if the list is empty or does not contain the trader.
        /// </summary>
        public UserTrader GetPrevDismissUserTrader(UserTrader userTrader)
        {
            var list = OwnedUserTraderList.Except(AllActiveUserTraderList);

            if (userTrader == list.First())
            {
                return list.Last();
            }

            return list.Reverse().SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        /// <summary>
        /// Forward counterpart: for [A,B,C], next of C wraps to A and next of A gives B.
        /// </summary>
        public UserTrader GetNextDismissUserTrader(UserTrader userTrader)
        {
            var list = OwnedUserTraderList.Except(AllActiveUserTraderList);

            if (userTrader == list.Last())
            {
                return list.First();
            }

            return list.SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        /// <summary>
        /// Built once from every world's spot list and then kept in step by the Add/Remove calls in
        /// AssignUserTrader and DismissUserTrader; empty spots (no matching user trader) are left
        /// out.
        /// </summary>
        public List<UserTrader> AllActiveUserTraderList
        {
            get
            {
                if (_allActiveUserTraderList == null)
                {
                    _allActiveUserTraderList = new List<UserTrader>();
                    foreach (var pair in WorldUserTraderSpotDictionary)
                    {
                        var spotList = pair.Value;
                        for (var i = 0; i < spotList.Count; i++)
                        {
                            var userTrader = GetUserTrader(spotList[i].UserTraderId);
                            if (userTrader != null)
                            {
                                _allActiveUserTraderList.Add(userTrader);
                            }
                        }
                    }
                }
                return _allActiveUserTraderList;
            }
        }

        /// <summary>
        /// Per-map cache of active traders; 0 means the current map. The cached list is rebuilt
        /// only when the map has no entry, or when changeWorld is set and the cached list is empty.
        /// Callers get the cached instance itself, so their Add/Remove calls change the cache
        /// directly.
        /// </summary>
        private List<UserTrader> GetActiveUserTraderList(int worldMapId = 0, bool changeWorld = false)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            if (_activeUserTraderByWorldMapDictionary == null)
            {
                _activeUserTraderByWorldMapDictionary = new Dictionary<int, List<UserTrader>>();
            }

            if (!_activeUserTraderByWorldMapDictionary.ContainsKey(worldMapId) || (changeWorld && (_activeUserTraderByWorldMapDictionary[worldMapId].Count == 0)))
            {
                var list = AllActiveUserTraderList.Where(x => GetUserTraderSpot(x, false) != null && GetUserTraderSpot(x, false).WorldMapId == worldMapId).ToList();
                if (list != null)
                {
                    _activeUserTraderByWorldMapDictionary[worldMapId] = list;
                }
                else
                {
                    _activeUserTraderByWorldMapDictionary[worldMapId] = new List<UserTrader>();
                }
            }
            return _activeUserTraderByWorldMapDictionary[worldMapId];
        }

        /// <summary>
        /// Steps backward through the current map's active traders ordered by spot number, wrapping
        /// from the first to the last.
        /// </summary>
        public UserTrader GetPrevActiveUserTrader(UserTrader userTrader)
        {
            var list = GetActiveUserTraderList(0, false).OrderBy(x => GetUserTraderSpot(x, false).Spot);

            if (userTrader == list.First())
            {
                return list.Last();
            }

            return list.Reverse().SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        /// <summary>
        /// Forward counterpart: from the highest spot it wraps to the lowest.
        /// </summary>
        public UserTrader GetNextActiveUserTrader(UserTrader userTrader)
        {
            var list = GetActiveUserTraderList(0, false).OrderBy(x => GetUserTraderSpot(x, false).Spot);

            if (userTrader == list.Last())
            {
                return list.First();
            }

            return list.SkipWhile(x => x.TraderId != userTrader.TraderId).Skip(1).First();
        }

        /// <summary>
        /// Returns null for unknown ids, so callers can test for a missing user trader.
        /// </summary>
        public UserTrader GetUserTrader(int userTraderId)
        {
            if (UserTraderDictionary.ContainsKey(userTraderId))
            {
                return UserTraderDictionary[userTraderId];
            }
            return null;
        }

        /// <summary>
        /// The buff is additive: base accuracy 0.6 with buff 0.1 gives 0.7.
        /// </summary>
        public float GetTraderAccuracy(UserTrader userTrader)
        {
            return TraderAccuracyBuff(userTrader) + userTrader.Accuracy;
        }

        /// <summary>
        /// The buff is a fractional multiplier: EarnCoin 100 with buff 0.25 gives 125.
        /// </summary>
        public float GetTraderEarnCoin(UserTrader userTrader, bool withBuff = true)
        {
            if (withBuff)
            {
                return userTrader.EarnCoin * (1 + TraderEarnCoinBuff(userTrader));
            }
            return userTrader.EarnCoin;
        }

        public UserTrader GetUserTraderByTraderId(int traderId)
        {
            if (TraderIdToUserTraderIdDictionary.ContainsKey(traderId))
            {
                return GetUserTrader(TraderIdToUserTraderIdDictionary[traderId]);
            }
            return null;
        }

        public UserTrader GetUserTraderBySpot(int spot)
        {
            // Looks up the spot with a world-map argument of 0 and returns the user trader in it.
            var userTraderSpot = this.GetUserTraderSpot(spot, 0);
            var trader = GetUserTrader(userTraderSpot.UserTraderId);
            return trader;
        }

        public bool TraderNeverSleep
        {
            get { return _TraderNeverSleep; }
            set { _TraderNeverSleep = value; }
        }

        /// <summary>
        /// Hiring reuses the unowned row that InitAddAllUserTrader created, resets its state and
        /// marks it owned. It persists the row and its level record, then places the trader in a
        /// free spot if one exists; otherwise the trader is owned but not placed. It also resets
        /// the player's trader sleep cooldown, records news, tasks and recommend/police updates,
        /// and commits everything with CommitUnitOfWork.
        /// </summary>
        public UserTrader CreateUserTrader(Trader trader)
        {
            lock (_traderInvestmentLock)
            {
                // The free spot is fetched before any state changes, so the trader is not yet in
                // the active lists when the spot is chosen.
                var freshSpot = GetFreshTraderSpot();

                var userTrader = GetUserTraderByTraderId(trader.TraderId);

                userTrader.ActionType = "Idle";
                userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
                userTrader.Level = 1;
                userTrader.EarnCoinRemainTime = trader.EarnCoinPeriod;
                userTrader.EarnLearningRemainTime = trader.EarnLearningPeriod;
                userTrader.IsNew = true;
                userTrader.IsOwned = true;
                userTrader.CurrentWorldMapId = GetCurrentWorldMapId();

                UpdateTraderInfo(userTrader, userTrader.Level);
                UserTraderDao.Save(userTrader);
                UserTraderLevelDao.Save(userTrader.UserTraderLevel);
                ResetOwnedList();

                UpdateTraderInfo(userTrader, userTrader.Level);

                UpdateTraderSkill(userTrader);

                if (freshSpot != null)
                {
                    freshSpot.Show = true;
                    AssignUserTrader(userTrader, freshSpot);
                }

                UserData.TraderSleepRemainTime = GetCurrentTraderConfig(false).TraderSleepCooldownTime;
                UserDataDao.Save(UserData);

                //2.0.0.0 신규 트레이더 뉴스
                if (trader.TraderGrade == "Normal")
                {
                    PushNews("EarnNormalTrader", false, trader.TraderId);
                }
                else if (trader.TraderGrade == "Premium")
                {
                    PushNews("EarnPremiumTrader", false, trader.TraderId);
                    TaskFullfill(TaskId.HirePremiumTrader);
                }
                TaskFullfill(TaskId.HireNewTrader, 0, 1);

                //추천 트레이더 뽑기
                foreach (var pair in UserRecommendTraderDictionary)
                {
                    // Only the first recommend entry for this trader is moved to cooldown.
                    if (trader.TraderId == pair.Value.TraderId)
                    {
                        UpdateRecommendTraderAction("Cooldown", pair.Value.UserRecommendTraderId);
                        break;
                    }
                }



                var recommendPolice = GetUserPolice();
                // The police count is refreshed only when the police record shows zero required
                // actives, zero remaining time and a "Cooldown" action.
                if (recommendPolice.RequireActiveCount == 0 &&
                    recommendPolice.ActionRemainTime ==0 &&
                    recommendPolice.ActionType == "Cooldown")
                {
                    RefreshPoliceCount(recommendPolice.UserPoliceId);
                }
                
                CommitUnitOfWork();
                return userTrader;
            }
        }

        /// <summary>
        /// Returns true only for a duplicate, where the trader is already owned and a gem payout is
        /// made. A newly hired trader returns false, and so does an unknown trader id, which does
        /// nothing.
        /// </summary>
        public bool GainTraderById(int traderId)
        {
            bool isGained = false;

            var userTrader = GetUserTraderByTraderId(traderId);
            if (userTrader != null)
            {
                if (!userTrader.IsOwned)
                {
                    CreateUserTrader(userTrader.Trader);
                }
                else
                {
                    isGained = true;
                    EarnGem(GeneralConfig.TokenGachaDuplicateGem);
                }
            }
            return isGained;
        }

        //코인소모방식이기 때문에 UI에서 항상 연산해서 처리해주도록.
        public long GetTraderNextUpgradeCost(UserTrader ut)
        {
            // A missing trader or missing next upgrade returns long.MaxValue, so any affordability
            // check fails. The cost is scaled by the buff factor, truncated toward zero and
            // floored at 1. For example 1000 * 0.8 gives 800, while 1 * 0.3 truncates to 0 and
            // becomes 1.
            if (ut == null || ut.NextTraderUpgrade == null)
            {
                return long.MaxValue;
            }

            float upgradeReduceBuff = GetTraderUpgradeReduceBuff(ut);

            var nextCost = (long)(ut.NextTraderUpgrade.UpgradeCurrencyCost * upgradeReduceBuff);

            if (nextCost <= 0)
            {
                nextCost = 1;
            }
            return nextCost;
        }


        /// <summary>
        /// Only step == 1 charges currency, priced at the single next-level cost; larger steps add
        /// levels with no charge here, and step &lt;= 0 does nothing. Level is read back from
        /// CurrentTraderUpgrade, so level + step must exist in the upgrade table for the current
        /// map.
        /// </summary>
        public void UpgradeUserTrader(UserTrader userTrader, int step = 1)
        {
            var loopCount = step;
            var cost = GetTraderNextUpgradeCost(userTrader);
            if (loopCount == 1)
            {
                if (!CanSpendCurrency(userTrader.NextTraderUpgrade.UpgradeCurrencyType, cost))
                {
                    return;
                }

                SpendCurrency(userTrader.NextTraderUpgrade.UpgradeCurrencyType, cost);

                UpdateStatsAction("TraderUpgradeCoinsSpent", cost);
            }

            if (loopCount > 0)
            {
                UpdateTraderInfo(userTrader, userTrader.Level + loopCount);
                UpdateAchievementAmount("TraderLevelUpCount", loopCount);
                UpdateAchievementAmount("TraderLevelUpCount2", loopCount);
                userTrader.Level = userTrader.CurrentTraderUpgrade.Level;

                UserTraderDao.Save(userTrader);
                UserTraderLevelDao.Save(userTrader.UserTraderLevel);

                TaskFullfill(TaskId.UpgradeTrader, userTrader.TraderId, userTrader.Level);
                TaskFullfill(TaskId.UpgradeAnyTrader, 0, userTrader.Level);
                TaskFullfill(TaskId.HaveLevelTraders10, 0, userTrader.Level);
                TaskFullfill(TaskId.HaveLevelTraders20, 0, userTrader.Level);
                TaskFullfill(TaskId.HaveLevelTraders30, 0, userTrader.Level);
                TaskFullfill(TaskId.HaveLevelTraders40, 0, userTrader.Level);
                TaskFullfill(TaskId.HaveLevelTraders50, 0, userTrader.Level);

                if (userTrader.Level >= userTrader.Trader.MaxLevel)
                {
                    // Counts owned traders whose GetMaxLevel() has reached their catalog MaxLevel
                    // and reports that count.
                    TaskFullfill(TaskId.UpgradeMaxTrader, 0,UserTraderList.Where(x => x.IsOwned && x.Trader != null && (x.Trader.MaxLevel <= x.GetMaxLevel())).Count());
                }
            }
        }

        /// <summary>
        /// Levels &lt;= 0 are treated as 1. Current and next upgrades come from the current world
        /// map, because GetTraderUpgrade gets worldMapId 0.
        /// </summary>
        private void UpdateTraderInfo(UserTrader userTrader, int level)
        {
            var newLevel = level > 0 ? level : 1;
            if (userTrader.Trader == null)
            {
                Debug.Log("trader id:" + userTrader.TraderId);
            }
            userTrader.CurrentTraderUpgrade = GetTraderUpgrade(userTrader.Trader.TraderRank, newLevel);
            userTrader.NextTraderUpgrade = GetNextTraderUpgrade(userTrader.Trader.TraderRank, newLevel);
        }

        public void ReadUserTrader(UserTrader userTrader)
        {
            // Saves only when the flag actually changes, so repeated reads cause no writes.
            if (userTrader.IsNew)
            {
                userTrader.IsNew = false;

                UserTraderDao.Save(userTrader);
            }
        }

        /// <summary>
        /// Frees the trader's spot, either on the current map or on any map when allTheWorld is
        /// set. It removes the trader from both active caches and then recomputes skill amounts,
        /// coin earnings and the never-sleep flag. Nothing happens if the trader holds no spot.
        /// When active is set, news and a stat are recorded as well.
        /// </summary>
        public void DismissUserTrader(UserTrader userTrader, bool active = true, bool allTheWorld = false)
        {
            lock (_traderInvestmentLock)
            {
                var userTraderSpot = GetUserTraderSpot(userTrader, allTheWorld);

                if (userTraderSpot != null)
                {
                    userTraderSpot.UserTrader = null;
                    userTraderSpot.UserTraderId = 0;
                    UserTraderSpotDao.Save(userTraderSpot);

                    AllActiveUserTraderList.Remove(userTrader);
                    GetActiveUserTraderList(0, false).Remove(userTrader);
                    UpdateTraderSkillAmount();
                    UpdateCurrentEarnCoin();

                    UpdateTraderNeverSleep();

                    if (active)
                    {
                        //Push News
                        PushNews("SendOnVacation", false, userTrader.Trader.TraderId);
                        UpdateStatsAction("NoPayLeaveCount", 1L);
                    }
                }
            }
        }

        /// <summary>
        /// The caches are updated before the skill, earnings and never-sleep recomputation, so
        /// those totals include the newly placed trader.
        /// </summary>
        public void AssignUserTrader(UserTrader userTrader, UserTraderSpot userTraderSpot)
        {
            lock (_traderInvestmentLock)
            {
                userTrader.ActionType = "Idle";
                userTrader.CurrentWorldMapId = GetCurrentWorldMapId();
                UpdateTraderInfo(userTrader, userTrader.Level);
                UserTraderDao.Save(userTrader);

                userTraderSpot.UserTrader = userTrader;
                userTraderSpot.UserTraderId = userTrader.UserTraderId;
                UserTraderSpotDao.Save(userTraderSpot);

                AllActiveUserTraderList.Add(userTrader);
                GetActiveUserTraderList(0, false).Add(userTrader);

                UpdateTraderSkillAmount();
                UpdateCurrentEarnCoin();
                UpdateTraderNeverSleep();

                // Placing a trader with skill 218 wakes every trader in "IdleSleep" on the current
                // map.
                if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 218)
                {
                    var traders = GetActiveUserTraderList(0, false).Where(x => x.ActionType == "IdleSleep");
                    foreach (var trader in traders)
                    {
                        WakeUpTrader(trader);
                    }
                }
            }
        }

        public float GetBuffJailTimeReduce(int targetTraderId)
        {
            var userTrader = GetUserTraderByTraderId(targetTraderId);
            return GetBuffJailTimeReduce(userTrader);
        }
        
        /// <summary>
        /// Returns a time multiplier: 1 plus the group reduction plus the trader's own skill 226
        /// amount as a fraction. A group value of 0.1 and an Amount of 20 give 1 + 0.1 + 0.2 = 1.3.
        /// Only a negative total is replaced by 0.01; a total of exactly 0 is returned as 0.
        /// </summary>
        public float GetBuffJailTimeReduce(UserTrader userTrader)
        {
            float reduceTime = GetGroupTraderJailTimeReduceSkillAmount();

            //순경자신
            if (userTrader != null && userTrader.TraderSkill != null
                && userTrader.TraderSkill.SkillId == 226)
            {
                reduceTime += userTrader.TraderSkill.Amount/100f;
            }

            reduceTime += 1;
            if (reduceTime < 0)
            {
                reduceTime = 0.01f;
            }
            return reduceTime;
        }

        public void JailUserTrader(UserTrader userTrader, int period)
        {
            float decreaseTime = GetBuffJailTimeReduce(userTrader);

            // The multiplied period is rounded up: 60 * 0.9 gives 54, and 61 * 0.95 = 57.95 gives
            // 58.
            userTrader.ActionRemainTime = (int)Math.Ceiling((period * decreaseTime));
            userTrader.ActionType = "Jail";
            UserTraderDao.Save(userTrader);
        }

        public void RescueUserTrader(UserTrader userTrader, int rescueGem, bool force = false)
        {
            // Acts only on jailed traders unless force is set; in that case the gem is spent and
            // the trader returns to Idle whatever its current action.
            if (userTrader.ActionType == "Jail" || force)
            {
                SpendGem(rescueGem);
                userTrader.ActionRemainTime = GetTraderAnimationTime("Idle");
                userTrader.ActionType = "Idle";

                UserTraderDao.Save(userTrader);
            }
        }
    }
}
