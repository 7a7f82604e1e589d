namespace TTB.Business
{
    /// <summary>
    /// A row of user_task as UserTaskDao maps it.
    /// </summary>
    public class UserTask
    {
        public int UserTaskId { get; set; }
        public int TaskId { get; set; }
        public QuestType QuestType { get; set; }
        public int QuestId { get; set; }
        public TaskState TaskState { get; set; }
        public double TotalAmount { get; set; }
        public int TypeId1 { get; set; }
        public int TypeId2 { get; set; }
        public double TaskAmount { get; set; }
        public double TargetAmount { get; set; }
        public int RefTaskGroupId { get; set; }
    }
}
