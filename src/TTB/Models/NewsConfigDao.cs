/*
 * Loads every news config row, each a NewsType with a Chance, and maps it to a NewsConfig.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class NewsConfigDao
    {
        private static NewsConfig Map(DB.NewsConfig newsConfig)
        {
            return new NewsConfig
            {
                NewsConfigId = newsConfig.NewsConfigId,
                NewsType = newsConfig.NewsType,
                Chance = newsConfig.Chance,
            };
        }

        public static System.Collections.Generic.IEnumerable<NewsConfig> GetAll()
        {
            // Chance values are returned as stored and are not normalised to a total.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.NewsConfig>().ToList().Select(x => Map(x));
        }
    }
}
