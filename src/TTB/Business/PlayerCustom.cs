namespace TTB.Business
{
    /// <summary>
    /// A row of player_custom as PlayerCustomDao maps it.
    /// </summary>
    public class PlayerCustom
    {
        public int PlayerCustomId { get; set; }
        public int Sequence { get; set; }
        public string Gender { get; set; }
        public string Type { get; set; }
        public int SkillId { get; set; }
        public float SkillAmount { get; set; }
        public int SkillRank { get; set; }
        public string UnlockType { get; set; }
        public string UnlockValue { get; set; }
        public string ImageName { get; set; }
    }
}
