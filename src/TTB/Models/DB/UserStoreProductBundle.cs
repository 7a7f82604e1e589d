/*
 * Maps a user_store_product_bundle row with an auto-incremented id, a store product id, an integer
 * remaining time and a purchased flag.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_store_product_bundle")]
    public class UserStoreProductBundle : IDataAccessObject {
        
        public UserStoreProductBundle() {
        }

        /// <summary>
        /// The database assigns this id on insert, so this mapping does not make the store product
        /// id unique.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("user_store_product_bundle_id")]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        public int UserStoreProductBundleId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("store_product_id")]
        public int StoreProductId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("remain_time")]
        public int RemainTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("purchased")]
        public bool Purchased {get;set;}
    }
}
