/*
 * Runs the trader side of the shared user service: each trader's idle, sleep, frenzy and stop
 * animation states, trader hiring through the weighted gacha, the per-world-map trader spots,
 * passive coin and learning income, the language setting with its translations, and tutorial
 * records. Most lookups are lazily built caches, filled from their DAO on first read and kept for
 * the service's lifetime, so changes must go through these methods to stay in sync with storage. A
 * trader's state advances only when its ActionRemainTime has run down to zero, and every state
 * change is saved at once through UserTraderDao. A spot is tied to a trader by UserTraderId and
 * also by a UserTrader reference that InitUserTraderSpot attaches, and the world-map checks depend
 * on that reference.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using TTB.Business;
using TTB.Models;
using UnityEngine.Purchasing;
using System.IO;
using SQLite4Unity3d;

namespace TTB.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Advances one trader's action state machine once its timer has run out. Disabled, awake,
        /// stop, frenzy, police-success and jail all return to IDLE with a fresh idle time. IDLE
        /// branches to sleep, frenzy or stop. Any other type, such as IDLE_SLEEP, falls through
        /// with no change but is still saved, so a sleeping trader stays asleep until WakeUpTrader
        /// is called.
        /// </summary>
        public void UpdateUserTraderAction(UserTrader userTrader)
        {
            // A positive remaining time means the current animation is still playing, so nothing
            // changes; zero or below lets the state advance.
            if (userTrader == null || userTrader.ActionRemainTime > 0)
            {
                return;
            }

            // Serialises the transition under the investment lock. The sleep branch takes
            // _traderSleepLock inside it, so the two locks are always taken in this order here.
            lock (_traderInvestmentLock)
            {
                switch (userTrader.ActionType)
                {
                    case "Disabled":
                        userTrader.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE);
                        userTrader.ActionType = UserTrader.IDLE;
                        break;
                    case UserTrader.IDLE:
                        // Sleep needs three things: the never-sleep flag off, the shared sleep
                        // countdown at 0, and the trader placed on the current world map. Setting
                        // the countdown below then blocks this branch for every trader until it is
                        // back at 0.
                        if ((!_TraderNeverSleep) && UserData.TraderSleepRemainTime == 0 && IsUserTraderInWorldMap(userTrader))
                        {
                            // start sleep
                            lock (_traderSleepLock)
                            {
                                UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
                                UserDataDao.Save(UserData);

                                // Sleep gets a zero timer on purpose, so each later call runs
                                // straight into the switch, finds no IDLE_SLEEP case and leaves
                                // the trader asleep.
                                userTrader.ActionRemainTime = 0;
                                userTrader.ActionType = UserTrader.IDLE_SLEEP;

                                UserPlayer.WalkUpFlag = false;
                            }
                        }
                        else
                        {
                            // 狂潮判斷
                            float frenzyChance = userTrader.Trader.TraderGrade == UserTrader.PREMIUM ? GetCurrentTraderConfig().PremiumFrenzyChance : GetCurrentTraderConfig().NormalFrenzyChance;
                            // The bonus is a fraction added to 1 and multiplied in. Example: a
                            // normal chance of 0.1, a group amount of 0.2 and skill 216 with
                            // Amount 30 give 0.2 + 0.3 = 0.5, so the chance becomes 0.1 × 1.5 =
                            // 0.15.
                            float frenzyChanceAmount = GetGroupFrenzyChanceAmount();
                            if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 216)
                            {
                                // 216 守護狂潮機率 (p%)
                                frenzyChanceAmount += userTrader.TraderSkill.Amount / 100.0f;
                            }
							// A zero or negative bonus leaves the configured chance as it is, so
							// the chance is never lowered by this code.
							if (frenzyChanceAmount > 0)
                            {
                                frenzyChance *= (1 + frenzyChanceAmount);
                            }
                            // Random.value is in [0, 1], so a chance of 1 or more always triggers
                            // a frenzy and a chance of 0 still can when the roll is exactly 0.
                            if (UnityEngine.Random.value <= frenzyChance)
                            {
                                //do frenzy action
                                int frenzyAnimTime = GetTraderAnimationTime(UserTrader.IDLE_FRENZY);
                                // Skill 215 stretches the frenzy duration by Amount percent and
                                // truncates the result: with the fixed 5-second frenzy and Amount
                                // 20, 5 × 1.2 = 6.
                                if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 215)
                                {
                                    // 215 主人的黃金”狂潮時間 (p%)
                                    userTrader.ActionRemainTime = (int)(frenzyAnimTime * (1.0f + userTrader.TraderSkill.Amount / 100.0f));
                                }
                                else
                                {
                                    userTrader.ActionRemainTime = frenzyAnimTime;
                                }

                                userTrader.ActionType = UserTrader.IDLE_FRENZY;
                            }
                            else
                            {
                                //do stop action
                                userTrader.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE_STOP);
                                userTrader.ActionType = UserTrader.IDLE_STOP;
                            }
                        }

                        break;
                    case UserTrader.IDLE_AWAKE:
                    case UserTrader.IDLE_STOP:
                        userTrader.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE);
                        userTrader.ActionType = UserTrader.IDLE;
                        break;
                    case UserTrader.IDLE_FRENZY:
                        // The end-of-frenzy bubble text is set before the trader returns to idle;
                        // TriggerTraderBubbleText ignores a null BubbleText, so a missing entry
                        // only skips the text.
                        TriggerTraderBubbleText(userTrader, GetBubbleText("FrenzyEnd", UserTrader.TRADER, userTrader.TraderId));
                        userTrader.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE);
                        userTrader.ActionType = UserTrader.IDLE;
                        break;
                    case UserTrader.POLICE_SUCCESS:
                        userTrader.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE);
                        userTrader.ActionType = UserTrader.IDLE;
                        break;
                    case UserTrader.JAIL:
                        userTrader.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE);
                        userTrader.ActionType = UserTrader.IDLE;
                        break;
                }
                // The save runs after every branch, including types that matched no case, so the
                // stored row always mirrors the in-memory trader.
                UserTraderDao.Save(userTrader);

            }
        }
        /// <summary>
        /// Stores the translated text of a bubble entry on the trader for later display; a null
        /// trader or entry makes this a no-op.
        /// </summary>
        private void TriggerTraderBubbleText(UserTrader ut, BubbleText bt)
        {
            if (bt != null && ut != null)
            {
                ut.TriggerBubbleText = GetTranslatedNewMessage(bt.BubbleTextKey);
            }
        }
        /// <summary>
        /// Gives the duration of an action. Unity's int Random.Range excludes its upper bound, so
        /// IDLE yields 6 or 7 and IDLE_STOP yields 3. Frenzy is a fixed 5, and any other type
        /// returns 0, so its next update comes at once.
        /// </summary>
        public int GetTraderAnimationTime(string actionType)
        {
            switch (actionType)
            {
                case UserTrader.IDLE:
                    return UnityEngine.Random.Range(6, 8);
                case UserTrader.IDLE_STOP:
                    return UnityEngine.Random.Range(3, 4);
                case UserTrader.IDLE_FRENZY:
                    return 5;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Only a sleeping trader is switched to IDLE_AWAKE, with a fixed 2-second timer, after
        /// which UpdateUserTraderAction sends it back to IDLE. The shared sleep countdown is reset
        /// to the full cooldown on every call, even for a trader that was not asleep.
        /// </summary>
        public void WakeUpTrader(UserTrader userTrader)
        {
            if (userTrader.ActionType == UserTrader.IDLE_SLEEP)
            {
                userTrader.ActionType = UserTrader.IDLE_AWAKE;
                // the animation time of IDLE_AWAKE
                userTrader.ActionRemainTime = 2;

                UserTraderDao.Save(userTrader);
            }

            UserData.TraderSleepRemainTime = GetCurrentTraderConfig().TraderSleepCooldownTime;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// get
        /// </summary>
        [Preload]
        public List<TraderGetcha> TraderGetchaList
        {
            // Built once from the DAO and reused, so rows changed in storage afterwards are not
            // seen.
            get
            {
                if (_TraderGetchaList == null)
                {
                    _TraderGetchaList = TraderGetchaDao.GetAll().ToList();
                }
                return _TraderGetchaList;
            }
        }
        // get new trader result
        public Trader HireTrader(string currencyType, long currencyAmount, ref int duplicateLearning, ref int duplicateToken, int specificTraderId = 0)
        {
            // before hire, cost
            SpendCurrency(currencyType, currencyAmount);

            Trader trader = null;

            // The first hire ignores the currency and the requested id and always grants the
            // configured first trader. It is counted as one coin gacha, which puts the coin gacha
            // count at 1 and triggers the rank-3-or-lower filter below.
            if (OwnedTraderCount == 0)
            {
                // initial trader
                trader = GetTrader(InitialConfig.FirstGetchaTraderId);
                CreateUserTrader(trader);
                UpdateStatsAction(UserStats.TRADER_COIN_GETCHA_COUNT, 1);
            }
            else if (specificTraderId > 0)
            {
                // specific trader
                trader = GetTrader(specificTraderId);

                // A requested trader is created only when it exists and is not owned yet. When it
                // is already owned, the Trader is still returned though no new user trader is
                // created.
                if (trader != null && (!GetUserTraderByTraderId(specificTraderId).IsOwned))
                {
                    UpdateStatsAction(UserStats.RECOMMEND_TRADER_GEM_COUNT, currencyAmount);
                    CreateUserTrader(trader);
                }
                else if (trader == null)
                {
                    Debug.LogWarning("specific trader with id " + specificTraderId + " does not exist");
                }
                else
                {
                    Debug.LogWarning("already owned trader with id " + specificTraderId);
                }
            }
            else
            {
                // chance trader
                float random = UnityEngine.Random.value;
                IEnumerable<TraderGetcha> chances = null;
                // While the coin gacha count is exactly 1, coin pulls only consider entries of
                // rank 3 or lower.
                if (currencyType == Currency.COIN && UserStats.TraderCoinGetchaCount == 1)
                {
                    chances = TraderGetchaList.Where(x => x.CurrencyType == currencyType && x.TraderRank <= 3);
                }
                else
                {
                    chances = TraderGetchaList.Where(x => x.CurrencyType == currencyType);
                }
                // Cumulative roll over the entries in list order: the roll is compared with each
                // entry's chance and, on a miss, that entry's base chance is subtracted before the
                // next one. Example: roll 0.5 with chances 0.3 then 0.4; the first misses, the
                // roll drops to 0.2, and the second hits. If all entries miss, trader stays null
                // and null is returned.
                foreach (TraderGetcha traderGetcha in chances)
                {
                    // check the chance affected by getcha add chance or not
                    float chance = traderGetcha.Chance;

                    // 只有寶石招攬會影響機率
                    if (traderGetcha.IsRank5() && currencyType == Currency.GEM)
                    {
                        float chanceAddAmount = TraderChanceAddAmount;

                        if (HasPlayerCustomSkill(302))
                        {
                            chanceAddAmount += GetPlayerCustomSkillAmount(302, traderGetcha.TraderRank);
                        }

                        if (HasDecorationSkill(407))
                        {
                            chanceAddAmount += GetDecorationSkillAmount(407, traderGetcha.TraderRank);
                        }

                        if (chanceAddAmount > 0)
                        {
                            chance *= 1 + chanceAddAmount;
                        }
                    }

                    if (random <= chance)
                    {
                        // The second argument tells the picker whether the owned count is still
                        // below the configured number of distinct traders.
                        trader = GetGetchaTrader(traderGetcha.TraderRank, (OwnedTraderCount < GeneralConfig.DistinctTraderCount));

                        // A duplicate pays out instead of creating a user trader: coin pulls give
                        // learning, gem pulls give tokens for rank 5 or 4 and learning otherwise.
                        // The hire tasks are still fulfilled, and the duplicate is returned
                        // without going through CreateUserTrader.
                        if (UserTraderList.Any(x => x.TraderId == trader.TraderId && x.IsOwned))
                        {
                            if (currencyType == Currency.COIN)
                            {
                                // 加入 Learning 
                                EarnCurrency(Currency.LEARNING, GeneralConfig.CoinGetchaDuplicateLearning);
                                duplicateLearning = GeneralConfig.CoinGetchaDuplicateLearning;

                                UpdateStatsAction(UserStats.TRADER_COIN_DUPLICATE_COUNT, 1);
                            }
                            else if (currencyType == Currency.GEM)
                            {
                                if (trader.TraderRank == 5)
                                {
                                    // 加入 Token
                                    EarnToken(GeneralConfig.FiveStarGemGachaDuplicateToken);
                                    duplicateToken = GeneralConfig.FiveStarGemGachaDuplicateToken;
                                }
                                else if (trader.TraderRank == 4)
                                {
                                    // 加入 Token
                                    EarnToken(GeneralConfig.FourStarGemGachaDuplicateToken);
                                    duplicateToken = GeneralConfig.FourStarGemGachaDuplicateToken;
                                }
                                else
                                {
                                    // 加入 Learning 
                                    EarnCurrency(Currency.LEARNING, GeneralConfig.GemGetchaDuplicateLearning);
                                    duplicateLearning = GeneralConfig.GemGetchaDuplicateLearning;
                                }

                                UpdateStatsAction(UserStats.TRADER_GEM_DUPLICATE_COUNT, 1);
                            }

                            if (trader.TraderGrade == UserTrader.PREMIUM)
                            {
                                TaskFullfill(TaskId.HirePremiumTrader, 0);
                            }

                            TaskFullfill(TaskId.HireNewTrader, 0);

                            return trader;
                        }

                        // Only a new, non-duplicate trader increments the per-currency gacha
                        // count, so duplicates do not move the coin count used by the first-pull
                        // rank filter.
                        if (currencyType == Currency.COIN)
                        {
                            UpdateStatsAction(UserStats.TRADER_COIN_GETCHA_COUNT, 1);
                        }
                        else if (currencyType == Currency.GEM)
                        {
                            UpdateStatsAction(UserStats.TRADER_GEM_GETCHA_COUNT, 1);
                        }

                        CreateUserTrader(trader);

                        return trader;
                    }
                    else
                    {
                        random -= traderGetcha.Chance;
                    }
                }
            }


            return trader;

        }
        /// <summary>
        /// dialog
        /// </summary>
        [Preload]
        public List<TraderDialog> TraderDialogList
        {
            // Loaded once and cached, like the gacha list.
            get
            {
                if (_TraderDialogList == null)
                {
                    _TraderDialogList = TraderDialogDao.GetAll().ToList();
                }
                return _TraderDialogList;
            }
        }
        /// <summary>
        /// Picks a random dialog for the trader and type by ordering the matches on a fresh random
        /// key and taking the first; returns null when nothing matches.
        /// </summary>
        public TraderDialog GetTraderDialog(int traderId, string traderDialogType)
        {
            return TraderDialogList.Where(x => x.TraderId == traderId && x.TraderDialogType == traderDialogType).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        /// <summary>
        /// trader spot
        /// </summary>
        [Preload]
        public Dictionary<int, List<UserTraderSpot>> WorldUserTraderSpotDictionary
        {
            // Groups every stored spot by WorldMapId on first read. Later spots must be added
            // through CreateUserTraderSpot, which writes to both the DAO and this dictionary.
            get
            {
                if (_worldUserTraderSpotDictionary == null)
                {
                    _worldUserTraderSpotDictionary = new Dictionary<int, List<UserTraderSpot>>();
                    IEnumerable<UserTraderSpot> list = UserTraderSpotDao.GetAll();
                    foreach (UserTraderSpot x in list)
                    {
                        if (!_worldUserTraderSpotDictionary.ContainsKey(x.WorldMapId))
                        {
                            _worldUserTraderSpotDictionary[x.WorldMapId] = new List<UserTraderSpot>();
                        }
                        _worldUserTraderSpotDictionary[x.WorldMapId].Add(x);
                    }
                }
                return _worldUserTraderSpotDictionary;
            }
        }
        /// <summary>
        /// A map id of 0 means the current world map. The cached list itself is returned, not a
        /// copy, so changes made by callers show up in the cache; a map with no spots gives null.
        /// </summary>
        public List<UserTraderSpot> GetUserTraderSpotList(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            if (WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
            {
                return WorldUserTraderSpotDictionary[worldMapId];
            }

            return null;
        }
        private bool IsCurrentUserTraderSpotListExist()
        {
            return WorldUserTraderSpotDictionary.ContainsKey(GetCurrentWorldMapId());
        }
        /// <summary>
        /// A fresh spot is the first on the current map with no trader assigned and not shown yet;
        /// null when the map has no spots or all are taken.
        /// </summary>
        public UserTraderSpot GetFreshTraderSpot()
        {
            if (IsCurrentUserTraderSpotListExist())
            {
                return GetUserTraderSpotList().FirstOrDefault(x => x.UserTraderId == 0 && !x.Show);
            }
            return null;
        }
        /// <summary>
        /// Finds a spot on a map by its index; with several entries sharing an index, the first in
        /// stored order wins.
        /// </summary>
        public UserTraderSpot GetUserTraderSpot(int spot, int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }

            if (WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
            {
                return GetUserTraderSpotList(worldMapId).FirstOrDefault(x => x.Spot == spot);
            }

            return null;
        }
        /// <summary>
        /// Finds the spot that holds this trader by UserTraderId, either on the current map only
        /// or, when allTheWorld is set, on every map in dictionary order, returning the first
        /// match.
        /// </summary>
        public UserTraderSpot GetUserTraderSpot(UserTrader userTrader, bool allTheWorld = false)
        {
            if (userTrader == null)
            {
                return null;
            }

            if (allTheWorld)
            {
                foreach (KeyValuePair<int, List<UserTraderSpot>> rt in WorldUserTraderSpotDictionary)
                {
                    List<UserTraderSpot> list = rt.Value;
                    UserTraderSpot uts = list.FirstOrDefault(x => x.UserTraderId == userTrader.UserTraderId);
                    if (uts != null)
                    {
                        return uts;
                    }
                }
            }
            else
            {
                if (IsCurrentUserTraderSpotListExist())
                {
                    return GetUserTraderSpotList().FirstOrDefault(x => x.UserTraderId == userTrader.UserTraderId);
                }
            }

            return null;
        }
        /// <summary>
        /// Creates an empty, hidden spot, saves it, and adds it to the cached list so the cache and
        /// storage stay in step. No check stops a second spot with the same index.
        /// </summary>
        public void CreateUserTraderSpot(int spotIndex, int worldMapId)
        {
            if (!WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
            {
                WorldUserTraderSpotDictionary[worldMapId] = new List<UserTraderSpot>();
            }

            var ut = new UserTraderSpot() { UserTraderId = 0, Spot = spotIndex, Show = false, WorldMapId = worldMapId };

            UserTraderSpotDao.Create(ut);
            WorldUserTraderSpotDictionary[worldMapId].Add(ut);
        }
        /// <summary>
        /// Marks every spot of the map as shown and saves each one; a map with no spots is left
        /// alone.
        /// </summary>
        public void ShowAllSpot(int worldMapId = 0)
        {
            if (worldMapId == 0)
            {
                worldMapId = GetCurrentWorldMapId();
            }
            if (WorldUserTraderSpotDictionary.ContainsKey(worldMapId))
            {
                for (int i = 0; i < WorldUserTraderSpotDictionary[worldMapId].Count; i++)
                {
                    WorldUserTraderSpotDictionary[worldMapId][i].Show = true;
                    UserTraderSpotDao.Save(WorldUserTraderSpotDictionary[worldMapId][i]);
                }
            }
        }
        /// <summary>
        /// With init set, first attaches each spot's UserTrader object, sets its current map and
        /// refreshes its level info. Spots whose trader id no longer resolves are cleared to 0 and
        /// saved. Spots 1 to MaxTraderSpot are then made sure to exist on the current map only:
        /// with a maximum of 5 and spots 1, 2 and 4 present, spots 3 and 5 are created.
        /// </summary>
        public void InitUserTraderSpot(bool init = false)
        {
            //If most recent instance, needs init
            if (init)
            {
                //for new instance , lGet usertrader first
                foreach (KeyValuePair<int, List<UserTraderSpot>> rt in WorldUserTraderSpotDictionary)
                {
                    List<UserTraderSpot> list = rt.Value;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].UserTraderId > 0)
                        {
                            list[i].UserTrader = GetUserTrader(list[i].UserTraderId);
                            if (list[i].UserTrader != null)
                            {
                                list[i].UserTrader.CurrentWorldMapId = rt.Key;
                                UpdateTraderInfo(list[i].UserTrader, list[i].UserTrader.Level);
                            }
                            else
                            {
                                list[i].UserTraderId = 0;
                                UserTraderSpotDao.Save(list[i]);
                            }
                        }
                    }
                }
            }
            for (int h = 1; h <= GeneralConfig.MaxTraderSpot; h++)
            {
                UserTraderSpot uts = GetUserTraderSpot(h);
                if (uts == null)
                {
                    CreateUserTraderSpot(h, GetCurrentWorldMapId());
                }
            }
        }
        public int GetCurrentActiveUserTraderCount()
        {
            return GetActiveUserTraderList().Count;
        }
        /// <summary>
        /// Compares each spot's attached UserTrader object rather than its id, so the result
        /// depends on the references that InitUserTraderSpot set up. It returns false when the map
        /// has no spots.
        /// </summary>
        public bool IsUserTraderInWorldMap(UserTrader ut, int worldMapId = 0)
        {
            List<UserTraderSpot> list = GetUserTraderSpotList(worldMapId);
            if (list == null)
            {
                return false;
            }

            return list.Any(x => x.UserTrader == ut);
        }
        /// <summary>
        /// Scans only owned world maps, in dictionary order, and returns 0 when the trader sits on
        /// none of them.
        /// </summary>
        public int GetWordlMapIdByUserTrader(UserTrader ut)
        {
            foreach (KeyValuePair<int, UserWorldMap> rt in UserWorldMapDictionary)
            {
                if (rt.Value.IsOwned)
                {
                    bool check = IsUserTraderInWorldMap(ut, rt.Key);
                    if (check)
                    {
                        return rt.Key;
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// A trader on the current map pays into the live coin total and records the amount on the
        /// trader. A trader on another owned map credits that map's stored coin instead. A trader
        /// on no owned map earns nothing.
        /// </summary>
        public void TraderPassiveEarnCoin(UserTrader userTrader, int amount)
        {
            if (IsUserTraderInWorldMap(userTrader))
            {
                EarnCoin(amount, true);
                userTrader.TriggerEarnCoin = amount;
            }
            else
            {
                // found the trader in which worldMap
                int worldMapId = GetWordlMapIdByUserTrader(userTrader);
                if (worldMapId > 0)
                {
                    UpdateCurrentCoin(amount, worldMapId);
                }
            }
        }
        /// <summary>
        /// Works like the coin path, but for learning: the current map pays live and records the
        /// amount on the trader, another owned map is credited through UpdateCurrentLearning, and
        /// otherwise nothing is paid.
        /// </summary>
        public void TraderPassiveEarnLearning(UserTrader userTrader, int amount)
        {
            if (IsUserTraderInWorldMap(userTrader))
            {
                EarnLearning(amount);
                userTrader.TriggerEarnLearning = amount;
            }
            else
            {
                // found the trader in which worldMap
                int worldMapId = GetWordlMapIdByUserTrader(userTrader);
                if (worldMapId > 0)
                {
                    UpdateCurrentLearning(amount, worldMapId);
                }
            }
        }
        /// <summary>
        /// translation
        /// </summary>
        [Preload]
        private Dictionary<string, TranslationData> TranslationNewDictionary
        {
            // Rows sharing a Key are merged into one TranslationData, which holds each language's
            // text for that key.
            get
            {
                if (_translationNewDictionary == null)
                {
                    _translationNewDictionary = new Dictionary<string, TranslationData>();
                    IEnumerable<TranslationNew> list = TranslationDao.GetAllNew();
                    foreach (TranslationNew x in list)
                    {
                        if (!_translationNewDictionary.ContainsKey(x.Key))
                        {
                            _translationNewDictionary[x.Key] = new TranslationData();
                        }
                        _translationNewDictionary[x.Key].AddTranslation(x);
                    }
                }
                return _translationNewDictionary;
            }
        }
        /// <summary>
        /// Counts owned traders by grade. Every owned trader needs its Trader loaded for the grade
        /// check.
        /// </summary>
        public int OwnedNormalTraderCount
        {
            get
            {
                return OwnedUserTraderList.Count(x => x.Trader.TraderGrade == UserTrader.NORMAL);
            }
        }
        public int OwnedPremiumTraderCount
        {
            get
            {
                return OwnedUserTraderList.Count(x => x.Trader.TraderGrade == UserTrader.PREMIUM);
            }
        }
        /// <summary>
        /// Clears the old list before dropping it, so a caller still holding the earlier reference
        /// sees it empty rather than stale; the next read rebuilds it from UserTraderDictionary.
        /// </summary>
        private void ResetOwnedList()
        {
            if(_ownedList != null)
            {
                _ownedList.Clear();
            }
            _ownedList = null;
        }
        /// <summary>
        /// Cached snapshot of owned traders. Code that changes IsOwned must call ResetOwnedList, as
        /// the unlock methods do, or OwnedTraderCount and the grade counts go stale.
        /// </summary>
        public List<UserTrader> OwnedUserTraderList
        {
            get
            {
                if (_ownedList == null)
                {
                    _ownedList =  UserTraderDictionary.Values.Where(x => x.IsOwned).ToList();
                }
                return _ownedList;
            }
        }

        public int OwnedTraderCount
        {
            get { return OwnedUserTraderList.Count; }
        }

        /// <summary>
        /// Grants every unowned trader in a fresh idle state at level 1, with no map and full earn
        /// timers. It saves both the trader and its level row, then resets the owned cache so the
        /// counts include them.
        /// </summary>
        public void UnlockAllTrader()
        {
            foreach (UserTrader ut in UserTraderList.Where(x => !x.IsOwned))
            {
                ut.ActionType = UserTrader.IDLE;
                ut.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE);
                ut.CurrentWorldMapId = 0;
                ut.Level = 1;
                ut.EarnCoinRemainTime = ut.Trader.EarnCoinPeriod;
                ut.EarnLearningRemainTime = ut.Trader.EarnLearningPeriod;

                ut.IsOwned = true;

                UserTraderDao.Save(ut);
                UserTraderLevelDao.Save(ut.UserTraderLevel);
            }
            ResetOwnedList();
        }

        /// <summary>
        /// Same reset and save as UnlockAllTrader, but traders flagged as event items are skipped.
        /// </summary>
        public void UnlockAllTraderExceptEvent()
        {
            foreach (UserTrader ut in UserTraderList.Where(x => !x.IsOwned && !IsEventItem(Item.TRADER, x.Trader.TraderId)))
            {
                ut.ActionType = UserTrader.IDLE;
                ut.ActionRemainTime = GetTraderAnimationTime(UserTrader.IDLE);
                ut.CurrentWorldMapId = 0;
                ut.Level = 1;
                ut.EarnCoinRemainTime = ut.Trader.EarnCoinPeriod;
                ut.EarnLearningRemainTime = ut.Trader.EarnLearningPeriod;

                ut.IsOwned = true;

                UserTraderDao.Save(ut);
                UserTraderLevelDao.Save(ut.UserTraderLevel);
            }
            ResetOwnedList();
        }

        /// <summary>
        /// On first run the language follows the system setting: Traditional or Simplified Chinese
        /// map directly, Japanese applies only under one application skin, and anything else falls
        /// back to English. That choice is saved. Later runs read the stored enum integer back
        /// without saving again: 2 becomes zhtw, 3 zhcn, 4 jp, and any other value en.
        /// </summary>
        public void InitLanguage()
        {
            if (!PlayerPrefs.HasKey(Translation.KEY_LANGUAGE_SETTING))
            {
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    SetLang(Translation.Language.zhtw);
                }
                else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    SetLang(Translation.Language.zhcn);
                }else if((Melsatra.ApplicationDetails.CurrentSkin == Melsatra.ApplicationDetails.Skin.Naver) && Application.systemLanguage == SystemLanguage.Japanese)
                {
                    SetLang(Translation.Language.jp);
                }
                else
                {
                    SetLang(Translation.Language.en);
                }
            }
            else
            {
                int lang = PlayerPrefs.GetInt(Translation.KEY_LANGUAGE_SETTING);
                if (lang == 2)
                {
                    SetLang(Translation.Language.zhtw, false);
                }
                else if (lang == 3)
                {
                    SetLang(Translation.Language.zhcn, false);
                }
                else if(lang == 4)
                {
                    SetLang(Translation.Language.jp, false);
                }
                else
                {
                    SetLang(Translation.Language.en, false);
                }
            }
            
        }
        /// <summary>
        /// Looks up the text for the current language; an unknown key gives an empty string rather
        /// than null.
        /// </summary>
        public string GetTranslatedNewMessage(string key)
        {
            if (TranslationNewDictionary.ContainsKey(key))
            {
                return TranslationNewDictionary[key].GetTranslatedMessage(_currentLang);
            }
            return string.Empty;
        }
		/// <summary>
		/// Gives fixed strings per language and does not use the translation table; unknown
		/// languages fall back to English.
		/// </summary>
		public string GetInitLoadingMessage(){
            switch(_currentLang){
			    case Translation.Language.en:
				    return "Loading...";
			    case Translation.Language.zhcn:
				    return "载入中...";
			    case Translation.Language.zhtw:
				    return "載入中...";
                case Translation.Language.jp:
                    return "ロード中...";
			    default:
				    return "Loading...";
            }
		}
        /// <summary>
        /// Does nothing when the language is unchanged. With save set, it writes the enum's integer
        /// value to PlayerPrefs and flushes it, which InitLanguage reads back.
        /// </summary>
        public void SetLang(Translation.Language lang, bool save=true)
        {
            if(_currentLang != lang)
            {
                _currentLang = lang;
                if (save)
                {
                    PlayerPrefs.SetInt(Translation.KEY_LANGUAGE_SETTING, (int) _currentLang);
                    PlayerPrefs.Save();
                }
            }
        }
        public Translation.Language GetLang()
        {
            return _currentLang;
        }

        /// <summary>
        /// Font scale for the current language: Japanese text is drawn at 0.9 and every other
        /// language at 1.
        /// </summary>
        public float GetTranslationFontSizeRatio()
        {
            switch (_currentLang)
            {
                case Translation.Language.en:
                    return 1;
                case Translation.Language.zhcn:
                    return 1;
                case Translation.Language.zhtw:
                    return 1;
                case Translation.Language.jp:
                    return 0.9f;
                default:
                    return 1;
            }
        }
        public bool IsEnglish()
        {
            return (_currentLang == Translation.Language.en);
        }

        /// <summary>
        /// UserTutorial 
        /// </summary>
        [Preload]
        public Dictionary<string, UserTutorial> UserTutorialDictionary
        {
            // ToDictionary throws on a repeated TutorialName, so stored tutorial names must be
            // unique.
            get
            {
                if (_UserTutorialDictionary == null)
                {
                    _UserTutorialDictionary = UserTutorialDao.GetAll().ToDictionary(x => x.TutorialName, x => x);
                }
                return _UserTutorialDictionary;
            }
        }
        /// <summary>
        /// Returns the cached record for the name, or null when the tutorial has no stored record.
        /// </summary>
        public UserTutorial GetUserTutorial(string tutorialName)
        {
            if (UserTutorialDictionary.ContainsKey(tutorialName))
            {
                return UserTutorialDictionary[tutorialName];
            }
            return null;
        }
    }
}
