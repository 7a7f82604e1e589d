/*
 * Checks on a played save that one tap sets the tap-count achievement to 1 and that a hired
 * trader's income raises the collected-coin and coins-per-second achievements. It also checks that
 * claiming the reached collected-coin achievement from the menu adds its gem reward and hides its
 * reward button.
 */
using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Achievements: taps, collected coins and coins per second move them, and a reached one
    /// pays its reward.
    /// </summary>
    public class AchievementTests
    {
        [Fact]
        public void TapsCollectedCoinsAndCoinsPerSecondMoveTheirAchievementsAndAReachedOnePaysItsGems()
        {
            // Collected coins start at 999, so the first coin earned lifts the amount to at least
            // 1000, the lower bound asserted below.
            var viewManager = GameScene.BootPlayed("UPDATE user_achievement SET amount = 999 WHERE achievement_type = 'CollectCoin'");
            var userService = viewManager.UserService;
            var hud = viewManager.HUDView;
            var taps = userService.GetUserAchievement("TapCount");
            var collected = userService.GetUserAchievement("CollectCoin");
            var perSecond = userService.GetUserAchievement("CoinPerSecond");
            int duplicateLearning = 0, duplicateToken = 0;
            // Hiring a coin trader starts the per-second income that the CoinPerSecond achievement
            // is expected to follow.
            userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken);
            var coin = userService.GetCurrentCoin();

            hud.OnTapButtonPointerDown();
            hud.OnTapButtonPointerUp();

            Assert.True(GameScene.RunUntil(() => userService.GetCurrentCoin() > coin && perSecond.Amount > 0));
            Assert.Equal(1, taps.Amount);
            // The upper bound is 999 plus the coins gained since the hire. For example, a gain of
            // 5 allows up to 1004.
            Assert.InRange(collected.Amount, 1000, 999 + userService.GetCurrentCoin() - coin);
            Assert.Equal((long)userService.GetTotalTraderEarnCoinPerSecond(), perSecond.Amount);

            hud.OnAchievementButtonClick();
            var rows = viewManager.AchievementMenuPanelView.List;
            Assert.StartsWith("1/", rows.Single(x => x.UserAchievement == taps).AmountText.text);
            var row = rows.Single(x => x.UserAchievement == collected);
            Assert.True(row.RewardButton.gameObject.activeSelf);
            var gem = userService.UserData.UserGem;
            var reward = collected.Achievement.RewardAmount;
            row.OnRewardButtonClick();

            // Waits up to the default five seconds for the gem total to rise by exactly the
            // reward.
            Assert.True(GameScene.RunUntil(() => userService.UserData.UserGem == gem + reward));
            Assert.Equal(1, collected.Rating);
            Assert.False(row.RewardButton.gameObject.activeSelf);
            GameScene.Quit();
        }
    }
}
