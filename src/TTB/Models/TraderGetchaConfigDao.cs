/*
 * Loads every trader getcha configuration row over the shared static connection and converts each
 * to a business object. GetAll lists the table and maps each row lazily.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderGetchaConfigDao
  {
    /// <summary>
    /// The parameter has the same name as the type, so each TraderGetchaConfig.X inside this method
    /// reads from the row passed in. WorldMapId is copied as a raw value.
    /// </summary>
    private static TTB.Business.TraderGetchaConfig Map(TTB.Models.DB.TraderGetchaConfig TraderGetchaConfig)
    {
      var businessModel = new TTB.Business.TraderGetchaConfig()
      {
        TraderGetchaConfigId = TraderGetchaConfig.TraderGetchaConfigId,
        CoinGetchaCount = TraderGetchaConfig.CoinGetchaCount,
        TraderGetchaCoin = TraderGetchaConfig.TraderGetchaCoin,
        WorldMapId = TraderGetchaConfig.WorldMapId

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TraderGetchaConfig> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TraderGetchaConfig, TTB.Business.TraderGetchaConfig>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderGetchaConfig>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderGetchaConfig>()), x => Map(x));
        }
  }
}
