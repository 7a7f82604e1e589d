/*
 * Maps a lend_chart_pattern row to a plain object with the same columns as index_chart_pattern:
 * starting price, price step, step cap, flat and rise chances, count and chart type.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("lend_chart_pattern")]
    public class LendChartPattern : IDataAccessObject
    {
        [Column("lend_chart_pattern_id"), AutoIncrement, PrimaryKey] public int LendChartPatternId { get; set; }    
        [Column("pattern_id")] public int PatternId { get; set; }    
        [Column("pattern_type")] public string PatternType { get; set; }    
        /// <summary>
        /// IndexPrice and ChangePriceUnit are ints here but longs in IndexChartPattern.
        /// </summary>
        [Column("index_price")] public int IndexPrice { get; set; }    
        [Column("price_flat_chance")] public float PriceFlatChance { get; set; }    
        [Column("change_price_unit")] public int ChangePriceUnit { get; set; }    
        [Column("max_unit_change")] public int MaxUnitChange { get; set; }    
        [Column("price_rise_chance")] public float PriceRiseChance { get; set; }    
        [Column("pattern_count")] public int PatternCount { get; set; }    
        [Column("chart_type")] public string ChartType { get; set; }
    }
}
