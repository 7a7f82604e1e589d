using System.Collections.Generic;
using System.Linq;
using TTB.Models;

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

        /// <summary>
        /// The quest's catalogue row; UserService sets it at load.
        /// </summary>
        public Quest Quest { get; set; }

        /// <summary>
        /// The quest's tasks, as UserService attaches them with AddUserTask.
        /// </summary>
        public List<UserTask> AllUserTask { get; } = new List<UserTask>();

        /// <summary>
        /// The TaskIds (TaskId values) of the quest's tasks.
        /// </summary>
        public HashSet<int> TaskIdExist
        {
            get { return new HashSet<int>(AllUserTask.Select(x => x.TaskId)); }
        }

        public void AddUserTask(UserTask userTask)
        {
            AllUserTask.Add(userTask);
        }

        /// <summary>
        /// The UserTaskIds of the quest's tasks of one TaskId.
        /// </summary>
        public List<int> GetUserTaskIdByTaskId(int taskId)
        {
            return AllUserTask.Where(x => x.TaskId == taskId).Select(x => x.UserTaskId).ToList();
        }

        /// <summary>
        /// The quest's task with this UserTaskId, or null.
        /// </summary>
        public UserTask GetUserTask(int userTaskId)
        {
            return AllUserTask.FirstOrDefault(x => x.UserTaskId == userTaskId);
        }

        /// <summary>
        /// The quest's task made from this task_group row, or null.
        /// </summary>
        public UserTask GetUserTaskByTaskGroupId(int taskGroupId)
        {
            return AllUserTask.FirstOrDefault(x => x.RefTaskGroupId == taskGroupId);
        }

        /// <summary>
        /// The task_group ids of the quest's tasks, as a new list.
        /// </summary>
        public List<int> GetTaskGroupIdList()
        {
            return AllUserTask.Select(x => x.RefTaskGroupId).ToList();
        }

        /// <summary>
        /// Detaches the tasks made from this task_group row; deleting their rows is the caller's.
        /// </summary>
        public void RemoveTaskRef(int taskGroupId)
        {
            AllUserTask.RemoveAll(x => x.RefTaskGroupId == taskGroupId);
        }

        /// <summary>
        /// Starts the quest: every task starts again from zero. Saves the quest and its tasks.
        /// </summary>
        public void StartQuest()
        {
            QuestState = QuestState.Started;
            foreach (var userTask in AllUserTask)
            {
                userTask.TaskState = TaskState.Started;
                userTask.TotalAmount = 0;
                UserTaskDao.Save(userTask);
            }
            UserQuestDao.Save(this);
        }

        /// <summary>
        /// A started quest whose tasks are all finished becomes Finished and is saved.
        /// </summary>
        public void CheckChangeToFinishState()
        {
            if (QuestState == QuestState.Started && AllUserTask.All(x => x.TaskState == TaskState.Finished))
            {
                QuestState = QuestState.Finished;
                UserQuestDao.Save(this);
            }
        }

        public string QuestTitleKey
        {
            get { return string.Format("QuestTitle{0}", QuestId); }
        }
    }
}
