/*
 * Describes one row of the user_tutorial table for SQLite4Unity3d, binding each property to its
 * named column.
 */
using SQLite4Unity3d;
using Melsatra.Data;

namespace TTB.Models.DB
{

    [Table("user_tutorial")]
    public class UserTutorial : IDataAccessObject
    {
        [Column("user_tutorial_id"), AutoIncrement, PrimaryKey]
        public int UserTutorialId { get; set; }
        
        [Column("tutorial_name")]
        public string TutorialName { get; set; }
        
        /// <summary>
        /// This is a plain string column, and no attribute requires it to match another row's
        /// TutorialName.
        /// </summary>
        [Column("require_tutorial_name")]
        public string RequireTutorialName { get; set; }
        
        [Column("action_type")]
        public string ActionType { get; set; }
        
    }
}
