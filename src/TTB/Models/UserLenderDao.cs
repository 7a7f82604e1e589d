/*
 * Maps lenders between the business type and the table row. A static row cache keyed by LenderId
 * is rebuilt by GetAll and extended by Create. Save and Remove reuse the cached row when the id is
 * known. Only the id and the success and fail return counts are stored.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
	public static class UserLenderDao
    {

		static Dictionary<int, UserLender> _dbObjectDictionary = new Dictionary<int, UserLender>();

		static UserLender Map(TTB.Business.UserLender userLender)
        {
			// An unknown LenderId yields a new row with the same three values.
			var dbObject = _dbObjectDictionary.ContainsKey(userLender.LenderId) ? _dbObjectDictionary[userLender.LenderId] : new UserLender();

            dbObject.LenderId = userLender.LenderId;
            dbObject.SuccessReturnCount = userLender.SuccessReturnCount;
            dbObject.FailReturnCount = userLender.FailReturnCount;

			return dbObject;
        }

		static TTB.Business.UserLender Map(UserLender userLender)
        {
			var bizObject = new TTB.Business.UserLender();

            bizObject.LenderId = userLender.LenderId;
            bizObject.SuccessReturnCount = userLender.SuccessReturnCount;
            bizObject.FailReturnCount = userLender.FailReturnCount;

			return bizObject;
        }

		public static IEnumerable<TTB.Business.UserLender> GetAll()
        {
			var objects = IDataAccessObjectExtensionMethods.Connection.Table<UserLender>().ToList();
			// Throws on duplicate LenderId values and replaces the previous cache.
			_dbObjectDictionary = objects.ToDictionary(x => x.LenderId);
			return objects.Select(x => Map(x));
        }

		public static void Create(this TTB.Business.UserLender userLender)
        {
			var newObject = Map(userLender);
			newObject.Create();
			// Add throws for a LenderId that is already cached. No id is copied back, so the
			// caller's LenderId is used as it stands.
			_dbObjectDictionary.Add(newObject.LenderId, newObject);
        }

		public static void Save(this TTB.Business.UserLender userLender)
        {
			var dbObject = Map(userLender);
            dbObject.Save();
        }

		public static void Remove(this TTB.Business.UserLender userLender)
        {
			var dbObject = Map(userLender);
            dbObject.Remove();
        }
    }
}
