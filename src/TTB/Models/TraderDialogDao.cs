/*
 * Reads all trader dialog rows from the shared static connection and maps each to a business
 * object. The table is listed first and then mapped per row by Map.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderDialogDao
  {
    /// <summary>
    /// TraderId is copied as a raw value, and dialogs are neither grouped by trader nor filtered by
    /// TraderDialogType here.
    /// </summary>
    private static TTB.Business.TraderDialog Map(TTB.Models.DB.TraderDialog traderDialog)
    {
      var businessModel = new TTB.Business.TraderDialog()
      {
        TraderDialogId = traderDialog.TraderDialogId,
        TraderId = traderDialog.TraderId,
        TraderDialogType = traderDialog.TraderDialogType,
        Dialog = traderDialog.Dialog

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TraderDialog> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TraderDialog, TTB.Business.TraderDialog>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderDialog>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderDialog>()), x => Map(x));
        }
  }
}
