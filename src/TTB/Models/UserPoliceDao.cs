/*
 * Bridges UserPolice and DB.UserPolice: one Map copies fields into a DB row, the other builds a
 * business object from a row, and Melsatra.Data stores the rows. A static cache keyed by
 * UserPoliceId keeps the DB objects from GetAll and from Create, and the business-to-DB Map writes
 * onto the cached object when the id matches. As a result, Save and Remove pass the data layer the
 * instance it loaded, provided GetAll ran first.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserPoliceDao
    {
        /// <summary>
        /// Process-wide and shared; GetAll replaces it, and Create adds to it.
        /// </summary>
        private static Dictionary<int, DB.UserPolice> _dbObjectDictionary = new Dictionary<int, DB.UserPolice>();

        private static DB.UserPolice Map(UserPolice userPolice)
        {
            // A cached id returns that row, which then gets all fifteen fields overwritten,
            // including the two text fields; an uncached id gets a new row.
            var record = _dbObjectDictionary.ContainsKey(userPolice.UserPoliceId)
                ? _dbObjectDictionary[userPolice.UserPoliceId]
                : new DB.UserPolice();

            // Both Map methods copy the same fifteen fields one by one; a new field needs a line
            // in each.
            record.UserPoliceId = userPolice.UserPoliceId;
            record.EarnCount = userPolice.EarnCount;
            record.RejectCount = userPolice.RejectCount;
            record.RequireActiveCount = userPolice.RequireActiveCount;
            record.RequireLeaveCount = userPolice.RequireLeaveCount;
            record.TraderId = userPolice.TraderId;
            record.PoliceIntroText = userPolice.PoliceIntroText;
            record.TraderAccuseText = userPolice.TraderAccuseText;
            record.AccusePeriod = userPolice.AccusePeriod;
            record.BribeCoin = userPolice.BribeCoin;
            record.Accuracy = userPolice.Accuracy;
            record.ActionType = userPolice.ActionType;
            record.ActionRemainTime = userPolice.ActionRemainTime;
            record.AdsWatched = userPolice.AdsWatched;
            record.TraderInvestmentId = userPolice.TraderInvestmentId;

            return record;
        }

        private static UserPolice Map(DB.UserPolice userPolice)
        {
            return new UserPolice
            {
                UserPoliceId = userPolice.UserPoliceId,
                EarnCount = userPolice.EarnCount,
                RejectCount = userPolice.RejectCount,
                RequireActiveCount = userPolice.RequireActiveCount,
                RequireLeaveCount = userPolice.RequireLeaveCount,
                TraderId = userPolice.TraderId,
                PoliceIntroText = userPolice.PoliceIntroText,
                TraderAccuseText = userPolice.TraderAccuseText,
                AccusePeriod = userPolice.AccusePeriod,
                BribeCoin = userPolice.BribeCoin,
                Accuracy = userPolice.Accuracy,
                ActionType = userPolice.ActionType,
                ActionRemainTime = userPolice.ActionRemainTime,
                AdsWatched = userPolice.AdsWatched,
                TraderInvestmentId = userPolice.TraderInvestmentId,
            };
        }

        public static IEnumerable<UserPolice> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPolice>().ToList();
            // Duplicate UserPoliceId values make ToDictionary throw.
            _dbObjectDictionary = list.ToDictionary(x => x.UserPoliceId);
            // The result is deferred, so each enumeration makes new UserPolice objects.
            return list.Select(x => Map(x));
        }

        public static void Create(this UserPolice userPolice)
        {
            var record = Map(userPolice);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // Uses the id held by the record after Create; Add throws if it is already cached.
            _dbObjectDictionary.Add(record.UserPoliceId, record);
            // Writes that id back to the caller's object so the cache lookup in Map matches it
            // later.
            userPolice.UserPoliceId = record.UserPoliceId;
        }

        public static void Save(this UserPolice userPolice)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userPolice));
        }

        public static void Remove(this UserPolice userPolice)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userPolice));
        }
    }
}
