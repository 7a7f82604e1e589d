/*
 * Reads all trader investment rows through the shared static connection and maps each into a
 * business object. GetAll lists the table and maps each row through Map as the result is
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderInvestmentDao
  {
    /// <summary>
    /// Thirteen fields are copied as stored. MinPrice and MaxPrice are not checked against each
    /// other, and Tid and WorldMapId are passed through without any lookup.
    /// </summary>
    private static TTB.Business.TraderInvestment Map(TTB.Models.DB.TraderInvestment traderInvestment)
    {
      var businessModel = new TTB.Business.TraderInvestment()
      {
        TraderInvestmentId = traderInvestment.TraderInvestmentId,
        Icon = traderInvestment.Icon,
        InvestmentType = traderInvestment.InvestmentType,
        CurrencyType = traderInvestment.CurrencyType,
        MaxPrice = traderInvestment.MaxPrice,
        MinPrice = traderInvestment.MinPrice,
        ChangePriceUnit = traderInvestment.ChangePriceUnit,
        Lot = traderInvestment.Lot,
        MaxTotalPrice = traderInvestment.MaxTotalPrice,
        MaxTotalPriceReducePortion = traderInvestment.MaxTotalPriceReducePortion,
        InvestmentRecommendTime = traderInvestment.InvestmentRecommendTime,
        WorldMapId = traderInvestment.WorldMapId,
        Tid = traderInvestment.Tid
      };
      return businessModel;
    }
        public static System.Collections.Generic.IEnumerable<TTB.Business.TraderInvestment> GetAll() {
            // No filtering happens here. Rows for every world map and investment type are returned
            // together.
            return System.Linq.Enumerable.Select<TTB.Models.DB.TraderInvestment, TTB.Business.TraderInvestment>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderInvestment>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderInvestment>()), x => Map(x));
        }
  }
}
