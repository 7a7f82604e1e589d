/*
 * Maps investment records between the business type and the table row with a cache-and-extension
 * pattern. GetAll loads all rows and rebuilds a static cache keyed by UserInvestmentRecordId.
 * Create inserts and caches the new row, and Save and Remove use the cached row for the id when
 * one exists. Only three values cross the mapping: the id, InvestmentType and SellCount.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    public static class UserInvestmentRecordDao
    {

        static Dictionary<int, UserInvestmentRecord> _dbObjectDictionary = new Dictionary<int, UserInvestmentRecord>();

        static UserInvestmentRecord Map(TTB.Business.UserInvestmentRecord userInvestmentRecord)
        {
            // A hit returns the loaded instance, which is then overwritten. An id that was never
            // loaded or created in this run gets a new row.
            var dbObject = _dbObjectDictionary.ContainsKey(userInvestmentRecord.UserInvestmentRecordId) ? _dbObjectDictionary[userInvestmentRecord.UserInvestmentRecordId] : new UserInvestmentRecord();

            dbObject.UserInvestmentRecordId = userInvestmentRecord.UserInvestmentRecordId;
            dbObject.InvestmentType = userInvestmentRecord.InvestmentType;
            dbObject.SellCount = userInvestmentRecord.SellCount;

            return dbObject;
        }

        static TTB.Business.UserInvestmentRecord Map(UserInvestmentRecord userInvestmentRecord)
        {
            var bizObject = new TTB.Business.UserInvestmentRecord();

            bizObject.UserInvestmentRecordId = userInvestmentRecord.UserInvestmentRecordId;
            bizObject.InvestmentType = userInvestmentRecord.InvestmentType;
            bizObject.SellCount = userInvestmentRecord.SellCount;

            return bizObject;
        }

        public static IEnumerable<TTB.Business.UserInvestmentRecord> GetAll()
        {
            var objects = IDataAccessObjectExtensionMethods.Connection.Table<UserInvestmentRecord>().ToList();
            // Throws on duplicate ids and discards any earlier cache entries.
            _dbObjectDictionary = objects.ToDictionary(x => x.UserInvestmentRecordId);
            // Deferred: each enumeration builds new business objects from the same rows.
            return objects.Select(x => Map(x));
        }

        public static void Create(this TTB.Business.UserInvestmentRecord userInvestmentRecord)
        {
            var newObject = Map(userInvestmentRecord);
            newObject.Create();
            // Throws if this id is already cached.
            _dbObjectDictionary.Add(newObject.UserInvestmentRecordId, newObject);

            // Hands the row's id after Create() back to the caller's object.
            userInvestmentRecord.UserInvestmentRecordId = newObject.UserInvestmentRecordId;
        }

        public static void Save(this TTB.Business.UserInvestmentRecord userInvestmentRecord)
        {
            var dbObject = Map(userInvestmentRecord);
            dbObject.Save();
        }

        public static void Remove(this TTB.Business.UserInvestmentRecord userInvestmentRecord)
        {
            var dbObject = Map(userInvestmentRecord);
            dbObject.Remove();
        }
    }
}
