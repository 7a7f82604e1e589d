/*
 * Extends the investment panel for margin trades by adding the borrowed amount (Debit) and a
 * confirmation alert before buying. The alert can be turned off for good through a toggle stored
 * in UserService. Its handlers also move the margin-trade tutorial steps forward.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
	public class TraderInvestmentMarginalPanelView : TraderInvestmentPanelView
	{
		public Image BorrowDebitCurrencyIcon;
		public Text BorrowDebitCurrencyText;
		public Image SellDebitCurrencyIcon;
		public Text SellDebitCurrencyText;
		public GameObject PanelAlert;
		public Toggle ToggleDontShowAgain;

		/// <summary>
		/// The alert is hidden before base.Init. The icon copy must come after base.Init, because
		/// the base sets BuyCurrencyIcon to the investment's currency icon there.
		/// </summary>
		public override void Init(Business.UserTraderInvestment userTraderInvestment)
		{
			PanelAlert.gameObject.SetActive(false);
			base.Init(userTraderInvestment);

			if (BorrowDebitCurrencyIcon != null && SellDebitCurrencyIcon != null)
			{
				BorrowDebitCurrencyIcon.sprite = SellDebitCurrencyIcon.sprite = BuyCurrencyIcon.sprite;
			}

			if (UserTraderInvestment.ActionType == "BuyRecommend")
			{
				if (UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal)
				{
					if (BorrowDebitCurrencyText != null)
						BorrowDebitCurrencyText.text = Converters.ShortenNumberText((long)UserTraderInvestment.Debit);
				}
			}
			else if (UserTraderInvestment.InvestmentType == (int)TTB.Business.TraderInvestmentType.Marginal)
			{
				// On the sell side the debit is shown in red with a minus sign, because it is
				// taken off the proceeds.
				SellDebitCurrencyText.text = "<color=red>-" + Converters.ShortenNumberText((long)UserTraderInvestment.Debit) + "</color>";
			}
		}

		/// <summary>
		/// When the alert is turned off, the purchase runs at once. Otherwise the alert opens and
		/// the purchase waits for OnAlertOkClick.
		/// </summary>
		public void OnMarginalBuyClick()
		{
			if (UserService.IsDontShowMarginalAlert())
			{
				OnBuyButtonClick();
			}
			else
			{
				PanelAlert.gameObject.SetActive(true);
			}

			if (UserService.IsTutorialStarted("JapanMargineTradeAcceptButton"))
			{
				UserService.CheckFinishTutorial("JapanMargineTradeAcceptButton");
				// If the alert is turned off, the confirmation tutorial step is finished instead
				// of started, because it will never appear.
				if (UserService.IsDontShowMarginalAlert())
				{
					UserService.CheckFinishTutorial("JapanMargineTradeAreYouSureButton");
				}
				else
				{
					UserService.CheckStartTutorial("JapanMargineTradeAreYouSureButton");
				}
			}
		}

		public void OnAlertOkClick()
		{
			// The toggle is read only on confirmation, so closing the alert does not save the
			// choice.
			if (ToggleDontShowAgain.isOn) UserService.SetDontShowMarginalAlert();
			if (UserService.IsTutorialStarted("JapanMargineTradeAreYouSureButton"))
			{
				UserService.CheckFinishTutorial("JapanMargineTradeAreYouSureButton");
			}

			OnBuyButtonClick();
		}

		/// <summary>
		/// Only hides the alert. No purchase is made.
		/// </summary>
		public void OnCloseAlertClick()
		{
			PanelAlert.gameObject.SetActive(false);
		}
	}
}
