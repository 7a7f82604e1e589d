/*
 * Maps an index_recommendation_config row to a plain object. IndexCompanyId holds the id of an
 * index_company row, though no foreign key is declared here.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("index_recommendation_config")]
    public class IndexRecommendationConfig : IDataAccessObject
    {
        [Column("index_recommendation_config_id"), PrimaryKey, AutoIncrement] public int IndexRecommendationConfigId { get; set; }    
        [Column("index_company_id")] public int IndexCompanyId { get; set; }    
        /// <summary>
        /// Prices are longs, and the bonuses and AppearChance are floats, matching the long
        /// IndexPrice in IndexChartPattern.
        /// </summary>
        [Column("index_trading_price")] public long IndexTradingPrice { get; set; }    
        [Column("target_price_refresh_count")] public int TargetPriceRefreshCount { get; set; }    
        [Column("target_index_price")] public long TargetIndexPrice { get; set; }    
        [Column("high_bonus")] public float HighBonus { get; set; }    
        [Column("low_bonus")] public float LowBonus { get; set; }    
        [Column("bonus_currency_type")] public string BonusCurrencyType { get; set; }    
        [Column("appear_chance")] public float AppearChance { get; set; }    
        [Column("win_bonus")] public float WinBonus { get; set; }
    }
}
