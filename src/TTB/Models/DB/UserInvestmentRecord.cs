/*
 * Maps a user_investment_record row, keyed by an auto-incremented id, with an investment type
 * string and a sell count.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_investment_record")]
    public class UserInvestmentRecord : IDataAccessObject {
        
        public UserInvestmentRecord() {
        }

        /// <summary>
        /// With AutoIncrement the database assigns this id on insert, so a new object can leave it
        /// at 0.
        /// </summary>
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        [SQLite4Unity3d.ColumnAttribute("user_investment_record_id")]
        public int UserInvestmentRecordId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("investment_type")]
        public string InvestmentType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("sell_count")]
        public int SellCount {get;set;}
    }
}
