/*
 * Shows one investment offer from a trader, either a buy recommendation or a sell recommendation.
 * The view is chosen by the string ActionType. Init pauses the investment, fills either the buy or
 * the sell container, sets up the action buttons and the trader's speech line, and in buy mode
 * starts a polling loop. While the loop runs, the buy button's look keeps up with the player's
 * money. Profit checks everywhere subtract Debit, but only for margin investments. The click
 * handlers pass the action to UserService and close the panel, and Close unpauses the investment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melsatra.FacebookService;
using Melsatra;

namespace TTB.Views
{
	public class TraderInvestmentPanelView : BasePanelView
	{
		public Image TraderBubbleArrow;
		public Image TraderBubble;
		public Text TraderDialogText;
		public Image InvestmentTypeBg;
		public Image InvestmentIcon;
		public Text InvestmentNameText;

		public GameObject BuyContainer;
		public Image BuyCurrencyIcon;
		public Image TargetCurrencyIcon;
		public Text BuyCurrencyText;
		public Text TargetCurrencyText;
		public Text ShareOfferText;
		public Text TargetProfitText;
		public Text AccuracyText;

		public GameObject SellContainer;
		public Text SellTitleText; 
		public Image SellBuyCurrencyIcon;
		public Image SellCurrencyIcon;
		public Text SellBuyCurrencyText;
		public Text SellCurrencyText;

		public Button RejectButton;
		public Button BuyButton;
		public Text BuyText;
		public Image BuyButtonIcon;
		public Image BuyBackground;
		public Text BuyButtonText;
		public Button RecoverButton;
		public Text RecoverGemText;
		public Button SellButton;
		public Button ShareButton;

		/// <summary>
		/// The gem cost of a recovery, worked out in Init and reused by OnRecoverButtonClick.
		/// </summary>
		int _recoverGemAmount;
		bool _canSpendBuy;

		public TTB.Business.UserTraderInvestment UserTraderInvestment { get; set; }
		public TTB.Business.UserTrader UserTrader { get; set; }

		public virtual void Init(TTB.Business.UserTraderInvestment userTraderInvestment)
		{
			UserTraderInvestment = userTraderInvestment;
			// The investment stays paused while the panel is open. Close sets Paused back to
			// false.
			UserTraderInvestment.Paused = true;

			UserTrader = UserService.GetUserTraderBySpot(UserTraderInvestment.Spot);
			ViewManager.CharacterListView.ShowRenderTrader(UserTrader.TraderId, UserTrader.Trader.Body, "StandIdle", new Vector3(0f, 180f, 0f));
			InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(UserTraderInvestment.TraderInvestment.Icon);
			InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserTraderInvestment.TraderInvestment.InvestmentType.ToLower());
			InvestmentNameText.text = UserService.GetTranslatedNewMessage(UserTraderInvestment.TraderInvestment.Tid);
			BuyButtonIcon.sprite = BuyCurrencyIcon.sprite = SellBuyCurrencyIcon.sprite = SellCurrencyIcon.sprite = 
				TargetCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(userTraderInvestment.TraderInvestment.CurrencyType));
			if (UserTraderInvestment.ActionType == "BuyRecommend")
			{
				BuyContainer.SetActive(true);
				SellContainer.SetActive(false);
				BuyCurrencyText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalBuyPrice);
				TargetCurrencyText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalTargetPrice);
				// Expected profit is the target minus the buy price minus the margin debit. For
				// example, target 1500, buy 1000 and debit 200 show 300, followed by the target
				// percentage cut to an integer.
				TargetProfitText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalTargetPrice - UserTraderInvestment.TotalBuyPrice - (long)(UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal ? UserTraderInvestment.Debit : 0)) + " " +
					"(+" + ((int)UserTraderInvestment.TargetPercentage) + "%)";
				ShareOfferText.text = (UserTraderInvestment.LotCount * UserTraderInvestment.TraderInvestment.Lot).ToString();
				AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100) + "%";	
				// The refresh loop is started only in buy mode, where the buy button is visible.
				StartCoroutine(UpdateInfo());
			}
			else
			{
				BuyContainer.SetActive(false);
				SellContainer.SetActive(true);

				var debit = UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal ? UserTraderInvestment.Debit : 0;
				// Realised result of the whole position. Zero or less uses the loss text with the
				// absolute value, so a result of 0 reads as a loss of 0.
				var profit = UserTraderInvestment.TotalSellPrice - UserTraderInvestment.TotalBuyPrice - (long)debit;
				var profitText = UserService.GetTranslatedNewMessage("UI_TraderInvestment_Profit");
				var lostText = UserService.GetTranslatedNewMessage("UI_TraderInvestment_Lost");

				// For currencies other than Coin and Gem, the title text is left unchanged.
				if (UserTraderInvestment.TraderInvestment.CurrencyType == TTB.Business.CurrencyType.Coin)
				{
					SellTitleText.text = (profit > 0 ? 
						profitText + "<color=#a7ff49> $" + (Converters.ShortenNumberText(profit)) + ".</color>" : 
						lostText + "<color=red> $" + (Converters.ShortenNumberText(System.Math.Abs(profit))) + ".</color>");
				}
				else if (UserTraderInvestment.TraderInvestment.CurrencyType == TTB.Business.CurrencyType.Gem)
				{
					SellTitleText.text = (profit > 0 ? 
						profitText + "<color=#a7ff49> " + (Converters.ShortenNumberText(profit)) + " " + UserService.GetTranslatedNewMessage(TTB.Business.CurrencyType.GetKey(TTB.Business.CurrencyType.Gem)) + ".</color>" : 
						lostText + "<color=red> " + (Converters.ShortenNumberText(System.Math.Abs(profit))) + " " + UserService.GetTranslatedNewMessage(TTB.Business.CurrencyType.GetKey(TTB.Business.CurrencyType.Gem)) + ".</color>");
				}

				SellBuyCurrencyText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalBuyPrice); 
				// Here a result of exactly 0 counts as non-negative and turns green, even though
				// the title uses the loss text.
				SellCurrencyText.text = profit >= 0 ?
										"<color=green>" + Converters.ShortenNumberText(UserTraderInvestment.TotalSellPrice) + "</color>" :
										"<color=red>" + Converters.ShortenNumberText(UserTraderInvestment.TotalSellPrice) + "</color>";
			}

			BuyButton.gameObject.SetActive(UserTraderInvestment.ActionType == "BuyRecommend");
			BuyButtonText.text = Converters.ShortenNumberText(UserTraderInvestment.TotalBuyPrice);
			RejectButton.gameObject.SetActive(userTraderInvestment.ActionType == "BuyRecommend");
			if (UserTraderInvestment.ActionType == "SellRecommend")
			{
				SellButton.gameObject.SetActive(true);

				var debit = UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal ? UserTraderInvestment.Debit : 0;
				// Show recover
				RecoverButton.gameObject.SetActive(UserTraderInvestment.SellPrice < UserTraderInvestment.BuyPrice + debit &&
													UserTraderInvestment.TraderInvestment.CurrencyType == TTB.Business.CurrencyType.Coin);
				_recoverGemAmount = userTraderInvestment.TraderInvestmentConfig.RecoverGem;
				if (UserService.IsUserBuffExist(TTB.Business.UserBuffType.GemRecoverReduce))
					_recoverGemAmount = (int)(_recoverGemAmount * UserService.GetDailyBonusSkillAmount(501));
				RecoverGemText.text = _recoverGemAmount.ToString();
				// The sell button moves 41 units right to make room when the recover button is
				// shown. Otherwise it sits at x 0.
				SellButton.GetComponent<RectTransform>().anchoredPosition = RecoverButton.gameObject.activeSelf ? new Vector2(41f, -2f) : new Vector2(0f, -2f);
			}
			else
			{
				SellButton.gameObject.SetActive(false);
				RecoverButton.gameObject.SetActive(false);
			}
			UpdateTraderDialog(UserTrader);

			// The share button is always hidden on Init.
			ShareButton.gameObject.SetActive(false);

			InvokeCommitDatabase();
			UpdateTranslateText();
		}

		/// <summary>
		/// Re-checks affordability every 0.2 seconds. It stops only when the coroutine ends, for
		/// example when the panel's GameObject is deactivated or destroyed.
		/// </summary>
		IEnumerator UpdateInfo()
		{
			while (true)
			{
				UpdateButtonBackground();
				yield return new WaitForSeconds(0.2F);
			}
		}

		/// <summary>
		/// Profit or loss dialog is chosen from the per-unit prices, a margin trade's debit counted.
		/// </summary>
		public void UpdateTraderDialog(TTB.Business.UserTrader userTrader)
		{
			// If ActionType is neither recommendation, the key stays null and the previous dialog
			// text is kept.
			string dialogKey = null;
			if (UserTraderInvestment.ActionType == "BuyRecommend")
			{
				dialogKey = TTB.Business.TraderDialogType.GetDialogKey(userTrader.TraderId, TTB.Business.TraderDialogType.Buy);
			}
			else if (UserTraderInvestment.ActionType == "SellRecommend")
			{
				if (UserTraderInvestment.SellPrice > UserTraderInvestment.BuyPrice + (UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal ? UserTraderInvestment.Debit : 0))
				{
					dialogKey = TTB.Business.TraderDialogType.GetDialogKey(userTrader.TraderId, TTB.Business.TraderDialogType.SellProfit);
				}
				else
				{
					dialogKey = TTB.Business.TraderDialogType.GetDialogKey(userTrader.TraderId, TTB.Business.TraderDialogType.SellLoss);
				}
			}

			if (dialogKey != null)
			{
				TraderDialogText.text = UserService.GetTranslatedNewMessage(dialogKey);
			}
		}

		/// <summary>
		/// Stretches Line from pointA towards pointB: its length is the distance, its thickness is
		/// 3, its pivot is the left middle, and it is turned by atan2. For example, A (0,0) to B
		/// (3,4) gives length 5 at about 53.13 degrees.
		/// </summary>
		public void SetLine(Image Line, Vector3 pointA, Vector3 pointB)
		{
			Vector3 difference = pointB - pointA;
			RectTransform rect = Line.rectTransform;
			rect.sizeDelta = new Vector2(difference.magnitude, 3f);
			rect.pivot = new Vector2(0f, .5f);
			rect.localPosition = pointA;
			float angle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
			rect.rotation = Quaternion.Euler(0, 0, angle);
		}

		public void UpdateButtonBackground()
		{
			// Check can invest
			if (UserTraderInvestment.TraderInvestment.CurrencyType == TTB.Business.CurrencyType.Coin)
			{
				// Only coin offers are checked against the balance.
				_canSpendBuy = UserService.CanSpendCurrency(TTB.Business.CurrencyType.Coin, UserTraderInvestment.TotalBuyPrice);
			}
			else
			{
				// Gem offers always look affordable. OnBuyButtonClick sends the player to the
				// store if the gems are short.
				_canSpendBuy = true;
			}

			string BuyButtonString = UserService.GetTranslatedNewMessage("UI_Btn_SmallBuy");
			BuyText.text = _canSpendBuy ? BuyButtonString : "<color=#666666>" + BuyButtonString + "</color>";
			BuyBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_normal_blue") : ViewManager.UIAtlas.GetSprite("button_normal_grey");
		}

		public void OnRejectButtonClick()
		{
			if (UserTraderInvestment.ActionType == "BuyRecommend")
			{
				SoundManager.PlayButtonNegative();
				UserService.RejectBuyTraderInvestment(UserTraderInvestment);
			}
			else
			{
				Debug.Log("something went wrong!");
			}
			Close();
		}

		public void OnBuyButtonClick()
		{
			if (UserTraderInvestment.ActionType == "BuyRecommend")
			{
				if (UserService.CanSpendCurrency(UserTraderInvestment.TraderInvestment.CurrencyType, UserTraderInvestment.TotalBuyPrice))
				{
					SoundManager.PlayButtonBuy();
					// Close runs before the purchase, so the investment is unpaused and the
					// subscriptions are cleared first.
					Close();
					UserService.BuyTraderInvestment(UserTraderInvestment);
					UserService.CheckFinishTutorial("TraderInvestmentBuyButton");
					TapjoyManager.TrackTutorialEventOnce("tutorial_step_036_tapbuy");
				}
				else if (UserTraderInvestment.TraderInvestment.CurrencyType == TTB.Business.CurrencyType.Gem)
				{
					SoundManager.PlayButtonGeneral();
					ViewManager.CurrencyStorePanelView.Show();
					ViewManager.CurrencyStorePanelView.Init(TTB.Business.CurrencyType.Gem, UserTraderInvestment.TotalBuyPrice);
				}
			}
			else
			{
				Debug.Log("something went wrong!");
			}
		}

		public void OnRecoverButtonClick()
		{
			if (UserTraderInvestment.ActionType == "SellRecommend")
			{
				var trader = UserService.GetUserTraderBySpot(UserTraderInvestment.Spot);
				if (UserService.CanSpendCurrency(TTB.Business.CurrencyType.Gem, _recoverGemAmount))
				{
					SoundManager.PlayButtonGem();
					Close();
					UserService.RecoverTraderInvestment(UserTraderInvestment, _recoverGemAmount);
				}
				else
				{
					// Opens the store with the gem amount needed for recovery.
					ViewManager.CurrencyStorePanelView.Show();
					ViewManager.CurrencyStorePanelView.Init(TTB.Business.CurrencyType.Gem, _recoverGemAmount);
				}
			}
			else
			{
				Debug.Log("something went wrong!");
			}
		}

		public void OnSellButtonClick()
		{
			if (UserTraderInvestment.ActionType == "SellRecommend")
			{
				// The coin or gem effect plays only when the per-unit sell price beats the buy
				// price plus the margin debit.
				if (UserTraderInvestment.SellPrice > UserTraderInvestment.BuyPrice + (UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal ? UserTraderInvestment.Debit : 0))
				{
					if (UserTraderInvestment.TraderInvestment.CurrencyType == TTB.Business.CurrencyType.Coin)
					{
						EffectManager.MassiveCoinEffect();
					}
					else if (UserTraderInvestment.TraderInvestment.CurrencyType == TTB.Business.CurrencyType.Gem)
					{
						EffectManager.MassiveGemEffect();
					}
				}
				SoundManager.PlayButtonSell();
				Close();
				UserService.SellTraderInvestment(UserTraderInvestment);

				// The || stops early, so the margin tutorial is only tried when the first dialog
				// does not start. If either one starts, every panel is closed.
				if (UserService.CheckStartTutorial("PlayerInvestmentMenuDialog") || UserService.CheckStartTutorial("JapanMargineTradeFinishDialog"))
				{
					ViewManager.CloseAllPanel();
					if (UserService.IsTutorialStarted("PlayerInvestmentMenuDialog"))
					{
						TapjoyManager.TrackTutorialEventOnce("tutorial_step_041_nowletssee");
					}
				}
			}
			else
			{
				Debug.Log("something went wrong!");
			}
		}

		FacebookService _FacebookService;
		/// <summary>
		/// Resolved through SC on first access and cached for later calls.
		/// </summary>
		protected FacebookService FacebookService
		{
			get
			{
				if (_FacebookService == null)
				{
					_FacebookService = SC.Resolve<FacebookService>();
				}
				return _FacebookService;
			}
		}
		public void OnShareButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			string shareTitle;
			string shareDescription;
			var link = AppsFlyerService.TTBTrackingLinkURL;
			var imageURL = "http://cdn.example/facebook_img/";

			var debit = UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal ? (long)UserTraderInvestment.Debit : 0;
			var investment = UserTraderInvestment.TotalBuyPrice + debit;
			// The absolute result of the whole position, debit included, so losses also give a
			// positive amount for the text.
			var profit = Math.Abs(UserTraderInvestment.TotalSellPrice - investment);
			var traderName = UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
			var profitString = Converters.ShortenNumberText(profit);

			// The success or failure text is chosen from per-unit prices, and breaking even counts
			// as success.
			if (UserTraderInvestment.SellPrice >= UserTraderInvestment.BuyPrice + debit)
			{
				shareTitle = "Bravo [TRADER_NAME] just made me $[AMOUNT] PROFIT!!!";
				shareTitle = shareTitle.Replace("[TRADER_NAME]", traderName);
				shareTitle = shareTitle.Replace("[AMOUNT]", profitString);
				shareDescription = "I bet your traders can't make as much PROFIT even if you played Tap Tap Trillionaire RIGHT NOW.";
				imageURL = imageURL + "success_" + (UserService.UserPlayer.IsMale() ? "m.png" : "f.png");
			}
			else
			{
				shareTitle = "[TRADER_NAME] just lost me $[AMOUNT]...";
				shareTitle = shareTitle.Replace("[TRADER_NAME]", traderName);
				shareTitle = shareTitle.Replace("[AMOUNT]", profitString);
				shareDescription = "Play Tap Tap Trillionaire NOW to help me FIRE [TRADER_NAME]!";
				shareDescription = shareDescription.Replace("[TRADER_NAME]", traderName);
				// The failure image is chosen by trader id, while the success image is chosen by
				// the player's gender.
				imageURL = imageURL + "fail_" + UserTrader.TraderId.ToString() + ".png";
			}
			Debug.Log("share title:" + shareTitle);
			Debug.Log("share description:" + shareDescription);
			Debug.Log("image:" + imageURL);

			if (!FacebookService.IsFacebookLogined())
			{
				Debug.Log("login and grant permission");
				// When not logged in, the share happens inside the login callback, and only if
				// login succeeded.
				FacebookService.FacebookLogin(
					new Action<bool>(
						(flag) =>
						{
							Debug.Log("share - 1");
							if (flag == true)
							{
								FacebookService.Share(shareTitle, shareDescription, "MELSATRA.CO", link, imageURL);
							}
						}
					)
				);
			}
			else 
			{
				Debug.Log("share - 2");

				FacebookService.Share(shareTitle, shareDescription, "MELSATRA.CO", link, imageURL);
			}

			// Records both tutorial events, the second with an extra argument of 0.
			// OnCloseButtonClick uses the reverse pairing.
			TapjoyManager.TrackTutorialEventOnce("tutorial_step_039_tapfbshare");
			TapjoyManager.TrackTutorialEventOnce("tutorial_step_040_tapokay", 0);
		}

		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close();
			TapjoyManager.TrackTutorialEventOnce("tutorial_step_040_tapokay");
			TapjoyManager.TrackTutorialEventOnce("tutorial_step_039_tapfbshare", 0);
		}

		/// <summary>
		/// Every exit path comes through here, so the investment always leaves the paused state
		/// when the panel closes.
		/// </summary>
		public override void Close(bool transition = true)
		{
			UserTraderInvestment.Paused = false;
			ClearDisposables();
			base.Close(transition);
		}
	}
}
