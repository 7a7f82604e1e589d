/*
 * Reads all trader configuration rows through the shared static connection and returns a business
 * copy of each. GetAll lists the table, and Map builds the objects as they are enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderConfigDao
  {
    /// <summary>
    /// The nine settings, covering recommend times, cooldowns and the frenzy chances, are copied as
    /// stored. No range check is applied to the chance values.
    /// </summary>
    private static TTB.Business.TraderConfig Map(TTB.Models.DB.TraderConfig traderConfig)
    {
      var businessModel = new TTB.Business.TraderConfig()
      {
        TraderConfigId = traderConfig.TraderConfigId,
        ActiveTraderCount = traderConfig.ActiveTraderCount,
        NextBuyRecommendTime = traderConfig.NextBuyRecommendTime,
        NextSellRecommendTime = traderConfig.NextSellRecommendTime,
        TraderSleepCooldownTime = traderConfig.TraderSleepCooldownTime,
        PremiumFrenzyChance = traderConfig.PremiumFrenzyChance,
        NormalFrenzyChance= traderConfig.NormalFrenzyChance,
        InvestorTapEventAdd = traderConfig.InvestorTapEventAdd,
        MarginalTradeCoolDownTime = traderConfig.MarginalTradeCoolDownTime

      };
      return businessModel;
    }

        /// <summary>
        /// This returns every row. Code that expects a single configuration has to pick one itself,
        /// and gets nothing to pick from if the table is empty.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<TTB.Business.TraderConfig> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TraderConfig, TTB.Business.TraderConfig>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderConfig>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderConfig>()), x => Map(x));
        }
  }
}
