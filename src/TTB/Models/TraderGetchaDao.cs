/*
 * Reads all trader getcha rows through the shared static connection and returns business copies.
 * The table is listed, then each row is mapped by Map on enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderGetchaDao
  {
    /// <summary>
    /// CurrencyType, TraderRank and Chance are copied as stored. Chances are not summed or
    /// normalised here.
    /// </summary>
    private static TTB.Business.TraderGetcha Map(TTB.Models.DB.TraderGetcha traderGetcha)
    {
      var businessModel = new TTB.Business.TraderGetcha()
      {
        TraderGetchaId = traderGetcha.TraderGetchaId,
        CurrencyType = traderGetcha.CurrencyType,
        TraderRank = traderGetcha.TraderRank,
        Chance= traderGetcha.Chance
      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TraderGetcha> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TraderGetcha, TTB.Business.TraderGetcha>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderGetcha>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderGetcha>()), x => Map(x));
        }
  }
}
