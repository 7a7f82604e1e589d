namespace TTB.Business
{
    /// <summary>
    /// The values of UserInvestor.ActionType: an investor walks in, waits for the player's taps
    /// (Active), is done (Complete) or leaves, then cools down.
    /// </summary>
    public static class UserInvestorActionType
    {
        public const string ComeTransition = "ComeTransition";
        public const string Active = "Active";
        public const string Complete = "Complete";
        public const string LeaveTransition = "LeaveTransition";
        public const string Cooldown = "Cooldown";
    }
}
