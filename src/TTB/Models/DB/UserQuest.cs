/*
 * Maps a user_quest row keyed by a caller-supplied quest id, with an integer quest type and quest
 * state. Each quest id has at most one row.
 */
namespace TTB.Models.DB {
    using Melsatra.Data;
    using SQLite4Unity3d;
    
    
    [TableAttribute("user_quest")]
    public class UserQuest : IDataAccessObject {
        
        public UserQuest() {
        }

        [SQLite4Unity3d.ColumnAttribute("quest_id")]
        [SQLite4Unity3d.PrimaryKeyAttribute()]
        public int QuestId {get;set;}

        [SQLite4Unity3d.ColumnAttribute("quest_type")]
        public int QuestType {get;set;}

        [SQLite4Unity3d.ColumnAttribute("quest_state")]
        public int QuestState {get;set;}
    }
}
