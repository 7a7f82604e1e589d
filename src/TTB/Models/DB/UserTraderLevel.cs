/*
 * Describes one row of the user_trader_level table for SQLite4Unity3d, binding each property to
 * the column named in its Column attribute.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_trader_level")]
    public class UserTraderLevel : IDataAccessObject
    {
        /// <summary>
        /// There is no AutoIncrement on this key, so the caller supplies TraderId and the table
        /// holds at most one row per trader id.
        /// </summary>
        [PrimaryKey, Column("trader_id")]
        public int TraderId { get; set; }
        
        /// <summary>
        /// Levels sit in ten fixed columns numbered 1 to 10. A number outside that range has no
        /// column to read or write.
        /// </summary>
        [Column("level_wm_1")]
        public int LevelWm1 { get; set; }
        
        [Column("level_wm_2")]
        public int LevelWm2 { get; set; }
        
        [Column("level_wm_3")]
        public int LevelWm3 { get; set; }
        
        [Column("level_wm_4")]
        public int LevelWm4 { get; set; }
        
        [Column("level_wm_5")]
        public int LevelWm5 { get; set; }
        
        [Column("level_wm_6")]
        public int LevelWm6 { get; set; }
        
        [Column("level_wm_7")]
        public int LevelWm7 { get; set; }
        
        [Column("level_wm_8")]
        public int LevelWm8 { get; set; }
        
        [Column("level_wm_9")]
        public int LevelWm9 { get; set; }
        
        [Column("level_wm_10")]
        public int LevelWm10 { get; set; }
        
    }
}
