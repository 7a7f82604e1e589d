/*
 * Converts owned-trader records, including three countdown values, the current action type and the
 * owned and new flags, between the business UserTrader and the user_traders row. A static
 * dictionary keyed by UserTraderId caches row instances. GetAll rebuilds it from the table, Create
 * adds each inserted row, and the business-to-model Map updates the cached instance for a known id
 * or builds a new one. Save and Remove act on that instance.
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
	/// UserTrader dao.
	/// </summary>
	public static class UserTraderDao {

		/// <summary>
		/// The user trader dictionary.
		/// </summary>
		static Dictionary<int, TBM.UserTrader> _dbObjectDictionary = new Dictionary<int, TBM.UserTrader>();
		/// <summary>
		/// Converts business object to database model.
		/// </summary>
		/// <returns>Data Model.</returns>
		/// <param name="userTrader">Business object.</param>
		static TBM.UserTrader Map(TTB.Business.UserTrader userTrader) {
			// A cached id returns the same instance, updated in place. An uncached id, such as a
			// trader neither loaded nor created yet, gets a new row that is not added to the
			// cache.
			TBM.UserTrader dataObject = _dbObjectDictionary.ContainsKey(userTrader.UserTraderId) ? _dbObjectDictionary[userTrader.UserTraderId] : new TBM.UserTrader();
			dataObject.UserTraderId = userTrader.UserTraderId;
			dataObject.TraderId = userTrader.TraderId;
			dataObject.EarnCoinRemainTime = userTrader.EarnCoinRemainTime;
			dataObject.EarnLearningRemainTime = userTrader.EarnLearningRemainTime;
			dataObject.ActionRemainTime = userTrader.ActionRemainTime;
			dataObject.ActionType = userTrader.ActionType;
			dataObject.IsOwned = userTrader.IsOwned;
			dataObject.IsNew = userTrader.IsNew;
			return dataObject;
		}
		/// <summary>
		/// Converts database model to business object.
		/// </summary>
		/// <returns>Business object.</returns>
		/// <param name="userTrader">Data Model.</param>
		static TBB.UserTrader Map(TBM.UserTrader userTrader) {
			return new TTB.Business.UserTrader() {
				UserTraderId = userTrader.UserTraderId,
				TraderId = userTrader.TraderId,
				EarnCoinRemainTime = userTrader.EarnCoinRemainTime,
				EarnLearningRemainTime = userTrader.EarnLearningRemainTime,
				ActionRemainTime = userTrader.ActionRemainTime,
				ActionType = userTrader.ActionType,
				IsOwned = userTrader.IsOwned,
				IsNew = userTrader.IsNew
			};
		}
		/// <summary>
		/// The cache is replaced by the rows just read. The returned Select is deferred and creates
		/// new business objects on each enumeration.
		/// </summary>
		public static IEnumerable<TBB.UserTrader> GetAll() {
			var list = IDataAccessObjectExtensionMethods.Connection.Table<TBM.UserTrader>().ToList();
			_dbObjectDictionary = list.ToDictionary(x => x.UserTraderId);
			return list.Select(x => Map(x));
		}
		public static void Create(this TBB.UserTrader userTrader) {
			var dataObject = Map(userTrader);
			dataObject.Create();
			// Dictionary.Add throws if this id is already cached, so each id can be created only
			// once per cache.
			_dbObjectDictionary.Add(dataObject.UserTraderId, dataObject);
			// The id found on the row after Create is copied back so later Save and Remove calls
			// find this cached instance.
			userTrader.UserTraderId = dataObject.UserTraderId;
		}
		public static void Save(this TBB.UserTrader userTrader) {
			// The current business values, including the countdowns and flags, are copied into the
			// cached instance and saved.
			Map(userTrader).Save();
		}
		public static void Remove(this TBB.UserTrader userTrader) {
			// The dictionary entry is left after removal, so the same id maps to the old instance.
			Map(userTrader).Remove();
		}
	}
}
