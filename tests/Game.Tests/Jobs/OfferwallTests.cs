/*
 * Opens the store's offerwall row twice and checks the loading screen and the gem balance after
 * each opening. The first opening has nothing credited; it must close the loading screen with no
 * alert and no change in gems. Crediting 7 before the second opening makes that opening show the
 * earn panel and add those 7 gems.
 */
using System.Linq;
using TTB.Views;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Free rewards: the offerwall, whose answers come on a later frame.
    /// </summary>
    public class OfferwallTests
    {
        [Fact]
        public void TheOfferwallOpensBehindTheLoadingScreenClosingItWithNoOfferDoneLeavesTheGameAndOffersDonePayGems()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var loading = viewManager.AnimatedLoadingScreen;
            viewManager.MenuButtonView.OnStoreButtonClick();
            var offerwall = viewManager.StorePanelView.GetComponentsInChildren<StoreElementView>().Single(x => x.StoreProduct.PurchaseType == "TapjoyOfferwall");
            var gem = userService.UserData.UserGem;

            offerwall.OnTapjoyButtonClicked();
            // The loading screen is on right after the click, before any frame has run.
            Assert.True(loading.gameObject.activeSelf);

            // The offerwall's answer comes on a later frame, and the loading screen closes only
            // then.
            Assert.True(GameScene.RunUntil(() => !loading.gameObject.activeSelf));
            Assert.False(viewManager.AlertPanelView.gameObject.activeSelf);
            Assert.Equal(gem, userService.UserData.UserGem);

            // Credit(7) records 7 earned through offers, which the next opening pays out as gems.
            TapjoyUnity.Tapjoy.Credit(7);
            offerwall.OnTapjoyButtonClicked();
            Assert.True(GameScene.RunUntil(() => !loading.gameObject.activeSelf));
            Assert.True(viewManager.EarnCurrencyPanelView.gameObject.activeSelf);
            Assert.Equal(gem + 7, userService.UserData.UserGem);
            GameScene.Quit();
        }
    }
}
