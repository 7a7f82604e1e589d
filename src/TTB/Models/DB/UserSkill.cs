/*
 * Maps a user_skill row with an auto-incremented id, a skill id, a level, an action type with an
 * integer remaining time, and a world map id.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_skill")]
    public class UserSkill : IDataAccessObject {
        
        public UserSkill() {
        }

        /// <summary>
        /// Because this key is generated, the same skill id can have rows for different world map
        /// ids, or repeat within one.
        /// </summary>
        [SQLite4Unity3d.AutoIncrementAttribute()]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        [SQLite4Unity3d.ColumnAttribute("user_skill_id")]
        public int UserSkillId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("skill_id")]
        public int SkillId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("level")]
        public int Level {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_type")]
        public string ActionType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("action_remain_time")]
        public int ActionRemainTime {get;set;}

        [SQLite4Unity3d.ColumnAttribute("world_map_id")]
        public int WorldMapId {get;set;}
    }
}
