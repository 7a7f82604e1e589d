namespace Melsatra.MailService
{
    using System;
    using System.Collections.Generic;
    using SQLite4Unity3d;

    /// <summary>
    /// Server mail kept in the local database: fetched from the mail server and removed on both
    /// sides when collected.
    /// </summary>
    public interface IMailService
    {
        void Init(SQLiteConnection connection, string userId, string gameCode, Action<bool> cb);

        void SetSQLiteConnection(SQLiteConnection connection);

        void GetMailList(Action<List<MailInfo>> cb, bool forceUpdate = false);

        void RemoveMail(int mailId, Action<MailInfo> cb);
    }
}
