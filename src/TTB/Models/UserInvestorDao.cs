/*
 * Maps investor state between the business type and its table row, and exposes GetAll, Create,
 * Save and Remove as extension methods. Unlike the other cached DAOs, GetAll here does not fill
 * the static row cache. Only rows inserted through Create are cached. Save or Remove on an
 * investor that was loaded but not created in this run therefore maps to a newly built row
 * carrying the same values.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
    public static class UserInvestorDao
    {

        /// <summary>
        /// Filled only by Create. GetAll never touches it.
        /// </summary>
        static Dictionary<int, UserInvestor> _dbObjectDictionary = new Dictionary<int, UserInvestor>();

        static UserInvestor Map(TTB.Business.UserInvestor userInvestor)
        {
            // Finds a row only when Create has stored this InvestorId. Investors that came from
            // GetAll always get a fresh row.
            var dbObject = _dbObjectDictionary.ContainsKey(userInvestor.InvestorId) ? _dbObjectDictionary[userInvestor.InvestorId] : new UserInvestor();

            dbObject.InvestorId = userInvestor.InvestorId;
            dbObject.Unlocked = userInvestor.Unlocked;
            dbObject.TapSeqId = userInvestor.TapSeqId;
            dbObject.Amount = userInvestor.Amount;
            dbObject.RequireAmount = userInvestor.RequireAmount;
            dbObject.ActionType = userInvestor.ActionType;
            dbObject.ActionRemainTime = userInvestor.ActionRemainTime;
            dbObject.NeedReset = userInvestor.NeedReset;
            dbObject.TargetWorldMapId = userInvestor.TargetWorldMapId;
            dbObject.OrgCoolDownTime = userInvestor.OrgCoolDownTime;
            dbObject.LocationPath = userInvestor.LocationPath;

            return dbObject;
        }

        static TTB.Business.UserInvestor Map(UserInvestor userInvestor)
        {
            var bizObject = new TTB.Business.UserInvestor();

            bizObject.InvestorId = userInvestor.InvestorId;
            bizObject.Unlocked = userInvestor.Unlocked;
            bizObject.TapSeqId = userInvestor.TapSeqId;
            bizObject.Amount = userInvestor.Amount;
            bizObject.RequireAmount = userInvestor.RequireAmount;
            bizObject.ActionType = userInvestor.ActionType;
            bizObject.ActionRemainTime = userInvestor.ActionRemainTime;
            bizObject.NeedReset = userInvestor.NeedReset;
            bizObject.TargetWorldMapId = userInvestor.TargetWorldMapId;
            bizObject.OrgCoolDownTime = userInvestor.OrgCoolDownTime;
            bizObject.LocationPath = userInvestor.LocationPath;

            return bizObject;
        }

        public static IEnumerable<TTB.Business.UserInvestor> GetAll()
        {
            // Reads the whole table eagerly. The deferred Select maps it anew on each enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<UserInvestor>().ToList().Select(x => Map(x));
        }

        public static void Create(this TTB.Business.UserInvestor userInvestor)
        {
            var newObject = Map(userInvestor);
            newObject.Create();
            // A row cached by an earlier session (a scene reload keeps the cache) is replaced.
            _dbObjectDictionary[newObject.InvestorId] = newObject;

            // Returns the row's id after Create() to the business object.
            userInvestor.InvestorId = newObject.InvestorId;
        }

        public static void Save(this TTB.Business.UserInvestor userInvestor)
        {
            // The row comes from the cache only for ids that Create has stored.
            var dbObject = Map(userInvestor);
            dbObject.Save();
        }

        public static void Remove(this TTB.Business.UserInvestor userInvestor)
        {
            var dbObject = Map(userInvestor);
            dbObject.Remove();
        }
    }
}
