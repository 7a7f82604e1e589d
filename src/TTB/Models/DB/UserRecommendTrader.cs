/*
 * Maps a user_recommend_trader row with a caller-supplied key, a trader id, and an action type
 * with an integer remaining time. The key is not auto-incremented, so inserting an id that is
 * already present fails.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_recommend_trader")]
    public class UserRecommendTrader : IDataAccessObject {
        
        public UserRecommendTrader() {
        }

        [SQLite4Unity3d.ColumnAttribute("user_recommend_trader_id")]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        public int UserRecommendTraderId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_id")]
        public int TraderId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_type")]
        public string ActionType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_remain_time")]
        public int ActionRemainTime {get;set;}
    }
}
