/*
 * Maps a user_player_investment row with an auto-incremented id, an investment id and a lot count.
 * It also holds a buy price, four chart prices, a current price, a refresh countdown, a pattern
 * with its remaining count, an unlock flag and a news id.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_player_investment")]
    public class UserPlayerInvestment : IDataAccessObject {
        
        public UserPlayerInvestment() {
        }

        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.ColumnAttribute("user_player_investment_id")]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        public int UserPlayerInvestmentId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("investment_id")]
        public int InvestmentId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("lot_count")]
        public int LotCount {get;set;}

        /// <summary>
        /// Prices here are float, while the index company table stores prices as long. A float
        /// keeps only about seven significant digits, so large prices lose precision in these
        /// columns; for example, 16,777,217 is stored as 16,777,216.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("buy_price")]
        public float BuyPrice {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_price_1")]
        public float ChartPrice1 {get;set;}
        
        [SQLite4Unity3d.ColumnAttribute("chart_price_2")]
        public float ChartPrice2 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_price_3")]
        public float ChartPrice3 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("chart_price_4")]
        public float ChartPrice4 {get;set;}

        [SQLite4Unity3d.ColumnAttribute("current_price")]
        public float CurrentPrice {get;set;}

        [SQLite4Unity3d.ColumnAttribute("remain_refresh_time")]
        public int RemainRefreshTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("current_pattern")]
        public int CurrentPattern {get;set;}

        [SQLite4Unity3d.ColumnAttribute("remain_pattern_count")]
        public int RemainPatternCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("unlocked")]
        public bool Unlocked {get;set;}

        [SQLite4Unity3d.ColumnAttribute("news_id")]
        public int NewsId {get;set;}
    }
}
