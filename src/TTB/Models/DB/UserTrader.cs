/*
 * Describes one row of the user_trader table for SQLite4Unity3d, binding each property to the
 * column named in its Column attribute.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_trader")]
    public class UserTrader : IDataAccessObject
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign this key when a row is inserted.
        /// </summary>
        [Column("user_trader_id"), AutoIncrement, PrimaryKey]
        public int UserTraderId { get; set; }
        
        [Column("trader_id")]
        public int TraderId { get; set; }
        
        [Column("level")]
        public int Level { get; set; }
        
        /// <summary>
        /// Remaining times are plain int columns, and this class does not fix their unit.
        /// </summary>
        [Column("earn_coin_remain_time")]
        public int EarnCoinRemainTime { get; set; }
        
        [Column("earn_learning_remain_time")]
        public int EarnLearningRemainTime { get; set; }
        
        [Column("action_remain_time")]
        public int ActionRemainTime { get; set; }
        
        [Column("action_type")]
        public string ActionType { get; set; }
        
        [Column("is_owned")]
        public bool IsOwned { get; set; }
        
        [Column("is_new")]
        public bool IsNew { get; set; }
        
    }
}
