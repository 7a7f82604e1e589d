using System.IO;
using Player;
using TTB.Managers;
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
            Continue(viewManager, "IntroDialog");
            Assert.Null(viewManager.HUDView.UserWorldMap);
            Continue(viewManager, "CoinTapDialog");
            Assert.NotNull(viewManager.HUDView.UserWorldMap);
            Assert.True(userService.IsTutorialStarted("CoinTapHint"));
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

        /// <summary>Presses the started tutorial's continue button until it takes.</summary>
        private static void Continue(ViewManager viewManager, string tutorial)
        {
            Assert.True(viewManager.UserService.IsTutorialStarted(tutorial));
            Assert.True(GameScene.RunUntil(() =>
            {
                var view = viewManager.TutorialListView.GetComponentInChildren<TutorialView>();
                if (view != null)
                    view.OnContinueButtonClick();
                return viewManager.UserService.IsTutorialFinished(tutorial);
            }));
        }

        [Fact]
        public void AnUpdatedGameShowsWhatsNewAndClosingItOffersTheDailyBonus()
        {
            GameScene.BootPlayed();
            var save = UnityEngine.Application.persistentDataPath;
            GameScene.Quit();
            var version = UnityEngine.PlayerPrefs.GetString("ttb_app_version");
            UnityEngine.PlayerPrefs.SetString("ttb_app_version", "0." + version);

            var viewManager = GameScene.Boot(save);

            Assert.True(viewManager.WhatsNewPanelView.gameObject.activeSelf);
            Assert.False(viewManager.DailyBonusPanelView.gameObject.activeSelf);
            viewManager.WhatsNewPanelView.OnCloseButtonClick();
            Assert.False(viewManager.WhatsNewPanelView.gameObject.activeSelf);
            Assert.True(viewManager.DailyBonusPanelView.gameObject.activeSelf);
            Assert.Equal(version, UnityEngine.PlayerPrefs.GetString("ttb_app_version"));
            GameScene.Quit();
        }

        [Fact]
        public void TappingTheBossEarnsCoinsThatTheHudShowsAndFillsTheGemAndTokenBars()
        {
            var viewManager = GameScene.Boot();
            var userService = viewManager.UserService;
            var hud = viewManager.HUDView;
            var bar = viewManager.MenuButtonView.PlayerTapProgressBar;
            var userData = userService.UserData;
            var coin = userService.GetCurrentCoin();
            var (gem, token) = (userData.UserGem, userData.UserToken);
            var (gemTaps, tokenTaps) = (userData.RewardGemTapCount, userData.RewardTokenTapCount);
            Assert.StartsWith("0/" + gemTaps + " ", bar.GemRewardProcessText.text);

            hud.OnTapButtonPointerDown();
            hud.OnTapButtonPointerUp();
            Runner.RunFor(0.2f);
            Assert.StartsWith("1/" + gemTaps + " ", bar.GemRewardProcessText.text);
            Assert.StartsWith("1/" + tokenTaps + " ", bar.TokenRewardProcessText.text);
            for (var i = 1; i < gemTaps; i++)
            {
                hud.OnTapButtonPointerDown();
                hud.OnTapButtonPointerUp();
            }
            Assert.True(GameScene.RunUntil(() => userData.UserGem > gem));
            Assert.Equal(gem + 1, userData.UserGem);
            Assert.StartsWith("0/" + userData.RewardGemTapCount + " ", bar.GemRewardProcessText.text);
            for (var i = gemTaps; i < tokenTaps; i++)
            {
                hud.OnTapButtonPointerDown();
                hud.OnTapButtonPointerUp();
            }
            Assert.True(GameScene.RunUntil(() => userData.UserToken > token));
            Assert.Equal(token + 1, userData.UserToken);
            Assert.StartsWith("0/" + userData.RewardTokenTapCount + " ", bar.TokenRewardProcessText.text);

            var earned = userService.GetCurrentCoin() - coin;
            Assert.Equal(tokenTaps * (long)userService.CoinTap.CurrentSkillUpgrade.Amount, earned);
            Assert.True(GameScene.RunUntil(() => hud.CoinText.text == (coin + earned).ShortenNumberText()));
            GameScene.Quit();
        }
    }
}
