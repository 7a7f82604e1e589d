using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// The end of a lend: the lender pays the loan back with the interest not yet collected, or
    /// defaults, and the debt collector's offer (ConfirmDebtPanelView) follows.
    /// </summary>
    public class LendResultPanelView : BasePanelView
    {
        public Text LenderNameText;
        public Text DialogText;
        public Image LenderHeadImage;
        public Image LenderBodyImage;
        public GameObject SuccessContainer;
        public GameObject FailContainer;
        public Text ReturnAmountText;
        public Image CurrencyIcon;

        public UserLendRecord UserLendRecord { get; set; }

        private bool _success;

        /// <summary>
        /// The result is rolled here (UserService.DefineLendResult); a default stays a default
        /// when the panel opens again.
        /// </summary>
        public void Init(UserLendRecord ulr)
        {
            UserLendRecord = ulr;
            _success = UserService.DefineLendResult(ulr);

            var lender = UserService.GetUserLender(ulr.LenderId).Lender;
            LenderHeadImage.sprite = ViewManager.GetLenderHeadSprite(lender);
            LenderBodyImage.sprite = ViewManager.GetLenderBodySprite(lender);
            SuccessContainer.SetActive(_success);
            FailContainer.SetActive(!_success);
            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(ulr.LendCurrency));
            // A default returns only the interest not yet collected.
            ReturnAmountText.text = "+" + Converters.ShortenNumberText(_success ? ulr.LendAmount + ulr.CollectAmount : ulr.CollectAmount);

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (UserLendRecord != null)
            {
                var lender = UserService.GetUserLender(UserLendRecord.LenderId).Lender;
                LenderNameText.text = UserService.GetTranslatedNewMessage(lender.LenderName);
                DialogText.text = UserService.GetLenderDialogText(lender.LenderId, _success ? LendDialogTextType.PaymentSuccess : LendDialogTextType.PaymentFail);
            }
        }

        /// <summary>
        /// A paid-back lend is settled now; a default goes to the debt collector, who settles it.
        /// </summary>
        public void OnConfirmButtonClick()
        {
            var ulr = UserLendRecord;
            if (ulr == null || ulr.State != UserLendRecord.LendRecordState.Result)
            {
                return;
            }
            Close();
            if (_success)
            {
                SoundManager.PlayButtonSell();
                UserService.LendSuccessResult(ulr);
            }
            else
            {
                SoundManager.PlayButtonNegative();
                ViewManager.ConfirmDebtPanelView.Show(true);
                ViewManager.ConfirmDebtPanelView.Init(ulr);
            }
        }
    }
}
