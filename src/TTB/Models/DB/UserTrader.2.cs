using Melsatra.Data;
using SQLite4Unity3d;
using TTB.DB;

namespace TTB.Models.DB {
	/// <summary>
	/// UserTrader.
	/// </summary>
	[DB(EndUser.DataStoreName), Table("user_traders")]
	public partial class UserTrader : IDataAccessObject<UserTrader> {
		/// <summary>
		/// Gets or sets the user trader identifier.
		/// </summary>
		/// <value>The user trader identifier.</value>
		[PrimaryKey, AutoIncrement, NotNull]
		public int UserTraderId { get; set; }
		/// <summary>
		/// Gets or sets the trader identifier.
		/// </summary>
		/// <value>The trader identifier.</value>
		[NotNull]
		public int TraderId { get; set; }
		/// <summary>
		/// Gets or sets the earn coin remain time.
		/// </summary>
		/// <value>The earn coin remain time.</value>
		[NotNull]
		public ulong EarnCoinRemainTime { get; set; }
		/// <summary>
		/// Gets or sets the earn learning remain time.
		/// </summary>
		/// <value>The earn learning remain time.</value>
		[NotNull]
		public ulong EarnLearningRemainTime { get; set; }
		/// <summary>
		/// Gets or sets the action remain time.
		/// </summary>
		/// <value>The action remain time.</value>
		[NotNull]
		public ulong ActionRemainTime { get; set; }
		/// <summary>
		/// Gets or sets the type of the action.
		/// </summary>
		/// <value>The type of the action.</value>
		[NotNull]
		public int ActionType { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TTB.Models.DB.UserTrader"/> is owned.
		/// </summary>
		/// <value><c>true</c> if is owned; otherwise, <c>false</c>.</value>
		[NotNull]
		public bool IsOwned { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TTB.Models.DB.UserTrader"/> is new.
		/// </summary>
		/// <value><c>true</c> if is new; otherwise, <c>false</c>.</value>
		[NotNull]
		public bool IsNew { get; set; }
	}
}
