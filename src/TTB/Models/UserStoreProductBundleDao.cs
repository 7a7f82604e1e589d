/*
 * Converts store-bundle records between the business UserStoreProductBundle and the
 * user_store_product_bundle row. It caches row instances in a static dictionary keyed by
 * UserStoreProductBundleId. GetAll rebuilds that cache from the full table and Create adds each
 * inserted row. The business-to-model Map reuses the cached instance for a known id and builds a
 * new one otherwise, so Save and Remove act on the cached object after copying the business values
 * into it.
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
	/// UserStoreProductBundle dao.
	/// </summary>
	public static class UserStoreProductBundleDao {

		/// <summary>
		/// The user store product bundle dictionary.
		/// </summary>
		static Dictionary<int, TBM.UserStoreProductBundle> _dbObjectDictionary = new Dictionary<int, TBM.UserStoreProductBundle>();
		/// <summary>
		/// Converts business object to database model.
		/// </summary>
		/// <returns>Data Model.</returns>
		/// <param name="userStoreProductBundle">Business object.</param>
		static TBM.UserStoreProductBundle Map(TTB.Business.UserStoreProductBundle userStoreProductBundle) {
			// For an id with no cached entry, for example a bundle neither loaded nor created yet,
			// a fresh row is built. For a cached id the same instance is updated in place, so
			// every holder of it sees the new values.
			TBM.UserStoreProductBundle dataObject = _dbObjectDictionary.ContainsKey(userStoreProductBundle.UserStoreProductBundleId) ? _dbObjectDictionary[userStoreProductBundle.UserStoreProductBundleId] : new TBM.UserStoreProductBundle();
			dataObject.UserStoreProductBundleId = userStoreProductBundle.UserStoreProductBundleId;
			dataObject.StoreProductId = userStoreProductBundle.StoreProductId;
			dataObject.RemainTime = userStoreProductBundle.RemainTime;
			dataObject.Purchased = userStoreProductBundle.Purchased;
			return dataObject;
		}
		/// <summary>
		/// Converts database model to business object.
		/// </summary>
		/// <returns>Business object.</returns>
		/// <param name="userStoreProductBundle">Data Model.</param>
		static TBB.UserStoreProductBundle Map(TBM.UserStoreProductBundle userStoreProductBundle) {
			return new TTB.Business.UserStoreProductBundle() {
				UserStoreProductBundleId = userStoreProductBundle.UserStoreProductBundleId,
				StoreProductId = userStoreProductBundle.StoreProductId,
				RemainTime = userStoreProductBundle.RemainTime,
				Purchased = userStoreProductBundle.Purchased
			};
		}
		/// <summary>
		/// The cache is replaced outright by the rows just read, so entries for ids no longer in
		/// the table are dropped. The returned Select is deferred and builds new business objects
		/// on each enumeration.
		/// </summary>
		public static IEnumerable<TBB.UserStoreProductBundle> GetAll() {
			var list = IDataAccessObjectExtensionMethods.Connection.Table<TBM.UserStoreProductBundle>().ToList();
			_dbObjectDictionary = list.ToDictionary(x => x.UserStoreProductBundleId);
			return list.Select(x => Map(x));
		}
		public static void Create(this TBB.UserStoreProductBundle userStoreProductBundle) {
			var dataObject = Map(userStoreProductBundle);
			dataObject.Create();
			// Dictionary.Add throws if the id is already cached, so a given id can be created only
			// once while the cache holds it.
			_dbObjectDictionary.Add(dataObject.UserStoreProductBundleId, dataObject);
			// The id found on the row after Create is copied back so later Save and Remove calls
			// find this cached instance.
			userStoreProductBundle.UserStoreProductBundleId = dataObject.UserStoreProductBundleId;
		}
		public static void Save(this TBB.UserStoreProductBundle userStoreProductBundle) {
			// The cached instance for this id is updated and saved; an uncached id gets a new row
			// object.
			Map(userStoreProductBundle).Save();
		}
		public static void Remove(this TBB.UserStoreProductBundle userStoreProductBundle) {
			// The dictionary entry is left in place, so a later Map with the same id reuses that
			// instance.
			Map(userStoreProductBundle).Remove();
		}
	}
}
