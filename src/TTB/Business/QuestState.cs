namespace TTB.Business
{
    /// <summary>
    /// Stored as its integer value in user_quest, so keep the numbers.
    /// </summary>
    public enum QuestState
    {
        Locked,
        Ready,
        Started,
        Finished,
        CoolDown,
        Rewarded
    }
}
