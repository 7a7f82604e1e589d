/*
 * Fetches every trader skill row over the shared static connection and returns business copies.
 * The table is listed first and then mapped lazily per row.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TraderSkillDao
  {
    /// <summary>
    /// TraderId and SkillId are copied as raw values, so this class does not join trader skills to
    /// traders or skills.
    /// </summary>
    private static TTB.Business.TraderSkill Map(TTB.Models.DB.TraderSkill traderSkill)
    {
      var businessModel = new TTB.Business.TraderSkill()
      {
        TraderSkillId = traderSkill.TraderSkillId,
        TraderId = traderSkill.TraderId,
        SkillId = traderSkill.SkillId,
        SkillUnlockLevel = traderSkill.SkillUnlockLevel,
        Amount = traderSkill.Amount
      };
      return businessModel;
    }

    public static System.Collections.Generic.IEnumerable<TTB.Business.TraderSkill> GetAll() {
        return System.Linq.Enumerable.Select<TTB.Models.DB.TraderSkill, TTB.Business.TraderSkill>(System.Linq.Enumerable.ToList<TTB.Models.DB.TraderSkill>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TraderSkill>()), x => Map(x));
    }
  }
}
