/*
 * Reads every achievement row from the local database connection and maps each one to a business
 * Achievement by copying its fields one by one.
 */
using System.Linq;
using System.Collections.Generic;
using Melsatra.Data;
using TTB.Business;

namespace TTB.Models
{
    public static class AchievementDao
    {
        private static Achievement Map(DB.Achievement achievement)
        {
            return new Achievement
            {
                AchievementId = achievement.AchievementId,
                SocialAchievementId = achievement.SocialAchievementId,
                Title = achievement.Title,
                Rating = achievement.Rating,
                AchievementType = achievement.AchievementType,
                Icon = achievement.Icon,
                BackgroundIcon = achievement.BackgroundIcon,
                Amount = achievement.Amount,
                RewardType = achievement.RewardType,
                RewardAmount = achievement.RewardAmount,
                NewPlayerOnly = achievement.NewPlayerOnly,
                AchievementTitleId = achievement.AchievementTitleId
            };
        }


        public static IEnumerable<TTB.Business.Achievement> GetAll()
        {
            // ToList loads all rows at once, but Select is deferred, so the mapping runs on each
            // enumeration of the result and each pass creates new Achievement objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Achievement>().ToList().Select(x => Map(x));
        }
    }
}
