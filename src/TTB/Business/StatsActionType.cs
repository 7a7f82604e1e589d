namespace TTB.Business
{
    /// <summary>
    /// Stat keys for UserService.UpdateStatsAction: the names of the UserStats counters.
    /// </summary>
    public static class StatsActionType
    {
        public const string InvestorSuccessCount = "InvestorSuccessCount";
        public const string InvestorFailCount = "InvestorFailCount";
        public const string InvestorTokens = "InvestorTokens";
        public const string InvestorGems = "InvestorGems";
    }
}
