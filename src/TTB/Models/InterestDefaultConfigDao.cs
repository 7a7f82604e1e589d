/*
 * Fetches all interest default config rows from the shared connection and converts each one to an
 * InterestDefaultConfig through Map.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class InterestDefaultConfigDao
    {
        /// <summary>
        /// Copies the minimum and maximum default rates as stored, and nothing here checks that the
        /// minimum is at or below the maximum.
        /// </summary>
        private static InterestDefaultConfig Map(DB.InterestDefaultConfig interestDefaultConfig)
        {
            return new InterestDefaultConfig
            {
                InterestDefaultConfigId = interestDefaultConfig.InterestDefaultConfigId,
                LenderClassType = interestDefaultConfig.LenderClassType,
                InterestRate = interestDefaultConfig.InterestRate,
                LendPeriod = interestDefaultConfig.LendPeriod,
                MaxDefaultRate = interestDefaultConfig.MaxDefaultRate,
                MinDefaultRate = interestDefaultConfig.MinDefaultRate,
                RecoverCurrency = interestDefaultConfig.RecoverCurrency,
                RecoverAmount = interestDefaultConfig.RecoverAmount,
            };
        }

        public static System.Collections.Generic.IEnumerable<InterestDefaultConfig> GetAll()
        {
            // Rows are read when GetAll runs, while the mapping waits until the caller enumerates
            // the result.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.InterestDefaultConfig>().ToList().Select(x => Map(x));
        }
    }
}
