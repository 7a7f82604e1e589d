/*
 * Converts index-company progress between the business type in TTB.Business and the row type in
 * TTB.Models.DB, and exposes load, insert, update and delete as extension methods on the business
 * object. GetAll reads the whole table and rebuilds a static cache of rows keyed by
 * IndexCompanyId. The business-to-row Map then overwrites a cached row in place when the id is
 * known, so Save and Remove act on the same row instance that was loaded or created. GetAll has to
 * run first for a loaded id to map onto its cached row instead of a newly built one.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    public static class UserIndexCompanyDao
    {

        /// <summary>
        /// Row cache keyed by IndexCompanyId. GetAll replaces it wholesale and Create adds to it.
        /// </summary>
        static Dictionary<int, UserIndexCompany> _dbObjectDictionary = new Dictionary<int, UserIndexCompany>();

        static UserIndexCompany Map(TTB.Business.UserIndexCompany userIndexCompany)
        {
            // A hit returns the loaded instance, which the lines below overwrite field by field,
            // so repeated Save calls write through one object. A miss builds a new row: after
            // loading ids 1 to 5, id 7 maps to a fresh row.
            var dbObject = _dbObjectDictionary.ContainsKey(userIndexCompany.IndexCompanyId) ? _dbObjectDictionary[userIndexCompany.IndexCompanyId] : new UserIndexCompany();

            dbObject.IndexCompanyId = userIndexCompany.IndexCompanyId;
            dbObject.IsUnlocked = userIndexCompany.IsUnlocked;
            dbObject.CurrentIndexRecommendationId = userIndexCompany.CurrentIndexRecommendationId;
            dbObject.OwnedLots = userIndexCompany.OwnedLots;
            dbObject.RemainRefreshCount = userIndexCompany.RemainRefreshCount;
            dbObject.IsClaimed = userIndexCompany.IsClaimed;
            dbObject.OwnedLotType = userIndexCompany.OwnedLotType;
            dbObject.ResultIndexPrice = userIndexCompany.ResultIndexPrice;
            dbObject.State = userIndexCompany.State;
            dbObject.CooldownRemainTime = userIndexCompany.CooldownRemainTime;
            // The business object keeps the ten recorded prices in numbered slots, but the row
            // keeps them in ten separate columns. Slot 0 goes to RecordedIndexPrice1 and so on up
            // to slot 9 and RecordedIndexPrice10. The reverse Map uses the same pairing, so both
            // must change together.
            dbObject.RecordedIndexPrice1 = userIndexCompany.GetRecordedIndexPrice(0);
            dbObject.RecordedIndexPrice2 = userIndexCompany.GetRecordedIndexPrice(1);
            dbObject.RecordedIndexPrice3 = userIndexCompany.GetRecordedIndexPrice(2);
            dbObject.RecordedIndexPrice4 = userIndexCompany.GetRecordedIndexPrice(3);
            dbObject.RecordedIndexPrice5 = userIndexCompany.GetRecordedIndexPrice(4);
            dbObject.RecordedIndexPrice6 = userIndexCompany.GetRecordedIndexPrice(5);
            dbObject.RecordedIndexPrice7 = userIndexCompany.GetRecordedIndexPrice(6);
            dbObject.RecordedIndexPrice8 = userIndexCompany.GetRecordedIndexPrice(7);
            dbObject.RecordedIndexPrice9 = userIndexCompany.GetRecordedIndexPrice(8);
            dbObject.RecordedIndexPrice10 = userIndexCompany.GetRecordedIndexPrice(9);
            dbObject.BuyPrice = userIndexCompany.BuyPrice;

            return dbObject;
        }

        /// <summary>
        /// Always builds a new business object, so each call yields an independent copy of the
        /// row's values.
        /// </summary>
        static TTB.Business.UserIndexCompany Map(UserIndexCompany userIndexCompany)
        {
            var bizObject = new TTB.Business.UserIndexCompany();

            bizObject.IndexCompanyId = userIndexCompany.IndexCompanyId;
            bizObject.IsUnlocked = userIndexCompany.IsUnlocked;
            bizObject.CurrentIndexRecommendationId = userIndexCompany.CurrentIndexRecommendationId;
            bizObject.OwnedLots = userIndexCompany.OwnedLots;
            bizObject.RemainRefreshCount = userIndexCompany.RemainRefreshCount;
            bizObject.IsClaimed = userIndexCompany.IsClaimed;
            bizObject.OwnedLotType = userIndexCompany.OwnedLotType;
            bizObject.ResultIndexPrice = userIndexCompany.ResultIndexPrice;
            bizObject.State = userIndexCompany.State;
            bizObject.CooldownRemainTime = userIndexCompany.CooldownRemainTime;
            bizObject.SetRecordedIndexPrice(0, userIndexCompany.RecordedIndexPrice1);
            bizObject.SetRecordedIndexPrice(1, userIndexCompany.RecordedIndexPrice2);
            bizObject.SetRecordedIndexPrice(2, userIndexCompany.RecordedIndexPrice3);
            bizObject.SetRecordedIndexPrice(3, userIndexCompany.RecordedIndexPrice4);
            bizObject.SetRecordedIndexPrice(4, userIndexCompany.RecordedIndexPrice5);
            bizObject.SetRecordedIndexPrice(5, userIndexCompany.RecordedIndexPrice6);
            bizObject.SetRecordedIndexPrice(6, userIndexCompany.RecordedIndexPrice7);
            bizObject.SetRecordedIndexPrice(7, userIndexCompany.RecordedIndexPrice8);
            bizObject.SetRecordedIndexPrice(8, userIndexCompany.RecordedIndexPrice9);
            bizObject.SetRecordedIndexPrice(9, userIndexCompany.RecordedIndexPrice10);
            bizObject.BuyPrice = userIndexCompany.BuyPrice;

            return bizObject;
        }

        public static IEnumerable<TTB.Business.UserIndexCompany> GetAll()
        {
            // ToList reads the whole table at once, so every row exists before the cache is built
            // from them.
            var objects = IDataAccessObjectExtensionMethods.Connection.Table<UserIndexCompany>().ToList();
            // ToDictionary throws if two rows share an IndexCompanyId. The previous cache is
            // dropped, so a row created earlier is found again only if it comes back from the
            // table.
            _dbObjectDictionary = objects.ToDictionary(x => x.IndexCompanyId);
            // Select is deferred. Each enumeration of the result maps the rows again into new
            // business objects, while the cache keeps the same row instances.
            return objects.Select(x => Map(x));
        }

        public static void Create(this TTB.Business.UserIndexCompany userIndexCompany)
        {
            var newObject = Map(userIndexCompany);
            // The row is inserted before it is cached, so the key below is read after Create() has
            // run.
            newObject.Create();
            // Add throws ArgumentException if this id is already cached, for example when the
            // business object carries the id of a row loaded by GetAll.
            _dbObjectDictionary.Add(newObject.IndexCompanyId, newObject);

            // Copies the row's id back, so whatever id the row holds after Create() reaches the
            // caller.
            userIndexCompany.IndexCompanyId = newObject.IndexCompanyId;
        }

        public static void Save(this TTB.Business.UserIndexCompany userIndexCompany)
        {
            // Map picks the cached row for this id when there is one, else a new row with the same
            // values.
            var dbObject = Map(userIndexCompany);
            dbObject.Save();
        }

        public static void Remove(this TTB.Business.UserIndexCompany userIndexCompany)
        {
            var dbObject = Map(userIndexCompany);
            dbObject.Remove();
        }
    }
}
