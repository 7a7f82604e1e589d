/*
 * Maps rows of the police_config table to PoliceConfig objects through SQLite4Unity3d attributes.
 * Each row holds a trader_count value and a police standby count. It also holds integer min and
 * max counts for police becoming active and for police leaving, float min and max bribery coin
 * portions and success chances, and two jail times.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("police_config")]
    public class PoliceConfig : IDataAccessObject
    {
        [AutoIncrement, PrimaryKey, Column("police_config_id")]
        public int PoliceConfigId { get; set; }

        [Column("trader_count")]
        public int TraderCount { get; set; }

        [Column("police_standby_count")]
        public int PoliceStandbyCount { get; set; }

        [Column("police_active_min_count")]
        public int PoliceActiveMinCount { get; set; }

        [Column("police_active_max_count")]
        public int PoliceActiveMaxCount { get; set; }

        [Column("police_leave_min_count")]
        public int PoliceLeaveMinCount { get; set; }

        [Column("police_leave_max_count")]
        public int PoliceLeaveMaxCount { get; set; }

        /// <summary>
        /// The bribery bounds are float columns stored as SQLite REAL values, so they can hold
        /// fractions.
        /// </summary>
        [Column("bribery_min_coin_portion")]
        public float BriberyMinCoinPortion { get; set; }

        [Column("bribery_max_coin_portion")]
        public float BriberyMaxCoinPortion { get; set; }

        [Column("bribery_min_success_chance")]
        public float BriberyMinSuccessChance { get; set; }

        [Column("bribery_max_success_chance")]
        public float BriberyMaxSuccessChance { get; set; }

        [Column("jail_time")]
        public int JailTime { get; set; }

        [Column("fail_bribery_jail_time")]
        public int FailBriberyJailTime { get; set; }
    }
}
