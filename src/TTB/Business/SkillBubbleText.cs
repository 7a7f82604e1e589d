namespace TTB.Business
{
    /// <summary>
    /// The bubble the player says when using a skill.
    /// </summary>
    public static class SkillBubbleText
    {
        /// <summary>
        /// The translation key of the skill's bubble, e.g. "SkillBubbleText105".
        /// </summary>
        public static string GetSkillBubbleText(int skillId)
        {
            return string.Format("SkillBubbleText{0}", skillId);
        }
    }
}
