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

        /// <summary>
        /// Game time of the last once-a-second update; not stored.
        /// </summary>
        public float LastUpdateTime { get; set; }
    }
}
