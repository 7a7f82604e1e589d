/*
 * Describes one row of the user_world_map table for SQLite4Unity3d, binding each property to the
 * column named in its Column attribute.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_world_map")]
    public class UserWorldMap : IDataAccessObject
    {
        /// <summary>
        /// There is no AutoIncrement on this key, so the caller sets WorldMapId and each world map
        /// id has at most one row.
        /// </summary>
        [PrimaryKey, Column("world_map_id")]
        public int WorldMapId { get; set; }
        
        [Column("user_coin")]
        public long UserCoin { get; set; }
        
        [Column("user_learning")]
        public long UserLearning { get; set; }
        
        [Column("is_owned")]
        public bool IsOwned { get; set; }
        
        [Column("is_new")]
        public bool IsNew { get; set; }
        
        [Column("is_key_earned")]
        public bool IsKeyEarned { get; set; }
     
        [Column("tap_seq_id")]
        public int TapSeqId { get; set; }
        
        [Column("offline_coin")]
        public long OfflineCoin { get; set; }
        
        [Column("player_max_coin")]
        public long PlayerMaxCoin { get; set; }
    }
}
