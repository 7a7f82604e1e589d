/*
 * Describes one row of the user_task table for SQLite4Unity3d, binding each property to the column
 * named in its Column attribute.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_task")]
    public class UserTask : IDataAccessObject
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign this key when a row is inserted.
        /// </summary>
        [Column("user_task_id"), AutoIncrement, PrimaryKey]
        public int UserTaskId { get; set; }
        
        [Column("task_id")]
        public int TaskId { get; set; }
        
        [Column("quest_type")]
        public int QuestType { get; set; }
        
        [Column("quest_id")]
        public int QuestId { get; set; }
        
        [Column("task_state")]
        public int TaskState { get; set; }
        
        /// <summary>
        /// The three amount columns are double rather than long, so fractional progress values can
        /// be stored.
        /// </summary>
        [Column("total_amount")]
        public double TotalAmount { get; set; }
        
        [Column("type_id_1")]
        public int TypeId1 { get; set; }
        
        [Column("type_id_2")]
        public int TypeId2 { get; set; }
        
        [Column("task_amount")]
        public double TaskAmount { get; set; }
        
        [Column("target_amount")]
        public double TargetAmount { get; set; }
        
        [Column("ref_task_group_id")]
        public int RefTaskGroupId { get; set; }
        
    }
}
