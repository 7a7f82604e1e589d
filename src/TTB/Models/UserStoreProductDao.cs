/*
 * Converts store-product cooldown records between the business UserStoreProduct and the
 * user_store_product row. It keeps a static dictionary from UserStoreProductId to row instance.
 * GetAll refills the dictionary, Create adds the inserted row, and the business-to-model Map
 * updates the cached instance for a known id or builds a new one. Save and Remove therefore act on
 * the cached object.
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
	/// UserStoreProduct dao.
	/// </summary>
	public static class UserStoreProductDao {

		/// <summary>
		/// The user store product dictionary.
		/// </summary>
		static Dictionary<int, TBM.UserStoreProduct> _dbObjectDictionary = new Dictionary<int, TBM.UserStoreProduct>();
		/// <summary>
		/// Converts business object to database model.
		/// </summary>
		/// <returns>Data Model.</returns>
		/// <param name="userStoreProduct">Business object.</param>
		static TBM.UserStoreProduct Map(TTB.Business.UserStoreProduct userStoreProduct) {
			// For a cached id, the three values are copied into the existing instance. Any other
			// id gets a new row object that is not added to the cache.
			TBM.UserStoreProduct dataObject = _dbObjectDictionary.ContainsKey(userStoreProduct.UserStoreProductId) ? _dbObjectDictionary[userStoreProduct.UserStoreProductId] : new TBM.UserStoreProduct();
			dataObject.UserStoreProductId = userStoreProduct.UserStoreProductId;
			dataObject.StoreProductId = userStoreProduct.StoreProductId;
			dataObject.RemainCooldownTime = userStoreProduct.RemainCooldownTime;
			return dataObject;
		}
		/// <summary>
		/// Converts database model to business object.
		/// </summary>
		/// <returns>Business object.</returns>
		/// <param name="userStoreProduct">Data Model.</param>
		static TBB.UserStoreProduct Map(TBM.UserStoreProduct userStoreProduct) {
			return new TTB.Business.UserStoreProduct() {
				UserStoreProductId = userStoreProduct.UserStoreProductId,
				StoreProductId = userStoreProduct.StoreProductId,
				RemainCooldownTime = userStoreProduct.RemainCooldownTime
			};
		}
		/// <summary>
		/// The cache is replaced by the freshly read table, keyed by id. The returned projection is
		/// deferred and yields new business objects on each enumeration.
		/// </summary>
		public static IEnumerable<TBB.UserStoreProduct> GetAll() {
			var list = IDataAccessObjectExtensionMethods.Connection.Table<TBM.UserStoreProduct>().ToList();
			_dbObjectDictionary = list.ToDictionary(x => x.UserStoreProductId);
			return list.Select(x => Map(x));
		}
		public static void Create(this TBB.UserStoreProduct userStoreProduct) {
			var dataObject = Map(userStoreProduct);
			dataObject.Create();
			// Dictionary.Add throws if this id is already cached, so each id should reach Create
			// at most once per cache.
			_dbObjectDictionary.Add(dataObject.UserStoreProductId, dataObject);
			// The id found on the row after Create is copied back so later calls map to this
			// cached instance.
			userStoreProduct.UserStoreProductId = dataObject.UserStoreProductId;
		}
		public static void Save(this TBB.UserStoreProduct userStoreProduct) {
			// The row is saved after the business values are written into the cached instance, or
			// into a new one if the id is unknown.
			Map(userStoreProduct).Save();
		}
		public static void Remove(this TBB.UserStoreProduct userStoreProduct) {
			// Removal leaves the dictionary entry in place.
			Map(userStoreProduct).Remove();
		}
	}
}
