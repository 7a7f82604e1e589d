using Melsatra.Data;
using SQLite4Unity3d;
using TTB.DB;

namespace TTB.Models.DB {
	/// <summary>
	/// UserTask.
	/// </summary>
	[DB(EndUser.DataStoreName), Table("user_tasks")]
	public partial class UserTask : IDataAccessObject<UserTask> {
		/// <summary>
		/// Gets or sets the user task identifier.
		/// </summary>
		/// <value>The user task identifier.</value>
		[PrimaryKey, AutoIncrement, NotNull]
		public int UserTaskId { get; set; }
		/// <summary>
		/// Gets or sets the task identifier.
		/// </summary>
		/// <value>The task identifier.</value>
		[NotNull]
		public int TaskId { get; set; }
		/// <summary>
		/// Gets or sets the type of the quest.
		/// </summary>
		/// <value>The type of the quest.</value>
		[NotNull]
		public int QuestType { get; set; }
		/// <summary>
		/// Gets or sets the quest identifier.
		/// </summary>
		/// <value>The quest identifier.</value>
		[NotNull]
		public int QuestId { get; set; }
		/// <summary>
		/// Gets or sets the state of the task.
		/// </summary>
		/// <value>The state of the task.</value>
		[NotNull]
		public int TaskState { get; set; }
		/// <summary>
		/// Gets or sets the total amount.
		/// </summary>
		/// <value>The total amount.</value>
		[NotNull]
		public int TotalAmount { get; set; }
		/// <summary>
		/// Gets or sets the type identifier1.
		/// </summary>
		/// <value>The type identifier1.</value>
		[NotNull]
		public int TypeId1 { get; set; }
		/// <summary>
		/// Gets or sets the type identifier2.
		/// </summary>
		/// <value>The type identifier2.</value>
		[NotNull]
		public int TypeId2 { get; set; }
		/// <summary>
		/// Gets or sets the task amount.
		/// </summary>
		/// <value>The task amount.</value>
		[NotNull]
		public int TaskAmount { get; set; }
		/// <summary>
		/// Gets or sets the target amount.
		/// </summary>
		/// <value>The target amount.</value>
		[NotNull]
		public int TargetAmount { get; set; }
		/// <summary>
		/// Gets or sets the ref task group identifier.
		/// </summary>
		/// <value>The ref task group identifier.</value>
		[NotNull]
		public int RefTaskGroupId { get; set; }
	}
}
