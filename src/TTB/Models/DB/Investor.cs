/*
 * Maps an investor row to a plain object. It holds a name, an image, a currency type, the world
 * map id that unlocks it, and a tap event jump with a min and max jump.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("investor")]
    public class Investor : IDataAccessObject
    {
        [Column("investor_id"), AutoIncrement, PrimaryKey] public int InvestorId { get; set; }    
        [Column("investor_name")] public string InvestorName { get; set; }    
        [Column("unlock_world_mapId")] public int UnlockWorldMapId { get; set; }    
        [Column("tap_event_jump")] public int TapEventJump { get; set; }    
        [Column("image_name")] public string ImageName { get; set; }    
        [Column("currency_type")] public string CurrencyType { get; set; }    
        [Column("min_tap_event_jump")] public int MinTapEventJump { get; set; }    
        /// <summary>
        /// Paired with MinTapEventJump; TapEventJump is stored as a separate int beside the pair.
        /// </summary>
        [Column("max_tap_event_jump")] public int MaxTapEventJump { get; set; }
    }
}
