/*
 * Converts user decoration records between the business type and the database row type, and
 * forwards create, save and remove to the row's data-access calls. GetAll loads the table,
 * rebuilds a static cache keyed by DecorationId and returns business copies. Map serves every
 * write and reuses the cached row for a known DecorationId, creating one only for an unknown id.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    /// <summary>
    /// LocalDB上UserDecoration表的CRUD操作類
    /// </summary>
    static public class UserDecorationDao
    {
        /// <summary>
        /// Rows by DecorationId; this table is keyed by the decoration id itself rather than a
        /// separate row id.
        /// </summary>
        private static Dictionary<int, TTB.Models.DB.UserDecoration> _dbObjectDictionary = new Dictionary<int, TTB.Models.DB.UserDecoration>();

        /// <summary>
        /// 將Business物件轉為DB物件(一作悲劇的歷史一作喜劇的續集)
        /// 
        /// 考量到Dictionary的情況下, 把原本New TTB.Models.DB.UserDecoration直接改為
        /// _dbObjectDictionary.ContainsKey(userDecoration.DecorationId) ? _dbObjectDictionary[userDecoration.DecorationId] : new TTB.Models.DB.UserDecoration()
        /// 代表如果字典找不到這工作，就繼續New出來(新增物件, 進行Create)
        /// 
        /// 再來是漏掉的屬性, 有些屬性是內部自用的不会跟DB扯上邊, 所以从DB获得时不需要设置这些属性; 但通过C#改值应该将 Business 对象中的屬性转移到 Model 中
        /// </summary>
        /// <param name="userDecoration"></param>
        /// <returns></returns>
        static private TTB.Models.DB.UserDecoration Map(TTB.Business.UserDecoration userDecoration)
        {
            // Known ids return the loaded row, e.g. with ids 1 and 6 cached, id 6 reuses the
            // loaded object and id 10 gets a new one.
            TTB.Models.DB.UserDecoration _dbObject = _dbObjectDictionary.ContainsKey(userDecoration.DecorationId) ? _dbObjectDictionary[userDecoration.DecorationId] : new TTB.Models.DB.UserDecoration();
            _dbObject.DecorationId = userDecoration.DecorationId;
            _dbObject.Owned = userDecoration.Owned;
            return _dbObject;
        }

        /// <summary>
        /// 將DB物件轉為Business物件
        /// </summary>
        /// <param name="UserDecoration"></param>
        /// <returns></returns>
        static private TTB.Business.UserDecoration Map(TTB.Models.DB.UserDecoration userDecoration)
        {
            return new TTB.Business.UserDecoration()
            {
                DecorationId = userDecoration.DecorationId,
                Owned = userDecoration.Owned,
            };
        }

        /// <summary>
        /// 列出所有UserDecorationBusiness物件
        /// </summary>
        /// <returns></returns>
        static public IEnumerable<TTB.Business.UserDecoration> GetAll()
        {
            List<TTB.Models.DB.UserDecoration> dbObjectList = IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.UserDecoration>().ToList();
            // Throws if two rows have the same DecorationId; otherwise replaces the previous
            // cache.
            _dbObjectDictionary = dbObjectList.ToDictionary(x => x.DecorationId);
            // Deferred: rows become business objects as the caller enumerates.
            return dbObjectList.Select(x => Map(x));
        }

        /// <summary>
        /// 將UserDecorationBusiness物件新增至資料表
        /// </summary>
        /// <param name="UserDecoration"></param>
        static public void Create(this TTB.Business.UserDecoration userDecoration)
        {
            TTB.Models.DB.UserDecoration _dbObject = Map(userDecoration);
            _dbObject.Create();
            // Add throws if this DecorationId is already cached, so Create for a decoration GetAll
            // loaded fails here after the insert call.
            _dbObjectDictionary.Add(_dbObject.DecorationId, _dbObject);
            // Hand the row's DecorationId back to the business object after Create.
            userDecoration.DecorationId = _dbObject.DecorationId;
        }

        /// <summary>
        /// 將UserDecorationBusiness物件更新至資料表, 由於取得時會依據ID去取一筆資料庫資料, 在此直接更新會對應到該ID所在的欄位, 故不會更新到其他資料
        /// </summary>
        /// <param name="userDecoration"></param>
        static public void Save(this TTB.Business.UserDecoration userDecoration)
        {
            Map(userDecoration).Save();
        }

        /// <summary>
        /// 將UserDecorationBusiness物件從資料表移除
        /// </summary>
        /// <param name="userDecoration"></param>
        static public void Remove(this TTB.Business.UserDecoration userDecoration)
        {
            // The entry stays cached, so a later Create for the same DecorationId throws at Add.
            Map(userDecoration).Remove();
        }
    }
}
