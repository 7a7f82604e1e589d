using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One lender class in the loan menu: its lender and lend of the moment, at a glance. The menu
/// refreshes the rows on each tick of the lend chart; a tap opens the lend panel, where the
/// lends are handled.
/// </summary>
public class LoanElementView : TTB.Views.BaseElementView
{
    public Text ClassNameText;
    public Text LenderNameText;
    public Image LenderHead;
    public Image LenderBody;
    public GameObject LockedContainer;
    public Text LockedText;
    public GameObject LendContainer;
    public Text LendAmountText;
    public Image LendCurrencyIcon;
    public Text CollectAmountText;
    public Text RemainTimeText;
    /// <summary>
    /// Shown while there is something to do in the lend panel: an offer to answer, interest to
    /// collect or a result to see.
    /// </summary>
    public GameObject AttentionMark;

    public UserLendRecord UserLendRecord { get; set; }

    private int _lenderId;

    public void Init(UserLendRecord userLendRecord)
    {
        UpdateScrollRect();
        UserLendRecord = userLendRecord;
        _lenderId = -1;
        UpdateTranslateText();
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        ClassNameText.text = UserService.GetTranslatedNewMessage(UserLendRecord.LenderClassTypeUnlock.LenderClassName);
        LockedText.text = UserService.GetTranslatedNewMessage("UI_Btn_Locked");
        _lenderId = -1;
        Refresh();
    }

    /// <summary>
    /// The lender shows while one offers or holds a lend; the amounts while a lend runs.
    /// </summary>
    public void Refresh()
    {
        var state = UserLendRecord.State;
        var hasLender = state == UserLendRecord.LendRecordState.WaitForAccept || state == UserLendRecord.LendRecordState.Collecting || state == UserLendRecord.LendRecordState.Result;
        var lending = state == UserLendRecord.LendRecordState.Collecting || state == UserLendRecord.LendRecordState.Result;

        LockedContainer.SetActive(UserLendRecord.IsLocked);
        LendContainer.SetActive(hasLender);
        LenderHead.gameObject.SetActive(hasLender);
        LenderBody.gameObject.SetActive(hasLender);
        AttentionMark.SetActive(state == UserLendRecord.LendRecordState.WaitForAccept || state == UserLendRecord.LendRecordState.Result || (lending && UserLendRecord.CollectAmount > 0));

        if (hasLender)
        {
            UpdateLender();
            LendAmountText.text = Converters.ShortenNumberText(UserLendRecord.LendAmount);
            LendCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserLendRecord.LendCurrency));
        }
        else
        {
            LenderNameText.text = string.Empty;
        }

        CollectAmountText.gameObject.SetActive(lending);
        if (lending)
        {
            CollectAmountText.text = "+" + Converters.ShortenNumberText(UserLendRecord.CollectAmount);
        }

        // The wait for the next lender, or the time left of the running lend.
        var waiting = state == UserLendRecord.LendRecordState.WaitForNextLender || state == UserLendRecord.LendRecordState.Collecting;
        RemainTimeText.gameObject.SetActive(waiting);
        if (waiting)
        {
            RemainTimeText.text = Converters.UnitTimerText((int)Mathf.Max(0f, UserLendRecord.CoolDown), true, 2);
        }
    }

    /// <summary>
    /// The lender's sprites are set again only when another lender comes.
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
            return;
        }
        LenderNameText.text = UserService.GetTranslatedNewMessage(userLender.Lender.LenderName);
        LenderHead.sprite = ViewManager.GetLenderHeadSprite(userLender.Lender);
        LenderBody.sprite = ViewManager.GetLenderBodySprite(userLender.Lender);
        CommonUIFunction.AdjustTraderHeadImage(LenderHead, 0);
        CommonUIFunction.AdjustTraderBodyImage(LenderBody, 0);
    }

    public void OnElementClick()
    {
        SoundManager.PlayButtonGeneral();
        ViewManager.LoanPanelView.Show();
        ViewManager.LoanPanelView.Init();
    }
}
