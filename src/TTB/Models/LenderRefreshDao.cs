/*
 * Fetches every lender refresh row from the shared connection and maps each one to a LenderRefresh
 * that pairs a popularity value with a refresh time.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class LenderRefreshDao
    {
        private static LenderRefresh Map(DB.LenderRefresh lenderRefresh)
        {
            return new LenderRefresh
            {
                LenderRefreshId = lenderRefresh.LenderRefreshId,
                Popularity = lenderRefresh.Popularity,
                RefreshTime = lenderRefresh.RefreshTime,
            };
        }

        /// <summary>
        /// Rows load when the method is called, and Map runs lazily on each enumeration.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<LenderRefresh> GetAll()
        {
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.LenderRefresh>().ToList().Select(x => Map(x));
        }
    }
}
