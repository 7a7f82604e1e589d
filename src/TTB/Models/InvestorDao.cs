/*
 * Loads all investor rows through the shared connection and maps each one into an Investor
 * business object.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class InvestorDao
    {
        /// <summary>
        /// TapEventJump, MinTapEventJump and MaxTapEventJump are copied separately, and no range is
        /// enforced between them.
        /// </summary>
        private static Investor Map(DB.Investor investor)
        {
            return new Investor
            {
                InvestorId = investor.InvestorId,
                InvestorName = investor.InvestorName,
                UnlockWorldMapId = investor.UnlockWorldMapId,
                TapEventJump = investor.TapEventJump,
                ImageName = investor.ImageName,
                CurrencyType = investor.CurrencyType,
                MinTapEventJump = investor.MinTapEventJump,
                MaxTapEventJump = investor.MaxTapEventJump,
            };
        }

        public static System.Collections.Generic.IEnumerable<Investor> GetAll()
        {
            // The order follows the table's enumeration, since no sorting is applied.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Investor>().ToList().Select(x => Map(x));
        }
    }
}
