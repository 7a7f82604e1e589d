/*
 * Describes one row of the user_trader_spot table for SQLite4Unity3d, binding each property to its
 * named column.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_trader_spot")]
    public class UserTraderSpot : IDataAccessObject
    {
        [Column("user_trader_spot_id"), AutoIncrement, PrimaryKey]
        public int UserTraderSpotId { get; set; }
        
        /// <summary>
        /// This is a plain int column, and no attribute here requires it to match a user_trader
        /// row.
        /// </summary>
        [Column("user_trader_id")]
        public int UserTraderId { get; set; }
        
        [Column("spot")]
        public int Spot { get; set; }
        
        [Column("show")]
        public bool Show { get; set; }
        
        [Column("world_map_id")]
        public int WorldMapId { get; set; }
        
    }
}
