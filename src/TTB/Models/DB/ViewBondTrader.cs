using Melsatra.Data;
using SQLite4Unity3d;
using TTB.DB;

namespace TTB.Models.DB {
	/// <summary>
	/// ViewBondTrader.
	/// </summary>
	[DB(EndUser.DataStoreName), Table("view_bond_trader")]
	public partial class ViewBondTrader : IDataAccessObject<ViewBondTrader> {
	}
}
