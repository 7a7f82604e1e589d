/*
 * Maps a user_player_custom row for each caller-supplied custom id. It holds an integer owned
 * value and a wear flag, which the ORM stores as an integer column.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_player_custom")]
    public class UserPlayerCustom : IDataAccessObject {
        
        public UserPlayerCustom() {
        }

        [SQLite4Unity3d.ColumnAttribute("player_custom_id")]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        public int PlayerCustomId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("owned")]
        public int Owned {get;set;}

        [SQLite4Unity3d.ColumnAttribute("wear")]
        public bool Wear {get;set;}
    }
}
