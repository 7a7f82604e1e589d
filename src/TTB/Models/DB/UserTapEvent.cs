/*
 * Describes one row of the user_tap_event table for SQLite4Unity3d, binding each property to the
 * snake_case column named in its Column attribute.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_tap_event")]
    public class UserTapEvent : IDataAccessObject
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign this key when a row is inserted.
        /// </summary>
        [PrimaryKey, Column("user_tap_event_id"), AutoIncrement]
        public int UserTapEventId { get; set; }
        
        [Column("sequence")]
        public int Sequence { get; set; }
        
        /// <summary>
        /// Amount and RequireAmount are 64-bit long columns, while the other counters are int.
        /// </summary>
        [Column("amount")]
        public long Amount { get; set; }
        
        [Column("require_amount")]
        public long RequireAmount { get; set; }
        
        [Column("action_type")]
        public string ActionType { get; set; }
        
        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }
        
        [Column("need_reset")]
        public bool NeedReset { get; set; }
        
        [Column("world_map_id")]
        public int WorldMapId { get; set; }
        
    }
}
