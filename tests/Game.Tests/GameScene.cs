using System;
using Melsatra;
using Player;
using TTB.Managers;
using TTB.Services;

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the player does: the server stand-in (other tests stop theirs), the
    /// scene, and frames in real time until the views have loaded.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Boots on the save folder given, or on a new one; returns the booted ViewManager.
        /// </summary>
        public static ViewManager Boot(string saveFolder = null)
        {
            if (saveFolder == null)
                GameDatabase.NewSaveFolder();
            else
                Environment.SetEnvironmentVariable("GAME_SAVE_PATH", saveFolder);
            GameDatabase.ClearDaoCaches();
            Stubs.GameServer.Start();
            SC.RegisterSingleton<UserService>(null);
            Runner.Boot(Scene.Build);
            for (int i = 0; i < 20 && !Loaded; i++)
                Runner.RunFor(0.5f);
            return SC.Resolve<ViewManager>();
        }

        private static bool Loaded
        {
            get
            {
                UserService userService;
                return SC.TryResolve(out userService) && userService != null && userService.UserData.LoadUIFinish;
            }
        }

        public static void Quit()
        {
            Runner.Execute("quit");
        }
    }
}
