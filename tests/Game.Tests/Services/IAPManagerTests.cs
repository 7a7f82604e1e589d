using System.Collections.Generic;
using Assets.External.InAppPurchase;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests.Services
{
    public class IAPManagerTests
    {
        [Fact]
        public void PurchaseIsDeclinedUnlessApprovedAndAnApprovedOneIsProcessedOnce()
        {
            var successes = new List<string>();
            var failures = new List<string>();
            var iap = new IAPManager();
            iap.PurchaseSuccessCB += (productId, transactionId, receipt) => successes.Add(productId + " " + transactionId);
            iap.PurchaseFailCB += (productId, reason) => failures.Add(productId + " " + reason);
            iap.Init(new List<IAPManager.IAPItem> {
                new IAPManager.IAPItem { ProductId = "gem_pack", GoogleSku = "gem_pack", Type = IAPManager.IAPType.Consume },
            });

            iap.Purchase("gem_pack");
            Assert.Equal(new[] { "gem_pack purchase error:PaymentDeclined" }, failures);
            Assert.Empty(successes);

            TestStore.Approve("gem_pack");
            iap.Purchase("gem_pack");
            iap.Purchase("gem_pack");
            Assert.Single(successes);
            Assert.StartsWith("gem_pack ", successes[0]);
            Assert.Equal(2, failures.Count);
        }
    }
}
