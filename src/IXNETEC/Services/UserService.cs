/*
 * Tracks the player's achievements, the bonuses granted by trader skills, and timed buffs. The
 * achievement, user-achievement, bubble-text and buff lists are loaded from their DAOs on first
 * access, kept in memory, edited there and saved back one record at a time. Achievement progress
 * is brought up to date at startup by InitCheckingAchievement. After that, UpdateAchievementAmount
 * and CollectUserAchievementReward change it under _achievementLock, and each tier reached is
 * reported to SocialService. UpdateTraderSkillAmount rebuilds the totals that the buff getters
 * read, so it must run before they are used. Buffs live in a fixed pool of slots filled out by
 * InitAddAllUserBuff, where BuffType "None" marks a free slot for AddUserBuff to claim under
 * _buffLock.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;
using System;
using UnityEngine;
using static TTB.Business.Translation;

namespace TTB.Services
{
    public partial class UserService
    {

        /// <summary>
        /// Creates the skill-total dictionaries, the lock objects and the starting values for this
        /// part of the service. UpdateTraderSkillAmount clears and refills these dictionaries on
        /// every call, so it relies on them already existing.
        /// </summary>
        public UserService()
        {
            earningAddAmount = new Dictionary<int, float>();
            groupEarningAddAmount = new Dictionary<int, float>();
            accuracyAddAmount = new Dictionary<int, float>();
            groupAccuracyAddAmount = new Dictionary<int, float>();
            learningAddAmount = new Dictionary<int, float>();
            tradingLearningAddAmount = new Dictionary<int, float>();
            groupTradingLearningAddAmount = new Dictionary<int, float>();

            _buffLock = new object();
            // The buff pool gets as many slots as the news record count; InitAddAllUserBuff pads
            // UserBuffList up to this number.
            BUFF_COUNT = NEWS_RECORD_COUNT;

            EasterEggNameList = new[] { EasterEggKingArthur };

            _indexChartMax = -1;
            _indexChartMin = -1;

            _playerInvestmentLock = new object();
            _traderInvestmentLock = new object();

            _maxLendPopularity = -1;
            _startRandomLenderIndex = -1;
            _minInterestPrice = int.MaxValue;
            _maxInterestPrice = -1;

            _mailLock = new object();
            NewsRecordQueue = new Queue<UserNewsRecord>();

            _npcLock = new object();

            _playerSkillLock = new object();

            _minTapSequence = -1;
            _maxTapSequence = -1;
            _startRandomIndex = -1;

            // Traditional Chinese is the starting language until it is changed elsewhere.
            _currentLang = Language.zhtw;

            _tutorialLock = new object();
            gameProgressLock = new object();
            _traderSleepLock = new object();
            _dbLock = new object();
            _statsLock = new object();
            _currencyLock = new object();
            _playerLock = new object();
            _achievementLock = new object();
        }

		/// <summary>
		/// Static, so one value is shared by every UserService instance.
		/// </summary>
		public static int UniqueIdTest = 1000;

        /// <summary>
        /// Static, unlike the per-instance locks created in the constructor, so it serializes work
        /// across all instances.
        /// </summary>
        private static object _massiveEarnCoinLock = new object();

        [Preload]
        public List<Achievement> AchievementList
        {
            get {
                // Loads every tier of every achievement once, then reuses the same list;
                // GetAchievement and InitAddAllUserAchievement search it in list order.
                if (_AchievementList == null) {
                    _AchievementList = AchievementDao.GetAll().ToList();
                }
                return _AchievementList;
            }
        }

        /// <summary>
        /// Returns the tier a user at the given rating is working toward. This is the first entry
        /// of the type, in list order, whose Rating is above the given one; if there is none, it
        /// falls back to the tier with exactly that rating, which is the highest tier already
        /// reached. With tiers rated 1, 2 and 3 in that order, rating 0 gives tier 1 and rating 3
        /// gives tier 3. A rating past the last tier, or an unknown type, gives null.
        /// </summary>
        public Achievement GetAchievement(string achievementType, int rating) {
            Achievement ach = AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Rating > rating);
            if (ach != null) {
                return ach;
            }
            return AchievementList.FirstOrDefault(x => x.AchievementType == achievementType && x.Rating == rating);
        }

        /// <summary>
        /// Matches on the display Title, not on the type, and returns null when no title matches.
        /// </summary>
        public Achievement GetAchievementByName(string name)
        {
            Achievement ach = AchievementList.FirstOrDefault(x => x.Title == name);
            if (ach != null)
            {
                return ach;
            }

            return null;
        }

        [Preload]
        public List<UserAchievement> UserAchievementList {
            get {
                // On first load, each stored progress record is linked to the tier it is working
                // toward for its current rating, the same way CollectUserAchievementReward relinks
                // it after a collect.
                if (_UserAchievementList == null) {
                    _UserAchievementList  = UserAchievementDao.GetAll().ToList();

                    foreach (UserAchievement ua in _UserAchievementList) {
                        ua.Achievement = GetAchievement(ua.AchievementType, ua.Rating);
                    }
                }

                return _UserAchievementList;
            }
        }

        /// <summary>
        /// Makes sure there is one progress record for each achievement type, starting at rating 0
        /// and amount 0. The catalog holds several tiers per type, but once the first tier of a
        /// type adds a record, the Any check skips the later tiers of that type.
        /// </summary>
        public void InitAddAllUserAchievement()
        {
            foreach (Achievement achievement1 in AchievementList)
            {
                Achievement achievement = achievement1;
                if (!UserAchievementList.Any(x => x.AchievementType == achievement.AchievementType))
                {
                    UserAchievement userAchievement = new UserAchievement {
                        AchievementType = achievement.AchievementType,
                        Rating = 0,
                        Amount = 0
                    };
                    // The record is persisted first and then added to the cached list, so the Any
                    // check sees it on the next loop pass.
                    UserAchievementDao.Create(userAchievement);
                    UserAchievementList.Add(userAchievement);
                    // Rating 0 links the record to the first tier of the type whose Rating is
                    // above 0.
                    userAchievement.Achievement = GetAchievement(userAchievement.AchievementType,userAchievement.Rating);
                }
            }
        }

        /// <summary>
        /// At startup, brings stored progress into line with what the player already owns. This
        /// covers collections, event gacha items, customizations and per-map coin highs that may
        /// have grown without going through UpdateAchievementAmount. A type only counts as newly
        /// reached when its progress crosses the goal here, and only then is it reported to
        /// SocialService.
        /// </summary>
        public void InitCheckingAchievement()
        {
            string [] checkTypes = new [] {"CollectTheme01", "CollectTheme02", "CollectTheme03", "CollectTheme04", "CollectTheme06",
                "EventId1", "EventId4", "CollectPlayerCustomization",
                "MaxCoinUS", "MaxCoinJapan", "MaxCoinSpooky", "MaxCoinEngland"
            };

            foreach (string type in checkTypes) {
                UserAchievement  ua = GetUserAchievement(type);

                // Types with no progress record, or whose record has no tier (for example past the
                // last tier), are skipped.
                if (ua != null && ua.Achievement != null) {
                    bool hasRecord = false;

                    if (AchievementType.IsCollectThemeType(type)) {
                        int themeId = AchievementType.GetCollectThemeId(type);

                        if (themeId > 0) {
                            int count = GetOwnedDecorationTheme(themeId);

                            // Only acts when the owned count has grown past the stored amount. The
                            // unlock fires when the player owns at least as many pieces as the
                            // theme contains; in every case the stored amount is raised to the
                            // owned count.
                            if (ua.Amount < count) {
                                if (GetDecorationCountByThemeId(themeId) <= count) {
                                    hasRecord = true;
                                    CheckAchievementUnlock(ua.Achievement.Title, ua.Achievement.Rating);
                                }

                                ua.Amount = count;
                                UserAchievementDao.Save(ua);
                            }
                        }
                    }
                    else if (AchievementType.IsEventType(type)) {
                        int eventId = AchievementType.GetEventId(type);

                        if (eventId > 0) {
                            int count = GetOwnedEventGachaCount(eventId);
                            if (ua.Amount < count) {
                                // Same rule as for themes, measured against the number of gacha
                                // items in the event.
                                if (GetEventGachaCountByEventId(eventId) <= count) {
                                    hasRecord = true;
                                    CheckAchievementUnlock(ua.Achievement.Title, ua.Achievement.Rating);
                                }

                                ua.Amount = count;
                                UserAchievementDao.Save(ua);
                            }

                        }
                    }
                    else if (type == "CollectPlayerCustomization") {
                        int count = GetOwnedPlayerCustom();

                        // The stored amount is capped at the tier goal. With a goal of 10, a
                        // stored 4 and 12 owned, it becomes 10 and is reported; with 8 owned it
                        // becomes 8 and nothing is reported.
                        if (ua.Amount < count) {
                            if (ua.Achievement.Amount < count) {
                                ua.Amount = ua.Achievement.Amount;
                                hasRecord = true;
                            }
                            else {
                                ua.Amount = count;
                            }
                            UserAchievementDao.Save(ua);
                        }
                    }
                    else if (AchievementType.IsMaxCoinType(type)) {
                        int worldMapId = 0;

                        // A map counts only once it is unlocked. A locked map leaves worldMapId at
                        // 0 and skips the check below.
                        if (type == "MaxCoinUS" && IsUnlockedWorldMap(1)) {
                            worldMapId = 1;
                        }
                        else if (type == "MaxCoinJapan" && IsUnlockedWorldMap(2)) {
                            worldMapId = 2;
                        }
                        else if (type == "MaxCoinSpooky" && IsUnlockedWorldMap(3)) {
                            worldMapId = 3;
                        }
                        else if (type == "MaxCoinEngland" && IsUnlockedWorldMap(5)) {
                            worldMapId = 5;
                        }

                        // Only a record still at rating 0 can be filled in. It jumps straight to
                        // the goal once the player's best coin total on that map reaches the goal.
                        if (worldMapId != 0 && ua.Rating == 0 && ua.Achievement.Amount <= GetPlayerMaxCoin(worldMapId)) {
                            ua.Amount = ua.Achievement.Amount;
                            hasRecord = true;

                            UserAchievementDao.Save(ua);
                        }
                    }

                    if (hasRecord && SocialService != null && !string.IsNullOrEmpty(ua.Achievement.SocialAchievementId)) {
                        string socialId = ua.Achievement.SocialAchievementId;

                        // The catalog's social id is turned into the platform id. An unmapped id
                        // gives an empty string, and the check below then skips the report.
                        socialId = GetGooglePlayAchievementId(ua.Achievement.SocialAchievementId);

                        Debug.Log("report achievement - " + socialId);

                        if (SocialService.Inited && !string.IsNullOrEmpty(socialId)) {
                            // A progress of 100 reports the achievement as fully complete.
                            SocialService.ReportAchievementProgress(socialId, 100);
                        }
                    }
                }
            }
        }

        public UserAchievement GetUserAchievement(string achievementType) {
            return UserAchievementList.FirstOrDefault(x => x.AchievementType == achievementType);
        }

        /// <summary>
        /// Adds progress for one achievement type under _achievementLock, so it cannot run at the
        /// same time as a reward collect. Only records whose current tier has NewPlayerOnly set are
        /// changed. How amount is used depends on the type: for coin-rate and max-coin types it is
        /// an absolute reading, for collections and events it is ignored in favour of recounting,
        /// and for every other type it is an increment.
        /// </summary>
        public void UpdateAchievementAmount(string achievementType, long amount) {
            lock (_achievementLock) {
                
                UserAchievement ua = GetUserAchievement(achievementType);

                if (ua != null && ua.Achievement != null && ua.Achievement.NewPlayerOnly) {
                    bool hasRecord = false;

                    if (achievementType == "CoinPerSecond" || achievementType == "CoinPerSecond2" || AchievementType.IsMaxCoinType(achievementType)) {
                        // Keeps a high-water mark: lower readings are ignored. With a goal of 1000
                        // and a stored 800, a reading of 1200 crosses the goal, so it is reported
                        // and stored as 1200.
                        if (ua.Amount < amount) {
                            if (ua.Amount < ua.Achievement.Amount && amount >= ua.Achievement.Amount) {
                                hasRecord = true;
                            }

                            ua.Amount = amount;
                        }
                    }
                    else if (AchievementType.IsCollectThemeType(achievementType)) {
                        int themeId = AchievementType.GetCollectThemeId(achievementType);

                        if (ua.Achievement != null && themeId > 0) {
                            // Progress is recounted from ownership on each call, so repeated calls
                            // for the same theme do not add up.
                            int count = GetOwnedDecorationTheme(themeId);

                            if (GetDecorationCountByThemeId(themeId) <= count) {
                                hasRecord = true;

                                CheckAchievementUnlock(ua.Achievement.Title, ua.Achievement.Rating);
                            }

                            ua.Amount = count;
                        }
                    }
                    else if (AchievementType.IsEventType(achievementType)) {
                        int eventId = AchievementType.GetEventId(achievementType);

                        if (ua.Achievement != null && eventId > 0) {
                            int count = GetOwnedEventGachaCount(eventId);
                            if (GetEventGachaCountByEventId(eventId) <= count) {
                                hasRecord = true;

                                CheckAchievementUnlock(ua.Achievement.Title, ua.Achievement.Rating);
                            }

                            ua.Amount = count;
                        }
                    }
                    else {
                        // Counts as reached only on the call that moves the amount from below the
                        // goal to at or above it. With a goal of 50, a stored 45 and an increment
                        // of 10, the new total is 55 and it is reported once; later increments
                        // stay above the goal and are not reported again.
                        if (ua.Amount < ua.Achievement.Amount && ua.Amount + amount >= ua.Achievement.Amount) {
                            hasRecord = true;

                            if (ua.Achievement.AchievementType == "CollectPlayerCustomization") {
                                CheckAchievementUnlock(ua.Achievement.Title, ua.Achievement.Rating);
                            }
                        }

                        ua.Amount += amount;
                    }

                    if (hasRecord && SocialService != null && !string.IsNullOrEmpty(ua.Achievement.SocialAchievementId)) {
                        string socialId = ua.Achievement.SocialAchievementId;

                        socialId = GetGooglePlayAchievementId(ua.Achievement.SocialAchievementId);

                        Debug.Log("report achievement - " + socialId);

                        if (SocialService.Inited) {
                            SocialService.ReportAchievementProgress(socialId, 100);
                        }
                    } 

                    // Saved whenever the record qualifies, even if no branch changed it.
                    UserAchievementDao.Save(ua);   
                }
            }
        }

        /// <summary>
        /// A reward can be collected while the record's rating is still below its linked tier's
        /// rating and the amount has reached that tier's goal. Achievement must be linked, or this
        /// throws.
        /// </summary>
        public bool CanCollectUserAchievementReward(UserAchievement userAchievement)
        {
            return userAchievement.Rating < userAchievement.Achievement.Rating && userAchievement.Amount >= userAchievement.Achievement.Amount;
        }

        /// <summary>
        /// Moves the record up one tier. The record is first relinked to the tier above the new
        /// rating, then the rating is raised. At rating 0, collecting links it to tier 2 and sets
        /// the rating to 1. At the last tier, GetAchievement returns that same tier, so once the
        /// rating equals it, CanCollectUserAchievementReward gives false.
        /// </summary>
        public void CollectUserAchievementReward(UserAchievement userAchievement)
        {
            lock (_achievementLock) {
                userAchievement.Achievement = GetAchievement(userAchievement.AchievementType, userAchievement.Rating + 1);
                userAchievement.Rating++;
                UserAchievementDao.Save(userAchievement);

                // Recomputed across every record, not only this one, because other tiers may still
                // be waiting to be collected.
                UserData.HasAchievementReward = UserAchievementList.Any(x => x.Amount >= x.Achievement.Amount && x.Rating < x.Achievement.Rating);
            }
        }

        /// <summary>
        /// Maps a catalog social achievement id to the id sent to the platform. Any id not listed
        /// returns an empty string.
        /// </summary>
        public string GetGooglePlayAchievementId(string socialAchievementId) {
            switch (socialAchievementId) {
                case "artifact_trade":
                    return "YOUR_ACHIEVEMENT_ID_ARTIFACT_TRADE";
                case "bonds_trade":
                    return "YOUR_ACHIEVEMENT_ID_BONDS_TRADE";
                case "stock_trade":
                    return "YOUR_ACHIEVEMENT_ID_STOCK_TRADE";
                case "coin_second_breakthrough":
                    return "YOUR_ACHIEVEMENT_ID_COIN_SECOND_BREAKTHROUGH";
                case "collect_coins":
                    return "YOUR_ACHIEVEMENT_ID_COLLECT_COINS";
                case "funiture_collector":
                    return "YOUR_ACHIEVEMENT_ID_FURNITURE_COLLECTOR";
                case "impress_investors":
                    return "YOUR_ACHIEVEMENT_ID_IMPRESS_INVESTORS";
                case "level_up_traders":
                    return "YOUR_ACHIEVEMENT_ID_LEVEL_UP_TRADERS";
                case "open_gift_mails":
                    return "YOUR_ACHIEVEMENT_ID_OPEN_GIFT_MAILS";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only events 1 and 4 have achievements; other ids and a null event do nothing. The event
        /// branch of UpdateAchievementAmount recounts owned items, so the increment of 1 does not
        /// decide the new amount.
        /// </summary>
        public void UpdateEventAchievement(EventData activeEventData) {
            if (activeEventData != null) {
                switch (activeEventData.EventId) {
                    case 1:
                        UpdateAchievementAmount("EventId1", 1);
                        break;
                    case 4:
                        UpdateAchievementAmount("EventId4", 1);
                        break;
                }
            }
        }

        [Preload]
        public List<BubbleText> BubbleTextList
        {
            get
            {
                if (_BubbleTextList == null)
                {
                    _BubbleTextList = BubbleTextDao.GetAll().ToList();
                }

                return _BubbleTextList;
            }
        }

        /// <summary>
        /// Picks a random line for the situation and speaker. Ordering by a fresh random value for
        /// each element shuffles the matches, and the first one is taken. If no line is specific to
        /// this trader, it falls back to the generic lines with TraderId 0, and returns null if
        /// neither exists. With the default traderId of 0, both queries are the same.
        /// </summary>
        public BubbleText GetBubbleText(string bubbleTextType, string bubbleCharacterType, int traderId = 0)
        {
            BubbleText bubbleText = BubbleTextList.Where(x => x.BubbleTextType == bubbleTextType && x.BubbleCharacterType == bubbleCharacterType && x.TraderId == traderId).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
            return bubbleText != null ? bubbleText : BubbleTextList.Where(x => x.BubbleTextType == bubbleTextType && x.BubbleCharacterType == bubbleCharacterType && x.TraderId == 0).OrderBy(x => UnityEngine.Random.value).FirstOrDefault();
        }

        #region Skill

        /// <summary>
        /// Rebuilds every total granted by trader skills from the active traders, then publishes
        /// them to the underscore fields read by the buff getters below. It must run again whenever
        /// the active traders or their skills change, or the getters keep the old totals.
        /// </summary>
        public void UpdateTraderSkillAmount()
        {
            giftBoxAddAmount = 0;
            coinTapAddAmount = 0;
            tapEventCooldownReduceAmount = 0;
            tapEventDurationAddAmount = 0;
            grpPoliceBribeChanceAmount = 0;
            traderChanceAddAmount = 0;
            grpFrenzyChanceAddAmount = 0;
            grpTraderJailTimeReduce = 0;
            playerSkillTimeReduceAmount = 0;
            grpMarginalBorrowAddAmount = 0;
            grpMarginalTradeCooldownReduceAmount = 0;
            gemTradingChanceIncrease = 0;
            earningAddAmount.Clear();
            groupEarningAddAmount.Clear();
            accuracyAddAmount.Clear();
            groupAccuracyAddAmount.Clear();
            learningAddAmount.Clear();
            tradingLearningAddAmount.Clear();
            groupTradingLearningAddAmount.Clear();
            groupTraderUpgradeCoinReduce = 0;

            // The group totals are indexed by trader rank and seeded with 0 for ranks 1 to 5. The
            // switch and the getters index them directly, so a trader whose rank falls outside 1
            // to 5 makes the indexer throw.
            for (int rank = 1; rank <= 5; rank++)
            {
                groupEarningAddAmount.Add(rank, 0);
                groupAccuracyAddAmount.Add(rank, 0);
                groupTradingLearningAddAmount.Add(rank, 0);
            }

            foreach (UserTrader ut in GetActiveUserTraderList())
            {
                TraderSkill ts = ut.TraderSkill;

                // Traders without a skill add nothing.
                if (ts == null)
                {
                    continue;
                }

                // Percentage skills are stored as whole numbers and divided by 100, so an Amount
                // of 15 adds 0.15. Skill ids not listed are ignored.
                switch (ts.SkillId)
                {
                    case 201:
                        // Per-trader totals are keyed by UserTraderId and added together, so each
                        // trader keeps their own bonus.
                        if (earningAddAmount.ContainsKey(ut.UserTraderId))
                        {
                            earningAddAmount[ut.UserTraderId] += ts.Amount / 100f;
                        }
                        else {
                            earningAddAmount.Add(ut.UserTraderId, ts.Amount / 100f);
                        }

                        break;
                    case 202:
                        giftBoxAddAmount += ts.Amount / 100f;
                        break;
                    case 203:
                        coinTapAddAmount += ts.Amount / 100f;
                        break;
                    case 204:
                        groupEarningAddAmount[ut.Trader.TraderRank] += ts.Amount / 100f;
                        break;
                    case 205:
                        if (accuracyAddAmount.ContainsKey(ut.UserTraderId))
                        {
                            accuracyAddAmount[ut.UserTraderId] += ts.Amount / 100f; 
                        }
                        else
                        {
                            accuracyAddAmount.Add(ut.UserTraderId, ts.Amount / 100f);
                        }
                        break;
                    case 206:
                        groupAccuracyAddAmount[ut.Trader.TraderRank] += ts.Amount / 100f;
                        break;
                    case 208:
                        if (learningAddAmount.ContainsKey(ut.UserTraderId))
                        {
                            learningAddAmount[ut.UserTraderId] += ts.Amount / 100f;
                        }
                        else
                        {
                            learningAddAmount.Add(ut.UserTraderId, ts.Amount / 100f);
                        }
                        break;
                    case 209:
                        groupTradingLearningAddAmount[ut.Trader.TraderRank] += ts.Amount / 100f;
                        break;
                    case 210:
                        if (tradingLearningAddAmount.ContainsKey(ut.UserTraderId))
                        {
                            tradingLearningAddAmount[ut.UserTraderId] += ts.Amount / 100f;
                        }
                        else
                        {
                            tradingLearningAddAmount.Add(ut.UserTraderId, ts.Amount / 100f);
                        }
                        break;
                    case 219:
                        // Taken as a positive whole number whatever its sign, so an Amount of -3
                        // still adds 3 to the reduction.
                        tapEventCooldownReduceAmount += Math.Abs((int)ts.Amount);
                        break;
                    case 220:
                        tapEventDurationAddAmount += (int)ts.Amount;
                        break;
                    case 221:
                        grpPoliceBribeChanceAmount += ts.Amount / 100f;
                        break;
                    case 223:
                        traderChanceAddAmount += ts.Amount / 100f;
                        break;
                    case 224:
                        grpFrenzyChanceAddAmount += ts.Amount / 100f;
                        break;
                    case 225:
                        grpTraderJailTimeReduce += ts.Amount / 100f;
                        break;
                    case 227:
                        playerSkillTimeReduceAmount += ts.Amount / 100f;
                        break;
                    case 234:
                        grpMarginalBorrowAddAmount += ts.Amount / 100f;
                        break;
                    case 235:
                        grpMarginalTradeCooldownReduceAmount += ts.Amount / 100f;
                        break;
                    case 236:
                        gemTradingChanceIncrease += ts.Amount / 100f;
                        break;
                    case 241:
                        // Added as stored, without the division by 100; GetTraderUpgradeReduceBuff
                        // subtracts this sum directly.
                        groupTraderUpgradeCoinReduce += ut.TraderSkill.Amount;
                        break;

                }
            }

            _giftBoxAddAmount = giftBoxAddAmount;
            _coinTapAddAmount = coinTapAddAmount;
            _earningAddAmount = earningAddAmount;
            _groupEarningAddAmount = groupEarningAddAmount;
            _accuracyAddAmount = accuracyAddAmount;
            _groupAccuracyAddAmount = groupAccuracyAddAmount;
            _learningAddAmount = learningAddAmount;
            _tradingLearningAddAmount = tradingLearningAddAmount;
            _groupTradingLearningAddAmount = groupTradingLearningAddAmount;
            _tapEventCooldownReduceAmount = tapEventCooldownReduceAmount;
            _tapEventDurationAddAmount = tapEventDurationAddAmount;
            _grpPoliceBribeChanceAmount = grpPoliceBribeChanceAmount;
            _traderChanceAddAmount = traderChanceAddAmount;
            _grpFrenzyChanceAddAmount = grpFrenzyChanceAddAmount;
            _grpTraderJailTimeReduce = grpTraderJailTimeReduce;
            _playerSkillTimeReduceAmount = playerSkillTimeReduceAmount;
            _grpMarginalBorrowAddAmount = grpMarginalBorrowAddAmount;
            _grpMarginalTradeCooldownReduceAmount = grpMarginalTradeCooldownReduceAmount;
            _gemTradingChanceIncrease = gemTradingChanceIncrease;
            _groupTraderUpgradeCoinReduce = groupTraderUpgradeCoinReduce;
        }

        /// <summary>
        /// A tap multiplier that starts at 1 and adds each bonus on top. With a trader bonus of
        /// 0.15, decoration skill 402 at 0.1 and no other bonuses, it comes to 1.25.
        /// </summary>
        public float CoinTapBuff
        {
            get
            {
                float amount = 1.0f;

                amount += GetMajotTradeBuffAmount();

                amount += _coinTapAddAmount;

                if (HasDecorationSkill(402))
                {
                    amount += GetDecorationSkillAmount(402);
                }

                if (HasPlayerCustomSkill(308))
                {
                    amount += GetPlayerCustomSkillAmount(308);
                }
                return amount;
            }
        }

        private float GetMajotTradeBuffAmount()
        {
            return GetUserSkillBuffAmount(KingArthurRewardTraderId);
        }

        /// <summary>
        /// Gives 0 unless the user owns the skill, it has a current upgrade and its action type is
        /// "Active". Normally it returns the upgrade Amount as a fraction, so 20 gives 0.2. With
        /// secValue set, it returns fixed values instead: 1 for skill 109, 0.05 for skill 110, and
        /// 0 for any other skill.
        /// </summary>
        private float GetUserSkillBuffAmount(int skillId, bool secValue = false)
        {
            float amount = 0;
            UserSkill us = GetUserSkill(skillId);

            if (us != null && us.CurrentSkillUpgrade != null && us.ActionType == "Active")
            {
                if (secValue)
                {
                    if (skillId == 109)
                    {
                        amount = 1;
                    }
                    else if (skillId == 110)
                    {
                        amount = 0.05f;
                    }
                }
                else
                {
                    amount = us.CurrentSkillUpgrade.Amount * 0.01f;
                }
            }

            return amount;
        }

        public float KatchingMomentBuff {
            get
            {
                float amount = 1.0f;

                amount += GetMajotTradeBuffAmount();
                  
                return amount;
            }
        }

        /// <summary>
        /// Returns an additive bonus starting at 0, not a multiplier starting at 1. The player's
        /// skills 108 and 110, this trader's own earning total, the total for the trader's rank and
        /// player custom skill 305 are all added together.
        /// </summary>
        public float TraderEarnCoinBuff(UserTrader userTrader) {
            float amount = 0;

            amount += GetUserSkillBuffAmount(108);
            amount += GetUserSkillBuffAmount(110);
            amount += _earningAddAmount.ContainsKey(userTrader.UserTraderId) ? _earningAddAmount[userTrader.UserTraderId] : 0;
            amount += _groupEarningAddAmount[userTrader.Trader.TraderRank];

            if (HasPlayerCustomSkill(305))
            {
                amount += GetPlayerCustomSkillAmount(305);
            }

            return amount;
        }

        public float TraderAccuracyBuff(UserTrader userTrader) {
            
            float amount = 0;

            amount += _accuracyAddAmount.ContainsKey(userTrader.UserTraderId) ? _accuracyAddAmount[userTrader.UserTraderId] : 0;
            amount += _groupAccuracyAddAmount[userTrader.Trader.TraderRank];
            // The decoration bonus is looked up for the trader's rank.
            amount += GetDecorationSkillAmount(405, userTrader.Trader.TraderRank);
            amount += GetUserSkillBuffAmount(110, true);

            // Daily bonus 503 counts only while a buff slot of that type exists.
            if (IsUserBuffExist("GrpTraderAccuracyIncrease"))
            {
                amount += GetDailyBonusSkillAmount(503);
            }

            return amount;
        }

        /// <summary>
        /// Starts at 1. When skill 109 is active, its secondary value adds a further 1, so a trader
        /// with a 0.1 learning bonus reaches 2.1.
        /// </summary>
        public float PassiveLearningBuff(UserTrader userTrader) {
            float amount = 1f;

            amount += _learningAddAmount.ContainsKey(userTrader.UserTraderId) ? _learningAddAmount[userTrader.UserTraderId] : 0;
            amount += GetUserSkillBuffAmount(109, true);

            return amount;
        }

        public float TradingLearningBuff(UserTrader userTrader, TraderInvestment traderInvestment)
        {
            float amount = 1f;

            amount += _tradingLearningAddAmount.ContainsKey(userTrader.UserTraderId) ? _tradingLearningAddAmount[userTrader.UserTraderId] : 0;
            amount += _groupTradingLearningAddAmount[userTrader.Trader.TraderRank];
            amount += GetUserSkillBuffAmount(109, true);

            return amount;
        }

        /// <summary>
        /// Returns a cost factor starting at 1. The trader's own skill 240 and the group skill 241
        /// total are subtracted as stored. An own 0.1 plus a group 0.2 gives 0.7, and the result
        /// never drops below 0.
        /// </summary>
        public float GetTraderUpgradeReduceBuff(UserTrader ut)
        {
            float amount = 1.0f;

            if (ut.TraderSkill != null && ut.TraderSkill.SkillId == 240) {
                amount -= ut.TraderSkill.Amount;
            }

            amount -= _groupTraderUpgradeCoinReduce;

            if (amount < 0.0f) {
                amount = 0.0f;
            }

            return amount;
        }

        /// <summary>
        /// Gives the summed trader gift-box bonus itself when it is positive, and 1 otherwise. A
        /// total of 0.2 returns 0.2, and no bonus returns 1.
        /// </summary>
        public float GiftBoxBuff
        {
            get
            {
                if (_giftBoxAddAmount > 0)
                {
                    return _giftBoxAddAmount;
                }

                return 1.0f;
            }
        }

        public int TapEventCooldownReduceAmount
        {
            get
            {
                // The decoration amount counts regardless of its sign, and the sum is cut to an
                // integer. A trader total of 3 plus a decoration amount of -2.5 gives 5.5, which
                // becomes 5.
                float amount = _tapEventCooldownReduceAmount + Math.Abs(GetDecorationSkillAmount(406));
                return (int)amount;
            }
        }

        public int TapEventDurationAddAmount
        {
            get
            {
                return _tapEventDurationAddAmount;
            }
        }

        public float GrpPoliceBribeChanceAmount
        {
            get
            {
                return _grpPoliceBribeChanceAmount;
            }
        }

        public float TraderChanceAddAmount
        {
            get
            {
                return _traderChanceAddAmount;
            }
        }

        public float GrpFrenzyChanceAddAmount
        {
            get
            {
                return _grpFrenzyChanceAddAmount;
            }
        }

        public float GrpTraderJailTimeReduce
        {
            get
            {
                return _grpTraderJailTimeReduce;
            }
        }

        public float PlayerSkillTimeReduceAmount
        {
            get
            {
                return _playerSkillTimeReduceAmount;
            }
        }

        /// <summary>
        /// Daily bonus 502 is added only while its buff slot exists, and the group trader total is
        /// always added.
        /// </summary>
        public float GetMarginalTradeBorrowBuffAmount()
        {
            float amount = 0;

            if (IsUserBuffExist("MarginalTradersBorrowAdd"))
            {
                amount += GetDailyBonusSkillAmount(502);
            }

            amount += _grpMarginalBorrowAddAmount;
            
            return amount;
        }

        public float GetMarginalTradingCooldownReduceAmount()
        {
            return _grpMarginalTradeCooldownReduceAmount;
        }

        public float GetGemTradingChance()
        {
            // The base chance is multiplied, not added to, so with no trader holding skill 236 the
            // chance is 0. A base of 0.05 with a total of 0.5 gives 0.025.
            float amount = GeneralConfig.BaseTraderGemTradeChance * _gemTradingChanceIncrease;
            return amount;
        }

        #endregion

        #region Buff

        [Preload]
        public List<UserBuff> UserBuffList
        {
            get
            {
                // Loads the slot pool once. Slots are reused in place by changing BuffType rather
                // than being removed.
                if (_UserBuffList == null)
                {
                    _UserBuffList = UserBuffDao.GetAll().ToList();
                }

                return _UserBuffList;
            }
        }

        public void InitAddAllUserBuff()
        {
            // Pads the pool up to BUFF_COUNT with free "None" slots. If the pool is already that
            // size or larger, missingCount is 0 or below and nothing is created.
            int missingCount = BUFF_COUNT - UserBuffList.Count();
            for (int index = 1; index <= missingCount; index++)
            {
                UserBuff userBuff = new UserBuff {
                    BuffType = "None"
                };
                UserBuffDao.Create(userBuff);
                UserBuffList.Add(userBuff);
            }
        }

        /// <summary>
        /// Fills the first free slot from a mail reward. If no slot is free, the buff is dropped
        /// without any error. For mail types other than the two listed, BuffType stays "None", so
        /// the slot still counts as free even though its time and amount were written.
        /// </summary>
        public void AddUserBuff(Mail mail)
        {
            lock (_buffLock)
            {
                UserBuff emptyBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");

                if (emptyBuff != null)
                {
                    emptyBuff.RemainTime = mail.Duration;
                    emptyBuff.Amount = mail.Amount;

                    switch (mail.MailType)
                    {
                        case "MajorTrade":
                            emptyBuff.BuffType = "MajorTrade";
                            break;
                        case "AutomatedTrading":
                            emptyBuff.BuffType = "AutomatedTrading";
                            break;
                    }

                    // Mail buffs are tied to the map the player is on now, so GetUserBuffAmount
                    // counts them only on that map.
                    emptyBuff.WorldMapId = GetCurrentWorldMapId();

                    UserBuffDao.Save(emptyBuff);

                    // Recalculates earnings so the new buff applies right away.
                    UpdateCurrentEarnCoin();
                }
            }
        }

        public void AddUserBuff(StoreProduct storeProduct)
        {
            lock (_buffLock)
            {
                UserBuff emptyBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");

                if (emptyBuff != null)
                {
                    emptyBuff.RemainTime = storeProduct.Duration;
                    emptyBuff.Amount = storeProduct.Amount;

                    switch (storeProduct.ProductType)
                    {
                        case "CoinHold":
                            emptyBuff.BuffType = "CoinHold";
                            break;
                        case "Overpowered":
                            emptyBuff.BuffType = "Overpowered";
                            break;
                    }

                    // A WorldMapId of 0 marks a buff for every map; GetUserBuffAmount counts these
                    // on any map.
                    emptyBuff.WorldMapId = 0;

                    UserBuffDao.Save(emptyBuff);

                    UpdateCurrentEarnCoin();
                }
            }
        }

        /// <summary>
        /// Daily bonus buffs never stack. If a slot of the same type exists, its time and amount
        /// are reset in place; otherwise the first free slot is used, and if none is free nothing
        /// happens.
        /// </summary>
        public void AddUserBuff(DailyBonus dailyBonus)
        {
            lock (_buffLock)
            {
                string buffType = null;

                switch (dailyBonus.RewardId)
                {
                    case 504:
                        buffType = "GrpPlayerInvestRefreshReduce";
                        break;
                    case 503:
                        buffType = "GrpTraderAccuracyIncrease";
                        break;
                    case 502:
                        buffType = "MarginalTradersBorrowAdd";
                        break;
                    case 501:
                        buffType = "GemRecoverReduce";
                        break;
                }

                UserBuff buff = UserBuffList.FirstOrDefault(x => x.BuffType == buffType);

                if (buff != null)
                {
                    // The reward's hours are turned into the unit RemainTime uses by multiplying
                    // by 3600, so 2 hours becomes 7200.
                    buff.RemainTime = GetDailyBonusSkillBuffHours(dailyBonus.RewardId) * 60 * 60;
                    buff.Amount = GetDailyBonusSkillAmount(dailyBonus.RewardId);
                    buff.WorldMapId = 0;
                    UserBuffDao.Save(buff);
                }
                else
                {
                    UserBuff emptyBuff = UserBuffList.FirstOrDefault(x => x.BuffType == "None");

                    if (emptyBuff != null)
                    {
                        emptyBuff.RemainTime = GetDailyBonusSkillBuffHours(dailyBonus.RewardId) * 60 * 60;
                        emptyBuff.Amount = GetDailyBonusSkillAmount(dailyBonus.RewardId);
                        emptyBuff.BuffType = buffType;
                        emptyBuff.WorldMapId = 0;
                        UserBuffDao.Save(emptyBuff);
                    }
                }
            }
        }

        /// <summary>
        /// True while any slot holds this type, whatever its map or remaining time.
        /// </summary>
        public bool IsUserBuffExist(string buffType)
        {
            return UserBuffList.Any(x => x.BuffType == buffType);
        }

        public float GetUserBuffAmount(string buffType)
        {
            // Sums every slot of the type that belongs to the current map or to all maps
            // (WorldMapId 0). Slots for other maps are left out.
            return UserBuffList.Where(x => x.BuffType == buffType && (x.WorldMapId == GetCurrentWorldMapId() || x.WorldMapId == 0)).Sum(x => x.Amount);
        }

        /// <summary>
        /// Scales the amount by daily bonus 504 and drops the fraction, so 100 at a factor of 0.8
        /// gives 80. It does not check whether that buff is active.
        /// </summary>
        public int GetBuffReducedRefreshAmount(int currentAmount)
        {
            return (int)(currentAmount*GetDailyBonusSkillAmount(504));
        }

        #endregion
    }
} 
