/*
 * Maps an event_gacha row to a plain object. Each row is one item, named by ItemType and ItemId
 * with a rarity label, tied to an event by both EventCode and EventId, and carrying a float
 * Chance.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("event_gacha")]
    public class EventGacha : IDataAccessObject
    {
        [Column("event_gacha_id"), AutoIncrement, PrimaryKey] public int EventGachaId { get; set; }    
        [Column("item_name")] public string ItemName { get; set; }    
        [Column("item_rare_type")] public string ItemRareType { get; set; }    
        [Column("item_type")] public string ItemType { get; set; }    
        [Column("item_id")] public int ItemId { get; set; }    
        [Column("event_code")] public string EventCode { get; set; }    
        [Column("event_id")] public int EventId { get; set; }    
        [Column("chance")] public float Chance { get; set; }
    }
}
