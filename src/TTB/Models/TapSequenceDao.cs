/*
 * Loads all tap sequence rows from the shared static connection and maps each to a business
 * object. GetAll lists the table first and maps each row lazily through Map.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TapSequenceDao
  {
    /// <summary>
    /// The gem and token tap-count bounds and their reward amounts are copied unchanged. Nothing
    /// here checks that a Min value is at most its Max.
    /// </summary>
    private static TTB.Business.TapSequence Map(TTB.Models.DB.TapSequence ts)
    {
      var businessModel = new TTB.Business.TapSequence()
      {
        TapSequenceId = ts.TapSequenceId,
        Sequence = ts.Sequence,
        GemMinTapCount = ts.GemMinTapCount,
        GemMaxTapCount = ts.GemMaxTapCount,
        TokenMinTapCount = ts.TokenMinTapCount,
        TokenMaxTapCount = ts.TokenMaxTapCount,
        GemRewardAmount = ts.GemRewardAmount,
        TokenRewardAmount = ts.TokenRewardAmount
      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.TapSequence> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TapSequence, TTB.Business.TapSequence>(System.Linq.Enumerable.ToList<TTB.Models.DB.TapSequence>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TapSequence>()), x => Map(x));
        }
  }
}
