/*
 * Maps an initial_config row to a plain object. It holds the starting coin, gem and learning
 * amounts, plus a first trader, a tap event requirement, a profit count and a world map id.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("initial_config")]
    public class InitialConfig : IDataAccessObject
    {
        [Column("initial_config_id"), PrimaryKey, AutoIncrement] public int InitialConfigId { get; set; }    
        /// <summary>
        /// Starting amounts are ints, while some other amounts, such as IndexCompany.UnlockAmount,
        /// are longs.
        /// </summary>
        [Column("initial_coin")] public int InitialCoin { get; set; }    
        [Column("initial_gem")] public int InitialGem { get; set; }    
        [Column("initial_learning")] public int InitialLearning { get; set; }    
        [Column("first_getcha_trader_id")] public int FirstGetchaTraderId { get; set; }    
        [Column("initial_tap_event_require_amount")] public int InitialTapEventRequireAmount { get; set; }    
        [Column("initial_trader_investment_profit_count")] public int InitialTraderInvestmentProfitCount { get; set; }    
        [Column("world_map_id")] public int WorldMapId { get; set; }
    }
}
