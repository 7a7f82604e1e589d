/*
 * Loads every player investment pattern row and maps each one to a PlayerInvestmentPattern tied to
 * an investment by InvestmentId.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class PlayerInvestmentPatternDao
    {
        /// <summary>
        /// Pattern, Accuracy, ChangePriceBound and Count are copied raw, and no grouping by
        /// investment happens here.
        /// </summary>
        private static PlayerInvestmentPattern Map(DB.PlayerInvestmentPattern playerInvestmentPattern)
        {
            return new PlayerInvestmentPattern
            {
                PlayerInvestmentPatternId = playerInvestmentPattern.PlayerInvestmentPatternId,
                InvestmentId = playerInvestmentPattern.InvestmentId,
                Pattern = playerInvestmentPattern.Pattern,
                Accuracy = playerInvestmentPattern.Accuracy,
                ChangePriceBound = playerInvestmentPattern.ChangePriceBound,
                Count = playerInvestmentPattern.Count,
            };
        }

        public static System.Collections.Generic.IEnumerable<PlayerInvestmentPattern> GetAll()
        {
            // All rows come back, so callers must filter by InvestmentId themselves.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerInvestmentPattern>().ToList().Select(x => Map(x));
        }
    }
}
