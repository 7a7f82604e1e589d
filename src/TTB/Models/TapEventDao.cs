/*
 * Fetches all tap event rows over the shared static connection and converts each into a business
 * object. GetAll reads the table into a list, and Map runs per row when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TapEventDao
  {
    /// <summary>
    /// The three CooldownPortion and CooldownMultiplier pairs are copied slot for slot, 1 to 1, 2
    /// to 2 and 3 to 3. CoolDownTime keeps its capital D on both sides.
    /// </summary>
    private static TTB.Business.TapEvent Map(TTB.Models.DB.TapEvent tapEvent)
    {
      var businessModel = new TTB.Business.TapEvent()
      {
        TapEventId = tapEvent.TapEventId,
        Sequence = tapEvent.Sequence,
        CoinTapMultiplier = tapEvent.CoinTapMultiplier,
        TraderEarnCoinMultiplier = tapEvent.TraderEarnCoinMultiplier,
        CooldownPortion1 = tapEvent.CooldownPortion1,
        CooldownMultiplier1 = tapEvent.CooldownMultiplier1,
        CooldownPortion2 = tapEvent.CooldownPortion2,
        CooldownMultiplier2 = tapEvent.CooldownMultiplier2,
        CooldownPortion3 = tapEvent.CooldownPortion3,
        CooldownMultiplier3 = tapEvent.CooldownMultiplier3,
        CoolDownTime = tapEvent.CoolDownTime

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TapEvent> GetAll() {
            // Select is deferred. Enumerating the result twice runs Map twice and gives two
            // separate sets of objects built from the same list.
            return System.Linq.Enumerable.Select<TTB.Models.DB.TapEvent, TTB.Business.TapEvent>(System.Linq.Enumerable.ToList<TTB.Models.DB.TapEvent>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TapEvent>()), x => Map(x));
        }
  }
}
