/*
 * A plain property bag for one skill row. Its name and description are translation keys built from
 * the id.
 */
namespace TTB.Business
{
    /// <summary>
    /// A row of skill as SkillDao maps it.
    /// </summary>
    public class Skill
    {
        public int SkillId { get; set; }
        public int RequireSkillId { get; set; }
        public int RequireSkillLevel { get; set; }
        public int RequireCompetitionId { get; set; }
        public string SkillType { get; set; }
        public string Icon { get; set; }
        public string DisplayLocation { get; set; }

        public string Name
        {
            // For example, SkillId 105 gives "SkillName105", and the description key is
            // "SkillDescription105".
            get { return string.Format("SkillName{0}", SkillId); }
        }

        public string Description
        {
            get { return string.Format("SkillDescription{0}", SkillId); }
        }
    }
}
