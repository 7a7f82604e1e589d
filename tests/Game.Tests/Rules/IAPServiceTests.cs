using System;
using TTB.Services;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests.Rules
{
    public class IAPServiceTests : IDisposable
    {
        private readonly Melsatra.Data.TTBSQLiteDatabaseService _database = GameDatabase.Open();

        public void Dispose()
        {
            _database.Disconnect();
        }

        [Fact]
        public void UnpaidPurchaseChangesNothingAndAnApprovedBundleIsGrantedOnce()
        {
            var skin = default(ApplicationSkin);
            if (!Melsatra.ApplicationDetails.Has(skin))
            {
                Melsatra.ApplicationDetails.Add(skin, Player.Scene.Details());
            }
            Melsatra.ApplicationDetails.CurrentSkin = skin;
            bool firstLaunch;
            var userService = GameUserService.Boot(_database, out firstLaunch);
            var iapService = new IAPService();
            iapService.Init(userService);
            var failures = 0;
            iapService.AddPurchaseFailAction((productId, reason) => failures++);
            // As the HUD does: a bundle bought before is restored, a new one is given.
            iapService.AddPurchaseSuccessAction((productId, transactionId, receipt) =>
            {
                var product = userService.GetStoreProductByProductId(productId);
                userService.EarnUserStoreProductBundle(product.StoreProductId, userService.HasBoughtStarterPack(product.StoreProductId));
            });
            var gem = userService.UserData.UserGem;

            iapService.Purchase("ttb.bundle.starter");
            Assert.Equal(1, failures);
            Assert.Equal(gem, userService.UserData.UserGem);
            Assert.False(userService.HasBoughtStarterPack(12));

            TestStore.Approve("ttb.bundle.starter");
            iapService.Purchase("ttb.bundle.starter");
            iapService.Purchase("ttb.bundle.starter");

            Assert.Equal(1, failures);
            Assert.Equal(gem + 200, userService.UserData.UserGem);
            Assert.True(userService.HasBoughtStarterPack(12));
            Assert.True(userService.GetUserTraderByTraderId(106).IsOwned);
        }
    }
}
