/*
 * Loads every historical default config row through the shared connection and copies each one into
 * a business-layer HistoricalDefaultConfig.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class HistoricalDefaultConfigDao
    {
        private static HistoricalDefaultConfig Map(Models.DB.HistoricalDefaultConfig historicalDefaultConfig)
        {
            return new HistoricalDefaultConfig()
            {
                HistoricalDefaultConfigId = historicalDefaultConfig.HistoricalDefaultConfigId,
                HistoricalDefaultRate = historicalDefaultConfig.HistoricalDefaultRate,
                DefaultRate = historicalDefaultConfig.DefaultRate
            };
        }

        public static IEnumerable<HistoricalDefaultConfig> GetAll()
        {
            // ToList reads the whole table at once. Select is deferred, so each enumeration maps
            // the rows again into new objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.HistoricalDefaultConfig>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
