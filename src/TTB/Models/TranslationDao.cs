/*
 * Reads two translation tables through the shared static connection. GetAll maps rows from the
 * Translation table, and GetAllNew maps rows from the TranslationNew table. Each method lists its
 * whole table first and then maps each row with the Map overload matching its row type.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;

namespace TTB.Models
{
  public static class TranslationDao
  {
    /// <summary>
    /// Copies the three text columns En, Zhcn and Zhtw. No key column is carried over to identify
    /// the entry.
    /// </summary>
    private static TTB.Business.Translation Map(TTB.Models.DB.Translation translation)
    {
      var businessModel = new TTB.Business.Translation()
      {
        En = translation.En,
        Zhcn = translation.Zhcn,
        Zhtw = translation.Zhtw
      };
      return businessModel;
    }

    /// <summary>
    /// This overload is picked by parameter type. In GetAllNew the lambda's x is a DB
    /// TranslationNew, so Map(x) resolves here, while GetAll's x resolves to the overload above.
    /// </summary>
    private static TTB.Business.TranslationNew Map(TTB.Models.DB.TranslationNew translation)
    {
      var businessModel = new TTB.Business.TranslationNew()
      {
        Key = translation.Key,
        Eng = translation.Eng,
        Cn = translation.Cn,
        Zh = translation.Zh,
        Jp = translation.Jp
      };
      return businessModel;
    }

        public static System.Collections.Generic.IEnumerable<TTB.Business.Translation> GetAll() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.Translation, TTB.Business.Translation>(System.Linq.Enumerable.ToList<TTB.Models.DB.Translation>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.Translation>()), x => Map(x));
        }

        /// <summary>
        /// Both methods read on every call with no caching, and each enumeration of the returned
        /// sequence builds new objects.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<TTB.Business.TranslationNew> GetAllNew() {
            return System.Linq.Enumerable.Select<TTB.Models.DB.TranslationNew, TTB.Business.TranslationNew>(System.Linq.Enumerable.ToList<TTB.Models.DB.TranslationNew>(Melsatra.Data.IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.TranslationNew>()), x => Map(x));
        }
  }
}
