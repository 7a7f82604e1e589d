namespace TTB.Business
{
    /// <summary>
    /// A row of store_product_bundle as StoreProductBundleDao maps it.
    /// </summary>
    public class StoreProductBundle
    {
        public int StoreProductBundleId { get; set; }
        public int StoreProductId { get; set; }
        public string CurrencyType { get; set; }
        public long Amount { get; set; }
        public int TraderId { get; set; }
        public int DecorationId { get; set; }
    }
}
