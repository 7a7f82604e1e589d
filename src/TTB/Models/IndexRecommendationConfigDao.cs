/*
 * Loads every index recommendation config row from the shared data connection and turns each into
 * a business-layer IndexRecommendationConfig. GetAll reads the table and hands each row to Map,
 * which copies the fields one for one.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class IndexRecommendationConfigDao
    {
        /// <summary>
        /// Builds a fresh object on each call, so any column on the DB type that is not listed here
        /// stays at its default in the result.
        /// </summary>
        private static IndexRecommendationConfig Map(DB.IndexRecommendationConfig indexRecommendationConfig)
        {
            return new IndexRecommendationConfig
            {
                IndexRecommendationConfigId = indexRecommendationConfig.IndexRecommendationConfigId,
                IndexCompanyId = indexRecommendationConfig.IndexCompanyId,
                IndexTradingPrice = indexRecommendationConfig.IndexTradingPrice,
                TargetPriceRefreshCount = indexRecommendationConfig.TargetPriceRefreshCount,
                TargetIndexPrice = indexRecommendationConfig.TargetIndexPrice,
                HighBonus = indexRecommendationConfig.HighBonus,
                LowBonus = indexRecommendationConfig.LowBonus,
                WinBonus = indexRecommendationConfig.WinBonus,
                AppearChance = indexRecommendationConfig.AppearChance,
                BonusCurrencyType = indexRecommendationConfig.BonusCurrencyType,
            };
        }

        public static System.Collections.Generic.IEnumerable<IndexRecommendationConfig> GetAll()
        {
            // ToList reads all rows at once, but Select is lazy, so each enumeration of the result
            // runs Map again and yields new objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.IndexRecommendationConfig>().ToList().Select(x => Map(x));
        }
    }
}
