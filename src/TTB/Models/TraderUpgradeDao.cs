/*
 * Reads all trader upgrade rows through the shared static connection and maps each to a business
 * object. GetAll lists the table, and Map builds the objects on enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderUpgradeDao
  {
    /// <summary>
    /// Eight fields are copied. Rows are not ordered by Level or grouped by TraderRank or
    /// WorldMapId here.
    /// </summary>
    private static TTB.Business.TraderUpgrade Map(TTB.Models.DB.TraderUpgrade traderUpgrade)
    {
      var businessModel = new TTB.Business.TraderUpgrade()
      {
        TraderUpgradeId = traderUpgrade.TraderUpgradeId,
        TraderRank = traderUpgrade.TraderRank,
        Level = traderUpgrade.Level,
        EarnCoin = traderUpgrade.EarnCoin,
        Accuracy = traderUpgrade.Accuracy,
        UpgradeCurrencyType = traderUpgrade.UpgradeCurrencyType,
        UpgradeCurrencyCost = traderUpgrade.UpgradeCurrencyCost,
        WorldMapId = traderUpgrade.WorldMapId
      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TraderUpgrade> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TraderUpgrade, TTB.Business.TraderUpgrade>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderUpgrade>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderUpgrade>()), x => Map(x));
        }
  }
}
