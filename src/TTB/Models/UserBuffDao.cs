/*
 * Converts user buff records between the business type and the database row type, and forwards
 * create, save and remove to the row's data-access calls. GetAll reads the full table, rebuilds a
 * static cache keyed by UserBuffId and returns business copies. Map, used by every write, picks
 * the cached row for a known id and otherwise builds a new one, so writes after GetAll operate on
 * the loaded instances.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    /// <summary>
    /// LocalDB上UserBuff表的CRUD操作類
    /// </summary>
    static public class UserBuffDao
    {
        /// <summary>
        /// Cache of rows by UserBuffId, shared by all methods; replaced by GetAll, grown by Create.
        /// </summary>
        private static Dictionary<int, TTB.Models.DB.UserBuff> _dbObjectDictionary = new Dictionary<int, TTB.Models.DB.UserBuff>();

        /// <summary>
        /// 將Business物件轉為DB物件(一作悲劇的歷史一作喜劇的續集)
        /// 
        /// 考量到Dictionary的情況下, 把原本New TTB.Models.DB.UserBuff直接改為
        /// _dbObjectDictionary.ContainsKey(userBuff.UserBuffId) ? _dbObjectDictionary[userBuff.UserBuffId] : new TTB.Models.DB.UserBuff()
        /// 代表如果字典找不到這工作，就繼續New出來(新增物件, 進行Create)
        /// 
        /// 再來是漏掉的屬性, 有些屬性是內部自用的不会跟DB扯上邊, 所以从DB获得时不需要设置这些属性; 但通过C#改值应该将 Business 对象中的屬性转移到 Model 中
        /// </summary>
        /// <param name="userBuff"></param>
        /// <returns></returns>
        static private TTB.Models.DB.UserBuff Map(TTB.Business.UserBuff userBuff)
        {
            // With ids 2 and 4 loaded, a buff with id 4 maps onto the loaded row and id 9 onto a
            // new object; copying fields into the cached row leaves any uncopied row state as
            // loaded.
            TTB.Models.DB.UserBuff _dbObject = _dbObjectDictionary.ContainsKey(userBuff.UserBuffId) ? _dbObjectDictionary[userBuff.UserBuffId] : new TTB.Models.DB.UserBuff();
            _dbObject.UserBuffId = userBuff.UserBuffId;
            _dbObject.BuffType = userBuff.BuffType;
            _dbObject.RemainTime = userBuff.RemainTime;
            _dbObject.Amount = userBuff.Amount;
            _dbObject.WorldMapId = userBuff.WorldMapId;
            return _dbObject;
        }

        /// <summary>
        /// 將DB物件轉為Business物件
        /// </summary>
        /// <param name="UserBuff"></param>
        /// <returns></returns>
        static private TTB.Business.UserBuff Map(TTB.Models.DB.UserBuff userBuff)
        {
            return new TTB.Business.UserBuff()
            {
                UserBuffId = userBuff.UserBuffId,
                BuffType = userBuff.BuffType,
                RemainTime = userBuff.RemainTime,
                Amount = userBuff.Amount,
                WorldMapId = userBuff.WorldMapId,
            };
        }

        /// <summary>
        /// 列出所有UserBuffBusiness物件
        /// </summary>
        /// <returns></returns>
        static public IEnumerable<TTB.Business.UserBuff> GetAll()
        {
            List<TTB.Models.DB.UserBuff> dbObjectList = IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.UserBuff>().ToList();
            // Throws if two rows have the same UserBuffId; on success the old cache is discarded.
            _dbObjectDictionary = dbObjectList.ToDictionary(x => x.UserBuffId);
            // Mapping runs lazily when the result is enumerated.
            return dbObjectList.Select(x => Map(x));
        }

        /// <summary>
        /// 將UserBuffBusiness物件新增至資料表
        /// </summary>
        /// <param name="UserBuff"></param>
        static public void Create(this TTB.Business.UserBuff userBuff)
        {
            TTB.Models.DB.UserBuff _dbObject = Map(userBuff);
            _dbObject.Create();
            // Add throws on a duplicate key, for example when Create is called for a buff whose id
            // is already cached.
            _dbObjectDictionary.Add(_dbObject.UserBuffId, _dbObject);
            // Return the row's id after Create to the caller's business object.
            userBuff.UserBuffId = _dbObject.UserBuffId;
        }

        /// <summary>
        /// 將UserBuffBusiness物件更新至資料表, 由於取得時會依據ID去取一筆資料庫資料, 在此直接更新會對應到該ID所在的欄位, 故不會更新到其他資料
        /// </summary>
        /// <param name="userBuff"></param>
        static public void Save(this TTB.Business.UserBuff userBuff)
        {
            Map(userBuff).Save();
        }

        /// <summary>
        /// 將UserBuffBusiness物件從資料表移除
        /// </summary>
        /// <param name="userBuff"></param>
        static public void Remove(this TTB.Business.UserBuff userBuff)
        {
            // The removed row stays cached, so mapping the same id again reuses it.
            Map(userBuff).Remove();
        }
    }
}
