/*
 * Two decoration flows on a played save. The first spends all gems and opens decoration slots
 * until decoration 14 is offered. It shows that a buy without gems opens the currency store and
 * buys nothing, then buys the decoration with 100 gems and checks that it is placed as the Fortune
 * Spot and that its earn timer pays its gem amount. The second forces the decoration trader in and
 * checks that he offers decoration 24 below its list price. A buy one coin short must fail, and it
 * must succeed once that coin is earned.
 */
using System.Linq;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Decorations: bought and placed from the menu, the salesman's trader-only offer, and the
    /// Fortune Spot's passive gems.
    /// </summary>
    public class DecorationTests
    {
        [Fact]
        public void AFortuneSpotBoughtFromTheMenuIsPlacedAndPaysItsGemsAndTooFewGemsOpenTheGemStore()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            // Spending the whole balance makes the first buy fail whatever gems the save holds.
            userService.SpendGem(userService.UserData.UserGem);
            viewManager.MenuButtonView.OnDecorationButtonClick();
            var switchPanel = viewManager.SwitchDecorationMenuPanelView;
            // The player opens slot after slot until the Gold Statue is offered.
            Assert.Contains(viewManager.DecorationMenuPanelView.List, x =>
            {
                // Contains stops at the first slot whose click lists decoration 14, so later slots
                // stay unopened.
                x.OnDecorationButtonClick();
                return switchPanel.List.Any(y => y.UserDecoration.DecorationId == 14);
            });
            var row = switchPanel.List.Single(x => x.UserDecoration.DecorationId == 14);
            row.OnBuyButtonClick();
            Assert.True(viewManager.CurrencyStorePanelView.gameObject.activeSelf);
            Assert.False(row.UserDecoration.Owned);
            userService.EarnGem(100);
            var gem = userService.UserData.UserGem;

            row.OnBuyButtonClick();

            var placed = userService.GetUserDecorationType("Fortune Spot");
            Assert.Equal(gem - row.UserDecoration.Decoration.CurrencyAmount, userService.UserData.UserGem);
            Assert.True(row.UserDecoration.Owned);
            Assert.Equal(14, placed.DecorationId);

            gem = userService.UserData.UserGem;
            // Cutting the remaining time to 1 makes the spot's next payout due within the wait
            // below.
            placed.EarnCurrencyRemainTime = 1;
            Assert.True(GameScene.RunUntil(() => userService.UserData.UserGem > gem));
            Assert.Equal(gem + placed.Decoration.EarnCurrencyAmount, userService.UserData.UserGem);
            GameScene.Quit();
        }

        [Fact]
        public void TheSalesmanComesForTheMapsTraderOnlyDecorationAndSellsItAtHisDiscountOnceThePlayerCanPay()
        {
            // Decoration 13, the other coin piece that he could offer, is owned already.
            var viewManager = GameScene.BootPlayed("UPDATE user_decoration_trader SET action_type = 'Cooldown', action_remain_time = 1",
                "UPDATE user_recommend_trader SET action_type = 'Cooldown', action_remain_time = 1000",
                "UPDATE user_world_map SET user_coin = 100000, player_max_coin = 100000 WHERE world_map_id = 1", "UPDATE user_decoration SET owned = 1 WHERE decoration_id = 13");
            var userService = viewManager.UserService;
            var hud = viewManager.HUDView;

            // The decoration trader's cooldown was set to 1 by the edits, so his offer button is
            // expected within the default wait.
            Assert.True(GameScene.RunUntil(() => hud.DecorationOfferButton.gameObject.activeSelf));
            var offer = hud.UserDecorationTrader;
            Assert.Equal(24, offer.DecorationId);
            hud.OnDecorationOfferButtonClick();
            var panel = viewManager.BuyDecorationPanelView;
            var price = userService.GetDecorationDiscountPrice(panel.Decoration);
            Assert.True(price < panel.Decoration.CurrencyAmount);
            // This leaves price − 1 coins. For example, 100000 coins and a price of 60000 leave
            // 59999, so the buy below must fail.
            userService.SpendCoin(userService.GetCurrentCoin() - price + 1);
            panel.OnBuyButtonClick();
            Assert.True(panel.gameObject.activeSelf);
            Assert.False(userService.GetUserDecoration(24).Owned);
            // One coin brings the balance to exactly the discounted price, so the second buy tests
            // the boundary.
            userService.EarnCoin(1);
            var coin = userService.GetCurrentCoin();

            panel.OnBuyButtonClick();

            Assert.Equal(coin - price, userService.GetCurrentCoin());
            Assert.True(userService.GetUserDecoration(24).Owned);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal("LeaveTransition", offer.ActionType);
            GameScene.Quit();
        }
    }
}
