/*
 * Translates UserPlayerInvestment between the business object and DB.UserPlayerInvestment, and
 * routes reads and writes through Melsatra.Data. A static dictionary keyed by
 * UserPlayerInvestmentId holds the DB objects from the latest GetAll and later Creates. The
 * business-to-DB Map copies every field onto the cached object when the id is known, so Save and
 * Remove work on the instance the data layer already handed out. GetAll needs to run first for
 * stored rows to be reused instead of rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserPlayerInvestmentDao
    {
        /// <summary>
        /// Static, so all callers share it. GetAll discards the old contents, including entries
        /// cached by Create, and builds a new dictionary.
        /// </summary>
        private static Dictionary<int, DB.UserPlayerInvestment> _dbObjectDictionary =
            new Dictionary<int, DB.UserPlayerInvestment>();

        private static DB.UserPlayerInvestment Map(UserPlayerInvestment userPlayerInvestment)
        {
            // Reuses the cached row for a known id, or starts a blank one for a new investment.
            // For example, id 3 after GetAll is the loaded object, refilled with the fourteen
            // values below.
            var record = _dbObjectDictionary.ContainsKey(userPlayerInvestment.UserPlayerInvestmentId)
                ? _dbObjectDictionary[userPlayerInvestment.UserPlayerInvestmentId]
                : new DB.UserPlayerInvestment();

            // The two Map methods copy the same fourteen fields; a field added to either type
            // needs a line in both, or it is lost in one direction.
            record.UserPlayerInvestmentId = userPlayerInvestment.UserPlayerInvestmentId;
            record.InvestmentId = userPlayerInvestment.InvestmentId;
            record.LotCount = userPlayerInvestment.LotCount;
            record.BuyPrice = userPlayerInvestment.BuyPrice;
            record.CurrentPrice = userPlayerInvestment.CurrentPrice;
            record.ChartPrice1 = userPlayerInvestment.ChartPrice1;
            record.ChartPrice2 = userPlayerInvestment.ChartPrice2;
            record.ChartPrice3 = userPlayerInvestment.ChartPrice3;
            record.ChartPrice4 = userPlayerInvestment.ChartPrice4;
            record.RemainRefreshTime = userPlayerInvestment.RemainRefreshTime;
            record.CurrentPattern = userPlayerInvestment.CurrentPattern;
            record.RemainPatternCount = userPlayerInvestment.RemainPatternCount;
            record.Unlocked = userPlayerInvestment.Unlocked;
            record.NewsId = userPlayerInvestment.NewsId;

            return record;
        }

        private static UserPlayerInvestment Map(DB.UserPlayerInvestment userPlayerInvestment)
        {
            return new UserPlayerInvestment
            {
                UserPlayerInvestmentId = userPlayerInvestment.UserPlayerInvestmentId,
                InvestmentId = userPlayerInvestment.InvestmentId,
                LotCount = userPlayerInvestment.LotCount,
                BuyPrice = userPlayerInvestment.BuyPrice,
                CurrentPrice = userPlayerInvestment.CurrentPrice,
                ChartPrice1 = userPlayerInvestment.ChartPrice1,
                ChartPrice2 = userPlayerInvestment.ChartPrice2,
                ChartPrice3 = userPlayerInvestment.ChartPrice3,
                ChartPrice4 = userPlayerInvestment.ChartPrice4,
                RemainRefreshTime = userPlayerInvestment.RemainRefreshTime,
                CurrentPattern = userPlayerInvestment.CurrentPattern,
                RemainPatternCount = userPlayerInvestment.RemainPatternCount,
                Unlocked = userPlayerInvestment.Unlocked,
                NewsId = userPlayerInvestment.NewsId,
            };
        }

        public static IEnumerable<UserPlayerInvestment> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPlayerInvestment>().ToList();
            // ToDictionary throws ArgumentException if two rows share a UserPlayerInvestmentId.
            _dbObjectDictionary = list.ToDictionary(x => x.UserPlayerInvestmentId);
            // Select runs lazily, so each pass over the result builds new UserPlayerInvestment
            // objects from the loaded list.
            return list.Select(x => Map(x));
        }

        public static void Create(this UserPlayerInvestment userPlayerInvestment)
        {
            var record = Map(userPlayerInvestment);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // The key is the id the record holds after Create; Add throws if that key already
            // exists.
            _dbObjectDictionary.Add(record.UserPlayerInvestmentId, record);
            // Copying the id back lets this object's next Save or Remove resolve to the cached
            // row.
            userPlayerInvestment.UserPlayerInvestmentId = record.UserPlayerInvestmentId;
        }

        public static void Save(this UserPlayerInvestment userPlayerInvestment)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userPlayerInvestment));
        }

        public static void Remove(this UserPlayerInvestment userPlayerInvestment)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userPlayerInvestment));
        }
    }
}
