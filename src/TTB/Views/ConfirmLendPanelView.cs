using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// A lender's request, before the player lends: the amount, the interest at today's rate,
    /// the number of payments and the risk that the lender defaults. Lending fixes that rate and
    /// risk on the record.
    /// </summary>
    public class ConfirmLendPanelView : BasePanelView
    {
        public Text LenderNameText;
        public Text DialogText;
        public Image LenderHeadImage;
        public Image LenderBodyImage;
        public Text LendAmountText;
        public Image CurrencyIcon;
        public Text InterestRateText;
        public Text InterestText;
        public Text PeriodCountText;
        public Text DefaultRateText;
        public Image LendBackground;

        public UserLendRecord UserLendRecord { get; set; }

        private int _interestRate;
        private float _defaultRate;

        /// <summary>
        /// The rate comes from the lend chart and the risk is rolled now, so both stay as shown
        /// while the panel is open.
        /// </summary>
        public void Init(UserLendRecord ulr)
        {
            UserLendRecord = ulr;
            _interestRate = UserService.GetCurrentInterestRate();
            _defaultRate = UserService.GetDefaultRate(ulr.LenderId);

            var lender = UserService.GetUserLender(ulr.LenderId).Lender;
            LenderHeadImage.sprite = ViewManager.GetLenderHeadSprite(lender);
            LenderBodyImage.sprite = ViewManager.GetLenderBodySprite(lender);
            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(ulr.LendCurrency));
            LendAmountText.text = Converters.ShortenNumberText(ulr.LendAmount);
            InterestRateText.text = _interestRate + "%";
            // Each payment is the rate's percent of the lent amount, as UserLendRecord.Interest.
            InterestText.text = "+" + Converters.ShortenNumberText((long)(ulr.LendAmount * (_interestRate + ulr.ExtraInterestRate) / 100f));
            PeriodCountText.text = ulr.PeriodCount.ToString();
            DefaultRateText.text = Converters.FloatText(_defaultRate * 100f) + "%";
            LendBackground.sprite = ViewManager.UIAtlas.GetSprite(UserService.CanSpendCurrency(ulr.LendCurrency, ulr.LendAmount) ? "button_menu_blue" : "button_menu_grey");

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (UserLendRecord != null)
            {
                var lender = UserService.GetUserLender(UserLendRecord.LenderId).Lender;
                LenderNameText.text = UserService.GetTranslatedNewMessage(lender.LenderName);
                DialogText.text = UserService.GetLenderDialogText(lender.LenderId, LendDialogTextType.BorrowDialogue)
                    .Replace("[AMOUNT]", Converters.ShortenNumberText(UserLendRecord.LendAmount))
                    .Replace("[PERCENTAGE]", _interestRate.ToString());
            }
        }

        /// <summary>
        /// Lends when the player holds the amount; too few gems opens the gem store.
        /// </summary>
        public void OnLendButtonClick()
        {
            var ulr = UserLendRecord;
            if (ulr == null || ulr.State != UserLendRecord.LendRecordState.WaitForAccept)
            {
                return;
            }
            if (UserService.CanSpendCurrency(ulr.LendCurrency, ulr.LendAmount))
            {
                SoundManager.PlayButtonBuy();
                ulr.TargetInterest = _interestRate;
                ulr.DefaultRate = _defaultRate;
                UserService.AcceptLendRecord(ulr);
                InvokeCommitDatabase();
                Close();
            }
            else if (ulr.LendCurrency == CurrencyType.Gem)
            {
                ViewManager.CurrencyStorePanelView.Show(true);
                ViewManager.CurrencyStorePanelView.Init(CurrencyType.Gem, ulr.LendAmount);
            }
            else
            {
                SoundManager.PlayButtonNegative();
            }
        }

        /// <summary>
        /// Turning a lender down costs popularity; the next one comes after a wait.
        /// </summary>
        public void OnRejectButtonClick()
        {
            if (UserLendRecord == null || UserLendRecord.State != UserLendRecord.LendRecordState.WaitForAccept)
            {
                return;
            }
            SoundManager.PlayButtonNegative();
            UserService.RejectLendRecord(UserLendRecord);
            InvokeCommitDatabase();
            Close();
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
