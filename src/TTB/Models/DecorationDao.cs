/*
 * Loads every decoration row through the shared connection and copies each one into a
 * business-layer Decoration object.
 */
using System.Collections.Generic;
using System.Linq;
using TTB.Business;

namespace TTB.Models
{
    public static class DecorationDao
    {
        /// <summary>
        /// Copies all twenty-two fields one to one, with no conversion or defaults. A column added
        /// to the table class is not carried into the business object unless it is also assigned
        /// here.
        /// </summary>
        private static Decoration Map(Models.DB.Decoration decoration)
        {
            return new Decoration()
            {
                DecorationId = decoration.DecorationId,
                Sequence = decoration.Sequence,
                DecorationType = decoration.DecorationType,
                Image = decoration.Image,
                Prefab = decoration.Prefab,
                CanRemove = decoration.CanRemove,
                Default = decoration.Default,
                CurrencyType = decoration.CurrencyType,
                CurrencyAmount = decoration.CurrencyAmount,
                MinDiscount = decoration.MinDiscount,
                MaxDiscount = decoration.MaxDiscount,
                EarnCurrencyType = decoration.EarnCurrencyType,
                EarnCurrencyAmount = decoration.EarnCurrencyAmount,
                EarnCooldownTime = decoration.EarnCooldownTime,
                TraderOnly = decoration.TraderOnly,
                DecorationTraderChance = decoration.DecorationTraderChance,
                ThemeId = decoration.ThemeId,
                SkillId = decoration.SkillId,
                SkillAmount = decoration.SkillAmount,
                SkillRank = decoration.SkillRank,
                WorldMapId = decoration.WorldMapId,
                NewPlayerOnly = decoration.NewPlayerOnly
            };
        }

        /// <summary>
        /// Returns one Decoration for each row in the table, in the order the query returns them.
        /// No filtering is done here, so rows marked TraderOnly or NewPlayerOnly are included.
        /// </summary>
        public static IEnumerable<Decoration> GetAll()
        {
            // ToList runs the query immediately. The Select after it is lazy, so each enumeration
            // of the result calls Map again and builds new objects.
            return Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<Models.DB.Decoration>().ToList().Select(x => {
                return Map(x);
            }); 
        }
    }
}
