/*
 * Maps rows of the skill_upgrade table to SkillUpgrade objects. Each row gives one skill_id and
 * level with its currency cost, amount, duration and cooldown.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("skill_upgrade")]
    public class SkillUpgrade : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("skill_upgrade_id")]
        public int SkillUpgradeId { get; set; }

        /// <summary>
        /// skill_id and level are indexed separately rather than as one composite index, so each
        /// can be filtered on by itself.
        /// </summary>
        [Indexed, Column("skill_id")]
        public int SkillId { get; set; }

        [Indexed, Column("level")]
        public int Level { get; set; }

        [Column("currency_type")]
        public string CurrencyType { get; set; }

        [Column("currency_cost")]
        public long CurrencyCost { get; set; }

        [Column("amount")]
        public float Amount { get; set; }

        [Column("duration")]
        public int Duration { get; set; }

        [Column("cooldown_time")]
        public int CooldownTime { get; set; }
    }
}
