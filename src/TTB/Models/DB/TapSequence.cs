/*
 * Maps rows of the tap_sequence table to TapSequence objects. For one sequence value, each row
 * gives integer min and max tap counts and a reward amount, once for gems and once for tokens.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("tap_sequence")]
    public class TapSequence : IDataAccessObject
    {
        [Column("tap_sequence_id"), AutoIncrement, PrimaryKey]
        public int TapSequenceId { get; set; }

        [Column("sequence")]
        public int Sequence { get; set; }

        /// <summary>
        /// Each range is two separate columns, min then max, first for gems and then again for
        /// tokens.
        /// </summary>
        [Column("gem_min_tap_count")]
        public int GemMinTapCount { get; set; }

        [Column("gem_max_tap_count")]
        public int GemMaxTapCount { get; set; }

        [Column("token_min_tap_count")]
        public int TokenMinTapCount { get; set; }

        [Column("token_max_tap_count")]
        public int TokenMaxTapCount { get; set; }

        [Column("gem_reward_amount")]
        public int GemRewardAmount { get; set; }

        [Column("token_reward_amount")]
        public int TokenRewardAmount { get; set; }
    }
}
