/*
 * Reads every quest row through the shared connection and maps each one to a Quest with its unlock
 * cost, prerequisite, task group and rewards.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class QuestDao
    {
        /// <summary>
        /// RewardAmount and RewardAmount2 are both copied, and PrerequisiteQuestId is not checked
        /// against other rows.
        /// </summary>
        private static Quest Map(DB.Quest quest)
        {
            return new Quest
            {
                QuestId = quest.QuestId,
                Type = quest.Type,
                Location = quest.Location,
                CoinUnlock = quest.CoinUnlock,
                PrerequisiteQuestId = quest.PrerequisiteQuestId,
                TaskGroupId = quest.TaskGroupId,
                RewardType = quest.RewardType,
                RewardAmount = quest.RewardAmount,
                RewardAmount2 = quest.RewardAmount2,
            };
        }

        public static System.Collections.Generic.IEnumerable<Quest> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Quest>().ToList().Select(x => Map(x));
        }
    }
}
