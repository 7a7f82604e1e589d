using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// After a lender defaults: the debt collector recovers the lent amount for a fee (the
    /// recover price of the lend's interest row), or the player writes the loan off and keeps
    /// only the interest not yet collected.
    /// </summary>
    public class ConfirmDebtPanelView : BasePanelView
    {
        public Image CollectorHeadImage;
        public Image CollectorBodyImage;
        public Text LendAmountText;
        public Image LendCurrencyIcon;
        public Text RecoverCostText;
        public Image RecoverCurrencyIcon;
        public Image PayBackground;
        public GameObject PayButton;

        public UserLendRecord UserLendRecord { get; set; }

        private InterestDefaultConfig _interestDefaultConfig;

        public void Init(UserLendRecord ulr)
        {
            UserLendRecord = ulr;
            var lender = UserService.GetUserLender(ulr.LenderId).Lender;
            _interestDefaultConfig = UserService.GetInterestDefaultConfig(lender.LenderClassType, lender.LendPeriod, ulr.TargetInterest);

            var heads = UserService.GetDebtCollectorAnimationSpriteName(true);
            var bodies = UserService.GetDebtCollectorAnimationSpriteName(false);
            CollectorHeadImage.sprite = ViewManager.MapAtlas.GetSprite(heads[heads.Length - 1]);
            CollectorBodyImage.sprite = ViewManager.MapAtlas.GetSprite(bodies[bodies.Length - 1]);
            LendAmountText.text = Converters.ShortenNumberText(ulr.LendAmount);
            LendCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(ulr.LendCurrency));

            // Without a recover price for the lend's rate the loan can only be written off.
            PayButton.SetActive(_interestDefaultConfig != null);
            if (_interestDefaultConfig != null)
            {
                RecoverCostText.text = Converters.ShortenNumberText(_interestDefaultConfig.RecoverAmount);
                RecoverCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(_interestDefaultConfig.RecoverCurrency));
                PayBackground.sprite = ViewManager.UIAtlas.GetSprite(UserService.CanSpendCurrency(_interestDefaultConfig.RecoverCurrency, _interestDefaultConfig.RecoverAmount) ? "button_menu_blue" : "button_menu_grey");
            }

            UpdateTranslateText();
        }

        /// <summary>
        /// Pays the fee and the loan comes back as if repaid; too few gems opens the gem store.
        /// </summary>
        public void OnPayButtonClick()
        {
            var ulr = UserLendRecord;
            if (ulr == null || _interestDefaultConfig == null || ulr.State != UserLendRecord.LendRecordState.Result)
            {
                return;
            }
            if (UserService.CanSpendCurrency(_interestDefaultConfig.RecoverCurrency, _interestDefaultConfig.RecoverAmount))
            {
                SoundManager.PlayButtonGem();
                UserService.SpendCurrency(_interestDefaultConfig.RecoverCurrency, _interestDefaultConfig.RecoverAmount);
                UserService.LendSuccessResult(ulr);
                Close();
            }
            else if (_interestDefaultConfig.RecoverCurrency == CurrencyType.Gem)
            {
                ViewManager.CurrencyStorePanelView.Show(true);
                ViewManager.CurrencyStorePanelView.Init(CurrencyType.Gem, _interestDefaultConfig.RecoverAmount);
            }
            else
            {
                SoundManager.PlayButtonNegative();
            }
        }

        /// <summary>
        /// Writes the loan off: the lent amount is lost.
        /// </summary>
        public void OnGiveUpButtonClick()
        {
            var ulr = UserLendRecord;
            if (ulr == null || ulr.State != UserLendRecord.LendRecordState.Result)
            {
                return;
            }
            SoundManager.PlayButtonNegative();
            UserService.LendFailResult(ulr);
            Close();
        }
    }
}
