using System.IO;
using Player;
using TTB.Services;
using TTB.Views;
using Xunit;

namespace Game.Tests.Start
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchAsksForANameThenShowsTheHudAndASecondBootLoadsTheSave()
        {
            var viewManager = GameScene.Boot();
            var save = UnityEngine.Application.persistentDataPath;
            var userService = viewManager.UserService;
            Assert.True(File.Exists(Path.Combine(save, "user.gamedata")));
            Assert.True(userService.IsTutorialStarted("AskForNameDialog"));

            viewManager.TutorialListView.GetComponentInChildren<TutorialView>().OnContinueButtonClick();
            Runner.RunFor(0.2f);
            Assert.True(viewManager.InitGamePanelView.gameObject.activeSelf);
            viewManager.InitGamePanelView.OnNameInputEndEdit("Alice");
            viewManager.InitGamePanelView.OnConfirmButtonClick();
            Assert.True(userService.UserData.Inited);
            userService.EarnCoin(1234);
            var coin = userService.GetCurrentCoin();
            GameScene.Quit();

            viewManager = GameScene.Boot(save);

            Assert.NotSame(userService, viewManager.UserService);
            Assert.Equal("Alice", viewManager.UserService.UserData.PlayerName);
            Assert.Equal(coin, viewManager.UserService.GetCurrentCoin());
            Assert.False(viewManager.UserService.IsTutorialStarted("AskForNameDialog"));
            GameScene.Quit();
        }

        [Fact]
        public void TappingTheBossEarnsCoinsThatTheHudShows()
        {
            var viewManager = GameScene.Boot();
            var hud = viewManager.HUDView;
            var coin = viewManager.UserService.GetCurrentCoin();

            hud.OnTapButtonPointerDown();
            hud.OnTapButtonPointerUp();
            hud.OnTapButtonPointerDown();
            hud.OnTapButtonPointerUp();
            Runner.RunFor(1f);

            var earned = viewManager.UserService.GetCurrentCoin() - coin;
            Assert.Equal(2 * (long)viewManager.UserService.CoinTap.CurrentSkillUpgrade.Amount, earned);
            Assert.Equal((coin + earned).ShortenNumberText(), hud.CoinText.text);
            GameScene.Quit();
        }
    }
}
