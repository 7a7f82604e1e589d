/*
 * Maps an index_company row to a plain object. It holds a display name and description, an unlock
 * price, a price multiplier, a lot limit, a cooldown, a skill link and a Sequence int.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("index_company")]
    public class IndexCompany : IDataAccessObject
    {
        [Column("index_company_id"), PrimaryKey, AutoIncrement] public int IndexCompanyId { get; set; }    
        [Column("company_name")] public string CompanyName { get; set; }    
        [Column("company_description")] public string CompanyDescription { get; set; }    
        /// <summary>
        /// Lower bound of a refresh-count range whose upper bound is MaxTargetRefreshCount; both
        /// are ints.
        /// </summary>
        [Column("min_target_refresh_count")] public int MinTargetRefreshCount { get; set; }    
        [Column("max_target_refresh_count")] public int MaxTargetRefreshCount { get; set; }    
        [Column("unlock_currency_type")] public string UnlockCurrencyType { get; set; }    
        /// <summary>
        /// UnlockAmount is a long, so unlock prices can exceed the int range.
        /// </summary>
        [Column("unlock_amount")] public long UnlockAmount { get; set; }    
        [Column("price_multiplier")] public float PriceMultiplier { get; set; }    
        [Column("max_lot")] public int MaxLot { get; set; }    
        [Column("icon")] public string Icon { get; set; }    
        [Column("cooldown_time")] public int CooldownTime { get; set; }    
        [Column("upgrade_skill_id")] public int UpgradeSkillId { get; set; }    
        [Column("recover_gem")] public int RecoverGem { get; set; }    
        [Column("sequence")] public int Sequence { get; set; }
    }
}
