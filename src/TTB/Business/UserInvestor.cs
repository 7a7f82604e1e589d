namespace TTB.Business
{
    /// <summary>
    /// A row of user_investor as UserInvestorDao maps it.
    /// </summary>
    public class UserInvestor
    {
        public int InvestorId { get; set; }
        public bool Unlocked { get; set; }
        public int TapSeqId { get; set; }
        public long Amount { get; set; }
        public long RequireAmount { get; set; }
        public string ActionType { get; set; }
        public float ActionRemainTime { get; set; }
        public bool NeedReset { get; set; }
        public int TargetWorldMapId { get; set; }
        public int OrgCoolDownTime { get; set; }
        public string LocationPath { get; set; }
    }
}
