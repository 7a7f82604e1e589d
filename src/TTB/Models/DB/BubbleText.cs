/*
 * Row shape of the bubble_text table that BubbleTextDao reads and copies field by field into
 * Business.BubbleText. A column added here is dropped unless Map also copies it.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("bubble_text")]
    public class BubbleText : IDataAccessObject
    {
        [Column("bubble_text_id"), AutoIncrement, PrimaryKey] public int BubbleTextId { get; set; }    
        [Column("bubble_text_key")] public string BubbleTextKey { get; set; }    
        [Column("bubble_text_type")] public string BubbleTextType { get; set; }    
        [Column("bubble_character_type")] public string BubbleCharacterType { get; set; }    
        [Column("trader_id")] public int TraderId { get; set; }    
        [Column("text")] public string Text { get; set; }
    }
}
