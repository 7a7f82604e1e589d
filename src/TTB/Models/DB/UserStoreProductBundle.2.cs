using Melsatra.Data;
using SQLite4Unity3d;
using TTB.DB;

namespace TTB.Models.DB {
	/// <summary>
	/// UserStoreProductBundle.
	/// </summary>
	[DB(EndUser.DataStoreName), Table("user_store_product_bundle")]
	public partial class UserStoreProductBundle : IDataAccessObject<UserStoreProductBundle> {
		/// <summary>
		/// Gets or sets the user store product bundle identifier.
		/// </summary>
		/// <value>The user store product bundle identifier.</value>
		[PrimaryKey, AutoIncrement, NotNull]
		public int UserStoreProductBundleId { get; set; }
		/// <summary>
		/// Gets or sets the store product identifier.
		/// </summary>
		/// <value>The store product identifier.</value>
		[NotNull]
		public int StoreProductId { get; set; }
		/// <summary>
		/// Gets or sets the remain time.
		/// </summary>
		/// <value>The remain time.</value>
		[NotNull]
		public uint RemainTime { get; set; }
		/// <summary>
		/// Gets or sets the purchased.
		/// </summary>
		/// <value>The purchased.</value>
		[NotNull]
		public int Purchased { get; set; }
	}
}
