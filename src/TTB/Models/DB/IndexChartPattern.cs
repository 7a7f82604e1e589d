/*
 * Maps an index_chart_pattern row to a plain object. It holds a starting price, a price step with
 * a cap on steps, flat and rise chances, a pattern count and a chart type.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("index_chart_pattern")]
    public class IndexChartPattern : IDataAccessObject
    {
        [Column("index_chart_pattern_id"), PrimaryKey, AutoIncrement] public int IndexChartPatternId { get; set; }    
        [Column("pattern_id")] public int PatternId { get; set; }    
        [Column("pattern_type")] public string PatternType { get; set; }    
        /// <summary>
        /// IndexPrice and ChangePriceUnit are longs here but ints in LendChartPattern, so copying
        /// them across needs a narrowing cast.
        /// </summary>
        [Column("index_price")] public long IndexPrice { get; set; }    
        [Column("price_flat_chance")] public float PriceFlatChance { get; set; }    
        [Column("change_price_unit")] public long ChangePriceUnit { get; set; }    
        [Column("max_unit_change")] public int MaxUnitChange { get; set; }    
        [Column("price_rise_chance")] public float PriceRiseChance { get; set; }    
        [Column("pattern_count")] public int PatternCount { get; set; }    
        [Column("chart_type")] public string ChartType { get; set; }
    }
}
