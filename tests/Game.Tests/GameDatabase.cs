using System;
using System.IO;
using System.Linq;
using System.Reflection;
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

        /// <summary>
        /// The DAOs cache the rows they load or create in statics for the life of the process;
        /// a test's new save starts them empty, as a new launch of the game does.
        /// </summary>
        public static void ClearDaoCaches()
        {
            foreach (var type in typeof(TTB.Models.PreloadAttribute).Assembly.GetTypes().Where(x => x.Namespace == "TTB.Models"))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(x => x.Name.StartsWith("_dbObject")))
                {
                    field.SetValue(null, field.FieldType.IsValueType || field.FieldType.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(field.FieldType));
                }
            }
        }

        private class Cell
        {
            public string Value { get; set; }
        }

        /// <summary>
        /// Runs SQL on the save file of the current save folder beside the game's own
        /// connection, as a tester with sqlite3 does; returns the first column of the rows.
        /// </summary>
        public static string[] OnSave(string sql, params object[] args)
        {
            using (var connection = new SQLite4Unity3d.SQLiteConnection(Path.Combine(UnityEngine.Application.persistentDataPath, "user.gamedata")))
            {
                if (!sql.StartsWith("SELECT"))
                    connection.Execute(sql, args);
                return sql.StartsWith("SELECT") ? connection.Query<Cell>(sql, args).Select(x => x.Value).ToArray() : null;
            }
        }

        public static TTBSQLiteDatabaseService Open()
        {
            NewSaveFolder();
            ClearDaoCaches();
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
