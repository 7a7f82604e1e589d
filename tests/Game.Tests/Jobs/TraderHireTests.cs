using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    public class TraderHireTests
    {
        [Fact]
        public void CoinAndGemHiresTakeTheirPriceAndOpenTheDoorAndTooFewGemsOpenTheGemStore()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var collection = viewManager.TraderCollectionPanelView;
            userService.EarnCoin(1000000);
            viewManager.MenuButtonView.OnTraderButtonClick();
            viewManager.TraderMenuPanelView.OnHireTraderButtonClick();
            var coin = userService.GetCurrentCoin();
            var cost = userService.GetCurrentTraderGetchaConfig().TraderGetchaCoin;

            collection.OnGetchaCoinButtonClick();

            Assert.Equal(coin - cost, userService.GetCurrentCoin());
            Assert.True(viewManager.EarnTraderOverlayView.gameObject.activeSelf);
            Assert.False(collection.gameObject.activeSelf);

            var price = userService.GeneralConfig.GetchaGemAmount;
            userService.SpendGem(userService.UserData.UserGem);
            collection.OnGetchaGemButtonClick();
            Assert.True(viewManager.CurrencyStorePanelView.gameObject.activeSelf);

            userService.EarnGem(price);
            collection.OnGetchaGemButtonClick();
            Assert.Equal(0, userService.UserData.UserGem);
            GameScene.Quit();
        }
    }
}
