using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.External.InAppPurchase
{

    /// <summary>
    /// Wraps Unity IAP and allows one purchase in flight at a time, tracked by _currentProductId.
    /// Results go out through PurchaseSuccessCB and PurchaseFailCB.
    /// </summary>
    public class IAPManager : IStoreListener
    {

        private IStoreController _storeController;
        private IExtensionProvider _storeExtensionProvider;

        /// <summary>
        /// An empty value means no purchase is pending. Purchase sets it, and PurchaseSuccess or
        /// PurchaseFail clears it. It stays null until Init reaches its last line.
        /// </summary>
        private string _currentProductId;

        /// <summary>
        /// Arguments are the product id, the transaction id and the receipt.
        /// </summary>
        public Action<string, string, string> PurchaseSuccessCB;
        /// <summary>
        /// Arguments are the pending product id, which may be empty or null, and a failure message.
        /// </summary>
        public Action<string, string> PurchaseFailCB;

        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return _storeController != null && _storeExtensionProvider != null;
        }

        public void Init(List<IAPItem> iList, string androidPublicKey = "")
        {
            // A repeat call after initialization is ignored. A null or empty list skips setup
            // entirely, so later purchases report "haven't init".
            if (IsInitialized() || iList == null || iList.Count == 0)
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(androidPublicKey);
            foreach (var item in iList)
            {
                var ids = new IDs();
                if (!string.IsNullOrEmpty(item.AppleSku))
                {
                    ids.Add(item.AppleSku, AppleAppStore.Name);
                }
                if (!string.IsNullOrEmpty(item.GoogleSku))
                {
                    ids.Add(item.GoogleSku, GooglePlay.Name);
                }
                // An item with neither SKU is never added to the catalogue.
                if (ids.Count() > 0)
                {
                    // Consume and Bundle are aliases of Consumable and NonConsumable, so they land
                    // in these branches.
                    if (item.Type == IAPType.Consumable)
                    {
                        builder.AddProduct(item.ProductId, ProductType.Consumable, ids);
                    }
                    else if (item.Type == IAPType.NonConsumable)
                    {
                        builder.AddProduct(item.ProductId, ProductType.NonConsumable, ids);
                    }
                    else if (item.Type == IAPType.Subscription)
                    {
                        builder.AddProduct(item.ProductId, ProductType.Subscription, ids);
                    }
                }
            }

            // Initialization finishes asynchronously. IsInitialized stays false until
            // OnInitialized stores both references.
            UnityPurchasing.Initialize(this, builder);

            _currentProductId = string.Empty;
        }

        public void Purchase(string productId)
        {
            if (!IsInitialized())
            {
                // _currentProductId has not been set to productId yet, so the fail callback
                // receives whatever it already holds.
                PurchaseFail("haven't init");
                return;
            }

            // A second purchase while one is pending is dropped without any callback.
            if (!string.IsNullOrEmpty(_currentProductId))
            {
                return;
            }

            // This is set before the store call so PurchaseFail can report the id. Every failure
            // path below clears it again.
            _currentProductId = productId;

            var product = _storeController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                try
                {
                    _storeController.InitiatePurchase(product);
                }
                catch (Exception e)
                {
                    PurchaseFail(e.Message);
                }
            }
            else
            {
                PurchaseFail("no product");
            }
        }

        public void RestorePurchases(Action<bool> restoreCB)
        {

            // Each branch reports to restoreCB when one is given. On Apple platforms that report
            // arrives later, from the store.
            if (!IsInitialized())
            {
                // ... otherwise this is a critical issue and should be logged.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                if (restoreCB != null)
                {
                    restoreCB(false);
                }
                return;
            }


            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    // The result only says the restore request finished. Restored products arrive
                    // through ProcessPurchase, which raises PurchaseSuccessCB for each one.
                    if (restoreCB != null)
                    {
                        restoreCB(result);
                    }
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
                if (restoreCB != null)
                {
                    restoreCB(false);
                }
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("Iap: OnInitialized");

            // Overall Purchasing system, configured with products for this application.
            this._storeController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            this._storeExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("Iap: OnInitializeFailed InitializationFailureReason:" + error);
        }
        
        /// <summary>
        /// This goes through PurchaseFail so the pending id is cleared and the next Purchase can
        /// proceed.
        /// </summary>
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            // A product purchase attempt did not succeed. Check PurchaseFailureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
            PurchaseFail("purchase error:" + p.ToString());
        }

        /// <summary>
        /// The pending id is read before it is cleared so the callback still receives it.
        /// </summary>
        private void PurchaseFail(string message)
        {
            Debug.Log("PurchaseFail:" + message);
            var pid = _currentProductId;
            _currentProductId = string.Empty;
            if (PurchaseFailCB != null)
            {
                PurchaseFailCB(pid, message);
            }
        }

        /// <summary>
        /// The pending id is cleared before the callback runs, so the callback may start another
        /// purchase.
        /// </summary>
        private void PurchaseSuccess(Product i)
        {
            Debug.Log("PurchaseSuccess:");
            _currentProductId = string.Empty;
            if (PurchaseSuccessCB != null)
            {
                PurchaseSuccessCB(i.definition.id, i.transactionID, i.receipt);
            }
        }

        /// <summary>
        /// This also runs for restored transactions, so PurchaseSuccessCB can fire without a
        /// matching Purchase call.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Test edge cases where product is unknown or productId is null
            if (e != null && e.purchasedProduct != null)
            {
                PurchaseSuccess(e.purchasedProduct);
            }
            else
            {
                PurchaseFail("product is null:" + _currentProductId);
            }

            // Complete tells Unity IAP the transaction is finished, so PurchaseSuccessCB is where
            // content must be granted. The null path returns Complete as well.
            return PurchaseProcessingResult.Complete;
        }

        public class IAPItem
        {
            public string ProductId;
            public IAPType Type;
            public string AppleSku;
            public string GoogleSku;
        }

        public enum IAPType
        {
            Consumable,
            NonConsumable,
            Subscription,
            Consume = Consumable,
            Bundle = NonConsumable
        }

    }

 }
