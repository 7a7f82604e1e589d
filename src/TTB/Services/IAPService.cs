/*
 * Connects store products to IAPManager and remembers bought bundle products across sessions. Init
 * builds one IAPManager item per product whose PurchaseType is IAP, marking Bundle products as
 * bundles and all others as consumables, then hooks its own bundle recorder to purchase success.
 * Bought bundle ids live in a set loaded lazily from PlayerPrefs and saved back as a comma-joined
 * string. Purchase answers an already-owned bundle locally through the success action instead of
 * buying it again. Init must run before the Add and Purchase methods, because they use the manager
 * it creates.
 */
using Assets.External.InAppPurchase;
using System;
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using UnityEngine;

namespace TTB.Services
{
    public class IAPService
    {
        /// <summary>
        /// PlayerPrefs key holding the comma-separated list of bought bundle ids.
        /// </summary>
        private const string BundleKey = "stored_bundle";
        private IAPManager _iapManager;
        private UserService _userService;

        private HashSet<string> _boughtBundleSet;
        private Action<string, string, string> _purchaseSuccessAction;
        private Action<string, string> _purchaseFailAction;

        public IAPService()
        {

        }
        
        public void Init(UserService userService)
        {
            // A second Init returns early, keeping the first manager and its subscriptions.
            if (_iapManager != null)
            {
                return;
            }
            _iapManager = new IAPManager();

            List<IAPManager.IAPItem> IAPItems = new List<IAPManager.IAPItem>();
            foreach (var x in userService.StoreProductList)
            {
                if(x.PurchaseType == "IAP")
                {
                    IAPManager.IAPItem item = new IAPManager.IAPItem();
                    // Both ids are the Sku, so the product ids given to and reported by IAPManager
                    // are Skus.
                    item.ProductId = x.Sku;
                    item.GoogleSku = x.Sku;
                    item.Type = x.ProductType == "Bundle" ? IAPManager.IAPType.Bundle : IAPManager.IAPType.Consume;

                    IAPItems.Add(item);
                }
            }

            _userService = userService;
            // Subscribed before any caller action can be added, so a bundle is recorded as owned
            // first on each success that IAPManager reports.
            _iapManager.PurchaseSuccessCB += RestoreAndroidPacket;
            _iapManager.Init(IAPItems, TTBApplicationDetails.CurrentDetails.AndroidIapKey);
        }
        private void RestoreAndroidPacket(string productId, string transactionId, string receipt)
        {
            StoreProduct product = _userService.GetStoreProductByProductId(productId);
            if(product.ProductType == "Bundle")
            {
                AddBundleIdToSet(product.Sku);
            }
        }
        private HashSet<string> BoughtBundleSet
        {
            get
            {
                if(this._boughtBundleSet == null)
                {
                    this._boughtBundleSet = new HashSet<string>();
                    // A null default tells an unset key apart from a stored string; each
                    // comma-separated piece becomes one set entry.
                    string bundleIdStr = PlayerPrefs.GetString(BundleKey, null);

                    if (bundleIdStr != null)
                    {
                        string[] ids = bundleIdStr.Split(',');
                        foreach (var id in ids)
                        {
                            this._boughtBundleSet.Add(id);
                        }
                    }
                }
                return this._boughtBundleSet;
            }
          
        }
        private bool HasBoughtBundle(string productId)
        {
            return this.BoughtBundleSet.Contains(productId);
        }
        private void AddBundleIdToSet(string productId)
        {
            if (!HasBoughtBundle(productId))
            {
                this.BoughtBundleSet.Add(productId);

                // The whole set is rewritten for each new id; two ids are stored as one string
                // joined by a comma, in set order.
                string[] stringArray = new string[BoughtBundleSet.Count];

                this.BoughtBundleSet.CopyTo(stringArray);

                string bundleIdStr = string.Join(",", stringArray);

                PlayerPrefs.SetString(BundleKey, bundleIdStr);
            }
        }
        public void Purchase(string productId)
        {
            if (HasBoughtBundle(productId))
            {
                // The fixed transaction id and receipt strings mark a locally restored bundle
                // rather than a store transaction.
                this._purchaseSuccessAction(productId, "android_restore", "android_restore");
            } else
            {
                _iapManager.Purchase(productId);
            }
        }
        public void Restore(Action<bool> restoreCB)
        {
            _iapManager.RestorePurchases(restoreCB);
        }
        /// <summary>
        /// Keeping the reference lets ClearAllDelegate unsubscribe the action and lets Purchase
        /// call it directly for owned bundles.
        /// </summary>
        public void AddPurchaseSuccessAction(Action<string, string, string> purchaseSuccessAction)
        {
            this._purchaseSuccessAction = purchaseSuccessAction;
            _iapManager.PurchaseSuccessCB += _purchaseSuccessAction;
        }
        
        public void AddPurchaseFailAction(Action<string, string> purchaseFailAction)
        {
            this._purchaseFailAction = purchaseFailAction;
            _iapManager.PurchaseFailCB += _purchaseFailAction;
        }

        /// <summary>
        /// The bundle recorder attached in Init is not removed, so bundle ownership keeps being
        /// saved.
        /// </summary>
        public void ClearAllDelegate()
        {
            if (_iapManager != null)
            {
                if (this._purchaseSuccessAction != null)
                {
                    _iapManager.PurchaseSuccessCB -= _purchaseSuccessAction;
                }

                if (this._purchaseFailAction != null)
                {
                    _iapManager.PurchaseFailCB -= _purchaseFailAction;
                }
            }
        }
    }
}
