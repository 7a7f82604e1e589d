/*
 * Reads all news rows from the shared connection and maps each one to a News item that ties a
 * NewsType to an InvestmentId and a price change factor.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class NewsDao
    {
        private static News Map(DB.News news)
        {
            return new News
            {
                NewsId = news.NewsId,
                NewsType = news.NewsType,
                InvestmentId = news.InvestmentId,
                PriceChangeFactor = news.PriceChangeFactor,
            };
        }

        public static System.Collections.Generic.IEnumerable<News> GetAll()
        {
            // The rows are not filtered by investment.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.News>().ToList().Select(x => Map(x));
        }
    }
}
