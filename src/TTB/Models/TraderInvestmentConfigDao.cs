/*
 * Loads every trader investment configuration row through the shared static connection and turns
 * each into a business object. GetAll reads the table into a list when called, and the Select over
 * that list runs Map for each row only as the caller enumerates it. Each row appears to carry
 * settings for one pairing of investment type, currency type, trader rank and world map.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderInvestmentConfigDao
  {
    /// <summary>
    /// Seventeen fields are copied. Buy and sell each have an accuracy and a price-unit multiplier,
    /// and the plain and marginal portions each have a Min and Max. None of these pairs is checked
    /// for order.
    /// </summary>
    private static TTB.Business.TraderInvestmentConfig Map(TTB.Models.DB.TraderInvestmentConfig traderInvestmentConfig)
    {
      var businessModel = new TTB.Business.TraderInvestmentConfig()
      {
        TraderInvestmentConfigId = traderInvestmentConfig.TraderInvestmentConfigId,
        InvestmentType = traderInvestmentConfig.InvestmentType,
        CurrencyType = traderInvestmentConfig.CurrencyType,
        TraderRank = traderInvestmentConfig.TraderRank,
        BuyAccuracy = traderInvestmentConfig.BuyAccuracy,
        BuyChangePriceUnitMultiplier = traderInvestmentConfig.BuyChangePriceUnitMultiplier,
        SellAccuracy = traderInvestmentConfig.SellAccuracy,
        SellChangePriceUnitMultiplier = traderInvestmentConfig.SellChangePriceUnitMultiplier,
        InvestmentDuration = traderInvestmentConfig.InvestmentDuration,
        MinPortion = traderInvestmentConfig.MinPortion,
        MaxPortion = traderInvestmentConfig.MaxPortion,
        MinMarginalPortion = traderInvestmentConfig.MinMarginalPortion,
        MaxMarginalPortion = traderInvestmentConfig.MaxMarginalPortion,
        RecoverGem = traderInvestmentConfig.RecoverGem,
        WorldMapId = traderInvestmentConfig.WorldMapId,
        CoinPortionBuyMultiplier = traderInvestmentConfig.CoinPortionBuyMultiplier,
        CoinPortionSellMultiplier = traderInvestmentConfig.CoinPortionSellMultiplier,
      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TraderInvestmentConfig> GetAll() {
            // The result is lazy, so enumerating it twice builds two sets of objects.
            return System.Linq.Enumerable.Select<TTB.Models.DB.TraderInvestmentConfig, TTB.Business.TraderInvestmentConfig>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderInvestmentConfig>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderInvestmentConfig>()), x => Map(x));
        }
  }
}
