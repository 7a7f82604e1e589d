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
    }
}
