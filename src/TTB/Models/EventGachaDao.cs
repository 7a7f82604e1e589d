/*
 * Loads every event gacha row through the shared connection and copies each one into a
 * business-layer EventGacha.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class EventGachaDao
    {
        private static EventGacha Map(Models.DB.EventGacha eventGacha)
        {
            return new EventGacha()
            {
                EventGachaId = eventGacha.EventGachaId,
                ItemName = eventGacha.ItemName,
                ItemRareType = eventGacha.ItemRareType,
                ItemType = eventGacha.ItemType,
                ItemId = eventGacha.ItemId,
                EventCode = eventGacha.EventCode,
                EventId = eventGacha.EventId,
                Chance = eventGacha.Chance
            };
        }

        /// <summary>
        /// Rows for all events are returned together. Nothing here filters by EventId or EventCode,
        /// and an empty table gives an empty sequence.
        /// </summary>
        public static IEnumerable<EventGacha> GetAll()
        {
            // ToList reads the table at once. Select is deferred, so every enumeration creates new
            // mapped objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.EventGacha>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
