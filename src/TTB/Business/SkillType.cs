namespace TTB.Business
{
    /// <summary>
    /// Skill types; ToString() gives the skill.skill_type string of the data.
    /// </summary>
    public enum SkillType
    {
        /// <summary>
        /// A player skill shared by every world map (kept on map 0).
        /// </summary>
        Player_Unique
    }
}
