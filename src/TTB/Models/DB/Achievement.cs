/*
 * Maps one row of the SQLite table achievement onto a plain object. Each property is bound by its
 * Column string, not by its property name, so that string must match the table.
 */
using Melsatra.Data;
using SQLite4Unity3d;
using UnityEngine;

namespace TTB.Models.DB
{
    [Table("achievement")]
    public class Achievement : IDataAccessObject
    {
        [Column("achievement_id"), AutoIncrement, PrimaryKey] public int AchievementId { get; set; }    
        [Column("social_achievement_id")] public string SocialAchievementId { get; set; }    
        [Column("title")] public string Title { get; set; }    
        [Column("rating")] public int Rating { get; set; }    
        [Column("achievement_type")] public string AchievementType { get; set; }    
        [Column("icon")] public string Icon { get; set; }    
        [Column("background_icon")] public string BackgroundIcon { get; set; }    
        /// <summary>
        /// Amount is a long, unlike RewardAmount, so it can hold values beyond the int range.
        /// </summary>
        [Column("amount")] public long Amount { get; set; }    
        [Column("reward_type")] public string RewardType { get; set; }    
        [Column("reward_amount")] public int RewardAmount { get; set; }    
        [Column("new_player_only")] public bool NewPlayerOnly { get; set; }    
        [Column("achievement_title_id")] public string AchievementTitleId { get; set; }
    }
}
