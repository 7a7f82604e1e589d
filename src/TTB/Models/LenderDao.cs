/*
 * Reads every lender row through the shared connection and turns each one into a Lender via Map.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class LenderDao
    {
        /// <summary>
        /// Only four fields are copied, and DisplayChance is passed through without scaling.
        /// </summary>
        private static Lender Map(DB.Lender lender)
        {
            return new Lender
            {
                LenderId = lender.LenderId,
                LenderClassType = lender.LenderClassType,
                LendPeriod = lender.LendPeriod,
                DisplayChance = lender.DisplayChance,
            };
        }

        public static System.Collections.Generic.IEnumerable<Lender> GetAll()
        {
            // No filter is applied here.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.Lender>().ToList().Select(x => Map(x));
        }
    }
}
