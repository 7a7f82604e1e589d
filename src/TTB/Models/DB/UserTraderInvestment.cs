/*
 * Describes one row of the user_trader_investment table for SQLite4Unity3d, binding each property
 * to the column named in its Column attribute.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_trader_investment")]
    public class UserTraderInvestment : IDataAccessObject
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign this key when a row is inserted.
        /// </summary>
        [Column("user_trader_investment_id"), AutoIncrement, PrimaryKey]
        public int UserTraderInvestmentId { get; set; }
        
        [Column("trader_investment_id")]
        public int TraderInvestmentId { get; set; }
        
        [Column("spot")]
        public int Spot { get; set; }
        
        [Column("lot_count")]
        public int LotCount { get; set; }
        
        [Column("trader_investment_config_id")]
        public int TraderInvestmentConfigId { get; set; }
        
        /// <summary>
        /// Prices, percentages and Debit are single-precision float columns, which hold about seven
        /// significant digits: a price of 123456.78 is stored as 123456.78125.
        /// </summary>
        [Column("buy_price")]
        public float BuyPrice { get; set; }
        
        [Column("target_price")]
        public float TargetPrice { get; set; }
        
        [Column("target_percentage")]
        public float TargetPercentage { get; set; }
        
        [Column("sell_price")]
        public float SellPrice { get; set; }
        
        [Column("sell_percentage")]
        public float SellPercentage { get; set; }
        
        [Column("action_type")]
        public string ActionType { get; set; }
        
        [Column("remain_time")]
        public int RemainTime { get; set; }
        
        /// <summary>
        /// WorldMapId and InvestmentType are plain int columns with no attribute linking them to
        /// another table.
        /// </summary>
        [Column("world_map_id")]
        public int WorldMapId { get; set; }
        
        [Column("investment_type")]
        public int InvestmentType { get; set; }
        
        [Column("debit")]
        public float Debit { get; set; }
        
    }
}
