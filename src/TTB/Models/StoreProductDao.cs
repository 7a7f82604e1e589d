/*
 * Reads every store product row through the shared static connection and maps each to a business
 * object. GetAll reads the table into a list, then maps lazily through Map.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class StoreProductDao
  {
    /// <summary>
    /// Fourteen fields are copied as stored. IsEnabled is copied, not used as a filter, so disabled
    /// products still come back from GetAll and callers must drop them themselves.
    /// </summary>
    private static TTB.Business.StoreProduct Map(TTB.Models.DB.StoreProduct storeProduct)
    {
      var businessModel = new TTB.Business.StoreProduct()
      {
        StoreProductId = storeProduct.StoreProductId,
        ProductType = storeProduct.ProductType,
        Duration = storeProduct.Duration,
        Amount = storeProduct.Amount,
        Bonus = storeProduct.Bonus,
        Sku = storeProduct.Sku,
        PurchaseType = storeProduct.PurchaseType,
        PurchaseCost = storeProduct.PurchaseCost,
        Icon = storeProduct.Icon,
        BundleDuration = storeProduct.BundleDuration,
        BundleValue = storeProduct.BundleValue,
        Sequence = storeProduct.Sequence,
        IsEnabled = storeProduct.IsEnabled,
        PurchaseCooldown = storeProduct.PurchaseCooldown

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.StoreProduct> GetAll() {
            // Sequence is copied but nothing is sorted here. Rows come back in whatever order the
            // table query yields them.
            return System.Linq.Enumerable.Select<TTB.Models.DB.StoreProduct, TTB.Business.StoreProduct>(System.Linq.Enumerable.ToList<TTB.Models.DB.StoreProduct>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.StoreProduct>()), x => Map(x));
        }
  }
}
