/*
 * Carries UserSkill data between the business type and DB.UserSkill, leaving storage calls to
 * Melsatra.Data. A static cache keyed by UserSkillId keeps the DB objects from GetAll and from
 * Create. The business-to-DB Map writes onto the cached object for a known id, so Save and Remove
 * pass the data layer the same instance.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserSkillDao
    {
        /// <summary>
        /// Static and shared, replaced by each GetAll and extended by Create.
        /// </summary>
        private static Dictionary<int, DB.UserSkill> _dbObjectDictionary = new Dictionary<int, DB.UserSkill>();

        private static DB.UserSkill Map(UserSkill userSkill)
        {
            // A known UserSkillId returns the cached row, refilled with the six fields; an unknown
            // one returns a new row.
            var record = _dbObjectDictionary.ContainsKey(userSkill.UserSkillId)
                ? _dbObjectDictionary[userSkill.UserSkillId]
                : new DB.UserSkill();

            record.UserSkillId = userSkill.UserSkillId;
            record.SkillId = userSkill.SkillId;
            record.Level = userSkill.Level;
            record.ActionType = userSkill.ActionType;
            record.ActionRemainTime = userSkill.ActionRemainTime;
            record.WorldMapId = userSkill.WorldMapId;

            return record;
        }

        private static UserSkill Map(DB.UserSkill userSkill)
        {
            return new UserSkill
            {
                UserSkillId = userSkill.UserSkillId,
                SkillId = userSkill.SkillId,
                Level = userSkill.Level,
                ActionType = userSkill.ActionType,
                ActionRemainTime = userSkill.ActionRemainTime,
                WorldMapId = userSkill.WorldMapId,
            };
        }

        public static IEnumerable<UserSkill> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserSkill>().ToList();
            // Throws if two rows share a UserSkillId.
            _dbObjectDictionary = list.ToDictionary(x => x.UserSkillId);
            // Deferred: each pass over the result creates new UserSkill objects.
            return list.Select(x => Map(x));
        }

        public static void Create(this UserSkill userSkill)
        {
            var record = Map(userSkill);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // Add throws if the id the record holds after Create is already cached.
            _dbObjectDictionary.Add(record.UserSkillId, record);
            // The id goes back to the caller's object so Map finds the cached row later.
            userSkill.UserSkillId = record.UserSkillId;
        }

        public static void Save(this UserSkill userSkill)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userSkill));
        }

        public static void Remove(this UserSkill userSkill)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userSkill));
        }
    }
}
