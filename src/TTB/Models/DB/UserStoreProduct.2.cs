using Melsatra.Data;
using SQLite4Unity3d;
using TTB.DB;

namespace TTB.Models.DB {
	/// <summary>
	/// UserStoreProduct.
	/// </summary>
	[DB(EndUser.DataStoreName), Table("user_store_product")]
	public partial class UserStoreProduct : IDataAccessObject<UserStoreProduct> {
		/// <summary>
		/// Gets or sets the user store product identifier.
		/// </summary>
		/// <value>The user store product identifier.</value>
		[PrimaryKey, AutoIncrement, NotNull]
		public int UserStoreProductId { get; set; }
		/// <summary>
		/// Gets or sets the store product identifier.
		/// </summary>
		/// <value>The store product identifier.</value>
		[NotNull]
		public int StoreProductId { get; set; }
		/// <summary>
		/// Gets or sets the remain cooldown time.
		/// </summary>
		/// <value>The remain cooldown time.</value>
		[NotNull]
		public ulong RemainCooldownTime { get; set; }
	}
}
