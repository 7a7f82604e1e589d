/*
 * Maps a user_police row for each caller-supplied police id. It holds earn and reject counts,
 * required active and leave counts, a trader id and a trader investment id, and two text columns.
 * It also holds an accuracy, an accuse period, a bribe amount, an action type with its remaining
 * time, and an ads flag.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_police")]
    public class UserPolice : IDataAccessObject {
        
        public UserPolice() {
        }

        [SQLite4Unity3d.ColumnAttribute("user_police_id")]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        public int UserPoliceId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("earn_count")]
        public int EarnCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("reject_count")]
        public int RejectCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("require_active_count")]
        public int RequireActiveCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("require_leave_count")]
        public int RequireLeaveCount {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_id")]
        public int TraderId {get;set;}

        /// <summary>
        /// Neither text column is marked NotNull, so the row may hold null there, and the ORM loads
        /// a null string; readers should check before using the text.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("police_intro_text")]
        public string PoliceIntroText {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_accuse_text")]
        public string TraderAccuseText {get;set;}

        [SQLite4Unity3d.ColumnAttribute("accuracy")]
        public float Accuracy {get;set;}

        [SQLite4Unity3d.ColumnAttribute("accuse_period")]
        public int AccusePeriod {get;set;}

        /// <summary>
        /// This is a long, so the bribe amount can go past the int limit of 2,147,483,647.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("bribe_coin")]
        public long BribeCoin {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_type")]
        public string ActionType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_remain_time")]
        public int ActionRemainTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("ads_watched")]
        public bool AdsWatched {get;set;}

        [SQLite4Unity3d.ColumnAttribute("trader_investment_id")]
        public int TraderInvestmentId {get;set;}
    }
}
