/*
 * Maps rows of the player_investment table to PlayerInvestment objects, one property per column,
 * through SQLite4Unity3d attributes. Each row carries display text and an icon, an indexed
 * investment_type, and an unlock cost given as a currency type and a long amount. It also holds
 * float price bounds and steps, lot sizes, a refresh time and a world_map_id.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("player_investment")]
    public class PlayerInvestment : IDataAccessObject
    {
        [Column("player_investment_id"), PrimaryKey, AutoIncrement]
        public int PlayerInvestmentId { get; set; }

        [Column("investment_name")]
        public string InvestmentName { get; set; }

        [Column("investment_description")]
        public string InvestmentDescription { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// The index on investment_type is created along with the table, so queries that filter by
        /// investment type can use it.
        /// </summary>
        [Indexed, Column("investment_type")]
        public string InvestmentType { get; set; }

        [Column("unlock_currency_type")]
        public string UnlockCurrencyType { get; set; }

        [Column("unlock_currency_amount")]
        public long UnlockCurrencyAmount { get; set; }

        [Column("max_price")]
        public float MaxPrice { get; set; }

        [Column("min_price")]
        public float MinPrice { get; set; }

        [Column("accuracy_price")]
        public float AccuracyPrice { get; set; }

        [Column("change_price_unit")]
        public float ChangePriceUnit { get; set; }

        [Column("lot")]
        public int Lot { get; set; }

        [Column("max_lot")]
        public int MaxLot { get; set; }

        [Column("max_coin_portion")]
        public float MaxCoinPortion { get; set; }

        [Column("investment_refresh_time")]
        public int InvestmentRefreshTime { get; set; }

        [Column("world_map_id")]
        public int WorldMapId { get; set; }
    }
}
