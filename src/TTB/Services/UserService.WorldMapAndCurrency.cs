using System;
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    /// <summary>
    /// World maps and the currencies. Coin and learning are kept per world map (UserWorldMap); a
    /// world map id of 0 means the current map. UserData's coin and learning follow the current
    /// map's, and gems, tokens and keys are the player's on every map.
    /// </summary>
    public partial class UserService
    {
        private Dictionary<int, WorldMap> _worldMapDictionary;
        private Dictionary<int, UserWorldMap> _userWorldMapDictionary;
        private long _massiveEarnCoin;
        private long _massiveEarnCoinStep;

        /// <summary>
        /// A massive earning is paid over this many ticks, so the coin counter runs up.
        /// </summary>
        private const int MASSIVE_EARN_COIN_TICKS = 20;

        [Preload]
        public Dictionary<int, WorldMap> WorldMapDictionary
        {
            get
            {
                if (_worldMapDictionary == null)
                {
                    _worldMapDictionary = WorldMapDao.GetAll().ToDictionary(x => x.WorldMapId);
                }
                return _worldMapDictionary;
            }
        }

        public Dictionary<int, UserWorldMap> UserWorldMapDictionary
        {
            get
            {
                if (_userWorldMapDictionary == null)
                {
                    _userWorldMapDictionary = new Dictionary<int, UserWorldMap>();
                    foreach (var userWorldMap in UserWorldMapDao.GetAll())
                    {
                        userWorldMap.WorldMap = GetWorldMap(userWorldMap.WorldMapId);
                        _userWorldMapDictionary[userWorldMap.WorldMapId] = userWorldMap;
                    }
                }
                return _userWorldMapDictionary;
            }
        }

        public WorldMap GetWorldMap(int worldMapId)
        {
            WorldMap worldMap;
            WorldMapDictionary.TryGetValue(worldMapId == 0 ? GetCurrentWorldMapId() : worldMapId, out worldMap);
            return worldMap;
        }

        public WorldMap GetDefaultWorldMap()
        {
            return WorldMapDictionary.Values.Where(x => x.Default).OrderBy(x => x.Sequence).FirstOrDefault()
                ?? WorldMapDictionary.Values.OrderBy(x => x.Sequence).First();
        }

        public int GetCurrentWorldMapId()
        {
            return UserData.WorldMapId > 0 ? UserData.WorldMapId : GetDefaultWorldMap().WorldMapId;
        }

        public UserWorldMap GetUserWorldMap(int worldMapId = 0)
        {
            UserWorldMap userWorldMap;
            UserWorldMapDictionary.TryGetValue(worldMapId == 0 ? GetCurrentWorldMapId() : worldMapId, out userWorldMap);
            return userWorldMap;
        }

        /// <summary>
        /// Makes the row of every world map the save lacks. The player's current map is owned
        /// from the start and holds the initial coin and learning.
        /// </summary>
        public void InitAddUserWorldMap()
        {
            foreach (var worldMap in WorldMapDictionary.Values.OrderBy(x => x.Sequence))
            {
                if (UserWorldMapDictionary.ContainsKey(worldMap.WorldMapId))
                {
                    continue;
                }
                var isCurrent = worldMap.WorldMapId == GetCurrentWorldMapId();
                var userWorldMap = new UserWorldMap
                {
                    WorldMapId = worldMap.WorldMapId,
                    IsOwned = isCurrent,
                    IsNew = !isCurrent,
                    UserCoin = isCurrent ? InitialConfig.InitialCoin : 0,
                    UserLearning = isCurrent ? InitialConfig.InitialLearning : 0,
                    PlayerMaxCoin = isCurrent ? InitialConfig.InitialCoin : 0,
                    WorldMap = worldMap,
                };
                UserWorldMapDao.Create(userWorldMap);
                UserWorldMapDictionary[userWorldMap.WorldMapId] = userWorldMap;
            }
            SyncUserDataCurrency();
        }

        public bool IsUnlockedWorldMap(int worldMapId)
        {
            var userWorldMap = GetUserWorldMap(worldMapId);
            return userWorldMap != null && userWorldMap.IsOwned;
        }

        /// <summary>
        /// Whether something of worldMapId belongs to the target map (0: the current map); a
        /// world map id of WorldMap.All belongs to every map.
        /// </summary>
        public bool IsMatchWorldMap(int worldMapId, int targetWorldMapId = 0)
        {
            return worldMapId == WorldMap.All || worldMapId == (targetWorldMapId == 0 ? GetCurrentWorldMapId() : targetWorldMapId);
        }

        public List<int> GetOwnedWorldMapIdList()
        {
            return GetOrderedUserWorldMapId().Where(IsUnlockedWorldMap).ToList();
        }

        /// <summary>
        /// Every world map id of the save, in the maps' order.
        /// </summary>
        public List<int> GetOrderedUserWorldMapId()
        {
            return UserWorldMapDictionary.Values.OrderBy(x => x.WorldMap != null ? x.WorldMap.Sequence : x.WorldMapId).Select(x => x.WorldMapId).ToList();
        }

        /// <summary>
        /// The office value of a map: the most coin the player has held there.
        /// </summary>
        public long GetOfficeValue(int worldMapId)
        {
            return GetPlayerMaxCoin(worldMapId);
        }

        /// <summary>
        /// A map opens for the world keys plus its price in the currency of the map it names; a
        /// map whose requirement is "Locked" never opens.
        /// </summary>
        public bool CanUnlockWorldMap(int worldMapId)
        {
            var worldMap = GetWorldMap(worldMapId);
            if (worldMap == null || IsUnlockedWorldMap(worldMapId) || worldMap.UnlockRequirement == WorldMapUnlockType.Locked)
            {
                return false;
            }
            return UserData.UserKey >= WorldMap.UnlockWorldKeyAmount && CanSpendUnlockCurrency(worldMap);
        }

        private bool CanSpendUnlockCurrency(WorldMap worldMap)
        {
            if (worldMap.UnlockCurrency == CurrencyType.Coin)
            {
                return CanSpendCoin(worldMap.UnlockAmount, worldMap.UnlockByWorldMapIdCurrency);
            }
            return string.IsNullOrEmpty(worldMap.UnlockCurrency) || CanSpendCurrency(worldMap.UnlockCurrency, worldMap.UnlockAmount);
        }

        /// <summary>
        /// Pays for the map and owns it; what the boot makes for each owned map (player skills,
        /// decoration slots, desks' investments, police, mail, salesmen, investors) is made at once.
        /// </summary>
        public void UnlockWorldMap(int worldMapId)
        {
            if (!CanUnlockWorldMap(worldMapId))
            {
                return;
            }
            var worldMap = GetWorldMap(worldMapId);
            EarnKey(-WorldMap.UnlockWorldKeyAmount);
            if (worldMap.UnlockCurrency == CurrencyType.Coin)
            {
                SpendCoin(worldMap.UnlockAmount, worldMap.UnlockByWorldMapIdCurrency);
            }
            else if (!string.IsNullOrEmpty(worldMap.UnlockCurrency))
            {
                SpendCurrency(worldMap.UnlockCurrency, worldMap.UnlockAmount);
            }
            var userWorldMap = GetUserWorldMap(worldMapId);
            userWorldMap.IsOwned = true;
            UserWorldMapDao.Save(userWorldMap);
            InitUpdatePlayerSkill();
            InitUserDecorationType();
            InitAddAllTraderInvestment();
            InitAddUserPolice();
            InitUserMail();
            InitUserDecorationTrader();
            InitUserRecommendTrader();
            InitAddUserInvestor();
            TaskFullfill(TaskId.UnlockWorld, worldMapId);
        }

        /// <summary>
        /// Moves the player to an owned map: the map's coin, skills, desks and visitors become
        /// the current ones.
        /// </summary>
        public void SwitchWorldMap(int worldMapId)
        {
            if (!IsUnlockedWorldMap(worldMapId) || worldMapId == GetCurrentWorldMapId())
            {
                return;
            }
            UserData.WorldMapId = worldMapId;
            UserDataDao.Save(UserData);
            SyncUserDataCurrency();
            CoinTap = GetUserSkill(101);
            StockTradingLicense = GetUserSkill(102);
            ArtifactTradingLicense = GetUserSkill(103);
            BondTradingLicense = GetUserSkill(104);
            InitUserTraderSpot();
            GetActiveUserTraderList(0, true);
            UpdateTraderSkillAmount();
            UpdateCurrentEarnCoin();
            UpdateUserInvestorOnChangeWorld();
        }

        public bool IsKeyEarned(int worldMapId)
        {
            return GetUserWorldMap(worldMapId).IsKeyEarned;
        }

        public long GetEarnKeyTarget(int worldMapId = 0)
        {
            return GetWorldMap(worldMapId).GainKeyTarget;
        }

        /// <summary>
        /// A map pays its key once, when its coin reaches the key target.
        /// </summary>
        public void EarnWorldKey(int worldMapId)
        {
            var userWorldMap = GetUserWorldMap(worldMapId);
            if (userWorldMap.IsKeyEarned)
            {
                return;
            }
            userWorldMap.IsKeyEarned = true;
            UserWorldMapDao.Save(userWorldMap);
            EarnKey(WorldMap.UnlockWorldKeyAmount);
        }

        public void EarnKey(int amount)
        {
            lock (_currencyLock)
            {
                UserData.UserKey += amount;
                UserDataDao.Save(UserData);
            }
        }

        public long GetUserCoinByWorldId(int worldMapId)
        {
            return GetUserWorldMap(worldMapId).UserCoin;
        }

        public long GetCurrentCoin()
        {
            return GetUserCoinByWorldId(0);
        }

        public long GetCurrentLearning()
        {
            return GetUserWorldMap(0).UserLearning;
        }

        public long GetPlayerMaxCoin(int worldMapId = 0)
        {
            return GetUserWorldMap(worldMapId).PlayerMaxCoin;
        }

        /// <summary>
        /// Adds amount (negative to take) to a map's coin. A new highest coin of the map updates
        /// its max coin, the coin quests and the max-coin unlocks.
        /// </summary>
        public void UpdateCurrentCoin(long amount, int worldMapId = 0)
        {
            var userWorldMap = GetUserWorldMap(worldMapId);
            var newMaxCoin = false;
            lock (_currencyLock)
            {
                userWorldMap.UserCoin += amount;
                if (userWorldMap.UserCoin > userWorldMap.PlayerMaxCoin)
                {
                    userWorldMap.PlayerMaxCoin = userWorldMap.UserCoin;
                    newMaxCoin = true;
                }
                UserWorldMapDao.Save(userWorldMap);
                SyncUserDataCurrency();
            }
            if (newMaxCoin)
            {
                TaskFullfill(TaskId.HaveCoins, userWorldMap.WorldMapId, userWorldMap.PlayerMaxCoin);
                CheckMaxCoinUnlock();
            }
        }

        public void UpdateCurrentLearning(long amount, int worldMapId = 0)
        {
            lock (_currencyLock)
            {
                var userWorldMap = GetUserWorldMap(worldMapId);
                userWorldMap.UserLearning += amount;
                UserWorldMapDao.Save(userWorldMap);
                SyncUserDataCurrency();
            }
        }

        /// <summary>
        /// Mirrors the current map's coin and learning into UserData; the toggled trigger tells
        /// the views that learning changed.
        /// </summary>
        private void SyncUserDataCurrency()
        {
            var userWorldMap = GetUserWorldMap(0);
            if (userWorldMap == null)
            {
                return;
            }
            UserData.UserCoin = userWorldMap.UserCoin;
            if (UserData.UserLearning != userWorldMap.UserLearning)
            {
                UserData.UserLearning = userWorldMap.UserLearning;
                UserData.TriggerCurrentLearning = !UserData.TriggerCurrentLearning;
            }
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Coin earned on the current map. Earnings (taps, traders, buffs) also count toward a
        /// visiting investor's challenge and the coins collected; sales, refunds and rewards don't.
        /// </summary>
        public void EarnCoin(long amount, bool isEarning = false)
        {
            UpdateCurrentCoin(amount, 0);
            if (isEarning)
            {
                UpdateUserInvestorAmount(amount);
                UpdateAchievementAmount(AchievementType.CollectCoin, amount);
            }
        }

        public void EarnLearning(long amount)
        {
            UpdateCurrentLearning(amount, 0);
        }

        public void EarnGem(long amount)
        {
            lock (_currencyLock)
            {
                UserData.UserGem += amount;
                UserDataDao.Save(UserData);
            }
        }

        public void EarnToken(long amount)
        {
            lock (_currencyLock)
            {
                UserData.UserToken += amount;
                UserDataDao.Save(UserData);
            }
        }

        public void EarnCurrency(string currencyType, long amount)
        {
            switch (currencyType)
            {
                case CurrencyType.Coin:
                    EarnCoin(amount);
                    break;
                case CurrencyType.Gem:
                    EarnGem(amount);
                    break;
                case CurrencyType.Learning:
                    EarnLearning(amount);
                    break;
                case CurrencyType.Token:
                    EarnToken(amount);
                    break;
                case CurrencyType.Key:
                    EarnKey((int)amount);
                    break;
                default:
                    UnityEngine.Debug.LogWarning("Unknown currency " + currencyType);
                    break;
            }
        }

        /// <summary>
        /// Takes amount of the currency; a negative amount gives it back.
        /// </summary>
        public void SpendCurrency(string currencyType, long amount)
        {
            EarnCurrency(currencyType, -amount);
        }

        public void SpendCoin(long amount, int worldMapId = 0)
        {
            UpdateCurrentCoin(-amount, worldMapId);
        }

        public void SpendGem(long amount)
        {
            EarnGem(-amount);
        }

        public bool CanSpendCurrency(string currencyType, long amount)
        {
            switch (currencyType)
            {
                case CurrencyType.Coin:
                    return CanSpendCoin(amount);
                case CurrencyType.Gem:
                    return CanSpendGem(amount);
                case CurrencyType.Learning:
                    return GetCurrentLearning() >= amount;
                case CurrencyType.Token:
                    return CanSpendToken(amount);
                case CurrencyType.Key:
                    return UserData.UserKey >= amount;
                default:
                    return false;
            }
        }

        public bool CanSpendCoin(long amount, int worldMapId = 0)
        {
            return GetUserCoinByWorldId(worldMapId) >= amount;
        }

        public bool CanSpendGem(long amount)
        {
            return UserData.UserGem >= amount;
        }

        public bool CanSpendToken(long amount)
        {
            return UserData.UserToken >= amount;
        }

        /// <summary>
        /// Queues a large coin reward that UpdateMassiveEarnCoin pays in parts.
        /// </summary>
        public void AddMassiveEarnCoin(long amount)
        {
            lock (_currencyLock)
            {
                _massiveEarnCoin += amount;
                _massiveEarnCoinStep = Math.Max(1, _massiveEarnCoin / MASSIVE_EARN_COIN_TICKS);
            }
            UserPlayer.TriggerMassiveCoin = (int)Math.Min(amount, int.MaxValue);
        }

        public void UpdateMassiveEarnCoin()
        {
            long amount;
            lock (_currencyLock)
            {
                amount = Math.Min(_massiveEarnCoin, _massiveEarnCoinStep);
                _massiveEarnCoin -= amount;
            }
            if (amount > 0)
            {
                EarnCoin(amount);
            }
        }

        /// <summary>
        /// The coin a hold of the boss pays: what the current map's traders earn in a second.
        /// </summary>
        public void UpdateCurrentEarnCoin()
        {
            _currentCoinHold = (int)GetTotalTraderEarnCoinPerSecond();
        }

        /// <summary>
        /// Keeps the highest single profit the player has made.
        /// </summary>
        public void CheckUpdateMaxProfit(long profit)
        {
            if (profit > UserData.MaxProfit)
            {
                UserData.MaxProfit = profit;
                UserDataDao.Save(UserData);
            }
        }

        public void ResetAllCoinAndLearning()
        {
            foreach (var userWorldMap in UserWorldMapDictionary.Values)
            {
                userWorldMap.UserCoin = 0;
                userWorldMap.UserLearning = 0;
                userWorldMap.PlayerMaxCoin = 0;
                UserWorldMapDao.Save(userWorldMap);
            }
            SyncUserDataCurrency();
        }

        /// <summary>
        /// Pays the coin the current map's vault gathered while the game was closed.
        /// </summary>
        public void CollectOfflineVaultCoin()
        {
            var userWorldMap = GetUserWorldMap(0);
            var offlineCoin = userWorldMap.OfflineCoin;
            userWorldMap.OfflineCoin = 0;
            UserWorldMapDao.Save(userWorldMap);
            EarnCoin(offlineCoin);
            UpdateAchievementAmount(AchievementType.CollectCoin, offlineCoin);
        }

        public string GetCoinIconName(int worldMapId = 0)
        {
            return GetWorldMap(worldMapId).CoinIconSpriteName;
        }

        public string GetLearningIconName(int worldMapId = 0)
        {
            return GetWorldMap(worldMapId).LearningIconSpriteName;
        }

        public string GetGemIconName(int worldMapId)
        {
            return "icon_gem";
        }

        /// <summary>
        /// The icon of a currency; coin and learning take the current map's. The name matches in any case ("gem" as "Gem").
        /// </summary>
        public string GetCurrencyIconName(string currencyType)
        {
            currencyType = Array.Find(new[] { CurrencyType.Coin, CurrencyType.Learning, CurrencyType.Gem, CurrencyType.Token, CurrencyType.Key }, x => string.Equals(x, currencyType, StringComparison.OrdinalIgnoreCase));
            switch (currencyType)
            {
                case CurrencyType.Coin:
                    return GetCoinIconName();
                case CurrencyType.Learning:
                    return GetLearningIconName();
                case CurrencyType.Gem:
                    return GetGemIconName(0);
                case CurrencyType.Token:
                    return "icon_token";
                case CurrencyType.Key:
                    return "icon_key";
                default:
                    return string.Empty;
            }
        }
    }
}
