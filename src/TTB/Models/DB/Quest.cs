/*
 * Maps rows of the quest table to Quest objects. Each quest has a type, a location, a coin unlock
 * amount, a prerequisite quest id, a task_group_id and two long reward amounts.
 */
using System;
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("quest")]
    public class Quest : IDataAccessObject
    {
        /// <summary>
        /// This key has no AutoIncrement, so the caller supplies quest_id, and inserting an id that
        /// already exists fails on the primary key constraint.
        /// </summary>
        [Column("quest_id"), PrimaryKey]
        public int QuestId { get; set; }

        [Column("type")]
        public string Type { get; set; }

        [Column("location")]
        public int Location { get; set; }

        [Column("coin_unlock")]
        public long CoinUnlock { get; set; }

        [Column("prerequisite_quest_id ")]
        public int PrerequisiteQuestId { get; set; }

        [Column("task_group_id")]
        public int TaskGroupId { get; set; }

        [Column("reward_type")]
        public string RewardType { get; set; }

        [Column("reward_amount")]
        public long RewardAmount { get; set; }

        [Column("reward_amount_2")]
        public long RewardAmount2 { get; set; }
    }
}
