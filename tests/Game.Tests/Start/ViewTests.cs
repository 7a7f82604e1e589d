using System.Linq;
using Player;
using TTB.Business;
using TTB.Managers;
using TTB.Views;
using Xunit;

namespace Game.Tests.Start
{
    /// <summary>
    /// The panels' buttons on a booted game, called as an editor-wired button calls them.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test boots a fresh game.
        /// </summary>
        private readonly ViewManager _viewManager = GameScene.Boot();

        [Fact]
        public void TraderLevelUpShowsTheNewLevelAndTakesTheCoins()
        {
            var userService = _viewManager.UserService;
            int duplicateLearning = 0, duplicateToken = 0;
            // The ref counters are only there to satisfy the signature; their values are not
            // checked.
            userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken);
            // This gives enough coin to cover the upgrade.
            userService.EarnCoin(100000);
            _viewManager.MenuButtonView.OnTraderButtonClick();
            var element = _viewManager.TraderMenuPanelView.GetComponentsInChildren<TraderElementView>().First(x => x.UserTrader != null && x.UserTrader.IsOwned);
            var coin = userService.GetCurrentCoin();
            // Read before the click, because afterwards the cost refers to the following level.
            var cost = userService.GetTraderNextUpgradeCost(element.UserTrader);

            element.OnUpgradeButtonClick();

            // The hired trader starts at level 1, so one upgrade shows 2.
            Assert.EndsWith(" 2", element.TraderLevelText.text);
            Assert.Equal(coin - cost, userService.GetCurrentCoin());
            GameScene.Quit();
        }

        [Fact]
        public void DailyBonusClaimAddsTheRewardOnceADay()
        {
            var userService = _viewManager.UserService;
            var bonus = userService.GetNextClaimableDailyBonus();
            var gem = userService.UserData.UserGem;
            var panel = _viewManager.DailyBonusPanelView;
            panel.Show();
            panel.Init(bonus, true);

            panel.OnClaimButtonClick();

            Assert.Equal(gem + bonus.RewardAmount, userService.UserData.UserGem);
            Assert.Null(userService.GetNextClaimableDailyBonus());
            // Moving the last collect time 24 * 3600 = 86400 seconds forward makes the next day's
            // bonus claimable.
            userService.InitDailyBonusTimestamp(userService.UserData.DailyBonusLastCollectTimestamp + 24 * 3600);
            Assert.Equal(bonus.Day + 1, userService.GetNextClaimableDailyBonus().Day);
            GameScene.Quit();
        }

        [Fact]
        public void OneBottomPanelIsOpenAtATime()
        {
            // Opening a second bottom panel closes the one already open.
            _viewManager.ToggleShow(_viewManager.TraderMenuPanelView);
            _viewManager.ToggleShow(_viewManager.StorePanelView);
            Assert.False(_viewManager.TraderMenuPanelView.gameObject.activeSelf);
            Assert.True(_viewManager.StorePanelView.gameObject.activeSelf);

            GameScene.Quit();
        }
    }
}
