/*
 * Moves UserPlayer data between the business object and the DB.UserPlayer row, with Melsatra.Data
 * doing the storage calls. A process-wide dictionary keyed by UserPlayerId keeps the DB instances
 * from the last GetAll plus any created since. The business-to-DB Map fills those instances in
 * place, so Save and Remove reuse them.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class UserPlayerDao
    {
        /// <summary>
        /// Replaced wholesale by GetAll and grown by Create.
        /// </summary>
        private static Dictionary<int, DB.UserPlayer> _dbObjectDictionary =
            new Dictionary<int, DB.UserPlayer>();

        private static DB.UserPlayer Map(UserPlayer userPlayer)
        {
            // A known UserPlayerId returns the cached row, which then gets all four fields
            // overwritten; an unknown one returns a new row.
            var record = _dbObjectDictionary.ContainsKey(userPlayer.UserPlayerId)
                ? _dbObjectDictionary[userPlayer.UserPlayerId]
                : new DB.UserPlayer();

            record.UserPlayerId = userPlayer.UserPlayerId;
            record.PlayerCharacterId = userPlayer.PlayerCharacterId;
            record.ActionType = userPlayer.ActionType;
            record.ActionRemainTime = userPlayer.ActionRemainTime;

            return record;
        }

        private static UserPlayer Map(DB.UserPlayer userPlayer)
        {
            return new UserPlayer
            {
                UserPlayerId = userPlayer.UserPlayerId,
                PlayerCharacterId = userPlayer.PlayerCharacterId,
                ActionType = userPlayer.ActionType,
                ActionRemainTime = userPlayer.ActionRemainTime,
            };
        }

        public static IEnumerable<UserPlayer> GetAll()
        {
            var list = Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<DB.UserPlayer>().ToList();
            // Throws on duplicate UserPlayerId values in the table.
            _dbObjectDictionary = list.ToDictionary(x => x.UserPlayerId);
            // Deferred: every enumeration creates fresh UserPlayer objects from the same list.
            return list.Select(x => Map(x));
        }

        public static void Create(this UserPlayer userPlayer)
        {
            var record = Map(userPlayer);
            Melsatra.Data.IDataAccessObjectExtensionMethods.Create(record);
            // Dictionary.Add fails with ArgumentException if this id is already present.
            _dbObjectDictionary.Add(record.UserPlayerId, record);
            // The caller's object takes the id the record holds after Create.
            userPlayer.UserPlayerId = record.UserPlayerId;
        }

        public static void Save(this UserPlayer userPlayer)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Save(Map(userPlayer));
        }

        public static void Remove(this UserPlayer userPlayer)
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.Remove(Map(userPlayer));
        }
    }
}
