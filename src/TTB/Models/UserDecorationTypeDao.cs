/*
 * Converts user decoration type records between the business type and the database row type, and
 * forwards create, save and remove to the row's data-access calls. GetAll reads the table,
 * rebuilds a static cache keyed by UserDecorationTypeId and returns business copies. Map, used by
 * all writes, fills the cached row for a known id or a new row otherwise, so the instances loaded
 * by GetAll are the ones later saved or removed.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    /// <summary>
    /// LocalDB上UserDecorationType表的CRUD操作類
    /// </summary>
    static public class UserDecorationTypeDao
    {
        /// <summary>
        /// Rows by UserDecorationTypeId, shared across methods; GetAll replaces it and Create adds
        /// to it.
        /// </summary>
        private static Dictionary<int, TTB.Models.DB.UserDecorationType> _dbObjectDictionary = new Dictionary<int, TTB.Models.DB.UserDecorationType>();

        /// <summary>
        /// 將Business物件轉為DB物件(一作悲劇的歷史一作喜劇的續集)
        /// 
        /// 考量到Dictionary的情況下, 把原本New TTB.Models.DB.UserDecorationType直接改為
        /// _dbObjectDictionary.ContainsKey(userDecorationType.UserDecorationTypeId) ? _dbObjectDictionary[userDecorationType.UserDecorationTypeId] : new TTB.Models.DB.UserDecorationType()
        /// 代表如果字典找不到這工作，就繼續New出來(新增物件, 進行Create)
        /// 
        /// 再來是漏掉的屬性, 有些屬性是內部自用的不会跟DB扯上邊, 所以从DB获得时不需要设置这些属性; 但通过C#改值应该将 Business 对象中的屬性转移到 Model 中
        /// </summary>
        /// <param name="userDecorationType"></param>
        /// <returns></returns>
        static private TTB.Models.DB.UserDecorationType Map(TTB.Business.UserDecorationType userDecorationType)
        {
            // Reuse the cached row when present: after loading ids 4 and 8, id 8 updates that
            // loaded row and id 11 builds a new one.
            TTB.Models.DB.UserDecorationType _dbObject = _dbObjectDictionary.ContainsKey(userDecorationType.UserDecorationTypeId) ? _dbObjectDictionary[userDecorationType.UserDecorationTypeId] : new TTB.Models.DB.UserDecorationType();
            // All six fields are overwritten in place, so the cached instance reflects this
            // business object from here on.
            _dbObject.UserDecorationTypeId = userDecorationType.UserDecorationTypeId;
            _dbObject.DecorationId = userDecorationType.DecorationId;
            _dbObject.DecorationType = userDecorationType.DecorationType;
            _dbObject.Show = userDecorationType.Show;
            _dbObject.EarnCurrencyRemainTime = userDecorationType.EarnCurrencyRemainTime;
            _dbObject.WorldMapId = userDecorationType.WorldMapId;
            return _dbObject;
        }

        /// <summary>
        /// 將DB物件轉為Business物件
        /// </summary>
        /// <param name="UserDecorationType"></param>
        /// <returns></returns>
        static private TTB.Business.UserDecorationType Map(TTB.Models.DB.UserDecorationType userDecorationType)
        {
            return new TTB.Business.UserDecorationType()
            {
                UserDecorationTypeId = userDecorationType.UserDecorationTypeId,
                DecorationId = userDecorationType.DecorationId,
                DecorationType = userDecorationType.DecorationType,
                Show = userDecorationType.Show,
                EarnCurrencyRemainTime = userDecorationType.EarnCurrencyRemainTime,
                WorldMapId = userDecorationType.WorldMapId,
            };
        }

        /// <summary>
        /// 列出所有UserDecorationTypeBusiness物件
        /// </summary>
        /// <returns></returns>
        static public IEnumerable<TTB.Business.UserDecorationType> GetAll()
        {
            List<TTB.Models.DB.UserDecorationType> dbObjectList = IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.UserDecorationType>().ToList();
            // Throws if two rows share a UserDecorationTypeId; a successful call discards the
            // previous cache.
            _dbObjectDictionary = dbObjectList.ToDictionary(x => x.UserDecorationTypeId);
            // Select is deferred, so mapping happens during enumeration.
            return dbObjectList.Select(x => Map(x));
        }

        /// <summary>
        /// 將UserDecorationTypeBusiness物件新增至資料表
        /// </summary>
        /// <param name="UserDecorationType"></param>
        static public void Create(this TTB.Business.UserDecorationType userDecorationType)
        {
            TTB.Models.DB.UserDecorationType _dbObject = Map(userDecorationType);
            // Insert first so the key read below is the row's id after Create.
            _dbObject.Create();
            // Add throws on a duplicate key, such as Create for a type whose id is already cached.
            _dbObjectDictionary.Add(_dbObject.UserDecorationTypeId, _dbObject);
            // The business object receives the row's id after the insert.
            userDecorationType.UserDecorationTypeId = _dbObject.UserDecorationTypeId;
        }

        /// <summary>
        /// 將UserDecorationTypeBusiness物件更新至資料表, 由於取得時會依據ID去取一筆資料庫資料, 在此直接更新會對應到該ID所在的欄位, 故不會更新到其他資料
        /// </summary>
        /// <param name="userDecorationType"></param>
        static public void Save(this TTB.Business.UserDecorationType userDecorationType)
        {
            Map(userDecorationType).Save();
        }

        /// <summary>
        /// 將UserDecorationTypeBusiness物件從資料表移除
        /// </summary>
        /// <param name="userDecorationType"></param>
        static public void Remove(this TTB.Business.UserDecorationType userDecorationType)
        {
            // Removal leaves the cache entry, so the same id still maps to this instance.
            Map(userDecorationType).Remove();
        }
    }
}
