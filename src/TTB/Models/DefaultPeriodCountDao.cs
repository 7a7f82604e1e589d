/*
 * Loads every default-period-count row through the shared connection and copies each one into a
 * business-layer DefaultPeriodCount.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class DefaultPeriodCountDao
    {
        private static DefaultPeriodCount Map(Models.DB.DefaultPeriodCount defaultPeriodCount)
        {
            return new DefaultPeriodCount()
            {
                DefaultPeriodCountId = defaultPeriodCount.DefaultPeriodCountId,
                TotalPaymentCount = defaultPeriodCount.TotalPaymentCount,
                PaymentCount = defaultPeriodCount.PaymentCount,
                Chance = defaultPeriodCount.Chance
            };
        }

        public static IEnumerable<DefaultPeriodCount> GetAll()
        {
            // ToList reads the whole table now, while the Select stays deferred, so each
            // enumeration maps the rows again into new objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.DefaultPeriodCount>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
