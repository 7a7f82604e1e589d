/*
 * Converts user decoration trader records between the business type and the database row type, and
 * forwards create, save and remove to the row's data-access calls. GetAll loads the whole table
 * into a static cache keyed by UserDecorationTraderId and returns business copies. Every write
 * goes through Map, which reuses the cached row when the id is known, so Save and Remove after
 * GetAll act on the loaded instances.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    /// <summary>
    /// LocalDB上UserDecorationTrader表的CRUD操作類
    /// </summary>
    static public class UserDecorationTraderDao
    {
        /// <summary>
        /// Cache of rows by UserDecorationTraderId; DecorationId is an ordinary field here, so
        /// several rows can carry the same decoration.
        /// </summary>
        private static Dictionary<int, TTB.Models.DB.UserDecorationTrader> _dbObjectDictionary = new Dictionary<int, TTB.Models.DB.UserDecorationTrader>();

        /// <summary>
        /// 將Business物件轉為DB物件(一作悲劇的歷史一作喜劇的續集)
        /// 
        /// 考量到Dictionary的情況下, 把原本New TTB.Models.DB.UserDecorationTrader直接改為
        /// _dbObjectDictionary.ContainsKey(userDecorationTrader.UserDecorationTraderId) ? _dbObjectDictionary[userDecorationTrader.UserDecorationTraderId] : new TTB.Models.DB.UserDecorationTrader()
        /// 代表如果字典找不到這工作，就繼續New出來(新增物件, 進行Create)
        /// 
        /// 再來是漏掉的屬性, 有些屬性是內部自用的不会跟DB扯上邊, 所以从DB获得时不需要设置这些属性; 但通过C#改值应该将 Business 对象中的屬性转移到 Model 中
        /// </summary>
        /// <param name="userDecorationTrader"></param>
        /// <returns></returns>
        static private TTB.Models.DB.UserDecorationTrader Map(TTB.Business.UserDecorationTrader userDecorationTrader)
        {
            // With ids 3 and 7 loaded, id 7 maps onto that row and id 12 onto a fresh object;
            // uncopied row state keeps its loaded value on reuse.
            TTB.Models.DB.UserDecorationTrader _dbObject = _dbObjectDictionary.ContainsKey(userDecorationTrader.UserDecorationTraderId) ? _dbObjectDictionary[userDecorationTrader.UserDecorationTraderId] : new TTB.Models.DB.UserDecorationTrader();
            // Fields are copied over the cached row in place, so the loaded instance itself
            // changes even before Save runs.
            _dbObject.UserDecorationTraderId = userDecorationTrader.UserDecorationTraderId;
            _dbObject.DecorationId = userDecorationTrader.DecorationId;
            _dbObject.ActionType = userDecorationTrader.ActionType;
            _dbObject.ActionRemainTime = userDecorationTrader.ActionRemainTime;
            _dbObject.Discount = userDecorationTrader.Discount;
            return _dbObject;
        }

        /// <summary>
        /// 將DB物件轉為Business物件
        /// </summary>
        /// <param name="UserDecorationTrader"></param>
        /// <returns></returns>
        static private TTB.Business.UserDecorationTrader Map(TTB.Models.DB.UserDecorationTrader userDecorationTrader)
        {
            return new TTB.Business.UserDecorationTrader()
            {
                UserDecorationTraderId = userDecorationTrader.UserDecorationTraderId,
                DecorationId = userDecorationTrader.DecorationId,
                ActionType = userDecorationTrader.ActionType,
                ActionRemainTime = userDecorationTrader.ActionRemainTime,
                Discount = userDecorationTrader.Discount,
            };
        }

        /// <summary>
        /// 列出所有UserDecorationTraderBusiness物件
        /// </summary>
        /// <returns></returns>
        static public IEnumerable<TTB.Business.UserDecorationTrader> GetAll()
        {
            List<TTB.Models.DB.UserDecorationTrader> dbObjectList = IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.UserDecorationTrader>().ToList();
            // ToDictionary throws on a repeated UserDecorationTraderId and drops the previous
            // cache.
            _dbObjectDictionary = dbObjectList.ToDictionary(x => x.UserDecorationTraderId);
            // Business objects are built lazily when the result is enumerated.
            return dbObjectList.Select(x => Map(x));
        }

        /// <summary>
        /// 將UserDecorationTraderBusiness物件新增至資料表
        /// </summary>
        /// <param name="UserDecorationTrader"></param>
        static public void Create(this TTB.Business.UserDecorationTrader userDecorationTrader)
        {
            TTB.Models.DB.UserDecorationTrader _dbObject = Map(userDecorationTrader);
            // Insert before caching, so the dictionary key below is read from the row as it stands
            // after Create.
            _dbObject.Create();
            // Add throws if the key is already present, for example Create on a trader whose id
            // GetAll already loaded.
            _dbObjectDictionary.Add(_dbObject.UserDecorationTraderId, _dbObject);
            // Copy the post-insert id back to the caller's object.
            userDecorationTrader.UserDecorationTraderId = _dbObject.UserDecorationTraderId;
        }

        /// <summary>
        /// 將UserDecorationTraderBusiness物件更新至資料表, 由於取得時會依據ID去取一筆資料庫資料, 在此直接更新會對應到該ID所在的欄位, 故不會更新到其他資料
        /// </summary>
        /// <param name="userDecorationTrader"></param>
        static public void Save(this TTB.Business.UserDecorationTrader userDecorationTrader)
        {
            Map(userDecorationTrader).Save();
        }

        /// <summary>
        /// 將UserDecorationTraderBusiness物件從資料表移除
        /// </summary>
        /// <param name="userDecorationTrader"></param>
        static public void Remove(this TTB.Business.UserDecorationTrader userDecorationTrader)
        {
            // The row stays in the dictionary after removal, so mapping that id again reuses the
            // same instance.
            Map(userDecorationTrader).Remove();
        }
    }
}
