/*
 * Maps rows of the skill table to Skill objects through SQLite4Unity3d attributes. Each skill
 * names a required skill id and level and a required competition id, plus type, icon and display
 * location strings.
 */
using UnityEngine;
using Melsatra.Data;
using SQLite4Unity3d;
using System.Collections.Concurrent;


namespace TTB.Models.DB
{
    [Table("skill")]
    public class Skill : IDataAccessObject
    {
        [Column("skill_id"), PrimaryKey, AutoIncrement]
        public int SkillId { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("description")]
        public string Description { get; set; }

        /// <summary>
        /// These requirement columns are plain integers with no foreign key declared, so the
        /// database does not check that the referenced rows exist.
        /// </summary>
        [Column("require_skill_id")]
        public int RequireSkillId { get; set; }

        [Column("require_skill_level")]
        public int RequireSkillLevel { get; set; }

        [Column("require_competition_id")]
        public int RequireCompetitionId { get; set; }

        [Column("skill_type")]
        public string SkillType { get; set; }

        [Column("icon")]
        public string Icon { get; set; }

        [Column("display_location")]
        public string DisplayLocation { get; set; }
    }
}
