namespace TTB.Business
{
    /// <summary>
    /// A row of task_list as TaskListDao maps it.
    /// </summary>
    public class TaskList
    {
        public int TaskId { get; set; }
        public string TaskType { get; set; }
    }
}
