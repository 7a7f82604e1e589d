/*
 * Maps rows of the tap_event table to TapEvent objects through SQLite4Unity3d attributes. Each row
 * holds a sequence, integer multipliers for coin taps and trader coin earnings, three numbered
 * pairs of portion and multiplier, and a cooldown time.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("tap_event")]
    public class TapEvent : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("tap_event_id")]
        public int TapEventId { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }

        [Column("coin_tap_multiplier")]
        public int CoinTapMultiplier { get; set; }

        [Column("trader_earn_coin_multiplier")]
        public int TraderEarnCoinMultiplier { get; set; }

        /// <summary>
        /// The three pairs of portion and multiplier are fixed columns numbered 1 to 3, so adding a
        /// fourth pair needs a new column and a new property.
        /// </summary>
        [Column("cooldown_portion_1")]
        public float CooldownPortion1 { get; set; }

        [Column("cooldown_multiplier_1")]
        public float CooldownMultiplier1 { get; set; }

        [Column("cooldown_portion_2")]
        public float CooldownPortion2 { get; set; }

        [Column("cooldown_multiplier_2")]
        public float CooldownMultiplier2 { get; set; }

        [Column("cooldown_portion_3")]
        public float CooldownPortion3 { get; set; }

        [Column("cooldown_multiplier_3")]
        public float CooldownMultiplier3 { get; set; }

        /// <summary>
        /// The property is named CoolDownTime while the column is cooldown_time; the Column
        /// attribute joins the two.
        /// </summary>
        [Column("cooldown_time")]
        public int CoolDownTime { get; set; }
    }
}
