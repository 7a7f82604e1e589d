using System;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lend of one lender class in the lend panel, with the buttons of its state: unlock the
/// class; answer a lender's offer (lend at the interest rate the chart shows now, or send the
/// lender away at a loss of popularity); collect the interest of a running lend; see the end of
/// a lend, repaid or defaulted.
/// </summary>
public class LendRecordElementView : TTB.Views.BaseElementView
{
    /// <summary>
    /// The button index handed to the click callback.
    /// </summary>
    private const int UnlockButtonIndex = 0;
    private const int AcceptButtonIndex = 1;
    private const int RejectButtonIndex = 2;
    private const int CollectButtonIndex = 3;
    private const int ResultButtonIndex = 4;

    public Text ClassNameText;

    public GameObject LockedContainer;
    public Text ClassDescriptionText;
    public Text UnlockCostText;
    public Image UnlockCurrencyIcon;

    public GameObject WaitContainer;
    public Text NextLenderTimeText;

    public GameObject LenderContainer;
    public Image LenderHead;
    public Image LenderBody;
    public Text LenderNameText;
    public Text LenderDialogText;
    public Text LendAmountText;
    public Image LendCurrencyIcon;
    public Text InterestRateText;
    public Text InterestText;
    public Text PeriodText;

    public GameObject OfferContainer;

    public GameObject CollectingContainer;
    public Text CollectAmountText;
    public Text CollectedAmountText;
    public Text RemainTimeText;
    public Text NextCollectTimeText;

    public GameObject ResultContainer;

    public UserLendRecord UserLendRecord { get; set; }

    private Action<int, LendRecordElementView> _clickCB;
    private int _lenderId;

    /// <summary>
    /// clickCB is told which button was pressed, after the press was handled.
    /// </summary>
    public void Init(UserLendRecord userLendRecord, Action<int, LendRecordElementView> clickCB)
    {
        UpdateScrollRect();
        UserLendRecord = userLendRecord;
        _clickCB = clickCB;
        _lenderId = -1;
        UpdateTranslateText();
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        ClassNameText.text = UserService.GetTranslatedNewMessage(UserLendRecord.LenderClassTypeUnlock.LenderClassName);
        ClassDescriptionText.text = UserService.GetTranslatedNewMessage(UserLendRecord.LenderClassTypeUnlock.LenderClassDescription);
        _lenderId = -1;
        Refresh();
    }

    /// <summary>
    /// Shows the container of the record's state and fills it; the panel calls it on each tick
    /// of the lend chart.
    /// </summary>
    public void Refresh()
    {
        var state = UserLendRecord.State;
        var offer = state == UserLendRecord.LendRecordState.WaitForAccept;
        var collecting = state == UserLendRecord.LendRecordState.Collecting;
        var result = state == UserLendRecord.LendRecordState.Result;

        LockedContainer.SetActive(UserLendRecord.IsLocked);
        WaitContainer.SetActive(state == UserLendRecord.LendRecordState.WaitForNextLender);
        LenderContainer.SetActive(offer || collecting || result);
        OfferContainer.SetActive(offer);
        CollectingContainer.SetActive(collecting || result);
        ResultContainer.SetActive(result);

        if (UserLendRecord.IsLocked)
        {
            UnlockCostText.text = Converters.ShortenNumberText(UserLendRecord.LenderClassTypeUnlock.RequirementAmount);
            UnlockCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserLendRecord.LenderClassTypeUnlock.RequirementType));
        }
        else if (state == UserLendRecord.LendRecordState.WaitForNextLender)
        {
            NextLenderTimeText.text = Converters.UnitTimerText((int)Mathf.Max(0f, UserLendRecord.CoolDown), true, 2);
        }

        if (offer || collecting || result)
        {
            UpdateLender();
            LendAmountText.text = Converters.ShortenNumberText(UserLendRecord.LendAmount);
            LendCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserLendRecord.LendCurrency));
            // The period: PeriodCount payments, one each (shortened) return period.
            PeriodText.text = string.Format("{0} x {1}", UserLendRecord.PeriodCount, Converters.UnitTimerText((int)(UserLendRecord.TotalPeriod / Mathf.Max(1, UserLendRecord.PeriodCount)), true, 2));
            ChartUpdated();
        }

        if (collecting || result)
        {
            CollectAmountText.text = Converters.ShortenNumberText(UserLendRecord.CollectAmount);
            CollectedAmountText.text = Converters.ShortenNumberText(UserLendRecord.CollectedAmount);
            RemainTimeText.text = Converters.UnitTimerText((int)Mathf.Max(0f, UserLendRecord.CoolDown), true, 2);
            NextCollectTimeText.text = Converters.UnitTimerText((int)Mathf.Max(0f, UserLendRecord.NextCollectTime), true, 2);
        }
    }

    /// <summary>
    /// An offer pays the interest rate the chart stands at now, so its figures and the lender's
    /// borrow dialogue follow the chart; an accepted lend keeps the rate it was accepted at.
    /// </summary>
    public void ChartUpdated()
    {
        if (!LenderContainer.activeSelf)
        {
            return;
        }
        var rate = UserLendRecord.State == UserLendRecord.LendRecordState.WaitForAccept
            ? UserService.GetCurrentInterestRate()
            : UserLendRecord.TargetInterest + UserLendRecord.ExtraInterestRate;
        InterestRateText.text = rate + "%";
        // Interest of one payment, as UserLendRecord.Interest counts it.
        InterestText.text = Converters.ShortenNumberText((long)(UserLendRecord.LendAmount * rate / 100f));
        LenderDialogText.text = UserService.GetLenderDialogText(UserLendRecord.LenderId, "BorrowDialogue")
            .Replace("[AMOUNT]", Converters.ShortenNumberText(UserLendRecord.LendAmount)).Replace("[PERCENTAGE]", rate.ToString());
    }

    /// <summary>
    /// The lender's sprites and name are set again only when another lender comes.
    /// </summary>
    private void UpdateLender()
    {
        if (_lenderId == UserLendRecord.LenderId)
        {
            return;
        }
        _lenderId = UserLendRecord.LenderId;
        var userLender = UserService.GetUserLender(UserLendRecord.LenderId);
        if (userLender == null || userLender.Lender == null)
        {
            LenderNameText.text = string.Empty;
            LenderDialogText.text = string.Empty;
            return;
        }
        LenderNameText.text = UserService.GetTranslatedNewMessage(userLender.Lender.LenderName);
        LenderHead.sprite = ViewManager.GetLenderHeadSprite(userLender.Lender);
        LenderBody.sprite = ViewManager.GetLenderBodySprite(userLender.Lender);
        CommonUIFunction.AdjustTraderHeadImage(LenderHead, 0);
        CommonUIFunction.AdjustTraderBodyImage(LenderBody, 0);
    }

    public void OnUnlockButtonClick()
    {
        if (UserService.UnlockLenderClass(UserLendRecord.LenderClassType))
        {
            SoundManager.PlayButtonBuy();
            AfterClick(UnlockButtonIndex);
        }
    }

    /// <summary>
    /// The lender's request opens in ConfirmLendPanelView, where the player lends at the chart's
    /// rate of now or not.
    /// </summary>
    public void OnAcceptButtonClick()
    {
        if (UserLendRecord.State != UserLendRecord.LendRecordState.WaitForAccept)
        {
            return;
        }
        SoundManager.PlayButtonGeneral();
        ViewManager.ConfirmLendPanelView.Show(true);
        ViewManager.ConfirmLendPanelView.Init(UserLendRecord);
        AfterClick(AcceptButtonIndex);
    }

    public void OnRejectButtonClick()
    {
        if (UserLendRecord.State != UserLendRecord.LendRecordState.WaitForAccept)
        {
            return;
        }
        SoundManager.PlayButtonGeneral();
        UserService.RejectLendRecord(UserLendRecord);
        AfterClick(RejectButtonIndex);
    }

    public void OnCollectButtonClick()
    {
        if (UserLendRecord.CollectAmount <= 0)
        {
            return;
        }
        SoundManager.PlayButtonBuy();
        UserService.CollectLendRecordInterest(UserLendRecord);
        AfterClick(CollectButtonIndex);
    }

    /// <summary>
    /// The end of the lend opens in LendResultPanelView: repaid, or defaulted and handed to the
    /// debt collector.
    /// </summary>
    public void OnResultButtonClick()
    {
        if (UserLendRecord.State != UserLendRecord.LendRecordState.Result)
        {
            return;
        }
        SoundManager.PlayButtonGeneral();
        ViewManager.LendResultPanelView.Show(true);
        ViewManager.LendResultPanelView.Init(UserLendRecord);
        AfterClick(ResultButtonIndex);
    }

    private void AfterClick(int btnIndex)
    {
        Refresh();
        if (_clickCB != null)
        {
            _clickCB(btnIndex, this);
        }
    }
}
