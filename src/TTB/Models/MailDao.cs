/*
 * Reads all mail rows through the shared connection and converts each one into a Mail business
 * object via Map.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class MailDao
    {
        /// <summary>
        /// Unique and WatchAds are copied as stored, and nothing here enforces uniqueness across
        /// rows.
        /// </summary>
        private static Mail Map(DB.Mail mail)
        {
            return new Mail
            {
                MailId = mail.MailId,
                Description = mail.Description,
                MailType = mail.MailType,
                WatchAds = mail.WatchAds,
                Amount = mail.Amount,
                Duration = mail.Duration,
                Chance = mail.Chance,
                Unique = mail.Unique,
            };
        }

        public static System.Collections.Generic.IEnumerable<Mail> GetAll()
        {
            // An empty table gives an empty result.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Mail>().ToList().Select(x => Map(x));
        }
    }
}
