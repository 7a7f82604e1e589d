/*
 * Drives the trader hire screen through its button handlers on a booted, played game, then checks
 * coin and gem balances and which panels end up active. The coin hire is tried with no coins and
 * then with a large balance. The gem hire is tried with no gems and then with exactly the
 * configured gem price.
 */
using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    public class TraderHireTests
    {
        [Fact]
        public void CoinAndGemHiresTakeTheirPriceAndOpenTheDoorButTooFewCoinsDoNothingAndTooFewGemsOpenTheGemStore()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var collection = viewManager.TraderCollectionPanelView;
            // Past the free first coin hire.
            userService.UserStats.TraderCoinGetchaCount = 1;
            // With the hire count set to 1, the current config must carry a nonzero coin price, or
            // the no-coin hire below would pass for the wrong reason.
            Assert.NotEqual(0, userService.GetCurrentTraderGetchaConfig().TraderGetchaCoin);
            viewManager.MenuButtonView.OnTraderButtonClick();
            viewManager.TraderMenuPanelView.OnHireTraderButtonClick();
            // Spends the whole balance so the coin hire cannot be paid: the collection panel must
            // stay open and no earn overlay may appear.
            userService.SpendCoin(userService.GetCurrentCoin());
            collection.OnGetchaCoinButtonClick();
            Assert.True(collection.gameObject.activeSelf);
            Assert.False(viewManager.EarnTraderOverlayView.gameObject.activeSelf);

            userService.EarnCoin(1000000);
            var coin = userService.GetCurrentCoin();
            var cost = userService.GetCurrentTraderGetchaConfig().TraderGetchaCoin;

            collection.OnGetchaCoinButtonClick();

            // A paid coin hire deducts exactly the config's coin price, opens the earn overlay and
            // closes the collection panel.
            Assert.Equal(coin - cost, userService.GetCurrentCoin());
            Assert.True(viewManager.EarnTraderOverlayView.gameObject.activeSelf);
            Assert.False(collection.gameObject.activeSelf);

            var price = userService.GeneralConfig.GetchaGemAmount;
            userService.SpendGem(userService.UserData.UserGem);
            collection.OnGetchaGemButtonClick();
            Assert.True(viewManager.CurrencyStorePanelView.gameObject.activeSelf);

            // Granting exactly the gem price means a successful hire must leave the gem balance at
            // zero.
            userService.EarnGem(price);
            collection.OnGetchaGemButtonClick();
            Assert.Equal(0, userService.UserData.UserGem);
            GameScene.Quit();
        }
    }
}
