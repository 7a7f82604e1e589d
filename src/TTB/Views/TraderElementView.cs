/*
 * Draws one trader slot in a scrollable list and lets the player open the trader's details, swap
 * the trader or buy a level. Init stores the slot and calls Resubscribe, which clears old
 * subscriptions and watches the slot's Show flag and trader id. When a trader is present it also
 * watches that trader's level and fills in the sprites and texts. A level change goes through
 * OnLevelChanged, which refreshes the stats, the upgrade button and its affordability look in that
 * order. UserTrader is kept as a copy of the slot's trader, so it must be reset whenever the slot
 * changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
	public class TraderElementView : BaseElementView
	{
		public GameObject TraderContainer;
		public GameObject EmptyButton;
		public Image TraderHead;
		public Image TraderBody;
		public Image TraderGradeBg;
		public Image TraderGradeFrame;
		public Text TraderRankText;
		public Text TraderLevelText;
		public Text TraderNameText;
		public Text AccuracyText;
		public Text EarnCoinText;
		public Text UpgradeText;
		public Text UpgradeCostText;
		public Image UpgradeBackground;
		public Button UpgradeButton;
		public Image UpgradeCostIcon;
		public Image ImageWorld;
		public Image ImageEarnIcon;
		public GameObject MaxContainer;

		public TTB.Business.UserTraderSpot UserTraderSpot { get; set; }
		public TTB.Business.UserTrader UserTrader { get; set; }

		/// <summary>
		/// The slot must be set before Resubscribe, since every subscription and sprite lookup
		/// reads UserTraderSpot. UpdateTranslateText then fills the translated texts.
		/// </summary>
		public void Init(TTB.Business.UserTraderSpot userTraderSpot)
		{
			UpdateScrollRect();
			UserTraderSpot = userTraderSpot;

			Resubscribe();
			UpdateTranslateText();
		}

		/// <summary>
		/// Re-translates the trader name and level label after a language change. Nothing is done
		/// for an empty slot, because OnLevelChanged reads UserTrader without a null check.
		/// </summary>
		public override void UpdateTranslateText()
		{
			base.UpdateTranslateText();
			if (UserTrader != null)
			{
				TraderNameText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
				OnLevelChanged();
			}
		}

		/// <summary>
		/// Safe to call again: ClearDisposables drops earlier subscriptions first. A change of the
		/// slot's trader id calls this method again, which rebinds the view to the new trader or to
		/// the empty state.
		/// </summary>
		public void Resubscribe()
		{
			ClearDisposables();
			AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<TTB.Business.UserTraderSpot, bool>(UserTraderSpot, () => UserTraderSpot.Show, OnShowChanged));
			AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<TTB.Business.UserTraderSpot, int>(UserTraderSpot, () => UserTraderSpot.UserTraderId, Resubscribe));

			// The world and coin icons always come from world map 0.
			if (UserTraderSpot.UserTrader != null)
			{
				ImageWorld.gameObject.SetActive(true);
				var worldMap = UserService.GetWorldMap(0);
				if (worldMap != null)
				{
					ImageWorld.sprite = ViewManager.UIAtlas.GetSprite(worldMap.WorldIconSpriteName);
					ImageEarnIcon.sprite = ViewManager.UIAtlas.GetSprite(worldMap.CoinIconSpriteName);
				}

				UserTrader = UserTraderSpot.UserTrader;
				// The level subscription is added only while a trader is present, so an empty slot
				// never runs OnLevelChanged from a level event.
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe<TTB.Business.UserTrader, int>(UserTrader, () => UserTrader.Level, OnLevelChanged));
				TraderHead.sprite = ViewManager.GetHeadSprite(UserTrader.Trader);
				TraderBody.sprite = ViewManager.GetBodySprite(UserTrader.Trader);

				if (TraderHead.sprite != null)
				{
					TraderHead.SetNativeSize();
					// Shifts the native-size image by the gap between the texture centre and the
					// sprite pivot. For example, width 200 with pivot x 50 gives x = 100 - 50 =
					// 50.
					TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2 - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2 - TraderHead.sprite.pivot.y);
				}

				if (TraderBody.sprite != null)
				{
					TraderBody.SetNativeSize();
					// Uses the same pivot offset as the head, with the body moved a further 12
					// units down.
					TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2 - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2 - TraderBody.sprite.pivot.y - 12);
				}
				TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == Business.TraderGrade.Normal ? "button_frame_bg_normal" : "button_frame_bg_premium");
				TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == Business.TraderGrade.Normal ? "button_frame_silver" : "button_frame_gold");
				TraderRankText.text = UserTrader.Trader.TraderRank.ToString();

				TraderNameText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
				OnLevelChanged();
			}
			else
			{
				UserTrader = null;
				ImageWorld.gameObject.SetActive(false);
			}

			// Exactly one of the empty-slot button and the trader container is shown.
			EmptyButton.SetActive(UserTrader == null);
			TraderContainer.SetActive(!(UserTrader == null));

			OnShowChanged();
		}

		public void OnShowChanged()
		{
			gameObject.SetActive(UserTraderSpot.Show);
		}

		public long GetUpgradeCost()
		{
			return UserService.GetTraderNextUpgradeCost(UserTrader);
		}

		public void OnLevelChanged()
		{
			// OnLevelChanged assumes UserTrader is set. Both of its callers only call it when a
			// trader is present.
			TraderLevelText.text = "<color=white>" + UserService.GetTranslatedNewMessage("UI_Common_LV") + "</color> " + UserTrader.Level;

			UpdateTraderInfo();
			if (UserTrader.NextTraderUpgrade != null)
				UpgradeCostIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserTrader.NextTraderUpgrade.UpgradeCurrencyType));

			// The upgrade button needs all three: the level is below MaxLevel, a next upgrade
			// exists, and that upgrade's Level is above 1. MaxContainer appears only at exactly
			// MaxLevel, so both can be hidden at the same time.
			UpgradeButton.gameObject.SetActive(UserTrader.Level < UserTrader.Trader.MaxLevel && UserTrader.NextTraderUpgrade != null && UserTrader.NextTraderUpgrade.Level > 1);
			MaxContainer.SetActive(UserTrader.Level == UserTrader.Trader.MaxLevel);

			UpdateButtonBackground();
		}

		public void UpdateTraderInfo()
		{
			if (UserTrader == null)
				return;

			// Turns earnings per EarnCoinPeriod into a per-minute rate, cut to a whole number. For
			// example, 100 coins with a period of 30 gives 100 / 30 * 60 = 200, shown as 200 per
			// minute. A positive buff turns the text green.
			EarnCoinText.text = Converters.ShortenNumberText((long)(UserService.GetTraderEarnCoin(UserTrader, true) / (float)UserTrader.Trader.EarnCoinPeriod * 60)) + "/" + UserService.GetTranslatedNewMessage("UI_Time_min");
			if (UserService.TraderEarnCoinBuff(UserTrader) > 0)
				EarnCoinText.text = "<color=#00ff00>" + EarnCoinText.text + "</color>";
			AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100) + "%";
			if (UserService.TraderAccuracyBuff(UserTrader) > 0)
				AccuracyText.text = "<color=#00ff00>" + AccuracyText.text + "</color>";

			if (UserTrader.NextTraderUpgrade != null)
				UpgradeCostText.text = Converters.ShortenNumberText(GetUpgradeCost());
		}

		public void UpdateButtonBackground()
		{
			if (UserTrader != null)
			{
				// Only the look changes here. The button stays clickable, and OnUpgradeButtonClick
				// checks the currency again.
				bool canSpend = UserTrader.NextTraderUpgrade != null && UserService.CanSpendCurrency(UserTrader.NextTraderUpgrade.UpgradeCurrencyType, GetUpgradeCost());
				string upgadeText = UserService.GetTranslatedNewMessage("UI_Btn_LevelUp");
				UpgradeText.text = canSpend ? upgadeText : "<color=#666666>" + upgadeText + "</color>";
				UpgradeBackground.sprite = canSpend ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
			}
		}

		public void OnTraderButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.TraderDetailPanelView.Show();
			ViewManager.TraderDetailPanelView.Init(UserTrader, TraderDetail.Active);

			if (UserService.IsTutorialStarted("TraderDetailButton"))
			{
				UserService.CheckFinishTutorial("TraderDetailButton");
				UserService.CheckStartTutorial("SwitchTraderButton");
			}
		}

		public void OnUpgradeButtonClick()
		{
			// NextTraderUpgrade is not null-checked here. The button is only shown when it exists.
			if (UserService.CanSpendCurrency(UserTrader.NextTraderUpgrade.UpgradeCurrencyType, GetUpgradeCost()))
			{
				SoundManager.PlayButtonBuy();
				UserService.UpgradeUserTrader(UserTrader, 1);
			}
		}

		public void OnSwitchButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.SwitchTraderMenuPanelView.Show();
			ViewManager.SwitchTraderMenuPanelView.Init(UserTraderSpot);
		}

		public void ScrollTo()
		{
			// Forces a layout pass so the positions below reflect the current layout. StopMovement
			// keeps scroll inertia from undoing the jump.
			Canvas.ForceUpdateCanvases();
			var contentRect = GetComponentInParent<VerticalLayoutGroup>().GetComponent<RectTransform>();
			var scrollRect = GetComponentInParent<ScrollRect>();
			scrollRect.StopMovement();
			// Works in the scroll rect's local space. It is the content's y minus this element's
			// y, minus a 4-unit margin. For example, content at 100 and element at -250 gives 100
			// + 250 - 4 = 346.
			var offset = scrollRect.transform.InverseTransformPoint(contentRect.position).y - scrollRect.transform.InverseTransformPoint(this.transform.position).y - 4f;
			contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, offset);
		}
	}
}
