/*
 * Maps mail entries between the business type and the table row. A static row cache keyed by
 * UserMailId is rebuilt by GetAll and extended by Create, so Save and Remove write through the
 * cached row when the id is known. Besides the two ids, only ActionType, ActionRemainTime and
 * AdsWatched are stored.
 */
using System.Collections.Generic;
using System.Linq;
using Melsatra.Data;
using TTB.Models.DB;

namespace TTB.Models
{
	public static class UserMailDao
    {

		static Dictionary<int, UserMail> _dbObjectDictionary = new Dictionary<int, UserMail>();

		static UserMail Map(TTB.Business.UserMail userMail)
        {
			// A UserMailId that was not loaded or created in this run maps to a new row.
			var dbObject = _dbObjectDictionary.ContainsKey(userMail.UserMailId) ? _dbObjectDictionary[userMail.UserMailId] : new UserMail();

            dbObject.UserMailId = userMail.UserMailId;
			dbObject.MailId = userMail.MailId;
			dbObject.ActionType = userMail.ActionType;
			dbObject.ActionRemainTime = userMail.ActionRemainTime;
			dbObject.AdsWatched = userMail.AdsWatched;

			return dbObject;
        }

		static TTB.Business.UserMail Map(UserMail userMail)
        {
			var bizObject = new TTB.Business.UserMail();

			bizObject.UserMailId = userMail.UserMailId;
			bizObject.MailId = userMail.MailId;
			bizObject.ActionType = userMail.ActionType;
			bizObject.ActionRemainTime = userMail.ActionRemainTime;
			bizObject.AdsWatched = userMail.AdsWatched;

			return bizObject;
        }

		public static IEnumerable<TTB.Business.UserMail> GetAll()
        {
			var objects = IDataAccessObjectExtensionMethods.Connection.Table<UserMail>().ToList();
			// Throws on duplicate UserMailId values and drops earlier entries.
			_dbObjectDictionary = objects.ToDictionary(x => x.UserMailId);
			return objects.Select(x => Map(x));
        }

		public static void Create(this TTB.Business.UserMail userMail)
        {
			var newObject = Map(userMail);
			newObject.Create();
			// Throws if this id is already cached.
			_dbObjectDictionary.Add(newObject.UserMailId, newObject);

			// Copies the row's id after Create() back to the business object.
			userMail.UserMailId = newObject.UserMailId;
        }

		public static void Save(this TTB.Business.UserMail userMail)
        {
			var dbObject = Map(userMail);
            dbObject.Save();
        }

		public static void Remove(this TTB.Business.UserMail userMail)
        {
			var dbObject = Map(userMail);
            dbObject.Remove();
        }
    }
}
