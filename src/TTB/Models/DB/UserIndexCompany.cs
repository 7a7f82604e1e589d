/*
 * Maps one row of the user_index_company SQLite table to an object through the SQLite4Unity3d
 * attributes. The class attribute names the table, each property attribute names its column, and
 * IndexCompanyId is the primary key. The ORM builds instances with the empty constructor and fills
 * the properties from the columns, so only properties with a column attribute are saved and
 * loaded. The key is not auto-incremented, so the caller supplies IndexCompanyId, and a second
 * insert with the same value breaks the primary-key constraint.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_index_company")]
    public class UserIndexCompany : IDataAccessObject {
        
        public UserIndexCompany() {
        }

        /// <summary>
        /// The caller chooses this id; it is not generated. Because it is the primary key, each
        /// index company id has at most one row.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("index_company_id")]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        public int IndexCompanyId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("is_unlocked")]
        public bool IsUnlocked {get;set;}

        [SQLite4Unity3d.ColumnAttribute("current_index_recommendation_id")]
        public int CurrentIndexRecommendationId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("owned_lots")]
        public int OwnedLots {get;set;}

        [SQLite4Unity3d.ColumnAttribute("owned_lot_type")]
        public string OwnedLotType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("remain_refresh_count")]
        public int RemainRefreshCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("result_index_price")]
        public long ResultIndexPrice {get;set;}

        [SQLite4Unity3d.ColumnAttribute("is_claimed")]
        public bool IsClaimed {get;set;}

        [SQLite4Unity3d.ColumnAttribute("state")]
        public string State {get;set;}

        [SQLite4Unity3d.ColumnAttribute("cooldown_remain_time")]
        public int CooldownRemainTime {get;set;}

        /// <summary>
        /// Ten fixed columns hold a series of recorded prices in slots 1 to 10. There is no
        /// eleventh column, so a longer series needs a new column and property that match the
        /// table.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_1")]
        public long RecordedIndexPrice1 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_2")]
        public long RecordedIndexPrice2 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_3")]
        public long RecordedIndexPrice3 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_4")]
        public long RecordedIndexPrice4 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_5")]
        public long RecordedIndexPrice5 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_6")]
        public long RecordedIndexPrice6 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_7")]
        public long RecordedIndexPrice7 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_8")]
        public long RecordedIndexPrice8 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_9")]
        public long RecordedIndexPrice9 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("recorded_index_price_10")]
        public long RecordedIndexPrice10 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("buy_price")]
        public long BuyPrice {get;set;}
    }
}
