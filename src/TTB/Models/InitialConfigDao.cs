/*
 * Reads every initial config row through the shared connection and maps each one to an
 * InitialConfig holding starting coin, gem, learning and similar values.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class InitialConfigDao
    {
        /// <summary>
        /// No row id is copied, so a mapped object cannot be traced back to its row.
        /// </summary>
        private static InitialConfig Map(DB.InitialConfig initialConfig)
        {
            return new InitialConfig
            {
                InitialCoin = initialConfig.InitialCoin,
                InitialGem = initialConfig.InitialGem,
                InitialLearning = initialConfig.InitialLearning,
                FirstGetchaTraderId = initialConfig.FirstGetchaTraderId,
                InitialTapEventRequireAmount = initialConfig.InitialTapEventRequireAmount,
                InitialTraderInvestmentProfitCount = initialConfig.InitialTraderInvestmentProfitCount,
                WorldMapId = initialConfig.WorldMapId,
            };
        }

        public static System.Collections.Generic.IEnumerable<InitialConfig> GetAll()
        {
            // An empty table gives an empty sequence, not null.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.InitialConfig>().ToList().Select(x => Map(x));
        }
    }
}
