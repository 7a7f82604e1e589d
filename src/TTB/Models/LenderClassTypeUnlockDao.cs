/*
 * Loads each lender class type unlock requirement row and maps it to a LenderClassTypeUnlock
 * business object.
 */
namespace TTB.Models
{
    using TTB.Business;
    using Melsatra.Data;
    using System.Linq;

    public static class LenderClassTypeUnlockDao
    {
        /// <summary>
        /// Only three fields are carried over, and several rows for one LenderClassType are kept as
        /// separate entries.
        /// </summary>
        private static LenderClassTypeUnlock Map(DB.LenderClassTypeUnlock lenderClassTypeUnlock)
        {
            return new LenderClassTypeUnlock
            {
                LenderClassType = lenderClassTypeUnlock.LenderClassType,
                RequirementType = lenderClassTypeUnlock.RequirementType,
                RequirementAmount = lenderClassTypeUnlock.RequirementAmount,
            };
        }

        public static System.Collections.Generic.IEnumerable<LenderClassTypeUnlock> GetAll()
        {
            // An empty table yields an empty sequence.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.LenderClassTypeUnlock>().ToList().Select(x => Map(x));
        }
    }
}
