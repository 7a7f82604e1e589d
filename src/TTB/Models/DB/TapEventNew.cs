/*
 * Maps rows of the tap_event_new table to TapEventNew objects. Each row holds a coin tap
 * requirement, a max jump bound, and a minimum and a maximum random cooldown time.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("tap_event_new")]
    public class TapEventNew : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("tap_event_new_id")]
        public int TapEventNewId { get; set; }

        [Column("coin_tap_requirement")]
        public int CoinTapRequirement { get; set; }

        [Column("max_jump_bound")]
        public int MaxJumpBound { get; set; }

        /// <summary>
        /// The minimum here is an int while the maximum below is a float, so SQLite stores them as
        /// INTEGER and REAL respectively.
        /// </summary>
        [Column("min_rand_cool_down_time")]
        public int MinRandCooldownTime { get; set; }

        [Column("max_rand_cool_down_time")]
        public float MaxRandCoolDownTime { get; set; }
    }
}
