/*
 * A plain property bag for one store_product row. Name and Description are built from the id, and
 * the price, bundle and cooldown fields are used as they come from the data.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of store_product as StoreProductDao maps it.
    /// </summary>
    public class StoreProduct
    {
        public int StoreProductId { get; set; }
        public string ProductType { get; set; }
        public int Duration { get; set; }
        public long Amount { get; set; }
        public string Bonus { get; set; }
        public string Sku { get; set; }
        public string PurchaseType { get; set; }
        public float PurchaseCost { get; set; }
        public string Icon { get; set; }
        public int BundleDuration { get; set; }
        public string BundleValue { get; set; }
        public int Sequence { get; set; }
        public bool IsEnabled { get; set; }
        public int PurchaseCooldown { get; set; }

        /// <summary>
        /// Gives a translation key, not display text: id 7 gives "StoreProductName7", and
        /// Description gives "StoreProductDescription7".
        /// </summary>
        public string Name
        {
            get { return string.Format("StoreProductName{0}", StoreProductId); }
        }

        public string Description
        {
            get { return string.Format("StoreProductDescription{0}", StoreProductId); }
        }
    }
}
