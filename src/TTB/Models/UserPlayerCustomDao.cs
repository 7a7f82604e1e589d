/*
 * Maps UserPlayerCustom between its business form and DB.UserPlayerCustom, and delegates loading,
 * creating, saving and removing to Melsatra.Data. A static cache keyed by PlayerCustomId lets Save
 * and Remove pass the data layer the DB object that GetAll or Create produced, rather than a new
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserPlayerCustomDao
    {
        /// <summary>
        /// Rebuilt from scratch by every GetAll and added to by Create; static, so every caller
        /// shares it.
        /// </summary>
        private static Dictionary<int, DB.UserPlayerCustom> _dbObjectDictionary =
            new Dictionary<int, DB.UserPlayerCustom>();

        private static DB.UserPlayerCustom Map(UserPlayerCustom userPlayerCustom)
        {
            // A PlayerCustomId that is not cached yields a fresh DB object, which is the case
            // Create relies on for a new item.
            var record = _dbObjectDictionary.ContainsKey(userPlayerCustom.PlayerCustomId)
                ? _dbObjectDictionary[userPlayerCustom.PlayerCustomId]
                : new DB.UserPlayerCustom();

            record.PlayerCustomId = userPlayerCustom.PlayerCustomId;
            record.Owned = userPlayerCustom.Owned;
            record.Wear = userPlayerCustom.Wear;

            return record;
        }

        private static UserPlayerCustom Map(DB.UserPlayerCustom userPlayerCustom)
        {
            return new UserPlayerCustom
            {
                PlayerCustomId = userPlayerCustom.PlayerCustomId,
                Owned = userPlayerCustom.Owned,
                Wear = userPlayerCustom.Wear,
            };
        }

        public static IEnumerable<UserPlayerCustom> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPlayerCustom>().ToList();
            // ToDictionary throws if two rows share a PlayerCustomId.
            _dbObjectDictionary = list.ToDictionary(x => x.PlayerCustomId);
            // The projection runs lazily, producing new UserPlayerCustom instances on each
            // enumeration.
            return list.Select(x => Map(x));
        }

        public static void Create(this UserPlayerCustom userPlayerCustom)
        {
            var record = Map(userPlayerCustom);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // Add throws if the id the record carries after Create is already a key.
            _dbObjectDictionary.Add(record.PlayerCustomId, record);
            // Writes that id back so Map finds the cached row on the next Save or Remove.
            userPlayerCustom.PlayerCustomId = record.PlayerCustomId;
        }

        public static void Save(this UserPlayerCustom userPlayerCustom)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userPlayerCustom));
        }

        public static void Remove(this UserPlayerCustom userPlayerCustom)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userPlayerCustom));
        }
    }
}
