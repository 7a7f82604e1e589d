/*
 * Maps lending records between the business type and the table row, and exposes GetAll, Create,
 * Save and Remove. The static row cache is keyed by LenderClassType rather than a record id, so at
 * most one row per lender class is cached. GetAll fails if the table holds two records of the same
 * class. The State enum is stored as an int and cast back on load.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
	public static class UserLendRecordDao
    {

		/// <summary>
		/// Keyed by LenderClassType. Save and Remove find their row by that value alone.
		/// </summary>
		static Dictionary<int, UserLendRecord> _dbObjectDictionary = new Dictionary<int, UserLendRecord>();

		static UserLendRecord Map(TTB.Business.UserLendRecord userLendRecord)
        {
			// A record whose LenderClassType matches a cached row overwrites that row, even if its
			// LenderId differs.
			var dbObject = _dbObjectDictionary.ContainsKey(userLendRecord.LenderClassType) ? _dbObjectDictionary[userLendRecord.LenderClassType] : new UserLendRecord();

            dbObject.LenderClassType = userLendRecord.LenderClassType;
            // The enum is stored as its underlying int. The cast back in the other Map must use
            // the same enum type.
            dbObject.State = (int)userLendRecord.State;
            dbObject.CoolDown = userLendRecord.CoolDown;
            dbObject.CollectAmount = userLendRecord.CollectAmount;
            dbObject.CollectedAmount = userLendRecord.CollectedAmount;
            dbObject.NextCollectTime = userLendRecord.NextCollectTime;
            dbObject.LenderId = userLendRecord.LenderId;
            dbObject.TargetInterest = userLendRecord.TargetInterest;
            dbObject.LastUpdate = userLendRecord.LastUpdate;
            dbObject.LendAmount = userLendRecord.LendAmount;
            dbObject.LendCurrency = userLendRecord.LendCurrency;
            dbObject.PeriodCount = userLendRecord.PeriodCount;
            dbObject.InterestReturnPeriod = userLendRecord.InterestReturnPeriod;
            dbObject.DefaultRate = userLendRecord.DefaultRate;
            dbObject.ResultFail = userLendRecord.ResultFail;
            dbObject.ReturnPeriodReduceRate = userLendRecord.ReturnPeriodReduceRate;
            dbObject.ExtraInterestRate = userLendRecord.ExtraInterestRate;

			return dbObject;
        }

		static TTB.Business.UserLendRecord Map(UserLendRecord userLendRecord)
        {
			var bizObject = new TTB.Business.UserLendRecord();

            bizObject.LenderClassType = userLendRecord.LenderClassType;
            // C# does not check an int-to-enum cast, so a stored number outside LendRecordState
            // still loads as that number.
            bizObject.State = (TTB.Business.UserLendRecord.LendRecordState)userLendRecord.State;
            bizObject.CoolDown = userLendRecord.CoolDown;
            bizObject.CollectAmount = userLendRecord.CollectAmount;
            bizObject.CollectedAmount = userLendRecord.CollectedAmount;
            bizObject.NextCollectTime = userLendRecord.NextCollectTime;
            bizObject.LenderId = userLendRecord.LenderId;
            bizObject.TargetInterest = userLendRecord.TargetInterest;
            bizObject.LastUpdate = userLendRecord.LastUpdate;
            bizObject.LendAmount = userLendRecord.LendAmount;
            bizObject.LendCurrency = userLendRecord.LendCurrency;
            bizObject.PeriodCount = userLendRecord.PeriodCount;
            bizObject.InterestReturnPeriod = userLendRecord.InterestReturnPeriod;
            bizObject.DefaultRate = userLendRecord.DefaultRate;
            bizObject.ResultFail = userLendRecord.ResultFail;
            bizObject.ReturnPeriodReduceRate = userLendRecord.ReturnPeriodReduceRate;
            bizObject.ExtraInterestRate = userLendRecord.ExtraInterestRate;

			return bizObject;
        }

		public static IEnumerable<TTB.Business.UserLendRecord> GetAll()
        {
			var objects = IDataAccessObjectExtensionMethods.Connection.Table<UserLendRecord>().ToList();
			// ToDictionary throws ArgumentException when two rows share a LenderClassType. The
			// previous cache is discarded.
			_dbObjectDictionary = objects.ToDictionary(x => x.LenderClassType);
			// Deferred: every enumeration yields new business objects.
			return objects.Select(x => Map(x));
        }

		public static void Create(this TTB.Business.UserLendRecord userLendRecord)
        {
			var newObject = Map(userLendRecord);
			newObject.Create();
			// Throws if a row for this LenderClassType is already cached, for example one loaded
			// by GetAll. No key is copied back, because the caller supplies LenderClassType.
			_dbObjectDictionary.Add(newObject.LenderClassType, newObject);
        }

		public static void Save(this TTB.Business.UserLendRecord userLendRecord)
        {
			var dbObject = Map(userLendRecord);
            dbObject.Save();
        }

		public static void Remove(this TTB.Business.UserLendRecord userLendRecord)
        {
			var dbObject = Map(userLendRecord);
            dbObject.Remove();
        }
    }
}
