/*
 * Maps UserRecommendTrader to and from DB.UserRecommendTrader, and hands rows to Melsatra.Data to
 * load, create, save and remove them. A static dictionary keyed by UserRecommendTraderId keeps the
 * DB instances from the last GetAll and any created afterward. The business-to-DB Map overwrites
 * the cached instance for a known id, so Save and Remove reuse it.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserRecommendTraderDao
    {
        /// <summary>
        /// Shared by all callers; GetAll swaps in a new dictionary, and Create adds one entry per
        /// call.
        /// </summary>
        private static Dictionary<int, DB.UserRecommendTrader> _dbObjectDictionary =
            new Dictionary<int, DB.UserRecommendTrader>();

        private static DB.UserRecommendTrader Map(UserRecommendTrader userRecommendTrader)
        {
            // For an id already cached, the stored row is refilled with the four fields; otherwise
            // a new row is built.
            var record = _dbObjectDictionary.ContainsKey(userRecommendTrader.UserRecommendTraderId)
                ? _dbObjectDictionary[userRecommendTrader.UserRecommendTraderId]
                : new DB.UserRecommendTrader();

            record.UserRecommendTraderId = userRecommendTrader.UserRecommendTraderId;
            record.TraderId = userRecommendTrader.TraderId;
            record.ActionType = userRecommendTrader.ActionType;
            record.ActionRemainTime = userRecommendTrader.ActionRemainTime;

            return record;
        }

        private static UserRecommendTrader Map(DB.UserRecommendTrader userRecommendTrader)
        {
            return new UserRecommendTrader
            {
                UserRecommendTraderId = userRecommendTrader.UserRecommendTraderId,
                TraderId = userRecommendTrader.TraderId,
                ActionType = userRecommendTrader.ActionType,
                ActionRemainTime = userRecommendTrader.ActionRemainTime,
            };
        }

        public static IEnumerable<UserRecommendTrader> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserRecommendTrader>().ToList();
            // ToDictionary throws if the table holds the same UserRecommendTraderId twice.
            _dbObjectDictionary = list.ToDictionary(x => x.UserRecommendTraderId);
            // Lazy projection: new UserRecommendTrader objects on every enumeration.
            return list.Select(x => Map(x));
        }

        public static void Create(this UserRecommendTrader userRecommendTrader)
        {
            var record = Map(userRecommendTrader);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // The key is the record's id after Create; Add throws on a key that already exists.
            _dbObjectDictionary.Add(record.UserRecommendTraderId, record);
            // Lets the caller's object hit the cache in Map on its next Save or Remove.
            userRecommendTrader.UserRecommendTraderId = record.UserRecommendTraderId;
        }

        public static void Save(this UserRecommendTrader userRecommendTrader)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userRecommendTrader));
        }

        public static void Remove(this UserRecommendTrader userRecommendTrader)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userRecommendTrader));
        }
    }
}
