/*
 * Three store tests drive store rows and the bundle panel through their click handlers.
 * TestStore.Approve lets purchases of one SKU succeed; an unapproved purchase ends in an alert
 * with no gems. The first test covers a gem pack and a gem-paid CoinHold buff. The second covers
 * the starter bundle bought once and then restored, with the weekly bundle still paying and
 * starting its cooldown. The third covers the gems paid for a share.
 */
using System.Linq;
using TTB.Views;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The store: IAP (the store stand-in declines what a test has not approved), spending gems,
    /// the starter bundle, and the gems for a Facebook share.
    /// </summary>
    public class StoreTests
    {
        [Fact]
        public void AnUnpaidPurchaseIsDeclinedAnApprovedOneGivesGemsAndGemsBuyAStoreBuffOrOpenTheGemStore()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            viewManager.MenuButtonView.OnStoreButtonClick();
            var rows = viewManager.StorePanelView.GetComponentsInChildren<StoreElementView>();
            // Single throws unless exactly one row has this SKU.
            var gemPack = rows.Single(x => x.StoreProduct.Sku == "ttb.gems.small");
            var gem = userService.UserData.UserGem;

            gemPack.OnBuyButtonClick();
            // An unapproved purchase shows an alert and leaves the gems unchanged.
            Assert.True(viewManager.AlertPanelView.gameObject.activeSelf);
            Assert.Equal(gem, userService.UserData.UserGem);

            TestStore.Approve("ttb.gems.small");
            gemPack.OnBuyButtonClick();
            // An approved purchase pays the product's Amount and shows the earn panel.
            Assert.Equal(gem + gemPack.StoreProduct.Amount, userService.UserData.UserGem);
            Assert.True(viewManager.EarnCurrencyPanelView.gameObject.activeSelf);

            var coinHold = rows.Single(x => x.StoreProduct.ProductType == "CoinHold");
            // With no gems, buying CoinHold opens the currency store and grants no buff.
            userService.SpendGem(userService.UserData.UserGem);
            coinHold.OnBuyButtonClick();
            Assert.True(viewManager.CurrencyStorePanelView.gameObject.activeSelf);
            Assert.False(userService.IsUserBuffExist("CoinHold"));
            // Granting exactly PurchaseCost, cast to long to match the gem balance, lets the
            // second buy succeed and spend it all.
            userService.EarnGem((long)coinHold.StoreProduct.PurchaseCost);
            gem = userService.UserData.UserGem;
            coinHold.OnBuyButtonClick();
            Assert.Equal(gem - (long)coinHold.StoreProduct.PurchaseCost, userService.UserData.UserGem);
            Assert.True(userService.IsUserBuffExist("CoinHold"));
            GameScene.Quit();
        }

        [Fact]
        public void TheStarterBundleIsGrantedOnceThenRestoredAndTheWeeklyBundleStillPaysThenCoolsDown()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var gem = userService.UserData.UserGem;
            viewManager.HUDView.OnBundleButtonClick();
            var panel = viewManager.StoreProductBundlePanelView;
            // The bundle offered at boot is store product 12.
            Assert.Equal(12, panel.UserStoreProductBundle.StoreProductId);

            TestStore.Approve("ttb.bundle.starter");
            panel.OnBuyButtonClick();

            // The starter's 200 gems arrive on a later frame; the bundle also makes trader 106
            // owned and closes the panel.
            Assert.True(GameScene.RunUntil(() => userService.UserData.UserGem == gem + 200));
            Assert.True(userService.HasBoughtStarterPack(12));
            Assert.True(userService.GetUserTraderByTraderId(106).IsOwned);
            Assert.False(panel.gameObject.activeSelf);

            // Bought again, the starter is restored and gives nothing more.
            viewManager.HUDView.OnBundleButtonClick();
            // A second purchase of the starter is treated as a restore: it shows an alert and adds
            // no gems.
            panel.OnBuyButtonClick();
            Assert.True(viewManager.AlertPanelView.gameObject.activeSelf);
            Assert.Equal(gem + 200, userService.UserData.UserGem);

            // The store still takes a purchase: the weekly bundle pays and then cools down.
            viewManager.MenuButtonView.OnStoreButtonClick();
            var weekly = viewManager.StorePanelView.GetComponentsInChildren<StoreElementView>().Single(x => x.StoreProduct.ProductType == "ConsumableBundle");
            var token = userService.UserData.UserToken;
            TestStore.Approve(weekly.StoreProduct.Sku);
            weekly.OnBuyButtonClick();
            // gem was read before the starter, so gem + 250 means the starter's 200 plus 50 from
            // the weekly bundle, along with 5 tokens.
            Assert.Equal((gem + 250, token + 5), (userService.UserData.UserGem, userService.UserData.UserToken));
            // Right after the purchase, the remaining cooldown equals the product's full
            // PurchaseCooldown.
            Assert.Equal(weekly.StoreProduct.PurchaseCooldown, userService.GetUserStoreProduct(weekly.StoreProduct.StoreProductId).RemainCooldownTime);

            GameScene.Quit();
        }

        [Fact]
        public void AFacebookShareGivesItsGemsOnce()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            viewManager.MenuButtonView.OnStoreButtonClick();
            var share = viewManager.StorePanelView.GetComponentsInChildren<StoreElementView>().Single(x => x.StoreProduct.PurchaseType == "FacebookShare");
            var gem = userService.UserData.UserGem;

            share.OnShareButtonClick();

            // IsSharing turns false when the share ends. The product's Amount is then paid, and
            // the share button hides so the share cannot pay twice.
            Assert.True(GameScene.RunUntil(() => !share.IsSharing));
            Assert.Equal(gem + share.StoreProduct.Amount, userService.UserData.UserGem);
            Assert.False(share.ShareButton.gameObject.activeSelf);
            GameScene.Quit();
        }
    }
}
