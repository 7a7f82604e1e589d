/*
 * Routes persistence calls for IDataAccessObject instances either through a process-wide unit of
 * work or straight to a shared SQLite connection. Create, Save and Remove use the unit of work
 * when one is reachable and otherwise call Insert, Update and Delete, which return false when no
 * connection is reachable or no row was affected.
 */
using System;
using SQLite4Unity3d;

namespace Melsatra.Data
{
	public static class IDataAccessObjectExtensionMethods
	{
		/// <summary>
		/// Held only weakly: once nothing else references the unit of work, the getter yields null
		/// and the methods below fall back to direct connection calls.
		/// </summary>
		private static WeakReference _UnitOfWork = new WeakReference (null);
		public static IUnitOfWork UnitOfWork {
			get {
				var ret = _UnitOfWork.Target as IUnitOfWork;
				return ret;
			} 
			set {
				_UnitOfWork.Target = value;
			} 
		}

        private static bool WarnedConnection = false;
		/// <summary>
		/// Also weak, so Insert, Update and Delete return false once the connection is otherwise
		/// unreferenced.
		/// </summary>
		private static WeakReference _Connection = new WeakReference (null);
		public static SQLiteConnection Connection {
			get {
				var ret = _Connection.Target as SQLiteConnection;
				return ret;
			} 
			set {
				WarnedConnection = false;
				_Connection.Target = value;
			} 
		}

		public static void Create (this IDataAccessObject dao)
		{
			var uow = UnitOfWork;
			if (uow != null) {
				uow.MarkNew (dao);
				uow.Commit ();
			} else {
				dao.Insert ();
			}
		}

		public static void Save (this IDataAccessObject dao)
		{
			var uow = UnitOfWork;
			if (uow != null) {
				uow.MarkDirty (dao);
			} else {
				dao.Update ();
			}
		}

		public static void Remove (this IDataAccessObject dao)
		{
			var uow = UnitOfWork;
			if (uow != null) {
				uow.MarkDeleted (dao);
			} else {
				dao.Delete ();
			}
		}

		public static bool Insert (this IDataAccessObject dao)
		{
			var cnn = Connection;
			return cnn != null && cnn.Insert (dao) > 0;
		}

		public static bool Update (this IDataAccessObject dao)
		{
			var cnn = Connection;
			return cnn != null && cnn.Update (dao) > 0;
		}

		public static bool Delete (this IDataAccessObject dao)
		{
			var cnn = Connection;
			return cnn != null && cnn.Delete (dao) > 0;
		}
	}
}
