namespace Melsatra.Data
{
    using System;
    using System.Collections.Generic;
    using SQLite4Unity3d;

    /// <summary>
    /// One connection over the user database with the app database attached to it.
    /// </summary>
    public interface ISQLiteDatabaseService
    {
        event Action<SQLiteConnection> Connected;

        event Action Disconnected;

        string UserFileName { get; set; }

        string AppFileName { get; set; }

        bool IsConnected { get; }

        SQLiteConnection Connection { get; }

        void Init(string userFileName, string appFileName);

        void Connect();

        void Disconnect();

        string GetFilePath(string fileName, bool forced = false);

        void Upgrade(IList<int> previousVersion);
    }
}
