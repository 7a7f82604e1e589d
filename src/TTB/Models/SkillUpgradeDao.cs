/*
 * Reads every skill upgrade row through the shared static connection and returns business-layer
 * copies. GetAll loads the whole table into a list when it is called, and Map then builds one
 * business object per row as the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class SkillUpgradeDao
  {
    /// <summary>
    /// All eight columns are copied one to one. A column that exists on the stored row but is not
    /// listed here keeps its default value on the business object.
    /// </summary>
    private static TTB.Business.SkillUpgrade Map(TTB.Models.DB.SkillUpgrade skillUpgrade)
    {
      var businessModel = new TTB.Business.SkillUpgrade()
      {
        SkillUpgradeId = skillUpgrade.SkillUpgradeId,
        SkillId = skillUpgrade.SkillId,
        Level = skillUpgrade.Level,
        CurrencyType = skillUpgrade.CurrencyType,
        CurrencyCost = skillUpgrade.CurrencyCost,
        Amount = skillUpgrade.Amount,
        Duration = skillUpgrade.Duration,
        CooldownTime = skillUpgrade.CooldownTime

      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.SkillUpgrade> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.SkillUpgrade, TTB.Business.SkillUpgrade>(System.Linq.Enumerable.ToList<TTB.Models.DB.SkillUpgrade>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.SkillUpgrade>()), x => Map(x));
        }
  }
}
