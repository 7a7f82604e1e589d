/*
 * Converts user achievement records between the business type and the database row type, and hands
 * create, save and remove on to the row object's own data-access calls. GetAll loads the whole
 * table, caches every row by UserAchievementId and returns business copies. Create, Save and
 * Remove all go through Map, which takes the cached row for that id when one exists, so calling
 * GetAll first lets later writes act on the instances the table load produced. The static
 * dictionary is the only state these methods share.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    /// <summary>
    /// LocalDB上UserAchievement表的CRUD操作類
    /// </summary>
    static public class UserAchievementDao
    {
        /// <summary>
        /// Rows keyed by UserAchievementId; GetAll replaces the whole dictionary and Create adds
        /// one entry at a time.
        /// </summary>
        private static Dictionary<int, TTB.Models.DB.UserAchievement> _dbObjectDictionary = new Dictionary<int, TTB.Models.DB.UserAchievement>();

        /// <summary>
        /// 將Business物件轉為DB物件(一作悲劇的歷史一作喜劇的續集)
        /// 
        /// 考量到Dictionary的情況下, 把原本New TTB.Models.DB.UserAchievement直接改為
        /// _dbObjectDictionary.ContainsKey(userAchievement.UserAchievementId) ? _dbObjectDictionary[userAchievement.UserAchievementId] : new TTB.Models.DB.UserAchievement()
        /// 代表如果字典找不到這工作，就繼續New出來(新增物件, 進行Create)
        /// 
        /// 再來是漏掉的屬性, 有些屬性是內部自用的不会跟DB扯上邊, 所以从DB获得时不需要设置这些属性; 但通过C#改值应该将 Business 对象中的屬性转移到 Model 中
        /// </summary>
        /// <param name="userAchievement"></param>
        /// <returns></returns>
        static private TTB.Models.DB.UserAchievement Map(TTB.Business.UserAchievement userAchievement)
        {
            // Reuse the cached row for this id if present: after GetAll loaded ids 3 and 5, id 5
            // yields that loaded instance and id 8 gets a fresh object, so any row state not
            // copied below keeps its loaded value.
            TTB.Models.DB.UserAchievement _dbObject = _dbObjectDictionary.ContainsKey(userAchievement.UserAchievementId) ? _dbObjectDictionary[userAchievement.UserAchievementId] : new TTB.Models.DB.UserAchievement();
            _dbObject.UserAchievementId = userAchievement.UserAchievementId;
            _dbObject.AchievementType = userAchievement.AchievementType;
            _dbObject.Rating = userAchievement.Rating;
            _dbObject.Amount = userAchievement.Amount;
            return _dbObject;
        }

        /// <summary>
        /// 將DB物件轉為Business物件
        /// </summary>
        /// <param name="UserAchievement"></param>
        /// <returns></returns>
        static private TTB.Business.UserAchievement Map(TTB.Models.DB.UserAchievement userAchievement)
        {
            return new TTB.Business.UserAchievement()
            {
                UserAchievementId = userAchievement.UserAchievementId,
                AchievementType = userAchievement.AchievementType,
                Rating = userAchievement.Rating,
                Amount = userAchievement.Amount,
            };
        }

        /// <summary>
        /// 列出所有UserAchievementBusiness物件
        /// </summary>
        /// <returns></returns>
        static public IEnumerable<TTB.Business.UserAchievement> GetAll()
        {
            List<TTB.Models.DB.UserAchievement> dbObjectList = IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.UserAchievement>().ToList();
            // ToDictionary throws if two loaded rows share an id, and the previous cache is
            // dropped either way.
            _dbObjectDictionary = dbObjectList.ToDictionary(x => x.UserAchievementId);
            // Select is deferred, so business objects are only built when the caller enumerates,
            // while the cache is already rebuilt.
            return dbObjectList.Select(x => Map(x));
        }

        /// <summary>
        /// 將UserAchievementBusiness物件新增至資料表
        /// </summary>
        /// <param name="UserAchievement"></param>
        static public void Create(this TTB.Business.UserAchievement userAchievement)
        {
            TTB.Models.DB.UserAchievement _dbObject = Map(userAchievement);
            _dbObject.Create();
            // Dictionary.Add throws if this id is already cached, which happens when the business
            // object carried an id that GetAll had loaded.
            _dbObjectDictionary.Add(_dbObject.UserAchievementId, _dbObject);
            // Copy the id back from the row after Create, so the caller holds whatever id the row
            // has once inserted.
            userAchievement.UserAchievementId = _dbObject.UserAchievementId;
        }

        /// <summary>
        /// 將UserAchievementBusiness物件更新至資料表, 由於取得時會依據ID去取一筆資料庫資料, 在此直接更新會對應到該ID所在的欄位, 故不會更新到其他資料
        /// </summary>
        /// <param name="userAchievement"></param>
        static public void Save(this TTB.Business.UserAchievement userAchievement)
        {
            Map(userAchievement).Save();
        }

        /// <summary>
        /// 將UserAchievementBusiness物件從資料表移除
        /// </summary>
        /// <param name="userAchievement"></param>
        static public void Remove(this TTB.Business.UserAchievement userAchievement)
        {
            // The cache entry is left in place, so a later Map with the same id returns this same
            // instance.
            Map(userAchievement).Remove();
        }
    }
}
