/*
 * Maps rows of the news table to News objects. Each row names a news_type, an investment_id value
 * and an integer price_change_factor.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("news")]
    public class News : IDataAccessObject
    {
        [Column("news_id"), AutoIncrement, PrimaryKey]
        public int NewsId { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("news_type")]
        public string NewsType { get; set; }

        [Column("investment_id")]
        public int InvestmentId { get; set; }

        /// <summary>
        /// This column is an integer, so it cannot hold a fractional factor.
        /// </summary>
        [Column("price_change_factor")]
        public int PriceChangeFactor { get; set; }
    }
}
