/*
 * Maps a user_news_record row with an auto-incremented id, a news id and a float publish game
 * time. It also holds ids and values for a trader, an investment, a decoration and an index price.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_news_record")]
    public class UserNewsRecord : IDataAccessObject {
        
        public UserNewsRecord() {
        }

        /// <summary>
        /// SQLite assigns this id on insert, so several rows may share the same news id.
        /// </summary>
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        [SQLite4Unity3d.ColumnAttribute("user_news_record_id")]
        public int UserNewsRecordId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("news_id")]
        public int NewsId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("publish_game_time")]
        public float PublishGameTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_id")]
        public int TraderId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("investment_id")]
        public int InvestmentId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("investment_amount")]
        public long InvestmentAmount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("decoration_id")]
        public int DecorationId {get;set;}

        /// <summary>
        /// IndexPrice and CurrentIndexPrice are both long and stored side by side. A record keeps
        /// both prices, and nothing in this mapping ties one to the other.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("index_price")]
        public long IndexPrice {get;set;}

        [SQLite4Unity3d.ColumnAttribute("index_predict_point")]
        public int IndexPredictPoint {get;set;}

        [SQLite4Unity3d.ColumnAttribute("current_index_price")]
        public long CurrentIndexPrice {get;set;}
    }
}
