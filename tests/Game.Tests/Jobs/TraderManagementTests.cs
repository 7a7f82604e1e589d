/*
 * Takes one coin-hired trader through the trader menu. An upgrade is tried with no coins, then
 * paid row by row up to MaxLevel. The trader is then sent on vacation from the detail panel and
 * seated again from the switch menu. The final check reads the saved database after Quit.
 */
using System.Linq;
using TTB.Business;
using TTB.Views;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Managing traders from the trader menu: level up, desks and vacation.
    /// </summary>
    public class TraderManagementTests
    {
        [Fact]
        public void ATraderLevelsUpToHisMaxWhereTheButtonHidesIsSentOnVacationAndSeatedAgain()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            int duplicateLearning = 0, duplicateToken = 0;
            var trader = userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken);
            var userTrader = userService.GetUserTraderByTraderId(trader.TraderId);
            userService.SpendCoin(userService.GetCurrentCoin());
            viewManager.MenuButtonView.OnTraderButtonClick();
            // The row is matched by reference to this UserTrader; Single fails if none or more
            // than one row matches.
            var row = viewManager.TraderMenuPanelView.GetComponentsInChildren<TraderElementView>().Single(x => x.UserTrader == userTrader);
            // With no coins the upgrade is refused: the level stays 1 and the text carries the
            // grey colour #666666.
            row.OnUpgradeButtonClick();
            Assert.Equal(1, userTrader.Level);
            Assert.Contains("#666666", row.UpgradeText.text);
            userService.EarnCoin(100000000000);

            // Each pass pays the GetUpgradeCost read before the click. Starting from level 1 the
            // loop runs MaxLevel - 1 times, for example 4 upgrades for a maximum of 5.
            for (var level = 1; level < trader.MaxLevel; level++)
            {
                Assert.True(row.UpgradeButton.gameObject.activeSelf);
                var coin = userService.GetCurrentCoin();
                var cost = row.GetUpgradeCost();
                row.OnUpgradeButtonClick();
                Assert.Equal(level + 1, userTrader.Level);
                Assert.Equal(coin - cost, userService.GetCurrentCoin());
            }
            // At the maximum level the upgrade button hides and the max container shows instead.
            Assert.False(row.UpgradeButton.gameObject.activeSelf);
            Assert.True(row.MaxContainer.activeSelf);

            // The spot is kept so the switch back can be checked to return the trader to the same
            // seat.
            var spot = userService.GetUserTraderSpot(userTrader, false);
            row.OnTraderButtonClick();
            Assert.DoesNotContain("[", viewManager.TraderDetailPanelView.TraderDescriptionText.text);
            viewManager.TraderDetailPanelView.OnDismissButtonClick();
            // Dismissal frees the spot, removes the trader from the active list, opens the switch
            // menu and records a SendOnVacation news item.
            Assert.Null(userService.GetUserTraderSpot(userTrader, false));
            Assert.DoesNotContain(userTrader, userService.AllActiveUserTraderList);
            Assert.True(viewManager.SwitchTraderMenuPanelView.gameObject.activeSelf);
            Assert.Contains(userService.UserNewsRecordList, x => x.News != null && x.News.NewsType == NewsType.SendOnVacation && x.TraderId == trader.TraderId);

            viewManager.SwitchTraderMenuPanelView.GetComponentsInChildren<SwitchTraderElementView>().Single(x => x.UserTrader == userTrader).OnSwitchButtonClick();
            Assert.Equal(spot, userService.GetUserTraderSpot(userTrader, false));
            Assert.Contains(userTrader, userService.AllActiveUserTraderList);
            GameScene.Quit();
            // After Quit, the saved level_wm_1 column must hold MaxLevel as text.
            Assert.Equal(trader.MaxLevel.ToString(), GameDatabase.OnSave("SELECT level_wm_1 AS Value FROM user_trader_level WHERE trader_id = ?", trader.TraderId)[0]);
        }
    }
}
