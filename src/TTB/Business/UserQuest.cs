namespace TTB.Business
{
    /// <summary>
    /// A row of user_quest as UserQuestDao maps it.
    /// </summary>
    public class UserQuest
    {
        public int QuestId { get; set; }
        public QuestType QuestType { get; set; }
        public QuestState QuestState { get; set; }
    }
}
