/*
 * Reads all player investment rows from the shared connection and maps each one to a
 * PlayerInvestment. Each describes one investment's price bounds, lot limits, unlock cost and
 * refresh time.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class PlayerInvestmentDao
    {
        /// <summary>
        /// MinPrice, MaxPrice, Lot and MaxLot are passed through unchanged, with no check that each
        /// minimum stays below its maximum or that Lot fits within MaxLot.
        /// </summary>
        private static PlayerInvestment Map(DB.PlayerInvestment playerInvestment)
        {
            return new PlayerInvestment
            {
                PlayerInvestmentId = playerInvestment.PlayerInvestmentId,
                Icon = playerInvestment.Icon,
                InvestmentType = playerInvestment.InvestmentType,
                UnlockCurrencyType = playerInvestment.UnlockCurrencyType,
                UnlockCurrencyAmount = playerInvestment.UnlockCurrencyAmount,
                MaxPrice = playerInvestment.MaxPrice,
                MinPrice = playerInvestment.MinPrice,
                AccuracyPrice = playerInvestment.AccuracyPrice,
                ChangePriceUnit = playerInvestment.ChangePriceUnit,
                Lot = playerInvestment.Lot,
                MaxLot = playerInvestment.MaxLot,
                MaxCoinPortion = playerInvestment.MaxCoinPortion,
                InvestmentRefreshTime = playerInvestment.InvestmentRefreshTime,
                WorldMapId = playerInvestment.WorldMapId,
            };
        }

        public static System.Collections.Generic.IEnumerable<PlayerInvestment> GetAll()
        {
            // The list is built at call time, and enumerating the result twice creates two
            // separate sets of PlayerInvestment objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.PlayerInvestment>().ToList().Select(x => Map(x));
        }
    }
}
