/*
 * Reads every TapEventNew row through the shared static connection and returns mapped business
 * objects. The table is listed when GetAll is called, and each row is mapped by Map on
 * enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TapEventNewDao
  {
    /// <summary>
    /// MinRandCooldownTime and MaxRandCoolDownTime differ in capitalisation and are copied as
    /// stored, with no check that the minimum is at most the maximum.
    /// </summary>
    private static TTB.Business.TapEventNew Map(TTB.Models.DB.TapEventNew tapEventNew)
    {
      var businessModel = new TTB.Business.TapEventNew()
      {
        TapEventNewId = tapEventNew.TapEventNewId,
        CoinTapRequirement = tapEventNew.CoinTapRequirement,
        MaxJumpBound = tapEventNew.MaxJumpBound,
        MinRandCooldownTime = tapEventNew.MinRandCooldownTime,
        MaxRandCoolDownTime = tapEventNew.MaxRandCoolDownTime
      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TapEventNew> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TapEventNew, TTB.Business.TapEventNew>(System.Linq.Enumerable.ToList<TTB.Models.DB.TapEventNew>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TapEventNew>()), x => Map(x));
        }
  }
}
