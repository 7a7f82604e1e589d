namespace TTB.Business
{
    /// <summary>
    /// Stored as its integer value in user_quest and user_task, so keep the numbers.
    /// </summary>
    public enum QuestType
    {
        Story,
        Dynamic,
        Limit
    }
}
