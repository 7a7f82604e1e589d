using System;
using System.IO;
using Melsatra;
using Melsatra.Data;

namespace Game.Tests
{
    /// <summary>
    /// Opens the shipped databases in a new save folder the way ProjectRoot.RegisterDatabase does:
    /// the unit of work registered first, Init on the two files, and the Connected handler's
    /// upgrade and bindings.
    /// </summary>
    public static class GameDatabase
    {
        public static string NewSaveFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_SAVE_PATH", folder);
            return folder;
        }

        public static TTBSQLiteDatabaseService Open()
        {
            NewSaveFolder();
            var unitOfWork = new UnitOfWork();
            SC.RegisterSingleton<IUnitOfWork>(unitOfWork);
            var database = new TTBSQLiteDatabaseService();
            var upgraded = false;
            database.Connected += connection =>
            {
                if (!upgraded)
                    database.Upgrade(ApplicationDetails.GetApplicationVersion("1.0.0"));
                upgraded = true;
                IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
                unitOfWork.Connection = connection;
                IDataAccessObjectExtensionMethods.Connection = connection;
            };
            database.Disconnected += () =>
            {
                IDataAccessObjectExtensionMethods.UnitOfWork = null;
                unitOfWork.Connection = null;
                IDataAccessObjectExtensionMethods.Connection = null;
            };
            database.Init("user.gamedata", "app.gamedata");
            return database;
        }
    }
}
