/*
 * Maps a user_store_product row with an auto-incremented id, a store product id and an integer
 * remaining cooldown time. Because the id is generated, the same store product id can appear in
 * several rows.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_store_product")]
    public class UserStoreProduct : IDataAccessObject {
        
        public UserStoreProduct() {
        }

        [SQLite4Unity3d.ColumnAttribute("user_store_product_id")]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        public int UserStoreProductId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("store_product_id")]
        public int StoreProductId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("remain_cooldown_time")]
        public int RemainCooldownTime {get;set;}
    }
}
