/*
 * Loads all skill rows from the shared connection and maps each one to a Skill carrying its
 * requirements, type, icon and display location.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class SkillDao
    {
        /// <summary>
        /// RequireSkillId and RequireCompetitionId are copied without checking that the rows they
        /// refer to exist.
        /// </summary>
        private static Skill Map(DB.Skill skill)
        {
            return new Skill
            {
                SkillId = skill.SkillId,
                RequireSkillId = skill.RequireSkillId,
                RequireSkillLevel = skill.RequireSkillLevel,
                RequireCompetitionId = skill.RequireCompetitionId,
                SkillType = skill.SkillType,
                Icon = skill.Icon,
                DisplayLocation = skill.DisplayLocation,
            };
        }

        public static System.Collections.Generic.IEnumerable<Skill> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Skill>().ToList().Select(x => Map(x));
        }
    }
}
