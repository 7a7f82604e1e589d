/*
 * Converts tap-event records, each a sequence with an amount, a required amount, an action type
 * and timer, a reset flag and a world map id, between the business UserTapEvent and its table row.
 * A static dictionary keyed by UserTapEventId holds row instances. GetAll rebuilds it, Create adds
 * to it, and the business-to-model Map updates the cached instance for a known id or builds a new
 * one. Save and Remove write through that instance.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using SQLite4Unity3d;
using TTB.Business;
using TBM = TTB.Models.DB;
using TBB = TTB.Business;

namespace TTB.Models {

	/// <summary>
	/// UserTapEvent dao.
	/// </summary>
	public static class UserTapEventDao {

		/// <summary>
		/// The user tap event dictionary.
		/// </summary>
		static Dictionary<int, TBM.UserTapEvent> _dbObjectDictionary = new Dictionary<int, TBM.UserTapEvent>();
		/// <summary>
		/// Converts business object to database model.
		/// </summary>
		/// <returns>Data Model.</returns>
		/// <param name="userTapEvent">Business object.</param>
		static TBM.UserTapEvent Map(TTB.Business.UserTapEvent userTapEvent) {
			// A known id reuses the cached instance and overwrites all eight columns. An unknown
			// id gets a new row that is not cached here.
			TBM.UserTapEvent dataObject = _dbObjectDictionary.ContainsKey(userTapEvent.UserTapEventId) ? _dbObjectDictionary[userTapEvent.UserTapEventId] : new TBM.UserTapEvent();
			dataObject.UserTapEventId = userTapEvent.UserTapEventId;
			dataObject.Sequence = userTapEvent.Sequence;
			dataObject.Amount = userTapEvent.Amount;
			dataObject.RequireAmount = userTapEvent.RequireAmount;
			dataObject.ActionType = userTapEvent.ActionType;
			dataObject.ActionRemainTime = userTapEvent.ActionRemainTime;
			dataObject.NeedReset = userTapEvent.NeedReset;
			dataObject.WorldMapId = userTapEvent.WorldMapId;
			return dataObject;
		}
		/// <summary>
		/// Converts database model to business object.
		/// </summary>
		/// <returns>Business object.</returns>
		/// <param name="userTapEvent">Data Model.</param>
		static TBB.UserTapEvent Map(TBM.UserTapEvent userTapEvent) {
			return new TTB.Business.UserTapEvent() {
				UserTapEventId = userTapEvent.UserTapEventId,
				Sequence = userTapEvent.Sequence,
				Amount = userTapEvent.Amount,
				RequireAmount = userTapEvent.RequireAmount,
				ActionType = userTapEvent.ActionType,
				ActionRemainTime = userTapEvent.ActionRemainTime,
				NeedReset = userTapEvent.NeedReset,
				WorldMapId = userTapEvent.WorldMapId
			};
		}
		/// <summary>
		/// The whole table is read and the cache is replaced by it. The Select is deferred and
		/// builds new business objects on each enumeration.
		/// </summary>
		public static IEnumerable<TBB.UserTapEvent> GetAll() {
			var list = IDataAccessObjectExtensionMethods.Connection.Table<TBM.UserTapEvent>().ToList();
			_dbObjectDictionary = list.ToDictionary(x => x.UserTapEventId);
			return list.Select(x => Map(x));
		}
		public static void Create(this TBB.UserTapEvent userTapEvent) {
			var dataObject = Map(userTapEvent);
			dataObject.Create();
			// Dictionary.Add throws if the id is already present, so creating an event whose id is
			// already cached fails after the insert has run.
			_dbObjectDictionary.Add(dataObject.UserTapEventId, dataObject);
			// The id found on the row after Create is copied back so later calls map to this
			// cached instance.
			userTapEvent.UserTapEventId = dataObject.UserTapEventId;
		}
		public static void Save(this TBB.UserTapEvent userTapEvent) {
			// The cached instance for this id is updated and then saved.
			Map(userTapEvent).Save();
		}
		public static void Remove(this TBB.UserTapEvent userTapEvent) {
			// The cached entry stays in the dictionary after removal.
			Map(userTapEvent).Remove();
		}
	}
}
