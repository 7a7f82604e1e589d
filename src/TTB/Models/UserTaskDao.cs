using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using SQLite4Unity3d;
using TTB.Business;
using TBM = TTB.Models.DB;
using TBB = TTB.Business;

namespace TTB.Models {

	/// <summary>
	/// UserTask dao.
	/// </summary>
	public static class UserTaskDao {

		/// <summary>
		/// The user task dictionary.
		/// </summary>
		static Dictionary<int, TBM.UserTask> _dbObjectDictionary = new Dictionary<int, TBM.UserTask>();
		/// <summary>
		/// Converts business object to database model.
		/// </summary>
		/// <returns>Data Model.</returns>
		/// <param name="userTask">Business object.</param>
		static TBM.UserTask Map(TTB.Business.UserTask userTask) {
			// The lookup uses UserTaskId. A miss yields a new data model that is not added to the
			// cache.
			TBM.UserTask dataObject = _dbObjectDictionary.ContainsKey(userTask.UserTaskId) ? _dbObjectDictionary[userTask.UserTaskId] : new TBM.UserTask();
			dataObject.UserTaskId = userTask.UserTaskId;
			dataObject.TaskId = userTask.TaskId;
			// Enums are stored as their integer values, so reordering or renumbering QuestType or
			// TaskState changes the meaning of saved rows.
			dataObject.QuestType = (int)userTask.QuestType;
			dataObject.QuestId = userTask.QuestId;
			dataObject.TaskState = (int)userTask.TaskState;
			dataObject.TotalAmount = userTask.TotalAmount;
			dataObject.TypeId1 = userTask.TypeId1;
			dataObject.TypeId2 = userTask.TypeId2;
			dataObject.TaskAmount = userTask.TaskAmount;
			dataObject.TargetAmount = userTask.TargetAmount;
			dataObject.RefTaskGroupId = userTask.RefTaskGroupId;
			return dataObject;
		}
		/// <summary>
		/// Converts database model to business object.
		/// </summary>
		/// <returns>Business object.</returns>
		/// <param name="userTask">Data Model.</param>
		static TBB.UserTask Map(TBM.UserTask userTask) {
			// Integer casts back to the enums never fail, so a stored value with no matching
			// member still loads as an unnamed enum value.
			return new TTB.Business.UserTask() {
				UserTaskId = userTask.UserTaskId,
				TaskId = userTask.TaskId,
				QuestType = (TTB.Business.QuestType)userTask.QuestType,
				QuestId = userTask.QuestId,
				TaskState = (TTB.Business.TaskState)userTask.TaskState,
				TotalAmount = userTask.TotalAmount,
				TypeId1 = userTask.TypeId1,
				TypeId2 = userTask.TypeId2,
				TaskAmount = userTask.TaskAmount,
				TargetAmount = userTask.TargetAmount,
				RefTaskGroupId = userTask.RefTaskGroupId
			};
		}
		/// <summary>
		/// Unlike the other loaders, this one leaves the cache unchanged. Mapping runs lazily, once
		/// per enumeration.
		/// </summary>
		public static IEnumerable<TBB.UserTask> GetAll() {
			var list = IDataAccessObjectExtensionMethods.Connection.Table<TBM.UserTask>().ToList();
			return list.Select(x => Map(x));
		}
		/// <summary>
		/// The row is inserted, then cached under the key it holds afterwards.
		/// </summary>
		public static void Create(this TBB.UserTask userTask) {
			var dataObject = Map(userTask);
			dataObject.Create();
			// A row cached by an earlier session (a scene reload keeps the cache) is replaced.
			_dbObjectDictionary[dataObject.UserTaskId] = dataObject;
			userTask.UserTaskId = dataObject.UserTaskId;
		}
		public static void Save(this TBB.UserTask userTask) {
			Map(userTask).Save();
		}
		public static void Remove(this TBB.UserTask userTask) {
			Map(userTask).Remove();
		}
	}
}
