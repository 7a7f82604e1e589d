/*
 * Converts between the business UserNewsRecord and the DB.UserNewsRecord row type, and passes rows
 * to the Melsatra.Data layer to read, create, save and remove them. A static dictionary keyed by
 * UserNewsRecordId holds the DB objects last loaded or created. The business-to-DB Map writes onto
 * the cached object when its id is present, so Save and Remove hand the data layer the same
 * instance it gave out. Only GetAll fills that cache from the table, so it must run before Save or
 * Remove are used on stored rows.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserNewsRecordDao
    {
        /// <summary>
        /// Shared by every caller for the life of the process. GetAll replaces the whole
        /// dictionary, so entries added earlier by Create are dropped at that point.
        /// </summary>
        private static Dictionary<int, DB.UserNewsRecord> _dbObjectDictionary =
            new Dictionary<int, DB.UserNewsRecord>();

        private static DB.UserNewsRecord Map(UserNewsRecord userNewsRecord)
        {
            // Reuses the cached instance for a known id, otherwise starts a new row object. For
            // example, id 7 loaded by GetAll comes back as that same object with all ten fields
            // overwritten.
            var record = _dbObjectDictionary.ContainsKey(userNewsRecord.UserNewsRecordId)
                ? _dbObjectDictionary[userNewsRecord.UserNewsRecordId]
                : new DB.UserNewsRecord();

            record.UserNewsRecordId = userNewsRecord.UserNewsRecordId;
            record.NewsId = userNewsRecord.NewsId;
            record.PublishGameTime = userNewsRecord.PublishGameTime;
            record.TraderId = userNewsRecord.TraderId;
            record.InvestmentId = userNewsRecord.InvestmentId;
            record.InvestmentAmount = userNewsRecord.InvestmentAmount;
            record.DecorationId = userNewsRecord.DecorationId;
            record.IndexPrice = userNewsRecord.IndexPrice;
            record.IndexPredictPoint = userNewsRecord.IndexPredictPoint;
            record.CurrentIndexPrice = userNewsRecord.CurrentIndexPrice;

            return record;
        }

        private static UserNewsRecord Map(DB.UserNewsRecord userNewsRecord)
        {
            return new UserNewsRecord
            {
                UserNewsRecordId = userNewsRecord.UserNewsRecordId,
                NewsId = userNewsRecord.NewsId,
                PublishGameTime = userNewsRecord.PublishGameTime,
                TraderId = userNewsRecord.TraderId,
                InvestmentId = userNewsRecord.InvestmentId,
                InvestmentAmount = userNewsRecord.InvestmentAmount,
                DecorationId = userNewsRecord.DecorationId,
                IndexPrice = userNewsRecord.IndexPrice,
                IndexPredictPoint = userNewsRecord.IndexPredictPoint,
                CurrentIndexPrice = userNewsRecord.CurrentIndexPrice,
            };
        }

        public static IEnumerable<UserNewsRecord> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserNewsRecord>().ToList();
            _dbObjectDictionary = list.ToDictionary(x => x.UserNewsRecordId);
            // Select is deferred: each enumeration of the result maps the list again and yields
            // new UserNewsRecord objects, so edits made to one enumeration's items are not seen in
            // another.
            return list.Select(x => Map(x));
        }

        public static void Create(this UserNewsRecord userNewsRecord)
        {
            var record = Map(userNewsRecord);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // Keyed by the id the record holds after Create. Dictionary.Add throws
            // ArgumentException if that id is already cached.
            _dbObjectDictionary.Add(record.UserNewsRecordId, record);
            // Copying the id back lets later Save and Remove calls on this object find the cached
            // row.
            userNewsRecord.UserNewsRecordId = record.UserNewsRecordId;
        }

        public static void Save(this UserNewsRecord userNewsRecord)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userNewsRecord));
        }

        public static void Remove(this UserNewsRecord userNewsRecord)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userNewsRecord));
        }
    }
}
