using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One lender class in the loan menu: the name of its lender and its lend of the moment, at a
/// glance. The menu refreshes the rows on each tick of the lend chart; a tap opens the lend
/// panel, where the lends are handled.
/// </summary>
public class LoanElementView : TTB.Views.BaseElementView
{
    public Text ClassNameText;
    public Text LenderNameText;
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

    private UserLendRecord UserLendRecord { get; set; }

    public void Init(UserLendRecord userLendRecord)
    {
        UpdateScrollRect();
        UserLendRecord = userLendRecord;
        UpdateTranslateText();
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        ClassNameText.text = UserService.GetTranslatedNewMessage(UserLendRecord.LenderClassTypeUnlock.LenderClassName);
        LockedText.text = UserService.GetTranslatedNewMessage("UI_Btn_Locked");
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

    private void UpdateLender()
    {
        var userLender = UserService.GetUserLender(UserLendRecord.LenderId);
        LenderNameText.text = userLender != null && userLender.Lender != null ? UserService.GetTranslatedNewMessage(userLender.Lender.LenderName) : string.Empty;
    }

    public void OnElementClick()
    {
        SoundManager.PlayButtonGeneral();
        ViewManager.LoanPanelView.Show();
        ViewManager.LoanPanelView.Init();
    }
}
