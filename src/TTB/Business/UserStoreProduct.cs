namespace TTB.Business
{
    /// <summary>
    /// A row of user_store_product as UserStoreProductDao maps it.
    /// </summary>
    public class UserStoreProduct
    {
        public int UserStoreProductId { get; set; }
        public int StoreProductId { get; set; }
        public int RemainCooldownTime { get; set; }
    }
}
