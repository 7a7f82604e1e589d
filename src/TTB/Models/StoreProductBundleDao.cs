/*
 * Loads all store product bundle rows from the shared static connection and converts each one to
 * its business counterpart. GetAll reads the table into a list, and Map builds a new object per
 * row.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class StoreProductBundleDao
  {
    /// <summary>
    /// Each call returns a new object with the six fields copied by name. StoreProductId, TraderId
    /// and DecorationId are passed through as raw values, so the rows they point to are not looked
    /// up here.
    /// </summary>
    private static TTB.Business.StoreProductBundle Map(TTB.Models.DB.StoreProductBundle storeProductBundle)
    {
      var businessModel = new TTB.Business.StoreProductBundle()
      {
        StoreProductBundleId = storeProductBundle.StoreProductBundleId,
        StoreProductId = storeProductBundle.StoreProductId,
        CurrencyType = storeProductBundle.CurrencyType,
        Amount = storeProductBundle.Amount,
        TraderId = storeProductBundle.TraderId,
        DecorationId = storeProductBundle.DecorationId

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.StoreProductBundle> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.StoreProductBundle, TTB.Business.StoreProductBundle>(System.Linq.Enumerable.ToList<TTB.Models.DB.StoreProductBundle>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.StoreProductBundle>()), x => Map(x));
        }
  }
}
