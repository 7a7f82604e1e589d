using Melsatra.Data;
using SQLite4Unity3d;
using TTB.DB;

namespace TTB.Models.DB {
	/// <summary>
	/// ViewStockTrader.
	/// </summary>
	[DB(EndUser.DataStoreName), Table("view_stock_trader")]
	public partial class ViewStockTrader : IDataAccessObject<ViewStockTrader> {
	}
}
