namespace TTB.Business
{
    /// <summary>
    /// A row of trader_skill as TraderSkillDao maps it.
    /// </summary>
    public class TraderSkill
    {
        public int TraderSkillId { get; set; }
        public int TraderId { get; set; }
        public int SkillId { get; set; }
        public int SkillUnlockLevel { get; set; }
        public float Amount { get; set; }
        public Skill Skill { get; set; }

        public string SkillName
        {
            get { return string.Format("SkillName{0}", SkillId); }
        }

        /// <summary>
        /// The skill's amount as its description shows it, e.g. 30 or 2.5.
        /// </summary>
        public string GetAmountStr()
        {
            return Amount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
