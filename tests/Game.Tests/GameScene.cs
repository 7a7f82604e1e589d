using System;
using System.IO;
using Melsatra;
using Player;
using TTB.Managers;
using TTB.Services;
using TTB.Views;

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
            RunUntil(() => Loaded, 10f);
            return SC.Resolve<ViewManager>();
        }

        private static string _playedSave;

        /// <summary>
        /// Boots on a copy of a save past the first-run setup: the name entered, every tutorial
        /// finished, as a player who has played a while. The save is made once a run; the SQL
        /// given edits the copy before the boot.
        /// </summary>
        public static ViewManager BootPlayed(params string[] edits)
        {
            if (_playedSave == null)
            {
                var viewManager = Boot();
                ContinueTutorial(viewManager, "AskForNameDialog");
                viewManager.InitGamePanelView.OnNameInputEndEdit("Alice");
                viewManager.InitGamePanelView.OnConfirmButtonClick();
                Quit();
                GameDatabase.OnSave("UPDATE user_tutorial SET action_type = 'Finished'");
                _playedSave = UnityEngine.Application.persistentDataPath;
            }
            var folder = GameDatabase.NewSaveFolder();
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(_playedSave))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            foreach (var sql in edits)
                GameDatabase.OnSave(sql);
            return Boot(folder);
        }

        /// <summary>
        /// Presses the tutorial dialog's continue button until the started tutorial finishes (the
        /// button takes once the dialog has shown); true when it did.
        /// </summary>
        public static bool ContinueTutorial(ViewManager viewManager, string tutorial)
        {
            return viewManager.UserService.IsTutorialStarted(tutorial) && RunUntil(() =>
            {
                var view = viewManager.TutorialListView.GetComponentInChildren<TutorialView>();
                if (view != null)
                    view.OnContinueButtonClick();
                return viewManager.UserService.IsTutorialFinished(tutorial);
            });
        }

        private static bool Loaded
        {
            get
            {
                UserService userService;
                return SC.TryResolve(out userService) && userService != null && userService.UserData.LoadUIFinish;
            }
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most the seconds given; returns the
        /// condition.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 5f)
        {
            for (var i = 0; i < seconds * 10 && !condition(); i++)
                Runner.RunFor(0.1f);
            return condition();
        }

        public static void Quit()
        {
            Runner.Execute("quit");
        }
    }
}
