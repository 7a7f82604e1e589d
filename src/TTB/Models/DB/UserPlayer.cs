/*
 * Maps a user_player row with an auto-incremented id, a player character id, and an action type
 * with an integer remaining time.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_player")]
    public class UserPlayer : IDataAccessObject {
        
        public UserPlayer() {
        }

        /// <summary>
        /// The database picks this id on insert, so the same player character id can appear in more
        /// than one row.
        /// </summary>
        [SQLite4Unity3d.ColumnAttribute("user_player_id")]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.AutoIncrementAttribute()]
        public int UserPlayerId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("player_character_id")]
        public int PlayerCharacterId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_type")]
        public string ActionType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_remain_time")]
        public int ActionRemainTime {get;set;}
    }
}
