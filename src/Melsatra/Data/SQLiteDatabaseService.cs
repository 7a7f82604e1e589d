/*
 * Opens one SQLite connection to a per-user database file and attaches a second, app-supplied
 * database under a name built from its file name. Both files live under the persistent data path.
 * The app file is recopied from packaged assets on every connect, while the user file is copied
 * only when it is missing. Connect and Disconnect return early when already in the target state,
 * and raise Connected and Disconnected.
 */
using SQLite4Unity3d;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

namespace Melsatra.Data
{
    public class SQLiteDatabaseService : ISQLiteDatabaseService
	{
		private SQLiteConnection _Connection;

        #region ISQLiteDatabaseService implementation

        public event Action<SQLiteConnection>   Connected;
        public event Action                     Disconnected;

        public string                           UserFileName { get; set; }
		public string                           AppFileName { get; set; }
        public bool                             IsConnected { get { return Connection != null; } }
        public SQLiteConnection                 Connection
        {
            get                                 { return _Connection; }
            private set                         { _Connection = value; }
        }

        public void Init(string userFileName, string appFileName)
        {
            UserFileName = userFileName;
			AppFileName = appFileName;
			Connect();
		}

        public virtual void Connect ()
        {
            if (IsConnected)
            {
                return;
            }

		
			var userPath = GetFilePath (UserFileName, false);
			// With forced true, the app database is overwritten by the packaged copy on every
			// connect, so local changes to it do not survive a reconnect.
			var appPath = GetFilePath (AppFileName, true);
			var appDatabaseName = GetTrimName (AppFileName);
            Connection = CreateConnection(userPath);
			Connection.Execute (string.Format ("ATTACH DATABASE ? AS {0}", appDatabaseName), appPath);
            if (Connected != null)
            {
                Connected(_Connection);
            }
        }

        public virtual void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }

            // Any open transaction is committed before closing; if the commit throws, the error is
            // logged and the transaction is rolled back.
            try 
            {
                if (Connection.IsInTransaction)
                    Connection.Commit();
            } 
            catch (Exception e) 
            {
                UnityEngine.Debug.LogError(GetType().Name + string.Format("Commit {0}, {1}", e.Message, e));
                if (Connection.IsInTransaction)
                    Connection.Rollback();
            }

            try 
            {
				Connection.Execute(string.Format("DETACH DATABASE '{0}';", GetTrimName(AppFileName)));
            } 
            catch (Exception e) 
            {
                UnityEngine.Debug.Log(GetType().Name + string.Format("When DETACH DATABASE {0}", e.Message, e));
            }

            try 
            {
                Connection.Close();
            } 
            catch (Exception e) 
            {
                UnityEngine.Debug.Log(GetType().Name + string.Format("When close {0}", e.Message, e));
            }

            // Cleared even when close failed, so IsConnected becomes false and a later Connect
            // opens a fresh connection.
            Connection = null;
            if (Disconnected != null)
            {
                Disconnected();
            }
        }

		public string GetFilePath(string fileName, bool forced = false) {
			var filepath = string.Format ("{0}/{1}", UnityEngine.Application.persistentDataPath, fileName);
			// Copies from the packaged assets when the file is absent or forced; the empty loop
			// blocks the calling thread until the read completes.
			if (!System.IO.File.Exists (filepath) || forced) {
				UnityEngine.WWW file = new UnityEngine.WWW("jar:file://" + UnityEngine.Application.dataPath + "!/assets/" + fileName);  
				while (!file.isDone) {  
				}  
				System.IO.File.WriteAllBytes(filepath, file.bytes);  
			}

			return filepath;
		}

		/// <summary>
		/// Capitalises the first letter of each dot-separated part and joins the parts, e.g.
		/// "app.content.db" becomes "AppContentDb". An empty part, as in "a..b", throws because
		/// Substring(0, 1) needs at least one character.
		/// </summary>
		protected string GetTrimName (string attachmentName)
		{
			var sb = new System.Text.StringBuilder ();
			foreach (var part in attachmentName.Split (new [] { '.' })) {
				sb.Append (part.Substring (0, 1).ToUpper ()).Append (part.Substring (1));
			}
			return sb.ToString ();
		}

        protected virtual SQLiteConnection CreateConnection(string path)
        {
            var cnn_ = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, false);
            return cnn_;
        }

        public virtual void Upgrade(IList<int> previousVersion)
        {

        }

        #endregion

    }
}
