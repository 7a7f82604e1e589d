/*
 * Loads every daily bonus row through the shared connection and copies each one, field by field,
 * into a business-layer DailyBonus object.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class DailyBonusDao
    {
        private static DailyBonus Map(Models.DB.DailyBonus dailyBonus)
        {
            return new DailyBonus()
            {
                DailyBonusId = dailyBonus.DailyBonusId,
                GroupId = dailyBonus.GroupId,
                Day = dailyBonus.Day,
                RewardType = dailyBonus.RewardType,
                RewardId = dailyBonus.RewardId,
                RewardIdFemale = dailyBonus.RewardIdFemale,
                RewardAmount = dailyBonus.RewardAmount
            };
        }

        public static IEnumerable<DailyBonus> GetAll()
        {
            // ToList reads the whole table at once, but Select is deferred. Each enumeration of
            // the result calls Map again and yields fresh objects, and an empty table yields an
            // empty sequence.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.DailyBonus>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
