namespace TTB.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using Melsatra.Data;

    /// <summary>
    /// Data access class for user trader investment
    /// </summary>
    /// <remarks>
    /// This class supports the mapping data access object that use for save a row of user trader investment.
    /// </remarks>
    public static class UserTraderInvestmentDao
    {
        /// <summary>
        /// Cache of the row objects last read or created, keyed by UserTraderInvestmentId. Map
        /// reuses an entry from here so Save and Remove act on the same DB object GetAll loaded,
        /// not on a fresh copy.
        /// </summary>
        private static Dictionary<int, DB.UserTraderInvestment> _dbObjectDictionary = new Dictionary<int, DB.UserTraderInvestment>();

        /// <summary>
        /// Convert to db obejct
        /// </summary>       
        private static DB.UserTraderInvestment Map(Business.UserTraderInvestment userTraderInvestment)
        {
            DB.UserTraderInvestment returnObject;
            // Reuse the cached row when the id is already known; an unknown id, such as an unsaved
            // investment, gets a new DB object. The reused object is changed in place, so the
            // cache always holds the last values mapped, even if the later Save fails.
            returnObject = _dbObjectDictionary.ContainsKey(userTraderInvestment.UserTraderInvestmentId)
                ? _dbObjectDictionary[userTraderInvestment.UserTraderInvestmentId] : new DB.UserTraderInvestment();

            returnObject.UserTraderInvestmentId = userTraderInvestment.UserTraderInvestmentId;
            returnObject.TraderInvestmentId = userTraderInvestment.TraderInvestmentId;
            returnObject.Spot = userTraderInvestment.Spot;
            returnObject.LotCount = userTraderInvestment.LotCount;
            returnObject.TraderInvestmentConfigId = userTraderInvestment.TraderInvestmentConfigId;
            returnObject.BuyPrice = userTraderInvestment.BuyPrice;
            returnObject.TargetPrice = userTraderInvestment.TargetPrice;
            returnObject.TargetPercentage = userTraderInvestment.TargetPercentage;
            returnObject.SellPrice = userTraderInvestment.SellPrice;
            returnObject.SellPercentage = userTraderInvestment.SellPercentage;
            returnObject.ActionType = userTraderInvestment.ActionType;
            returnObject.RemainTime = userTraderInvestment.RemainTime;
            returnObject.WorldMapId = userTraderInvestment.WorldMapId;
            returnObject.InvestmentType = userTraderInvestment.InvestmentType;
            returnObject.Debit = userTraderInvestment.Debit;
            return returnObject;
        }

        /// <summary>
        /// Convert to business object
        /// </summary>       
        private static Business.UserTraderInvestment Map(DB.UserTraderInvestment userTraderInvestment)
        {
            // Builds a new business object on each call, so changes to it reach the database only
            // through Save, which copies them back onto the cached row.
            var returnObject = new Business.UserTraderInvestment
            {
                UserTraderInvestmentId = userTraderInvestment.UserTraderInvestmentId,
                TraderInvestmentId = userTraderInvestment.TraderInvestmentId,
                Spot = userTraderInvestment.Spot,
                LotCount = userTraderInvestment.LotCount,
                TraderInvestmentConfigId = userTraderInvestment.TraderInvestmentConfigId,
                BuyPrice = userTraderInvestment.BuyPrice,
                TargetPrice = userTraderInvestment.TargetPrice,
                TargetPercentage = userTraderInvestment.TargetPercentage,
                SellPrice = userTraderInvestment.SellPrice,
                SellPercentage = userTraderInvestment.SellPercentage,
                ActionType = userTraderInvestment.ActionType,
                RemainTime = userTraderInvestment.RemainTime,
                WorldMapId = userTraderInvestment.WorldMapId,
                InvestmentType = userTraderInvestment.InvestmentType,
                Debit = userTraderInvestment.Debit
            };

            return returnObject;
        }

        /// <summary>
        /// Get all business object
        /// </summary>
        public static IEnumerable<Business.UserTraderInvestment> GetAll()
        {
            // ToList runs the query at once, so the rows are read here and not later when the
            // caller enumerates.
            var dbReturnObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTraderInvestment>().ToList();

            // The cache is replaced, not merged, so rows created before this call but missing from
            // the table are dropped. ToDictionary throws if two rows share an id.
            _dbObjectDictionary = dbReturnObjects.ToDictionary(x => x.UserTraderInvestmentId);

            // Select is lazy: each enumeration of the result builds new business objects, so two
            // passes give different instances for the same row.
            return dbReturnObjects.Select(x => Map(x));
        }

        /// <summary>
        /// Create a new row in database
        /// </summary>
        public static void Create(this Business.UserTraderInvestment userTraderInvestment)
        {
            // Map must run before Create so the new row carries every field; the id it holds may
            // be a placeholder until Create returns.
            DB.UserTraderInvestment map = Map(userTraderInvestment);
            map.Create();
            // The id is read after Create so the cache key is the one the row ends up with.
            // Dictionary.Add throws if that id is already cached, for example when Create is
            // called twice for the same object.
            _dbObjectDictionary.Add(map.UserTraderInvestmentId, map);
            // Copies the id back so later Save and Remove calls on this object find the cached
            // row.
            userTraderInvestment.UserTraderInvestmentId = map.UserTraderInvestmentId;
        }

        /// <summary>
        /// Save to exist database row
        /// </summary>
        public static void Save(this Business.UserTraderInvestment userTraderInvestment)
        {
            // Goes through Map so the cached row gets the current values before it is written.
            var map = Map(userTraderInvestment);
            map.Save();
        }

        /// <summary>
        /// Remove row in database
        /// </summary>
        public static void Remove(this Business.UserTraderInvestment userTraderInvestment)
        {
            // The cached row is not taken out of the dictionary here, so a later Map with the same
            // id still finds it.
            var map = Map(userTraderInvestment);
            map.Remove();
        }
    }
}

namespace TTB.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using Melsatra.Data;

    /// <summary>
    /// Data access class for user trader level
    /// </summary>
    /// <remarks>
    /// This class supports the mapping data access object that use for save a row of user trader level.
    /// </remarks>
    public static class UserTraderLevelDao
    {
        /// <summary>
        /// Cache keyed by TraderId. Unlike the other DAOs, GetAll below never fills it, so only
        /// rows added by Create in this session are reused by Map.
        /// </summary>
        private static Dictionary<int, DB.UserTraderLevel> _dbObjectDictionary = new Dictionary<int, DB.UserTraderLevel>();
        
        /// <summary>
        /// Convert to db obejct
        /// </summary>       
        private static DB.UserTraderLevel Map(Business.UserTraderLevel UserTraderLevel)
        {
            DB.UserTraderLevel returnObject;

            // TraderId is both the row key and the cache key, so one level row is kept per trader,
            // holding a level for each of the ten world maps.
            returnObject = _dbObjectDictionary.ContainsKey(UserTraderLevel.TraderId)
                ? _dbObjectDictionary[UserTraderLevel.TraderId] : new DB.UserTraderLevel();

            returnObject.TraderId = UserTraderLevel.TraderId;
            returnObject.LevelWm1 = UserTraderLevel.LevelWm1;
            returnObject.LevelWm2 = UserTraderLevel.LevelWm2;
            returnObject.LevelWm3 = UserTraderLevel.LevelWm3;
            returnObject.LevelWm4 = UserTraderLevel.LevelWm4;
            returnObject.LevelWm5 = UserTraderLevel.LevelWm5;
            returnObject.LevelWm6 = UserTraderLevel.LevelWm6;
            returnObject.LevelWm7 = UserTraderLevel.LevelWm7;
            returnObject.LevelWm8 = UserTraderLevel.LevelWm8;
            returnObject.LevelWm9 = UserTraderLevel.LevelWm9;
            returnObject.LevelWm10 = UserTraderLevel.LevelWm10;
            return returnObject;
        }

        /// <summary>
        /// Convert to business object
        /// </summary>       
        private static Business.UserTraderLevel Map(DB.UserTraderLevel UserTraderLevel)
        {
            var returnObject = new Business.UserTraderLevel
            {
                TraderId = UserTraderLevel.TraderId,
                LevelWm1 = UserTraderLevel.LevelWm1,
                LevelWm2 = UserTraderLevel.LevelWm2,
                LevelWm3 = UserTraderLevel.LevelWm3,
                LevelWm4 = UserTraderLevel.LevelWm4,
                LevelWm5 = UserTraderLevel.LevelWm5,
                LevelWm6 = UserTraderLevel.LevelWm6,
                LevelWm7 = UserTraderLevel.LevelWm7,
                LevelWm8 = UserTraderLevel.LevelWm8,
                LevelWm9 = UserTraderLevel.LevelWm9,
                LevelWm10 = UserTraderLevel.LevelWm10,
            };

            return returnObject;
        }

        /// <summary>
        /// Get all business object
        /// </summary>
        public static IEnumerable<Business.UserTraderLevel> GetAll()
        {
            // ToList reads every row now; the result is not put in the cache, so Save and Remove
            // on a loaded level map onto a new DB object.
            var dbReturnObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTraderLevel>().ToList();
            return dbReturnObjects.Select(x => Map(x));
        }

        /// <summary>
        /// Create a new row in database
        /// </summary>
        public static void Create(this Business.UserTraderLevel UserTraderLevel)
        {
            DB.UserTraderLevel map = Map(UserTraderLevel);
            map.Create();
            // A row cached by an earlier session (a scene reload keeps the cache) is replaced.
            _dbObjectDictionary[map.TraderId] = map;
            // TraderId comes from the caller and is not assigned by the database here, so this
            // copies back the same key.
            UserTraderLevel.TraderId = map.TraderId;
        }

        /// <summary>
        /// Save to exist database row
        /// </summary>
        public static void Save(this Business.UserTraderLevel UserTraderLevel)
        {
            var map = Map(UserTraderLevel);
            map.Save();
        }

        /// <summary>
        /// Remove row in database
        /// </summary>
        public static void Remove(this Business.UserTraderLevel UserTraderLevel)
        {
            var map = Map(UserTraderLevel);
            map.Remove();
        }
    }
}

namespace TTB.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using Melsatra.Data;

    /// <summary>
    /// Data access class for user trader spot
    /// </summary>
    /// <remarks>
    /// This class supports the mapping data access object that use for save a row of user trader spot.
    /// </remarks>

    public static class UserTraderSpotDao
    {
        /// <summary>
        /// Cache of loaded and created spot rows, keyed by UserTraderSpotId, so Save and Remove
        /// reuse the row object GetAll or Create produced.
        /// </summary>
        private static Dictionary<int, DB.UserTraderSpot> _dbObjectDictionary = new Dictionary<int, DB.UserTraderSpot>();

        /// <summary>
        /// Convert to db obejct
        /// </summary>       
        private static DB.UserTraderSpot Map(Business.UserTraderSpot userTraderSpot)
        {
            DB.UserTraderSpot returnObject;

            // An id that is not cached gets a new DB object, which Save and Remove then use as it
            // is.
            returnObject = _dbObjectDictionary.ContainsKey(userTraderSpot.UserTraderSpotId)
                ? _dbObjectDictionary[userTraderSpot.UserTraderSpotId] : new DB.UserTraderSpot();

            returnObject.UserTraderSpotId = userTraderSpot.UserTraderSpotId;
            returnObject.UserTraderId = userTraderSpot.UserTraderId;
            returnObject.Spot = userTraderSpot.Spot;
            returnObject.Show = userTraderSpot.Show;
            returnObject.WorldMapId = userTraderSpot.WorldMapId;
            return returnObject;
        }

        /// <summary>
        /// Convert to business object
        /// </summary>       
        private static Business.UserTraderSpot Map(DB.UserTraderSpot userTraderSpot)
        {
            var returnObject = new Business.UserTraderSpot
            {
                UserTraderSpotId = userTraderSpot.UserTraderSpotId,
                UserTraderId = userTraderSpot.UserTraderId,
                Spot = userTraderSpot.Spot,
                Show = userTraderSpot.Show,
                WorldMapId = userTraderSpot.WorldMapId
            };

            return returnObject;
        }

        /// <summary>
        /// Get all business object
        /// </summary>
        public static IEnumerable<Business.UserTraderSpot> GetAll()
        {
            var dbReturnObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTraderSpot>().ToList();
            // Replaces the cache with the rows just read; ToDictionary throws on a duplicate
            // UserTraderSpotId.
            _dbObjectDictionary = dbReturnObjects.ToDictionary(x => x.UserTraderSpotId);
            return dbReturnObjects.Select(x => Map(x));
        }

        /// <summary>
        /// Create a new row in database
        /// </summary>
        public static void Create(this Business.UserTraderSpot userTraderSpot)
        {
            DB.UserTraderSpot map = Map(userTraderSpot);
            map.Create();
            // Key read after Create so it matches the id the row ends up with; a repeated id makes
            // Add throw.
            _dbObjectDictionary.Add(map.UserTraderSpotId, map);
            userTraderSpot.UserTraderSpotId = map.UserTraderSpotId;
        }

        /// <summary>
        /// Save to exist database row
        /// </summary>
        public static void Save(this Business.UserTraderSpot userTraderSpot)
        {
            var map = Map(userTraderSpot);
            map.Save();
        }

        /// <summary>
        /// Remove row in database
        /// </summary>
        public static void Remove(this Business.UserTraderSpot userTraderSpot)
        {
            var map = Map(userTraderSpot);
            map.Remove();
        }
    }
}

namespace TTB.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using Melsatra.Data;

    /// <summary>
    /// Data access class for user tutorial
    /// </summary>
    /// <remarks>
    /// This class supports the mapping data access object that use for save a row of user tutorial.
    /// </remarks>
    public static class UserTutorialDao
    {
        /// <summary>
        /// This cache is keyed by TutorialName, not by UserTutorialId, so each tutorial name may
        /// map to only one row.
        /// </summary>
        private static Dictionary<string, DB.UserTutorial> _dbObjectDictionary = new Dictionary<string, DB.UserTutorial>();


        /// <summary>
        /// Convert to db obejct
        /// </summary>       
        private static DB.UserTutorial Map(Business.UserTutorial userTutorial)
        {
            DB.UserTutorial returnObject;

            // A null TutorialName makes ContainsKey throw ArgumentNullException, so every tutorial
            // must have a name before it is mapped.
            returnObject = _dbObjectDictionary.ContainsKey(userTutorial.TutorialName)
                ? _dbObjectDictionary[userTutorial.TutorialName] : new DB.UserTutorial();

            // The id is copied from the business object, so a cached row keeps whatever
            // UserTutorialId the caller passes, even one that differs from the stored row.
            returnObject.UserTutorialId = userTutorial.UserTutorialId;
            returnObject.TutorialName = userTutorial.TutorialName;
            returnObject.RequireTutorialName = userTutorial.RequireTutorialName;
            returnObject.ActionType = userTutorial.ActionType;
            return returnObject;
        }

        /// <summary>
        /// Convert to business object
        /// </summary>       
        private static Business.UserTutorial Map(DB.UserTutorial userTutorial)
        {
            var returnObject = new Business.UserTutorial
            {
                UserTutorialId = userTutorial.UserTutorialId,
                TutorialName = userTutorial.TutorialName,
                RequireTutorialName = userTutorial.RequireTutorialName,
                ActionType = userTutorial.ActionType,
            };

            return returnObject;
        }

        /// <summary>
        /// Get all business object
        /// </summary>
        public static IEnumerable<Business.UserTutorial> GetAll()
        {
            var dbReturnObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserTutorial>().ToList();
            // ToDictionary throws if two stored rows have the same TutorialName or a null one.
            _dbObjectDictionary = dbReturnObjects.ToDictionary(x => x.TutorialName);
            return dbReturnObjects.Select(x => Map(x));
        }

        /// <summary>
        /// Create a new row in database
        /// </summary>
        public static void Create(this Business.UserTutorial userTutorial)
        {
            DB.UserTutorial map = Map(userTutorial);
            map.Create();
            // Add throws when a tutorial with this name is already cached, so the same name cannot
            // be created twice in a session.
            _dbObjectDictionary.Add(map.TutorialName, map);
            // The id set by Create is copied back; the cache does not depend on it, since its key
            // is the name.
            userTutorial.UserTutorialId = map.UserTutorialId;
        }

        /// <summary>
        /// Save to exist database row
        /// </summary>
        public static void Save(this Business.UserTutorial userTutorial)
        {
            var map = Map(userTutorial);
            map.Save();
        }

        /// <summary>
        /// Remove row in database
        /// </summary>
        public static void Remove(this Business.UserTutorial userTutorial)
        {
            var map = Map(userTutorial);
            map.Remove();
        }
    }
}

namespace TTB.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using Melsatra.Data;

    /// <summary>
    /// Data access class for user world map
    /// </summary>
    /// <remarks>
    /// This class supports the mapping data access object that use for save a row of user world map.
    /// </remarks>
    public static class UserWorldMapDao
    {
        /// <summary>
        /// Cache keyed by WorldMapId. GetAll does not fill it, so only world maps created in this
        /// session are reused by Map.
        /// </summary>
        private static Dictionary<int, DB.UserWorldMap> _dbObjectDictionary = new Dictionary<int, DB.UserWorldMap>();

        /// <summary>
        /// Convert to db obejct
        /// </summary>       
        private static DB.UserWorldMap Map(Business.UserWorldMap userWorldMap)
        {
            DB.UserWorldMap returnObject;

            // WorldMapId is both the business key and the cache key, so each world map has at most
            // one user row here.
            returnObject = _dbObjectDictionary.ContainsKey(userWorldMap.WorldMapId)
                ? _dbObjectDictionary[userWorldMap.WorldMapId] : new DB.UserWorldMap();
            
            returnObject.WorldMapId = userWorldMap.WorldMapId;
            returnObject.UserCoin = userWorldMap.UserCoin;
            returnObject.UserLearning = userWorldMap.UserLearning;
            returnObject.IsOwned = userWorldMap.IsOwned;
            returnObject.IsNew = userWorldMap.IsNew;
            returnObject.TapSeqId = userWorldMap.TapSeqId;
            returnObject.OfflineCoin = userWorldMap.OfflineCoin;
            returnObject.PlayerMaxCoin = userWorldMap.PlayerMaxCoin;
            returnObject.IsKeyEarned = userWorldMap.IsKeyEarned;
            return returnObject;
        }

        /// <summary>
        /// Convert to business object
        /// </summary>       
        private static Business.UserWorldMap Map(DB.UserWorldMap userWorldMap)
        {
            var returnObject = new Business.UserWorldMap
            {
                WorldMapId = userWorldMap.WorldMapId,
                UserCoin = userWorldMap.UserCoin,
                UserLearning = userWorldMap.UserLearning,
                IsOwned = userWorldMap.IsOwned,
                IsNew = userWorldMap.IsNew,
                TapSeqId = userWorldMap.TapSeqId,
                OfflineCoin = userWorldMap.OfflineCoin,
                PlayerMaxCoin = userWorldMap.PlayerMaxCoin,
                IsKeyEarned = userWorldMap.IsKeyEarned,
            };

            return returnObject;
        }

        /// <summary>
        /// Get all business object
        /// </summary>
        public static IEnumerable<Business.UserWorldMap> GetAll()
        {
            // Rows read here are not cached, so later Save and Remove calls map onto new DB
            // objects.
            var dbReturnObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.UserWorldMap>().ToList();
            return dbReturnObjects.Select(x => Map(x));
        }

        /// <summary>
        /// Create a new row in database
        /// </summary>
        public static void Create(this Business.UserWorldMap userWorldMap)
        {
            DB.UserWorldMap map = Map(userWorldMap);
            map.Create();
            // A row cached by an earlier session (a scene reload keeps the cache) is replaced.
            _dbObjectDictionary[map.WorldMapId] = map;
            userWorldMap.WorldMapId = map.WorldMapId;
        }

        /// <summary>
        /// Save to exist database row
        /// </summary>
        public static void Save(this Business.UserWorldMap userPlayerCustom)
        {
            var map = Map(userPlayerCustom);
            map.Save();
        }

        /// <summary>
        /// Remove row in database
        /// </summary>
        public static void Remove(this Business.UserWorldMap userPlayerCustom)
        {
            var map = Map(userPlayerCustom);
            map.Remove();
        }
    }
}

namespace TTB.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using DB;
    using Melsatra.Data;

    /// <summary>
    /// Data access class for world map
    /// </summary>
    /// <remarks>
    /// This class supports the mapping data access object that use for lookup data of world map.
    /// </remarks>
    public static class WorldMapDao
    {
        /// <summary>
        /// One-way mapping only: world maps are lookup data, so this DAO offers no Create, Save or
        /// Remove and keeps no cache.
        /// </summary>
        private static Business.WorldMap Map(DB.WorldMap worldMap)
        {
            var returnObject = new Business.WorldMap
            {
                WorldMapId = worldMap.WorldMapId,
                Sequence = worldMap.Sequence,
                Location = worldMap.Location,
                UnlockByWorldMapIdCurrency = worldMap.UnlockByWorldMapIdCurrency,
                UnlockCurrency = worldMap.UnlockCurrency,
                UnlockRequirement = worldMap.UnlockRequirement,
                UnlockAmount = worldMap.UnlockAmount,
                GainKeyTarget = worldMap.GainKeyTarget,
                IconName = worldMap.IconName,
                Difficulty = worldMap.Difficulty,
                MinGemInvestmentCap = worldMap.MinGemInvestmentCap,
                MaxGemInvestmentCap = worldMap.MaxGemInvestmentCap,
                MinTraderInvestmentCap = worldMap.MinTraderInvestmentCap,
                MaxTraderInvestmentCap = worldMap.MaxTraderInvestmentCap,
                InitialTraderId = worldMap.InitialTraderId,
                Default = worldMap.Default,
                IsHidden = worldMap.IsHidden
            };

            return returnObject;
        }

        /// <summary>
        /// Get all business object
        /// </summary>
        public static IEnumerable<Business.WorldMap> GetAll()
        {
            // Reads the whole table each call; the result is lazy, so every enumeration builds new
            // business objects.
            var dbReturnObjects = IDataAccessObjectExtensionMethods.Connection.Table<DB.WorldMap>().ToList();
            return dbReturnObjects.Select(x => Map(x));
        }
    }
}
