/*
 * Converts UserQuest to and from DB.UserQuest, storing QuestType and QuestState as ints, and sends
 * rows to Melsatra.Data. Here GetAll does not rebuild the static cache, so only quests created in
 * this process are reused by the business-to-DB Map.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserQuestDao
    {
        private static Dictionary<int, DB.UserQuest> _dbObjectDictionary =
            new Dictionary<int, DB.UserQuest>();

        private static DB.UserQuest Map(UserQuest userQuest)
        {
            // Loaded quests are never cached, so Save or Remove on them gets a new DB.UserQuest
            // built from QuestId and the two enum values.
            var record = _dbObjectDictionary.ContainsKey(userQuest.QuestId)
                ? _dbObjectDictionary[userQuest.QuestId]
                : new DB.UserQuest();

            record.QuestId = userQuest.QuestId;
            // The enum is stored as its underlying int value.
            record.QuestType = (int)userQuest.QuestType;
            record.QuestState = (int)userQuest.QuestState;

            return record;
        }

        private static UserQuest Map(DB.UserQuest userQuest)
        {
            return new UserQuest
            {
                QuestId = userQuest.QuestId,
                QuestType = (QuestType)userQuest.QuestType,
                QuestState = (QuestState)userQuest.QuestState,
            };
        }

        public static IEnumerable<UserQuest> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserQuest>().ToList();
            return list.Select(x => Map(x));
        }

        public static void Create(this UserQuest userQuest)
        {
            var record = Map(userQuest);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // A row cached by an earlier session (a scene reload keeps the cache) is replaced.
            _dbObjectDictionary[record.QuestId] = record;
            userQuest.QuestId = record.QuestId;
        }

        public static void Save(this UserQuest userQuest)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userQuest));
        }

        public static void Remove(this UserQuest userQuest)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userQuest));
        }
    }
}
