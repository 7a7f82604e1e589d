/*
 * Loads every index company row through the shared connection and copies each one into a
 * business-layer IndexCompany.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class IndexCompanyDao
    {
        /// <summary>
        /// Each field is copied one to one. Min and max target refresh counts are passed through
        /// without checking that the minimum is at most the maximum.
        /// </summary>
        private static IndexCompany Map(Models.DB.IndexCompany indexCompany)
        {
            return new IndexCompany()
            {
                IndexCompanyId = indexCompany.IndexCompanyId,
                MinTargetRefreshCount = indexCompany.MinTargetRefreshCount,
                MaxTargetRefreshCount = indexCompany.MaxTargetRefreshCount,
                UnlockCurrencyType = indexCompany.UnlockCurrencyType,
                UnlockAmount = indexCompany.UnlockAmount,
                PriceMultiplier = indexCompany.PriceMultiplier,
                MaxLot = indexCompany.MaxLot,
                Icon = indexCompany.Icon,
                UpgradeSkillId = indexCompany.UpgradeSkillId,
                CooldownTime = indexCompany.CooldownTime,
                RecoverGem = indexCompany.RecoverGem,
                Sequence = indexCompany.Sequence
            };
        }

        /// <summary>
        /// Rows are returned in query order, not sorted by Sequence, so a caller that needs display
        /// order has to sort them itself.
        /// </summary>
        public static IEnumerable<IndexCompany> GetAll()
        {
            // ToList reads the whole table immediately. Select is deferred, so each enumeration of
            // the result calls Map again and yields new IndexCompany objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.IndexCompany>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
