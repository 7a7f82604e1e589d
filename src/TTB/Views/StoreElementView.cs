/*
 * Drives one row of the store list: Init picks the row's layout from the product's purchase type,
 * and Resubscribe computes the granted amount, finds a matching active buff and updates the buy
 * button. A buy click either starts an in-app purchase or spends in-game currency and applies the
 * product's effect. A Facebook share grants gems once, and an offerwall reports earned gems back
 * through a callback. Update runs every frame to refresh the skill-refreshed marker and the
 * consumable cooldown timer. The buff watch and the row's subscriptions are rebuilt on each
 * Resubscribe and released when the store panel closes.
 */
using System;
using System.Linq;
using Melsatra;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using TTB.Business;
using TTB.Services;

namespace TTB.Views
{
	public class StoreElementView : BaseElementView
	{
		public Image ProductIcon;
		public Text NameText;
		public Text DescriptionText;
		public Button BuyButton;
		public Button ShareButton;

		public Button TapjoyButton;
		public Text CostText;
		public GameObject ActiveContainer;
		public GameObject SkillRefreshedContainer;
		public GameObject FacebookShareClaimedContainer;
        public Image CostIcon;
		public GameObject PurchaseCooldownContainer;
		public Text PurchaseCooldownText;

		/// <summary>
		/// Set once in Init and read by every other member, so Init must run before Resubscribe,
		/// Update or any click handler.
		/// </summary>
		public StoreProduct StoreProduct { get; set; }
		/// <summary>
		/// The active buff matching this product's type and amount, or null for products that are
		/// not buffs or have no such buff yet.
		/// </summary>
		public UserBuff UserBuff { get; set; }
		/// <summary>
		/// The amount shown in the description and granted on purchase or share, computed in
		/// Resubscribe.
		/// </summary>
		private long _totalAmount;
		/// <summary>
		/// True from a share click until the share callback runs; exposed through IsSharing.
		/// </summary>
		private bool _isShareStarted;
		private Melsatra.FacebookService.FacebookService _FacebookService;

		public void Init(StoreProduct storeProduct)
		{
			this.UpdateScrollRect();
			this.StoreProduct = storeProduct;
			ProductIcon.sprite = ViewManager.IconAtlas.GetSprite(storeProduct.Icon);
			this.ShareButton.gameObject.SetActive(false);
			this.FacebookShareClaimedContainer.gameObject.SetActive(false);
			this.TapjoyButton.gameObject.SetActive(false);
			if (storeProduct.PurchaseType == "FacebookShare") {
				this.BuyButton.gameObject.SetActive(false);
				this.CostIcon.gameObject.SetActive(false);
				// With the cost icon hidden, the cost text's left edge goes back to zero so the
				// text uses the icon's space.
				this.CostText.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

				// A finished share shows only the claimed marker, so the reward can be taken only
				// once.
				if (UserService.IsStorePanelFacebookShareCompleted()) {
					FacebookShareClaimedContainer.gameObject.SetActive(true);
				}
				else {
					this.ShareButton.gameObject.SetActive(true);
				}
			}
			else if (storeProduct.PurchaseType == "TapjoyOfferwall") {
				this.BuyButton.gameObject.SetActive(false);
				this.CostIcon.gameObject.SetActive(false);
				this.TapjoyButton.gameObject.SetActive(true);
			} 
			else if (storeProduct.PurchaseType == "IAP") {
				this.CostIcon.gameObject.SetActive(false);
				this.CostText.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
				// In-app prices are shown as a plain dollar string built from PurchaseCost, with
				// no store localization.
				this.CostText.text = "$" + storeProduct.PurchaseCost.ToString() + " USD";
				if (StoreProduct.ProductType == "ConsumableBundle") {
					UserStoreProduct userStoreProduct = UserService.GetUserStoreProduct (StoreProduct.StoreProductId);
					// This sets the cooldown marker from saved cooldown state, but the Resubscribe
					// call below hides it again; Update then restores it on the next frame.
					if (userStoreProduct != null && userStoreProduct.RemainCooldownTime > 0) {
						this.PurchaseCooldownContainer.gameObject.SetActive(true);
					}
					else {
						this.PurchaseCooldownContainer.gameObject.SetActive(false);
					}
				}
			}
			else {
                this.CostIcon.gameObject.SetActive(true);
                this.CostIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(storeProduct.PurchaseType));
                // The 3-unit left offset leaves room for the currency icon shown beside the cost.
                this.CostText.GetComponent<RectTransform>().offsetMin = new Vector2(3, 0);
				this.CostText.text = storeProduct.PurchaseCost.ToString();
			}
			Resubscribe();
			UpdateTranslateText();
		}

		public override void UpdateTranslateText()
		{
			base.UpdateTranslateText();
			if (StoreProduct != null)
			{
				NameText.text = UserService.GetTranslatedNewMessage(StoreProduct.Name);
			}
			// UpdateDescription reads _totalAmount, so a translation refresh reuses the amount
			// from the last Resubscribe.
			UpdateDescription();
		}

		public void Resubscribe()
		{
			// Clearing first means repeated calls, such as after a buff purchase, do not pile up
			// buff-type subscriptions.
			ClearDisposables();
			switch (StoreProduct.ProductType)
			{
			case "Coin":
				// Coin packs scale with the player's coin cap: an Amount of 5 with a cap of
				// 1,000,000 gives 5 × 0.01 × 1,000,000 = 50,000. With a cap of 100,000 the result
				// is 5,000, which is raised to the 10,000 floor.
				_totalAmount = (long) (StoreProduct.Amount * 0.01f * UserService.GetPlayerMaxCoin(0));
				if (_totalAmount <= 10000)
				{
					_totalAmount = 10000;
				}
				break;
            default:
				_totalAmount = StoreProduct.Amount;
				break;
			}
			UpdateDescription();
			if (StoreProduct.ProductType == "CoinHold" || StoreProduct.ProductType == "Overpowered")
			{
				if (StoreProduct.ProductType == "CoinHold")
				{
					// A buff counts as this product's only if both its type and its amount match,
					// so packs that differ in size keep separate buffs.
					UserBuff = UserService.UserBuffList.FirstOrDefault(x => x.BuffType == "CoinHold" && x.Amount == StoreProduct.Amount);
				}
				else if (StoreProduct.ProductType == "Overpowered")
				{
					UserBuff = UserService.UserBuffList.FirstOrDefault(x => x.BuffType == "Overpowered" && x.Amount == StoreProduct.Amount);
				}                
                if (UserBuff != null)
				{
					AddDisposable(PropertyWeakSubscription.Subscribe<UserBuff,string>(UserBuff, (() => UserBuff.BuffType), OnUserBuffBuffTypeChanged));
					// The handler is also called right away so the button reflects the buff's
					// current type without waiting for a change.
					OnUserBuffBuffTypeChanged();
				}
			}
			else
			{
				UserBuff = null;
			}
			UpdateButton();
			SkillRefreshedContainer.SetActive(false);

            PurchaseCooldownContainer.SetActive(false);
        
            if (StoreProduct.ProductType == "Key")
            {
                // Key products are shown only while the world-map button is active; the flag is
                // read once per Resubscribe.
                gameObject.SetActive(UserService.UserData.WorldMapButtonActive);
            }
        }

		private void UpdateDescription()
		{
			string desp = UserService.GetTranslatedNewMessage(StoreProduct.Description).Replace("[AMOUNT]", Converters.ShortenNumberText(_totalAmount));
			// Translations mark line breaks with [NEW_LINE], which becomes a real newline here.
			DescriptionText.text = desp.Replace("[NEW_LINE]", "\n");
		}

		public void Update()
		{
			if (StoreProduct.ProductType == "RefreshSkill")
			{
				var skillList = UserService.GetSkillListByWorldMapSkillType(null);
				// The flag stays true only if no skill in either list is learned (level above 0)
				// and in an action other than "Idle". In that case the skill-refreshed marker is
				// shown.
				var flag = true;
				if (skillList != null)
				{
					for (var i = 0; i < skillList.Count; i++)
					{
						var userSkill = UserService.GetUserSkill(skillList[i].SkillId, 0);
						if (userSkill != null && userSkill.Level > 0 && userSkill.ActionType != "Idle")
						{
							flag = false;
							break;
						}
					}
				}
				skillList = UserService.GetSkillListByWorldMapSkillType("Player_Unique");
				if (skillList!= null)
				{
					for (var i = 0; i < skillList.Count; i++)
					{
						var userSkill = UserService.GetUserSkill(skillList[i].SkillId, 0);
						if (userSkill != null && userSkill.Level > 0 && userSkill.ActionType != "Idle")
						{
							flag = false;
							break;
						}
					}
				}
				// SetActive is called only when the state changes, not on every frame.
				if (SkillRefreshedContainer.activeSelf != flag)
				{
					SkillRefreshedContainer.SetActive(flag);
				}
			}
			else if (StoreProduct.ProductType == "ConsumableBundle") {
				var userStoreProduct = UserService.GetUserStoreProduct (StoreProduct.StoreProductId);
				// For a consumable bundle, the cooldown marker is shown and its text refreshed
				// every frame while the saved cooldown time is above zero.
				var flag = userStoreProduct != null && userStoreProduct.RemainCooldownTime > 0;
				if (flag) {
					PurchaseCooldownText.text = Converters.UnitTimerText (userStoreProduct.RemainCooldownTime, true, 2);
				}
				if (PurchaseCooldownContainer.activeSelf != flag) {
					PurchaseCooldownContainer.SetActive (flag);
				}
			}
		}

		public void OnUserBuffBuffTypeChanged()
		{
			UpdateButton();
		}

		public void UpdateButton()
		{
			// Share and offerwall rows never show the buy button or the active marker, whatever
			// the buff state.
			if (StoreProduct.PurchaseType == "FacebookShare" || StoreProduct.PurchaseType == "TapjoyOfferwall") {
				this.BuyButton.gameObject.SetActive(false);
				this.ActiveContainer.gameObject.SetActive(false);
			}
			else {
				// Buy is offered when there is no buff or the buff type has returned to "None",
				// and the active marker shows while it is "CoinHold" or "Overpowered". If both
				// conditions fail, both are hidden.
				this.BuyButton.gameObject.SetActive(UserBuff == null || UserBuff.BuffType == "None");
				this.ActiveContainer.SetActive(UserBuff != null && (UserBuff.BuffType == "CoinHold" || UserBuff.BuffType == "Overpowered"));
			}
		}

		public void OnBuyButtonClick() 
		{
			if (StoreProduct.PurchaseType == "IAP")
			{
                // IsPurchasing lives on the store panel and is shared with the bundle panel, so
                // only one in-app purchase can start at a time; it is set before the purchase
                // call.
                if (!ViewManager.StorePanelView.IsPurchasing)
                {
                    ViewManager.StorePanelView.IsPurchasing = true;
				    SC.Resolve<IAPService>().Purchase(StoreProduct.Sku);
                }
			}
			else if (UserService.CanSpendCurrency(StoreProduct.PurchaseType, (int)StoreProduct.PurchaseCost))
			{
				// Currency is spent before the effect is applied; a product type with no case
				// below still spends the cost.
				UserService.SpendCurrency(StoreProduct.PurchaseType, (int)StoreProduct.PurchaseCost);
				switch (StoreProduct.ProductType)
				{
				case "Coin":
					// Grants the _totalAmount from Resubscribe, so the floor and cap scaling apply
					// here too.
					UserService.AddMassiveEarnCoin(_totalAmount);
					EffectManager.MassiveCoinEffect(null);
					UserService.UpdateStatsAction("MakeItRainGemSpent", (int)StoreProduct.PurchaseCost);
					ViewManager.EarnCurrencyPanelView.Show(true);
					ViewManager.EarnCurrencyPanelView.Init(StoreProduct.ProductType, _totalAmount, EarnType.Others);
					TapjoyManager.TrackEvent("makeitrain_tap",1);
					break;
				case "CoinHold":
					SoundManager.PlayButtonGem();
					UserService.AddUserBuff(StoreProduct);
					UserService.UpdateStatsAction("PowerOfHoldingGemSpent", (int)StoreProduct.PurchaseCost);
					// Resubscribe runs again so the newly added buff is found and the buy button
					// is replaced by the active marker.
					Resubscribe();
					break;
				case "RefreshSkill":
					SoundManager.PlayButtonGem();
					UserService.RefreshAllPlayerSkill();
					UserService.UpdateStatsAction("SkillRefreshGemSpent", (int)StoreProduct.PurchaseCost);
					var go = GameObject.FindGameObjectWithTag("BuffEffectParent");
					// Every sequence under the object tagged "BuffEffectParent" is cleared and
					// despawned, so running buff effects vanish with the refresh.
					foreach (var s in go.GetComponentsInChildren<SequenceObject>())
					{
						s.ClearSequence();
						EffectManager.Despawn(s.gameObject);
					}
					break;
				case "Overpowered":
					SoundManager.PlayButtonGem();
					UserService.AddUserBuff(StoreProduct);
					Resubscribe();
					break;
				}
			} else if (StoreProduct.PurchaseType == "Gem") {
				ViewManager.CurrencyStorePanelView.Show (true);
				ViewManager.CurrencyStorePanelView.Init (StoreProduct.PurchaseType, (int)StoreProduct.PurchaseCost);
			}
		}

		public bool IsSharing
		{
			get
			{
				return _isShareStarted;
			}
		}

		public void OnShareButtonClick()
		{
			if (StoreProduct.PurchaseType == "FacebookShare") 
			{
				_isShareStarted = true;

				SoundManager.PlayButtonGeneral ();

				string shareTitle = "Play Tap Tap Trillionaire TODAY!";
				string shareDescription = "Check out how I disrupt the stock market of Door Street!";
				string link = AppsFlyerService.TTBTrackingLinkURL;
				string imageURL = "http://cdn.example/facebook_img/app_icon_192.png";
				Debug.Log("share title:" + shareTitle);
				Debug.Log("share description:" + shareDescription);
				Debug.Log("image:" + imageURL);

				// Without a login, the share runs only if the login callback reports success.
				if (!FacebookService.IsFacebookLogined()) {
					Debug.Log("login and grant permission");
					FacebookService.FacebookLogin (
						(bool flag) => {
							Debug.Log("share - 1");
							if (flag) {
								FacebookService.Share(shareTitle, shareDescription, "GAMESTUDIO.EXAMPLE", link, imageURL, OnShareCallback);
							}
						}
					);
				}
				else {
					Debug.Log("share - 2");
					FacebookService.Share(shareTitle, shareDescription, "GAMESTUDIO.EXAMPLE", link, imageURL, OnShareCallback);
				}
			}
		}

		private void OnShareCallback(bool postSuccess) {
			if (postSuccess) {
				// The share is marked complete first, then _totalAmount gems are granted; for
				// share products this is the raw Amount from Resubscribe.
				UserService.SetStorePanelFacebookShareCompleted();
				UserService.EarnGem(_totalAmount);
				ViewManager.EarnCurrencyPanelView.Show(true);
				ViewManager.EarnCurrencyPanelView.Init("Gem", _totalAmount, EarnType.Others);
				FacebookShareClaimedContainer.gameObject.SetActive(true);
				ShareButton.gameObject.SetActive(false);
				EffectManager.MassiveGemEffect(null);
			}
			// Reset on both success and failure so IsSharing ends once the share reports back.
			_isShareStarted = false;
		}

		protected Melsatra.FacebookService.FacebookService FacebookService
		{
			get
			{
				// Resolved on first use and cached for later calls.
				if (_FacebookService == null)
				{
					_FacebookService = SC.Resolve<Melsatra.FacebookService.FacebookService>();
				}
				return _FacebookService;
			}
		}

		public void OnTapjoyButtonClicked()
		{
			if (StoreProduct.PurchaseType == "TapjoyOfferwall") 
			{
				Debug.Log("Attempt show offer wall");
				TapjoyManager.ShowOfferwall(OnCloseOfferWallCallback);
			}
			// The loading screen is shown on every click and hidden again in
			// OnCloseOfferWallCallback.
			ViewManager.AnimatedLoadingScreen.Show(true);
        }

		public void OnCloseOfferWallCallback(TapjoyOfferwallResult code, int totalEarned) {
			switch (code) {
			case TapjoyOfferwallResult.Success :
				// A success that earned nothing shows no panel and adds no gems.
				if (totalEarned > 0) {
					ViewManager.EarnCurrencyPanelView.Show (true);
					ViewManager.EarnCurrencyPanelView.Init ("Gem", totalEarned, EarnType.Others);
					UserService.EarnGem(totalEarned);
				}
				break;
            case TapjoyOfferwallResult.LoadWallFail:
                ViewManager.AlertPanelView.gameObject.SetActive(true);
                ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_Tapjoy_LoadWallFail"));
                break;
            case TapjoyOfferwallResult.GetCurrencyFail:
                ViewManager.AlertPanelView.gameObject.SetActive(true);
                ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_Tapjoy_GetCurrencyFail"));
                break;
            case TapjoyOfferwallResult.SpendCurrencyFail:
                ViewManager.AlertPanelView.gameObject.SetActive(true);
                ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_Tapjoy_SpendCurrencyFail"));
                break;
			}
            // Runs for every result, including unlisted ones, so the loading screen from the click
            // is always taken down.
            ViewManager.AnimatedLoadingScreen.Show(false);
		}
	}
}
