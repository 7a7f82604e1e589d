namespace TTB.Business
{
    /// <summary>
    /// The values of UserPlayer.ActionType: a player knocked out by a failed investor visit walks
    /// off (DisableTransition), stays out (Disabled), walks back (DisableReturn), then is idle.
    /// </summary>
    public static class UserPlayerActionType
    {
        public const string Idle = "Idle";
        public const string Disabled = "Disabled";
        public const string DisableTransition = "DisableTransition";
        public const string DisableReturn = "DisableReturn";
    }
}
