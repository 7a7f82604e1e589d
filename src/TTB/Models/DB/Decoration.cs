/*
 * Maps a decoration row to a plain object, each property bound by its Column string. The row holds
 * display text, a price with a discount range, a timed currency yield and a skill bonus.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("decoration")]
    public class Decoration : IDataAccessObject
    {
        [Column("decoration_id"), AutoIncrement, PrimaryKey] public int DecorationId { get; set; }    
        [Column("prefab_id")] public int PrefabId { get; set; }    
        [Column("sequence")] public int Sequence { get; set; }    
        [Column("name")] public string Name { get; set; }
        [Column("description")] public string Description { get; set; }
        [Column("sell_dialog")] public string SellDialog { get; set; }    
        [Column("decoration_type")] public string DecorationType { get; set; }    
        [Column("can_remove")] public bool CanRemove { get; set; }    
        [Column("default")] public bool Default { get; set; }    
        [Column("trader_only")] public bool TraderOnly { get; set; }    
        [Column("image")] public string Image { get; set; }
        [Column("prefab")] public string Prefab { get; set; }    
        [Column("currency_type")] public string CurrencyType { get; set; }    
        /// <summary>
        /// CurrencyAmount is a long while EarnCurrencyAmount is an int, so the price can go past
        /// the int range that the earnings are held to.
        /// </summary>
        [Column("currency_amount")] public long CurrencyAmount { get; set; }    
        /// <summary>
        /// Lower end of the discount range whose upper end is MaxDiscount. SQLite REAL values are
        /// narrowed to 32-bit floats when read into these properties.
        /// </summary>
        [Column("min_discount")] public float MinDiscount { get; set; }    
        [Column("max_discount")] public float MaxDiscount { get; set; }    
        [Column("earn_currency_type")] public string EarnCurrencyType { get; set; }    
        [Column("earn_currency_amount")] public int EarnCurrencyAmount { get; set; }    
        /// <summary>
        /// Cooldown between earnings; the time unit of this int is set by the code that reads it.
        /// </summary>
        [Column("earn_cooldown_time")] public int EarnCooldownTime { get; set; }    
        [Column("decoration_trader_chance")] public float DecorationTraderChance { get; set; }    
        [Column("theme_id")] public int ThemeId { get; set; }    
        [Column("skill_id")] public int SkillId { get; set; }    
        [Column("skill_amount")] public float SkillAmount { get; set; }    
        [Column("skill_rank")] public int SkillRank { get; set; }    
        [Column("world_map_id")] public int WorldMapId { get; set; }    
        [Column("new_player_only")] public bool NewPlayerOnly { get; set; }
    }
}
