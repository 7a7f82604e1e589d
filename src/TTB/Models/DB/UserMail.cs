/*
 * Maps a user_mail row. It has a caller-supplied user mail id as the key, the mail id the row
 * refers to, an action type with an integer remaining time, and a flag for whether ads were
 * watched.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_mail")]
    public class UserMail : IDataAccessObject {
        
        public UserMail() {
        }

        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.ColumnAttribute("user_mail_id")]
        public int UserMailId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("mail_id")]
        public int MailId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_type")]
        public string ActionType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_remain_time")]
        public int ActionRemainTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("ads_watched")]
        public bool AdsWatched {get;set;}
    }
}
