/*
 * Maps a daily_bonus row to a plain object; each row pairs a GroupId and a Day with a reward.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("daily_bonus")]
    public class DailyBonus : IDataAccessObject
    {
        [Column("daily_bonus_id"), AutoIncrement, PrimaryKey] public int DailyBonusId { get; set; }    
        [Column("group_id")] public int GroupId { get; set; }    
        [Column("day")] public int Day { get; set; }    
        [Column("reward_type")] public string RewardType { get; set; }    
        [Column("reward_id")] public int RewardId { get; set; }    
        /// <summary>
        /// A second reward id kept beside RewardId; which of the two applies is left to the caller.
        /// </summary>
        [Column("reward_id_female")] public int RewardIdFemale { get; set; }    
        [Column("reward_amount")] public long RewardAmount { get; set; }
    }
}
