/*
 * Reads every lend chart pattern row from the shared connection and maps each one to a
 * LendChartPattern. Rows that share a PatternId are each returned separately, with no grouping.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class LendChartPatternDao
    {
        /// <summary>
        /// PriceFlatChance and PriceRiseChance are copied as stored, with no check on their range
        /// or their sum.
        /// </summary>
        private static LendChartPattern Map(DB.LendChartPattern lendChartPattern)
        {
            return new LendChartPattern
            {
                LendChartPatternId = lendChartPattern.LendChartPatternId,
                PatternId = lendChartPattern.PatternId,
                PatternType = lendChartPattern.PatternType,
                IndexPrice = lendChartPattern.IndexPrice,
                PriceFlatChance = lendChartPattern.PriceFlatChance,
                ChangePriceUnit = lendChartPattern.ChangePriceUnit,
                MaxUnitChange = lendChartPattern.MaxUnitChange,
                PriceRiseChance = lendChartPattern.PriceRiseChance,
                PatternCount = lendChartPattern.PatternCount,
                ChartType = lendChartPattern.ChartType,
            };
        }

        public static System.Collections.Generic.IEnumerable<LendChartPattern> GetAll()
        {
            // Each enumeration of the result calls Map anew.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.LendChartPattern>().ToList().Select(x => Map(x));
        }
    }
}
