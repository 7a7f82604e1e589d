namespace TTB.Business
{
    /// <summary>
    /// A row of task_group as TaskGroupDao maps it.
    /// </summary>
    public class TaskGroup
    {
        public int TaskGroupId { get; set; }
        public int GroupId { get; set; }
        public int TaskId { get; set; }
        public string Type { get; set; }
        public int TypeId1 { get; set; }
        public int TypeId2 { get; set; }
        public float TaskAmount { get; set; }
    }
}
