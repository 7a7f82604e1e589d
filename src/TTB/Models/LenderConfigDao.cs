/*
 * Fetches all lender config rows from the shared connection and maps each one to a LenderConfig
 * that describes lend amounts, portions, period counts and interest timing.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class LenderConfigDao
    {
        /// <summary>
        /// The min and max pairs for lend portion and period count are copied unchanged, so callers
        /// cannot rely on this method to order or clamp them.
        /// </summary>
        private static LenderConfig Map(DB.LenderConfig lenderConfig)
        {
            return new LenderConfig
            {
                LenderConfigId = lenderConfig.LenderConfigId,
                Currency = lenderConfig.Currency,
                LenderClassType = lenderConfig.LenderClassType,
                Chance = lenderConfig.Chance,
                LendPeriod = lenderConfig.LendPeriod,
                MinLendAmount = lenderConfig.MinLendAmount,
                InvestmentCap = lenderConfig.InvestmentCap,
                MinLendPortion = lenderConfig.MinLendPortion,
                MaxLendPortion = lenderConfig.MaxLendPortion,
                MinPeriodCount = lenderConfig.MinPeriodCount,
                MaxPeriodCount = lenderConfig.MaxPeriodCount,
                InterestReturnPeriod = lenderConfig.InterestReturnPeriod,
            };
        }

        public static System.Collections.Generic.IEnumerable<LenderConfig> GetAll()
        {
            // ToList finishes the read before the method returns.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.LenderConfig>().ToList().Select(x => Map(x));
        }
    }
}
