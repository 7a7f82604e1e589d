/*
 * Part of the partial UserService. It picks and claims daily login bonuses, reads the decoration
 * catalog, tracks which decorations the player owns and which one fills each slot on each world
 * map, keeps skill totals for the placed decorations, grants a trader when a special name is
 * entered, and groups event gacha data. Most collections load lazily from their DAOs on first
 * access and are then cached in backing fields. Daily bonus methods need a positive timestamp
 * passed to InitDailyBonusTimestamp first. ClaimDailyBonus writes the collected group, day and
 * timestamp back to UserData. AssignUserDecoration moves skill amounts in
 * DecorateSkillIdDictionary when a slot changes, and InitUserDecorationType rebuilds those totals
 * after creating missing slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TTB.Models;
using TTB.Business;
using System;
using TTB.Managers;

namespace TTB.Services {
    public partial class UserService {
        #region Daily Bonus
        /// <summary>
        /// Zero or negative timestamps are ignored. Until a positive one arrives,
        /// GotDailyBonusTimestamp stays false, GetNextClaimableDailyBonus returns null and
        /// GetDailyBonusRemainingSeconds returns -1.
        /// </summary>
        public void InitDailyBonusTimestamp(long timestamp) {
            if (timestamp > 0) {
                _dailyBonustimestamp = timestamp;
                GotDailyBonusTimestamp = true;
            }
        }

        public bool GotDailyBonusTimestamp { get; private set; }

        /// <summary>
        /// Returns null until a timestamp has been received. The same timestamp is later saved as
        /// the collect time by ClaimDailyBonus.
        /// </summary>
        public DailyBonus GetNextClaimableDailyBonus() {
            if (!GotDailyBonusTimestamp) {
                return null;
            }
            return GetNextClaimableDailyBonus(_dailyBonustimestamp);
        }
        /// <summary>
        /// Returns null when group id is nonzero and no calendar day has passed since the last
        /// collect. In that case the bonus for today has already been taken.
        /// </summary>
        DailyBonus GetNextClaimableDailyBonus(long currentTimestamp) {
            DateTime currentTime = UnixTimeStampToDateTime(currentTimestamp);
            DateTime pendingTime = UnixTimeStampToDateTime(UserData.DailyBonusLastCollectTimestamp);

            // Days are counted between local calendar dates, not 24-hour periods. A collect at
            // 23:50 and a check at 00:10 the next day give elapsedDay 1.
            int elapsedDay = (int)currentTime.Date.Subtract(pendingTime.Date).TotalDays;

            bool belongsCurrentGroup = true;

            DailyBonus nextDailyBonus = null;

            // A group id of 0 in UserData means nothing has been collected yet, so day 1 of group
            // 1 is offered whatever the elapsed time.
            if (UserData.DailyBonusCurrentGroupId == 0) {
                nextDailyBonus = GetFirstDailyBonus();
                if (nextDailyBonus == null) {
                    Debug.LogError("First time load daily bonus can not find group 1");
                }
            } else if (elapsedDay >= 1) {
                // The next bonus is the day after the last collected day in the same group. For
                // example, last day 3 in group 2 looks for group 2, day 4. When no such row
                // exists, the group is treated as finished.
                var potentialDailyBonus = DailyBonusList.Where(x => (x.GroupId == UserData.DailyBonusCurrentGroupId && x.Day == (UserData.DailyBonusLastCollectDay + 1))).FirstOrDefault();
                if (potentialDailyBonus != null) {
                    // If user log in within consecutive days range
                    if (belongsCurrentGroup) {
                        nextDailyBonus = potentialDailyBonus;
                    } else {
                        // Else if user did not log in within cosecutive days, reset daily bonus day to day 1 with current group
                        nextDailyBonus = DailyBonusList.Where(x => (x.GroupId == UserData.DailyBonusCurrentGroupId && x.Day == 1)).FirstOrDefault();
                        if (nextDailyBonus == null) {
                            Debug.LogError("Non Sequential log in daily bonus but can not find the current bonus group day 1");
                        }
                    }
                } else {
                    // Current group is complete, move to next group
                    var nextGroupId = GetNextDailyBonusGroup(UserData.DailyBonusCurrentGroupId);
                    nextDailyBonus = DailyBonusList.Where(x => (x.GroupId == nextGroupId && x.Day == 1)).FirstOrDefault();
                    if (nextDailyBonus == null) {
                        Debug.LogError("Start next daily bonus group but can not find day 1");
                    }
                }
            }

            return nextDailyBonus;
        }

        /// <summary>
        /// Loaded once from DailyBonusDao on first access and reused after that. Every daily bonus
        /// lookup in this class queries this sequence.
        /// </summary>
        public IEnumerable<DailyBonus> DailyBonusList {
            get {
                if (_dailyBonusList == null) {
                    _dailyBonusList = DailyBonusDao.GetAll();
                }
                return _dailyBonusList;
            }
        }

        /// <summary>
        /// Returns groupId + 1 if any bonus row has that group, otherwise 1. With groups 1 to 3,
        /// passing 3 gives 1, and passing 0 gives 1.
        /// </summary>
        public int GetNextDailyBonusGroup(int groupId) {
            return DailyBonusList.Select(x => x.GroupId).Contains(groupId + 1) ? (groupId + 1) : 1;
        }

        /// <summary>
        /// Grants the reward for the bonus's RewardType and fills a DailyBonusClaimResult for
        /// display. Success becomes false only when a PlayerCustom or Trader reward cannot be
        /// found.
        /// </summary>
        public DailyBonusClaimResult ClaimDailyBonus(DailyBonus dailyBonus) {
            var claimResult = new DailyBonusClaimResult();
            claimResult.DailyBonus = dailyBonus;
            claimResult.Success = true;

            switch (dailyBonus.RewardType) {
                case "Gem":
                    EarnGem(dailyBonus.RewardAmount);
                    claimResult.RewardAmount = dailyBonus.RewardAmount;
                    claimResult.CurrencyType = "Gem";
                    break;
                case "MaxCoin":
                    // The coin reward is one hundredth of the player's max coin, raised to at
                    // least 1 and limited to GeneralConfig.MailCoinCap. For example, a max coin of
                    // 250000 gives 2500 unless the cap is lower.
                    var mailCoin = GetPlayerMaxCoin() / 100;
                    if (mailCoin <= 0) {
                        mailCoin = 1;
                    }
                    if (mailCoin > GeneralConfig.MailCoinCap) {
                        mailCoin = GeneralConfig.MailCoinCap;
                    }
                    EarnCoin(mailCoin);
                    claimResult.RewardAmount = mailCoin;
                    claimResult.CurrencyType = "Coin";
                    break;
                case "Learning":
                    EarnLearning(dailyBonus.RewardAmount);
                    claimResult.CurrencyType = "Learning";
                    claimResult.RewardAmount = dailyBonus.RewardAmount;
                    break;
                case "PlayCustom":
                    // The item granted depends on the player's gender: RewardId for male,
                    // RewardIdFemale otherwise.
                    var customId = UserPlayer.IsMale() ? dailyBonus.RewardId : dailyBonus.RewardIdFemale;

                    var playerCustom = GetPlayerCustom(customId);
                    if (playerCustom != null) {
                        var userPlayerCustom = GetUserPlayerCustom(playerCustom.PlayerCustomId);
                        // When the player already owns the item, the reward becomes
                        // GeneralConfig.DailyBonusPlayerCustomDuplicateToken tokens and IsOwned is
                        // set on the result.
                        if (userPlayerCustom != null && userPlayerCustom.IsOwned()) {
                            var token = GeneralConfig.DailyBonusPlayerCustomDuplicateToken;
                            EarnToken(token);
                            claimResult.RewardAmount = token;
                            claimResult.CurrencyType = "Token";
                            claimResult.IsOwned = true;
                        } else {
                            GainPlayerCustomById(customId);
                            claimResult.RewardId = customId;
                        }
                    } else {
                        claimResult.Success = false;
                        Debug.LogError("Player Custom not found, ID: " + dailyBonus.RewardId);
                    }
                    break;
                case "Skill":
                    AddUserBuff(dailyBonus);
                    claimResult.RewardId = dailyBonus.RewardId;
                    break;
                case "Token":
                    EarnToken(dailyBonus.RewardAmount);
                    claimResult.CurrencyType = "Token";
                    claimResult.RewardAmount = dailyBonus.RewardAmount;
                    break;
                case "Trader":
                    var trader = GetTrader(dailyBonus.RewardId);
                    if (trader != null) {
                        var token = 0;
                        var userTrader = GetUserTrader(trader.TraderId);
                        if (userTrader != null && userTrader.IsOwned) {
                            // The duplicate token amount depends on trader rank. Only ranks 5 and
                            // 4 have configured amounts, so any other rank earns 0 tokens.
                            if (trader.TraderRank == 5) {
                                token = GeneralConfig.FiveStarGemGachaDuplicateToken;
                            } else if (trader.TraderRank == 4) {
                                token = GeneralConfig.FourStarGemGachaDuplicateToken;
                            }

                            EarnToken(token);
                            claimResult.RewardAmount = token;
                            claimResult.CurrencyType = "Gem";
                            claimResult.IsOwned = true;
                        } else {
                            GainTraderById(trader.TraderId);
                            claimResult.RewardId = trader.TraderId;
                        }
                    } else {
                        claimResult.Success = false;
                        Debug.LogError("Trader not found, ID: " + dailyBonus.RewardId);
                    }
                    break;
            }

            // These progress fields are saved after every claim, including when Success is false
            // or RewardType matches no case. The next call to GetNextClaimableDailyBonus reads
            // them.
            UserData.DailyBonusLastCollectDay = dailyBonus.Day;
            UserData.DailyBonusCurrentGroupId = dailyBonus.GroupId;
            // The stored collect time is the timestamp from InitDailyBonusTimestamp, not the
            // device clock.
            UserData.DailyBonusLastCollectTimestamp = _dailyBonustimestamp;
            UserDataDao.Save(UserData);

            return claimResult;
        }

        /// <summary>
        /// TimeZoneInfo.ConvertTimeToUtc treats a DateTime of Unspecified kind as local time.
        /// Convert.ToInt64 rounds the fractional seconds to the nearest whole number.
        /// </summary>
        public static long DateTimeToUnixTimestamp(DateTime dateTime) {
            return Convert.ToInt64((TimeZoneInfo.ConvertTimeToUtc(dateTime) - new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds);
        }

        /// <summary>
        /// Converts seconds since the Unix epoch to device local time. Because of this, every daily
        /// bonus day boundary is a local midnight.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(double unixTimeStamp) {
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dateTime = dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return dateTime;
        }

        /// <summary>
        /// Returns the seconds from the stored timestamp until the next local midnight. For
        /// example, 18:30:00 local gives 86400 - 66600 = 19800. The value is based on the stored
        /// timestamp, not the current clock.
        /// </summary>
        public int GetDailyBonusRemainingSeconds() {
            if (!GotDailyBonusTimestamp) {
                return -1;
            }

            DateTime dateTime = UnixTimeStampToDateTime(_dailyBonustimestamp);
            TimeSpan elapsedTime = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);
            var secondsRemaining = 24 * 60 * 60 - elapsedTime.TotalSeconds;
            return (int)(secondsRemaining);
        }

        /// <summary>
        /// Fixed amounts for the listed skill ids. Any other id returns 0.
        /// </summary>
        public float GetDailyBonusSkillAmount(int skillId) {
            switch (skillId) {
                case 504:
                    return 0.5f;
                case 503:
                    return 0.01f;
                case 502:
                    return 0.1f;
                case 501:
                    return 0.5f;
            }
            return 0f;
        }

        public int GetDailyBonusSkillBuffHours(int skillId) {
            // All skill will use 24 hours
            return 24;
        }

        /// <summary>
        /// Returns true if any daily bonus row of type "Trader" rewards this trader.
        /// </summary>
        public bool IsDailyBonusTrader(int traderId) {
            var validCount = DailyBonusList.Count(x => {
                return x.RewardType == "Trader" && x.RewardId == traderId;
            });

            return validCount > 0;
        }

        /// <summary>
        /// Returns null when nothing matches, for example while the current group id is still 0.
        /// </summary>
        public DailyBonus GetLastClaimedDailyBonus() {
            var bonus = DailyBonusList.Where(x => (x.GroupId == UserData.DailyBonusCurrentGroupId && x.Day == UserData.DailyBonusLastCollectDay)).FirstOrDefault();
            return bonus;
        }

        /// <summary>
        /// The starting bonus is always group 1, day 1. It is null if the catalog has no such row.
        /// </summary>
        public DailyBonus GetFirstDailyBonus() {
            return DailyBonusList.Where(x => (x.GroupId == 1 && x.Day == 1)).FirstOrDefault();
        }
        #endregion
        #region Decoration
        /// <summary>
        /// Built lazily from DecorationDao and keyed by DecorationId. If two rows share an id, the
        /// later one replaces the earlier.
        /// </summary>
        [TTB.Models.Preload]
        public Dictionary<int, Decoration> DecorationDictionary {
            get {
                if (_decorationDictionary == null) {
                    _decorationDictionary = new Dictionary<int, Decoration>();
                    var d = DecorationDao.GetAll();
                    foreach (var o in d) {
                        _decorationDictionary[o.DecorationId] = o;
                    }
                }
                return _decorationDictionary;
            }
        }

        /// <summary>
        /// Caches the number of catalog decorations per theme, filled on demand by
        /// GetDecorationCountByThemeId.
        /// </summary>
        Dictionary<int, int> DecorationThemeItemCountDictionary {
            get {
                if (_decorationThemeItemCountDictionary == null) {
                    _decorationThemeItemCountDictionary = new Dictionary<int, int>();
                }
                return _decorationThemeItemCountDictionary;
            }
        }

        /// <summary>
        /// The first call for a theme counts the catalog entries and caches the result. Later calls
        /// return the cached count.
        /// </summary>
        public int GetDecorationCountByThemeId(int themeId) {
            if (!DecorationThemeItemCountDictionary.ContainsKey(themeId)) {
                DecorationThemeItemCountDictionary[themeId] = DecorationDictionary.Values.Where(x => x.ThemeId == themeId).Count();
            }
            return DecorationThemeItemCountDictionary[themeId];
        }
        /// <summary>
        /// Counts owned user decorations in the theme. Entries whose catalog decoration is missing
        /// are skipped.
        /// </summary>
        public int GetOwnedDecorationTheme(int themeId) {
            return UserDecorationList.Where(x => x.Decoration != null && x.Decoration.ThemeId == themeId && x.Owned).Count();
        }

        public Decoration GetDecoration(int decorationId) {
            if (DecorationDictionary.ContainsKey(decorationId)) {
                return DecorationDictionary[decorationId];
            }
            return null;
        }

        /// <summary>
        /// Without a decoration trader the full price is returned. Otherwise the price times the
        /// trader's Discount is cut to a whole number: 999 at 0.75 gives 749.
        /// </summary>
        public long GetDecorationDiscountPrice(Decoration decoration) {
            var userDecorationTrader = GetUserDecorationTrader();
            if (userDecorationTrader == null) {
                return decoration.CurrencyAmount;
            }
            return (long)(decoration.CurrencyAmount * userDecorationTrader.Discount);
        }

        /// <summary>
        /// Spends the price, marks the decoration owned and places it in the current world map's
        /// slot for its DecorationType. It then sends any matching decoration trader away, posts
        /// news and updates achievements.
        /// </summary>
        public void BuyDecoration(Decoration decoration, bool fromDecorationTrader = false) {
            if (fromDecorationTrader) {
                SpendCurrency(decoration.CurrencyType, GetDecorationDiscountPrice(decoration));
            } else {
                SpendCurrency(decoration.CurrencyType, decoration.CurrencyAmount);
            }

            // The stats record the catalog CurrencyAmount, even when a trader discount was
            // applied.
            if (decoration.CurrencyType == "Coin") {
                UpdateStatsAction("DecorationCoinSpent", decoration.CurrencyAmount);
            } else if (decoration.CurrencyType == "Gem") {
                UpdateStatsAction("DecorationGemSpent", decoration.CurrencyAmount);
            }

            var ud = GetUserDecoration(decoration.DecorationId);
            GainDecortaion(ud);
            var udt = GetUserDecorationType(decoration.DecorationType);
            AssignUserDecoration(ud, udt);

            // fire leave action if it match decoration trader one
            foreach (var pair in UserDecorationTraderDictionary) {
                if (ud != null && pair.Value.DecorationId == ud.DecorationId) {
                    UpdateDecorationTraderAction("LeaveTransition", pair.Value.UserDecorationTraderId);
                    break;
                }
            }

            PushNews("BuyDecoration", true, 0, 0, 0, decoration.DecorationId);

            // uptdate achievement
            UpdateAchievementAmount("CollectDecoration", 1);
            // Maps theme ids to their achievement keys. Themes not listed here add no theme
            // achievement.
            switch (decoration.ThemeId) {
                case 2:
                    UpdateAchievementAmount("CollectTheme01", decoration.ThemeId);
                    break;
                case 3:
                    UpdateAchievementAmount("CollectTheme02", decoration.ThemeId);
                    break;
                case 4:
                    UpdateAchievementAmount("CollectTheme03", decoration.ThemeId);
                    break;
                case 1:
                    UpdateAchievementAmount("CollectTheme04", decoration.ThemeId);
                    break;
                case 6:
                    UpdateAchievementAmount("CollectTheme06", decoration.ThemeId);
                    break;
            }
        }

        /// <summary>
        /// Does nothing for a null or already owned record, so calling it twice saves and fulfills
        /// the task only once.
        /// </summary>
        void GainDecortaion(UserDecoration ud) {
            if (ud != null && !ud.Owned) {
                ud.Owned = true;
                UserDecorationDao.Save(ud);
                TaskFullfill(TaskId.HaveDecoration, ud.DecorationId);
            }
        }

        /// <summary>
        /// Returns true for a duplicate and pays GeneralConfig.TokenGachaDuplicateGem gems in its
        /// place. An unknown decoration id grants nothing and returns false.
        /// </summary>
        public bool GainDecorationById(int decorationId) {
            var isDup = false;
            var ud = GetUserDecoration(decorationId);
            if (ud != null) {
                if (!ud.Owned) {
                    GainDecortaion(ud);
                } else {
                    isDup = true;
                    EarnGem(GeneralConfig.TokenGachaDuplicateGem);
                }
            }
            return isDup;
        }

        /// <summary>
        /// A skill description takes priority over an earning description. Returns an empty string
        /// for null, or when there is no skill and no recognized EarnCurrencyType.
        /// </summary>
        public string GetDecorationDescription(Decoration d) {
            if (d != null) {
                if (d.SkillId > 0) {
                    var skillDescription = GetTranslatedNewMessage("SkillDescription" + d.SkillId);
                    // Uses the absolute value, so a negative skill amount shows as a positive
                    // number.
                    skillDescription = skillDescription.Replace("[AMOUNT]", Mathf.Abs(d.SkillAmount).ToString());
                    return skillDescription;
                } else if (!string.IsNullOrEmpty(d.EarnCurrencyType)) {
                    string earnDescription = null;
                    if (d.EarnCurrencyType == "Coin") {
                        earnDescription = GetTranslatedNewMessage("DecorationDescriptionCoin");
                    } else if (d.EarnCurrencyType == "Gem") {
                        earnDescription = GetTranslatedNewMessage("DecorationDescriptionGem");
                    } else if (d.EarnCurrencyType == "Learning") {
                        earnDescription = GetTranslatedNewMessage("DecorationDescriptionLearning");
                    } else if (d.EarnCurrencyType == "Token") {
                        earnDescription = GetTranslatedNewMessage("DecorationDescriptionToken");
                    }
                    if (earnDescription != null) {
                        // The earning text fills [AMOUNT] with the shortened currency amount and
                        // [DURATION] with the cooldown time.
                        earnDescription = earnDescription.Replace("[AMOUNT]", Converters.ShortenNumberText(d.EarnCurrencyAmount));
                        earnDescription = earnDescription.Replace("[DURATION]", Converters.UnitTimerText(d.EarnCooldownTime));
                        return earnDescription;
                    }
                }
            }
            return string.Empty;
        }
        #endregion
        #region User Decoration
        /// <summary>
        /// Loaded lazily from UserDecorationDao, and each record is linked to its catalog
        /// Decoration.
        /// </summary>
        [TTB.Models.Preload]
        public List<UserDecoration> UserDecorationList {
            get {
                if (_UserDecorationList == null) {
                    _UserDecorationList = UserDecorationDao.GetAll().ToList();
                    var invalidList = new List<UserDecoration>();
                    foreach (var ud in _UserDecorationList) {
                        ud.Decoration = GetDecoration(ud.DecorationId);
                        // Records whose decoration is not in the catalog are dropped from the
                        // cached list only. Nothing here deletes them from storage.
                        if (ud.Decoration == null) {
                            invalidList.Add(ud);
                        }
                    }
                    if (invalidList.Count > 0) {
                        for (int i = 0; i < invalidList.Count; i++) {
                            _UserDecorationList.Remove(invalidList[i]);
                        }
                        invalidList.Clear();
                    }
                }
                return _UserDecorationList;
            }
        }

        /// <summary>
        /// Creates and saves a record for every catalog decoration the player has none for, and
        /// adds it to the cached list. Records that already exist are left unchanged.
        /// </summary>
        public void InitAddAllUserDecoration() {
            foreach (var keyValue in DecorationDictionary) {
                Decoration d = keyValue.Value;
                if (!UserDecorationList.Any(x => x.DecorationId == d.DecorationId)) {
                    // A new record starts owned only when its decoration is marked Default and
                    // belongs to world map 0 or 1.
                    var ud = new UserDecoration() {
                        DecorationId = d.DecorationId,
                        Owned = d.Default && (d.WorldMapId == 0 || d.WorldMapId == 1)
                    };
                    UserDecorationDao.Create(ud);
                    UserDecorationList.Add(ud);
                    ud.Decoration = GetDecoration(ud.DecorationId);
                }
            }
        }

        public UserDecoration GetUserDecoration(int decorationId) {
            return UserDecorationList.FirstOrDefault(x => x.DecorationId == decorationId);
        }

        #endregion
        #region User Decoration Type
        /// <summary>
        /// Built lazily from UserDecorationTypeDao and grouped by WorldMapId, with one slot list
        /// per world map.
        /// </summary>
        [TTB.Models.Preload]
        public Dictionary<int, List<UserDecorationType>> UserDecorationTypeDictionary {
            get {
                if (_userDecorationTypeDictionary == null) {
                    _userDecorationTypeDictionary = new Dictionary<int, List<UserDecorationType>>();
                    var q = UserDecorationTypeDao.GetAll();
                    foreach (var o in q) {
                        if (!_userDecorationTypeDictionary.ContainsKey(o.WorldMapId)) {
                            _userDecorationTypeDictionary[o.WorldMapId] = new List<UserDecorationType>();
                        }
                        _userDecorationTypeDictionary[o.WorldMapId].Add(o);
                    }
                }
                return _userDecorationTypeDictionary;
            }
        }

        /// <summary>
        /// A worldMapId of 0 means the current world map. An unknown map gets an empty list that
        /// exists only in memory, so the result is never null.
        /// </summary>
        public List<UserDecorationType> GetUserDecorationTypeList(int worldMapId = 0) {
            if (worldMapId == 0) {
                worldMapId = GetCurrentWorldMapId();
            }
            if (!UserDecorationTypeDictionary.ContainsKey(worldMapId)) {
                UserDecorationTypeDictionary[worldMapId] = new List<UserDecorationType>();
            }
            return UserDecorationTypeDictionary[worldMapId];
        }
        /// <summary>
        /// Returns null when the map has no slot for this DecorationType.
        /// </summary>
        public UserDecorationType GetUserDecorationType(string decorationType, int worldMapId = 0) {
            return GetUserDecorationTypeList(worldMapId).FirstOrDefault(x => x.DecorationType == decorationType);
        }

        /// <summary>
        /// For each owned world map, ensures there is one saved slot per entry in
        /// DecorationType.DecorationTypeArr. It then relinks every slot to its catalog decoration.
        /// Finally it rebuilds the skill totals through InitDecorationSkill.
        /// </summary>
        public void InitUserDecorationType() {
            foreach (var keyValue in UserWorldMapDictionary) {
                int theWorldMapId = keyValue.Key;
                var theUserWorldMap = keyValue.Value;
                if (!theUserWorldMap.IsOwned) {
                    continue;
                }
                if (!UserDecorationTypeDictionary.ContainsKey(theWorldMapId)) {
                    UserDecorationTypeDictionary[theWorldMapId] = new List<UserDecorationType>();
                }
                var decorationList = DecorationDictionary.Values.ToList();
                foreach (var theDecorationType in DecorationType.DecorationTypeArr) {
                    var udt = GetUserDecorationType(theDecorationType, theWorldMapId);
                    if (udt == null) {
                        // A new slot starts with that map's Default decoration of the type,
                        // falling back to the default world map's. If neither exists, it uses
                        // decoration id 0, which means empty.
                        var defaultDecoration = decorationList.Where(x => x.DecorationType == theDecorationType && x.Default && x.WorldMapId == theWorldMapId).FirstOrDefault();
                        if (defaultDecoration == null) {
                            // if cannot find default decoration from default theme
                            defaultDecoration = decorationList.Where(x => x.DecorationType == theDecorationType && x.Default && x.WorldMapId == GetDefaultWorldMap().WorldMapId).FirstOrDefault();
                        }
                        var decorationId = defaultDecoration != null ? defaultDecoration.DecorationId : 0;

                        udt = new UserDecorationType() { DecorationId = decorationId, DecorationType = theDecorationType, WorldMapId = theWorldMapId };
                        UserDecorationTypeDao.Create(udt);
                        UserDecorationTypeDictionary[theWorldMapId].Add(udt);
                    }
                    udt.Decoration = GetDecoration(udt.DecorationId);
                    // A slot pointing to a decoration missing from the catalog is reset to empty
                    // and saved.
                    if (udt.Decoration == null && udt.DecorationId > 0) {
                        udt.DecorationId = 0;
                        UserDecorationTypeDao.Save(udt);
                    }
                    // An empty slot counts as removable.
                    udt.CanRemove = udt.Decoration != null ? udt.Decoration.CanRemove : true;
                }
            }
            InitDecorationSkill();
        }

        /// <summary>
        /// Clears the totals before signing again so a repeat call does not count skills twice.
        /// Only slots on the current world map contribute.
        /// </summary>
        void InitDecorationSkill() {
            var userDecorationTypeList = GetUserDecorationTypeList();
            DecorateSkillIdDictionary.Clear();
            for (int i = 0; i < userDecorationTypeList.Count; i++) {
                if (userDecorationTypeList[i].Decoration != null && userDecorationTypeList[i].WorldMapId == GetCurrentWorldMapId()) {
                    SignSkill(userDecorationTypeList[i].Decoration);
                }
            }
        }

        /// <summary>
        /// Replaces a slot's decoration under _traderInvestmentLock. The old decoration's skill is
        /// removed before the new one is added, so the totals reflect only placed decorations. The
        /// slot must not be null. A non-null userDecoration needs a linked Decoration, because it
        /// is dereferenced.
        /// </summary>
        public void AssignUserDecoration(UserDecoration userDecoration, UserDecorationType userDecorationType) {
            lock (_traderInvestmentLock) {
                if (userDecorationType.Decoration != null) {
                    ResignSkill(userDecorationType.Decoration);
                    // Skill id 402 also refreshes the current coin earning, once after the old
                    // decoration is removed and again after the new one is added.
                    if (userDecorationType.Decoration.SkillId == 402) {
                        UpdateCurrentEarnCoin();
                    }
                }
                if (userDecoration != null) {
                    userDecorationType.Decoration = userDecoration.Decoration;
                    userDecorationType.DecorationId = userDecoration.DecorationId;
                    // A decoration that earns currency starts a full cooldown when placed.
                    if (userDecorationType.Decoration.EarnCurrencyAmount > 0) {
                        userDecorationType.EarnCurrencyRemainTime = userDecorationType.Decoration.EarnCooldownTime;
                    }

                    SignSkill(userDecoration.Decoration);
                    if (userDecorationType.Decoration.SkillId == 402) {
                        UpdateCurrentEarnCoin();
                    }
                } else {
                    userDecorationType.Decoration = null;
                    userDecorationType.DecorationId = 0;
                }

                UserDecorationTypeDao.Save(userDecorationType);
            }
        }

        /// <summary>
        /// Holds the combined SkillData for each skill id across placed decorations, filled by
        /// SignSkill and reduced by ResignSkill.
        /// </summary>
        Dictionary<int, SkillData> DecorateSkillIdDictionary {
            get {
                if (_decorateSkillIdDictionary == null) {
                    _decorateSkillIdDictionary = new Dictionary<int, SkillData>();
                }
                return _decorateSkillIdDictionary;
            }
        }

        void SignSkill(Decoration d) {
            if (d != null && d.SkillId > 0) {
                if (!DecorateSkillIdDictionary.ContainsKey(d.SkillId)) {
                    DecorateSkillIdDictionary[d.SkillId] = new SkillData();
                }
                DecorateSkillIdDictionary[d.SkillId].AddAmount(d.SkillAmount, d.SkillRank);
            }
        }

        void ResignSkill(Decoration d) {
            if (d != null && d.SkillId > 0 && DecorateSkillIdDictionary.ContainsKey(d.SkillId)) {
                // Nothing is reduced when the skill has no recorded entries.
                if (DecorateSkillIdDictionary.ContainsKey(d.SkillId) && DecorateSkillIdDictionary[d.SkillId].Count > 0) {
                    DecorateSkillIdDictionary[d.SkillId].ReduceAmount(d.SkillAmount, d.SkillRank);
                }
            }
        }

        /// <summary>
        /// True only while at least one placed decoration contributes the skill.
        /// </summary>
        public bool HasDecorationSkill(int skillId) {
            return DecorateSkillIdDictionary.ContainsKey(skillId) && DecorateSkillIdDictionary[skillId].Count > 0;
        }

        /// <summary>
        /// Stored amounts are percentages. An amount of 15 returns 0.15, and a missing skill
        /// returns 0.
        /// </summary>
        public float GetDecorationSkillAmount(int skillId, int rank = 0) {
            if (HasDecorationSkill(skillId)) {
                var amount = DecorateSkillIdDictionary[skillId].GetAmount(rank);
                return amount / 100f;
            }
            return 0;
        }
        #endregion
        #region Easter Egg for trader reward
        /// <summary>
        /// The name is lowercased and trimmed, then must appear exactly once in EasterEggNameList.
        /// playerName must not be null.
        /// </summary>
        public void CheckAndClaimEasterEgg(string playerName, Action<Trader> claimSuccessCallback) {
            var candidate = playerName.ToLower().Trim();
            if (EasterEggNameList.Count(x => x == candidate) == 1) {
                // Found Easter Egg
                UserTrader userTrader = null;
                switch (candidate) {
                    case EasterEggKingArthur:
                        userTrader = GetUserTraderByTraderId(KingArthurRewardTraderId);
                        break;
                }
                // The trader is granted, and the callback invoked, only when the mapped trader
                // exists and is not yet owned.
                if (userTrader != null && !userTrader.IsOwned) {
                    GainTraderById(userTrader.TraderId);
                    if (claimSuccessCallback != null) {
                        claimSuccessCallback(userTrader.Trader);
                    }
                }
            }
        }

        public bool IsEasterEggTrader(int traderId) {
            switch (traderId) {
                case KingArthurRewardTraderId:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null for traders that are not easter egg rewards.
        /// </summary>
        public string GetEasterEggTraderLockText(int traderId) {
            switch (traderId) {
                case KingArthurRewardTraderId:
                    return GetTranslatedNewMessage("UI_EaterEgg_KingArthur");
            }
            return null;
        }
        #endregion
        #region Event System
        /// <summary>
        /// Built lazily from EventGachaDao and grouped by EventId. The same pass fills
        /// AllEventItemId.
        /// </summary>
        [TTB.Models.Preload]
        Dictionary<int, EventData> EventDataDictionary {
            get {
                if (_eventDataDictionary == null) {
                    _eventDataDictionary = new Dictionary<int, EventData>();
                    var q = EventGachaDao.GetAll();
                    foreach (var o in q) {
                        if (!_eventDataDictionary.ContainsKey(o.EventId)) {
                            _eventDataDictionary[o.EventId] = new EventData();
                            _eventDataDictionary[o.EventId].EventId = o.EventId;
                        }
                        _eventDataDictionary[o.EventId].EventGachaList.Add(o);

                        if (!AllEventItemId.ContainsKey(o.ItemType)) {
                            AllEventItemId[o.ItemType] = new HashSet<int>();
                        }
                        AllEventItemId[o.ItemType].Add(o.ItemId);
                    }
                }
                return _eventDataDictionary;
            }
        }

        /// <summary>
        /// Maps each item type to the item ids used in any event. It is filled only while
        /// EventDataDictionary is first built.
        /// </summary>
        Dictionary<string, HashSet<int>> AllEventItemId {
            get {
                if (_allEventItemId == null) {
                    _allEventItemId = new Dictionary<string, HashSet<int>>();
                }
                return _allEventItemId;
            }
        }

        /// <summary>
        /// Returns false for every item until EventDataDictionary has been read at least once.
        /// </summary>
        public bool IsEventItem(string type, int itemId) {
            return AllEventItemId.ContainsKey(type) && AllEventItemId[type].Contains(itemId);
        }

        public EventData GetEventData(int eventId) {
            if (EventDataDictionary.ContainsKey(eventId)) {
                return EventDataDictionary[eventId];
            }
            return null;
        }

        /// <summary>
        /// Key of the PlayerPrefs counter for an event's duplicate gacha limit.
        /// </summary>
        string GetDupEventGachaKey(int eventId) {
            return string.Format("dup_event_gacha_{0}", eventId);
        }

        /// <summary>
        /// The first call stores a random start from Random.Range(EventGachaUniqueMin,
        /// EventGachaUniqueMax), with the upper bound excluded. Every call then lowers the counter
        /// by one, stopping at 0. A start of 3 reaches 0 after three calls.
        /// </summary>
        void AddDupEventGacha(int eventId) {
            var key = GetDupEventGachaKey(eventId);
            if (!PlayerPrefs.HasKey(key)) {
                PlayerPrefs.SetInt(key, UnityEngine.Random.Range(GeneralConfig.EventGachaUniqueMin, GeneralConfig.EventGachaUniqueMax));
            }
            var dup = PlayerPrefs.GetInt(key);
            if (dup > 0) {
                dup--;
                PlayerPrefs.SetInt(key, dup);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Deleting the key makes IsMeetDupLimit return false, and the next AddDupEventGacha picks
        /// a new random start.
        /// </summary>
        void ResetDupEventGacha(int eventId) {
            var key = GetDupEventGachaKey(eventId);
            if (PlayerPrefs.HasKey(key)) {
                PlayerPrefs.DeleteKey(key);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// False while no counter exists, true once it has reached 0 or below.
        /// </summary>
        bool IsMeetDupLimit(int eventId) {
            var key = GetDupEventGachaKey(eventId);
            if (!PlayerPrefs.HasKey(key)) {
                return false;
            }
            var dup = PlayerPrefs.GetInt(key);
            return dup <= 0;
        }

        /// <summary>
        /// Skipped when InitedRandomList is already true. Otherwise it keeps the entries a gacha
        /// can draw and sums their Chance. For example, chances 10 and 30 plus a "Bonus" entry of 5
        /// give a total of 40.
        /// </summary>
        public void MakeEventGachaList(EventData currentEventData) {
            if (!currentEventData.InitedRandomList) {
                float totalCanGachaChance = 0;
                var gachaList = new List<EventGacha>();
                for (int i = 0; i < currentEventData.EventGachaList.Count; i++) {
                    var eventGacha = currentEventData.EventGachaList[i];
                    if (eventGacha.ItemRareType == "Bonus") {
                        continue;
                    }
                    // Player custom entries are dropped when the item does not fit the player's
                    // gender. Each one needs a user player custom record for its ItemId, because
                    // that record is dereferenced.
                    if (eventGacha.ItemType == "PlayerCustom") {
                        var upc = GetUserPlayerCustom(eventGacha.ItemId);
                        var theUserPlayerType = UserPlayer.IsMale();
                        if ((theUserPlayerType && !upc.PlayerCustom.ForMale()) || (!theUserPlayerType && !upc.PlayerCustom.ForFemale())) {
                            // remove from list because user player type unmatch
                            continue;
                        }
                    }
                    totalCanGachaChance += eventGacha.Chance;
                    gachaList.Add(eventGacha);
                }
                currentEventData.AssignCanGachaListAndTotalChance(gachaList, totalCanGachaChance);
            }
        }
        #endregion
    }
}
