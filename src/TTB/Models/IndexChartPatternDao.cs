/*
 * Loads every index chart pattern row through the shared connection and copies each one into a
 * business-layer IndexChartPattern.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class IndexChartPatternDao
    {
        /// <summary>
        /// Each field is copied unchanged. The chance and price-unit values reach the business
        /// object exactly as stored, with no range check.
        /// </summary>
        private static IndexChartPattern Map(Models.DB.IndexChartPattern indexChartPattern)
        {
            return new IndexChartPattern()
            {
                IndexChartPatternId = indexChartPattern.IndexChartPatternId,
                PatternId = indexChartPattern.PatternId,
                PatternType = indexChartPattern.PatternType,
                IndexPrice = indexChartPattern.IndexPrice,
                PriceFlatChance = indexChartPattern.PriceFlatChance,
                ChangePriceUnit = indexChartPattern.ChangePriceUnit,
                MaxUnitChange = indexChartPattern.MaxUnitChange,
                PriceRiseChance = indexChartPattern.PriceRiseChance,
                PatternCount = indexChartPattern.PatternCount,
                ChartType = indexChartPattern.ChartType
            };
        }

        /// <summary>
        /// All patterns of every PatternType and ChartType come back together. Grouping them by
        /// PatternId is left to the caller.
        /// </summary>
        public static IEnumerable<IndexChartPattern> GetAll()
        {
            // ToList reads the whole table immediately. Select is deferred, so each enumeration
            // builds new objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.IndexChartPattern>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
