/*
 * Converts the player's single user data record between the business type and the database row
 * type, and forwards create, save and remove to the row's data-access calls. Unlike the other
 * tables it keeps one static row object rather than a dictionary: GetAll stores the first row
 * loaded, Create stores the row it inserts, and Map writes every business object into that one
 * instance. Calling GetAll or Create first therefore decides which row later Save and Remove calls
 * act on.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    /// <summary>
    /// LocalDB上UserData表的CRUD操作類, 由於UserData不使用Dictionary(因為從Business只有進來創建一次資料, 並且Get也只有一次)
    /// </summary>
    static public class UserDataDao
    {
        /// <summary>
        /// The one cached row; null until GetAll finds a row or Map or Create makes one, and set
        /// back to null by GetAll on an empty table.
        /// </summary>
        private static TTB.Models.DB.UserData _dbObject;

        /// <summary>
        /// Copies every listed field into the shared row, whatever UserId the argument carries, so
        /// two different business objects map onto the same instance.
        /// </summary>
        static private TTB.Models.DB.UserData Map(TTB.Business.UserData userData)
        {
            // Build a row only when nothing is cached, e.g. on a fresh table where GetAll returned
            // no rows.
            if (_dbObject == null)
            {
                _dbObject = new TTB.Models.DB.UserData();
            }
            // Includes the id, so the shared row takes the business object's UserId before any
            // Save or Remove.
            _dbObject.UserId = userData.UserId;
            _dbObject.PlayerName = userData.PlayerName;
            _dbObject.UserCoin = userData.UserCoin;
            _dbObject.UserGem = userData.UserGem;
            _dbObject.UserLearning = userData.UserLearning;
            _dbObject.Inited = userData.Inited;
            _dbObject.LaunchTime = userData.LaunchTime;
            _dbObject.LaunchVersion = userData.LaunchVersion;
            _dbObject.GameTime = userData.GameTime;
            _dbObject.SignOutTime = userData.SignOutTime;
            _dbObject.BuyRecommendRemainTime = userData.BuyRecommendRemainTime;
            _dbObject.SellRecommendRemainTime = userData.SellRecommendRemainTime;
            _dbObject.NewsRemainTime = userData.NewsRemainTime;
            _dbObject.TraderSleepRemainTime = userData.TraderSleepRemainTime;
            _dbObject.AdsGemRemainTime = userData.AdsGemRemainTime;
            _dbObject.OfflineVaultCoin = userData.OfflineVaultCoin;
            _dbObject.MaxProfit = userData.MaxProfit;
            _dbObject.BecomeTrillionaire = userData.BecomeTrillionaire;
            _dbObject.WorldMapId = userData.WorldMapId;
            _dbObject.UserToken = userData.UserToken;
            _dbObject.WorldMapButtonActive = userData.WorldMapButtonActive;
            _dbObject.MarginalTraderCoolDownRemainTime = userData.MarginalTraderCoolDownRemainTime;
            _dbObject.DailyBonusCurrentGroupId = userData.DailyBonusCurrentGroupId;
            _dbObject.DailyBonusLastCollectDay = userData.DailyBonusLastCollectDay;
            _dbObject.DailyBonusLastCollectTimestamp = userData.DailyBonusLastCollectTimestamp;
            _dbObject.IndexTradingSuccessCount = userData.IndexTradingSuccessCount;
            _dbObject.CurrentTokenTapCount = userData.CurrentTokenTapCount;
            _dbObject.RewardTokenTapCount = userData.RewardTokenTapCount;
            _dbObject.RewardTokenSeq = userData.RewardTokenSeq;
            _dbObject.CurrentGemTapCount = userData.CurrentGemTapCount;
            _dbObject.RewardGemTapCount = userData.RewardGemTapCount;
            _dbObject.RewardGemSeq = userData.RewardGemSeq;
            _dbObject.UserKey = userData.UserKey;
            _dbObject.LendSuccessCount = userData.LendSuccessCount;
            _dbObject.TotalLendCollected = userData.TotalLendCollected;
            _dbObject.TotalLended = userData.TotalLended;
            _dbObject.LendPopularity = userData.LendPopularity;
            _dbObject.DynamicQuestCooldown = userData.DynamicQuestCooldown;
            _dbObject.LastQuestId = userData.LastQuestId;
            return _dbObject;
        }

        /// <summary>
        /// 將DB物件轉為Business物件(轉DB要轉漏的屬性, 轉Business一樣要轉, 但要轉到Business)
        /// </summary>
        /// <param name="userData"></param>
        /// <returns></returns>
        static private TTB.Business.UserData Map(TTB.Models.DB.UserData userData)
        {
            // Builds a new business object each call, so changes to it reach the database only
            // through Save or Create.
            return new TTB.Business.UserData()
            {
                UserId = userData.UserId, PlayerName = userData.PlayerName, UserCoin = userData.UserCoin,
                UserGem = userData.UserGem, UserLearning = userData.UserLearning, Inited = userData.Inited, LaunchTime = userData.LaunchTime,
                LaunchVersion = userData.LaunchVersion, GameTime = userData.GameTime, SignOutTime = userData.SignOutTime,
                BuyRecommendRemainTime = userData.BuyRecommendRemainTime, SellRecommendRemainTime = userData.SellRecommendRemainTime,
                NewsRemainTime = userData.NewsRemainTime, TraderSleepRemainTime = userData.TraderSleepRemainTime,
                AdsGemRemainTime = userData.AdsGemRemainTime, OfflineVaultCoin = userData.OfflineVaultCoin,
                MaxProfit = userData.MaxProfit, BecomeTrillionaire = userData.BecomeTrillionaire,
                WorldMapId = userData.WorldMapId, UserToken = userData.UserToken, WorldMapButtonActive = userData.WorldMapButtonActive,
                MarginalTraderCoolDownRemainTime = userData.MarginalTraderCoolDownRemainTime,
                DailyBonusCurrentGroupId = userData.DailyBonusCurrentGroupId, DailyBonusLastCollectDay = userData.DailyBonusLastCollectDay,
                DailyBonusLastCollectTimestamp = userData.DailyBonusLastCollectTimestamp, IndexTradingSuccessCount = userData.IndexTradingSuccessCount,
                CurrentTokenTapCount = userData.CurrentTokenTapCount, RewardTokenTapCount = userData.RewardTokenTapCount, RewardTokenSeq = userData.RewardTokenSeq,
                CurrentGemTapCount = userData.CurrentGemTapCount, RewardGemTapCount = userData.RewardGemTapCount, RewardGemSeq = userData.RewardGemSeq,
                UserKey = userData.UserKey, LendSuccessCount = userData.LendSuccessCount, TotalLendCollected = userData.TotalLendCollected, TotalLended = userData.TotalLended,
                LendPopularity = userData.LendPopularity, DynamicQuestCooldown = userData.DynamicQuestCooldown, LastQuestId = userData.LastQuestId,
            };
        }

        /// <summary>
        /// 列出所有UserDataBusiness物件, 並保留第一筆DB物件
        /// </summary>
        /// <returns></returns>
        static public IEnumerable<TTB.Business.UserData> GetAll()
        {
            List<TTB.Models.DB.UserData> dbObjectList = IDataAccessObjectExtensionMethods.Connection.Table<TTB.Models.DB.UserData>().ToList();
            // FirstOrDefault returns null on an empty table; only the first row is cached even if
            // more rows are loaded.
            _dbObject = dbObjectList.FirstOrDefault();
            // Every loaded row is mapped, lazily on enumeration, although only the first is
            // cached.
            return dbObjectList.Select(x => Map(x));
        }

        /// <summary>
        /// 將UserDataBusiness物件新增至資料表
        /// </summary>
        /// <param name="userData"></param>
        static public void Create(this TTB.Business.UserData userData)
        {
            // Map writes into the shared row when one is cached and makes a new one otherwise, so
            // Create after GetAll reuses the loaded instance.
            TTB.Models.DB.UserData dbObject = Map(userData);
            dbObject.Create();
            // Make the inserted row the cached one for later Save and Remove.
            _dbObject = dbObject;
            // Copy the row's id back so the caller sees whatever id the row holds after Create.
            userData.UserId = dbObject.UserId;
        }

        /// <summary>
        /// 將UserDataBusiness物件更新至資料表
        /// </summary>
        /// <param name="userData"></param>
        static public void Save(this TTB.Business.UserData userData)
        {
            // Saves the shared row after overwriting its fields from this object.
            Map(userData).Save();
        }

        /// <summary>
        /// 將UserDataBusiness物件從資料表移除
        /// </summary>
        /// <param name="userData"></param>
        static public void Remove(this TTB.Business.UserData userData)
        {
            // Map runs first, so the shared row is removed with this object's field values, and it
            // stays cached afterwards.
            Map(userData).Remove();
        }
    }
}
