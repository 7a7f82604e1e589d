/*
 * Maps rows of the player_investment_pattern table to PlayerInvestmentPattern objects. Each row is
 * tied by an investment_id value to an investment and holds an integer pattern, a float accuracy,
 * a change bound and a count.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("player_investment_pattern")]
    public class PlayerInvestmentPattern : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("player_investment_pattern_id")]
        public int PlayerInvestmentPatternId { get; set; }

        [Column("investment_id")]
        public int InvestmentId { get; set; }

        [Column("pattern")]
        public int Pattern { get; set; }

        [Column("accuracy")]
        public float Accuracy { get; set; }

        [Column("change_price_bound")]
        public int ChangePriceBound { get; set; }

        [Column("count")]
        public int Count { get; set; }
    }
}
