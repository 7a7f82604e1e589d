/*
 * Shows one timed product bundle: it loads that bundle's content prefab by product id, fills the
 * value and price lines, and watches the bundle's remaining time. When the time reaches zero the
 * panel closes itself. A buy click starts an in-app purchase only if the store panel's shared
 * IsPurchasing flag is clear, and Update spins the background every frame.
 */
using System;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;
using TTB.Services;

namespace TTB.Views
{
	public class StoreProductBundlePanelView : BasePanelView
	{
		private const string RemainStr = "UI_StoreBundle_Remaining";
        private const string ValueStr = "UI_StoreBundle_Value";

		public GameObject RotateBg;
		public GameObject ProductContainer;
		public Text RemainTimeText;
        public Text ValueText;
        public Text BuyButtonText;
        public Text BundleNameText;
		public UserStoreProductBundle UserStoreProductBundle { get; set; }

		public void Init(UserStoreProductBundle userStoreProductBundle)
		{
			UserStoreProductBundle = userStoreProductBundle;
			
			// The prefab path ends with the bundle's StoreProductId; if no such resource exists,
			// the panel shows only its text fields.
			var productGo = Resources.Load("Views/UI/StoreProductBundle/StoreProductBundle" + UserStoreProductBundle.StoreProductId) as GameObject;
        
            if(productGo != null)
            {
                var go = Instantiate(productGo);
                go.GetComponent<RectTransform>().SetParent(ProductContainer.transform);
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero; 
    			go.transform.localScale = Vector3.one;
				// The instantiated content must carry a BasePanelView so its own text can be
				// translated.
				go.GetComponent<BasePanelView>().UpdateTranslateText();
            }

            var valueStr = UserService.GetTranslatedNewMessage (ValueStr);
            // The translated value format gets one argument: the bundle value as a dollar amount
            // followed by the translated USD label.
            ValueText.text = string.Format (valueStr, "$" + UserStoreProductBundle.StoreProduct.BundleValue + " "+UserService.GetTranslatedNewMessage("UI_StoreBundle_USD"));
            BuyButtonText.text = "$" + UserStoreProductBundle.StoreProduct.PurchaseCost.ToString() + " "+UserService.GetTranslatedNewMessage("UI_StoreBundle_USD");

			AddDisposable(PropertyWeakSubscription.Subscribe(UserStoreProductBundle, (() => UserStoreProductBundle.RemainTime), OnRemainTimeChanged));
			// Called once right away so the timer text is set and an already expired bundle closes
			// at once.
			OnRemainTimeChanged();

			UpdateTranslateText();
		}

		public override void UpdateTranslateText()
		{
			base.UpdateTranslateText();

			BundleNameText.text = UserService.GetTranslatedNewMessage (UserStoreProductBundle.StoreProduct.Name);
		}

		public void OnRemainTimeChanged()
		{
			var remainStr = UserService.GetTranslatedNewMessage(RemainStr);
			RemainTimeText.text = string.Format(remainStr, Converters.UnitTimerText(UserStoreProductBundle.RemainTime, true, 2));
            // Closing on exactly zero relies on RemainTime counting down to 0.
            if(UserStoreProductBundle.RemainTime == 0)
            {
                Close(true);
            }
		}

		public void OnBuyButtonClick()
		{
			SoundManager.PlayButtonBuy();
            if (!ViewManager.StorePanelView.IsPurchasing)
            {
                // The shared flag is set before the purchase, so a second click, here or on a
                // store element, does nothing while it stays true.
                ViewManager.StorePanelView.IsPurchasing = true;
                SC.Resolve<IAPService>().Purchase(UserStoreProductBundle.StoreProduct.Sku);
            }
		}

		public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close(true);
        }

        public void Update()
        {
            // Turns the background by one degree per frame, so the spin speed follows the frame
            // rate.
            RotateBg.transform.localEulerAngles = new Vector3(0, 0, RotateBg.transform.localEulerAngles.z - 1);
        }
	}
}
