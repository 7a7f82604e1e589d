/*
 * Fetches every trader definition through the shared static connection and turns each into a
 * business object. GetAll reads the whole table into a list, and Map then builds one new Trader
 * per row when the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderDao
  {
    /// <summary>
    /// Twenty-two fields are copied by name, including the earn, learning, frenzy and trade reward
    /// values and UnlockWorldMapId. The chance fields are passed through without range checks, and
    /// UnlockWorldMapId is not resolved against any map table.
    /// </summary>
    private static TTB.Business.Trader Map(TTB.Models.DB.Trader trader)
    {
      var businessModel = new TTB.Business.Trader()
      {
        TraderId = trader.TraderId,
        TraderType = trader.TraderType,
        TraderGrade = trader.TraderGrade,
        TraderRank = trader.TraderRank,
        Platform = trader.Platform,
        Body = trader.Body,
        MaxLevel = trader.MaxLevel,
        BaseAccuracy = trader.BaseAccuracy,
        BaseEarnCoin = trader.BaseEarnCoin,
        EarnCoinPeriod = trader.EarnCoinPeriod,
        EarnLearningPeriod = trader.EarnLearningPeriod,
        FrenzyCoinPerSecond = trader.FrenzyCoinPerSecond,
        GetchaChance = trader.GetchaChance,
        TradeSuccessRewardChance = trader.TradeSuccessRewardChance,
        TradeSuccessRewardCurrencyType = trader.TradeSuccessRewardCurrencyType,
        TradeSuccessRewardCurrencyAmount = trader.TradeSuccessRewardCurrencyAmount,
        TradeSuccessLearningMultiplier = trader.TradeSuccessLearningMultiplier,
        TradeFailLearningMultiplier = trader.TradeFailLearningMultiplier,
        TradeFailDisablePeriod = trader.TradeFailDisablePeriod,
        MovementSpeed = trader.MovementSpeed,
        RecommendGem = trader.RecommendGem,
        UnlockWorldMapId = trader.UnlockWorldMapId

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.Trader> GetAll() {
            // The table is listed once per call to GetAll, but Select stays lazy. Every pass over
            // the result creates fresh Trader objects, so changes made to one pass are not seen in
            // the next.
            return System.Linq.Enumerable.Select<TTB.Models.DB.Trader, TTB.Business.Trader>(System.Linq.Enumerable.ToList<TTB.Models.DB.Trader>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.Trader>()), x => Map(x));
        }
  }
}
