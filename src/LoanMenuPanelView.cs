/*
 * Builds and maintains the lending menu panel. The first Init creates one element view per lender
 * class under the grid, and later Inits only refresh those views. Each Init then subscribes to the
 * user's lending totals, the success count and the lend chart's refresh timer, writes the current
 * values into the texts and the progress bar, and replays the lender button animation. Translation
 * updates pass from the panel to its success bar and to every element view. The buttons open the
 * loan panel, claim the success reward or close the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Melsatra;
using System.Linq;
using System;

public class LoanMenuPanelView : TTB.Views.BaseBottomPanelView
{
    /// <summary>
    /// Parent layout under which every created LoanElementView is placed.
    /// </summary>
    public LayoutGroup Grid;
    public Text TotalValueText;
    public RectTransform LenderContainer1;
    public RectTransform LenderContainer2;
    public RectTransform LenderContainer3;
    public Image LenderHead1;
    public Image LenderHead2;
    public Image LenderHead3;
    public Image LenderBody1;
    public Image LenderBody2;
    public Image LenderBody3;
    public Image TextSprite;
    public Text TextTitle;

    private ToggleScrollRect _scrollRect;

    public Image ImageCoinIcon;
    /// <summary>
    /// Shows progress toward the configured lend success count, the token reward amount and a claim
    /// button.
    /// </summary>
    public IndexTradeWinBar LoanSuccessBar;

    public GameObject LoanElemenetViewPrefab;

    private List<LoanElementView> _loanElementViewList;
    /// <summary>
    /// Created lazily, so the refresh and translation loops can run before Init without a null
    /// check. It holds one view per lender class, in the order GetAllLenderClass returned them.
    /// </summary>
    private List<LoanElementView> LoanElementViewList
    {
        get
        {
            if (_loanElementViewList == null)
            {
                _loanElementViewList = new List<LoanElementView>();
            }
            return _loanElementViewList;
        }
    }

    /// <summary>
    /// Set once the first Init has built the element views, so later calls refresh them instead of
    /// creating duplicates.
    /// </summary>
    private bool _inited;

    public void Init()
    {
        if (!_inited)
        {
            //init
            LoanSuccessBar.RewardTokenAmountText.text = UserService.GeneralConfig.LendSuccessTokenReward.ToString();

            var classList = UserService.GetAllLenderClass();
            for (int i = 0; i < classList.Count; i++)
            {
                var ulr = UserService.GetUserLendRecord(classList[i]);
                var elementView = CreateLendRecordElement(ulr);
                LoanElementViewList.Add(elementView);
            }

            _inited = true;
        }
        else
        {
            // refresh
            for (int i = 0; i < LoanElementViewList.Count; i++)
            {
                LoanElementViewList[i].Refresh();
            }
        }

        //update
        AddDisposable(PropertyWeakSubscription.Subscribe<TTB.Business.UserData, int>(UserService.UserData, () => UserService.UserData.LendSuccessCount, OnLendSuccessCountChanged));
        // Collected and lent totals share one handler, because the text shows both of them
        // together.
        AddDisposable(PropertyWeakSubscription.Subscribe<TTB.Business.UserData, long>(UserService.UserData, () => UserService.UserData.TotalLendCollected, OnUpdateTotalValueText));
        AddDisposable(PropertyWeakSubscription.Subscribe<TTB.Business.UserData, long>(UserService.UserData, () => UserService.UserData.TotalLended, OnUpdateTotalValueText));

        // Only the lend chart at index 0 is watched. A change in its remaining refresh time
        // refreshes every element view.
        var ulc = UserService.GetUserLendChart(0);
        AddDisposable(PropertyWeakSubscription.Subscribe<TTB.Business.UserLendChart, int>(ulc, () => ulc.RemainRefreshTime, OnRemainRefreshTimeChanged));

        // Sets the totals, the animation and the translated texts directly here rather than
        // waiting for a property change.
        OnUpdateTotalValueText();
        AnimateLenderButton();
        UpdateTranslateText();
    }



    private void OnUpdateTotalValueText()
    {
        if (UserService.UserData != null)
        {
            // Formats the text as collected/lent, each value shortened by
            // Converters.ShortenNumberText. Nothing is written while UserData is null.
            TotalValueText.text = string.Format("{0}/{1}", Converters.ShortenNumberText(UserService.UserData.TotalLendCollected), Converters.ShortenNumberText(UserService.UserData.TotalLended));
        }
    }

    private void OnRemainRefreshTimeChanged()
    {
        for (int i = 0; i < LoanElementViewList.Count; i++)
        {
            LoanElementViewList[i].Refresh();
        }
    }

    private LoanElementView CreateLendRecordElement(TTB.Business.UserLendRecord ulr)
    {
        //create from prefab
        var go = UnityEngine.Object.Instantiate(LoanElemenetViewPrefab);

        //change parent
        var iev = go.GetComponent<LoanElementView>();
        // The view is initialised with its record first and then reparented. The scale is reset to
        // one after SetParent so that the prefab keeps its size inside the grid.
        iev.Init(ulr);

        iev.transform.SetParent(Grid.transform);
        iev.transform.localScale = Vector3.one;

        return iev;
    }

    /// <summary>
    /// Fetches three lenders for the menu button and assigns their sprites. It then drops each
    /// container 50 units and tweens it back over 0.2 s. Container 2 starts at once, container 1
    /// after 0.1 s and container 3 after 0.2 s, and the two outer containers also slide 6 units
    /// sideways back into place.
    /// </summary>
    private void AnimateLenderButton()
    {
        TTB.Business.Lender l1;
        TTB.Business.Lender l2;
        TTB.Business.Lender l3;
        UserService.GetLenderForLoanMenuButton(out l1, out l2, out l3);

        AssignLenderSprite(l1, LenderHead1, LenderBody1);
        AssignLenderSprite(l2, LenderHead2, LenderBody2);
        AssignLenderSprite(l3, LenderHead3, LenderBody3);

        LenderContainer2.anchoredPosition = new Vector2(LenderContainer2.anchoredPosition.x, LenderContainer2.anchoredPosition.y - 50);
        // The target is read after the offset has been applied, so adding 50 returns the container
        // to its start: a y of 100 is set to 50 and then tweened back to 100.
        LenderContainer2.DOAnchorPos(new Vector2(LenderContainer2.anchoredPosition.x, LenderContainer2.anchoredPosition.y + 50), 0.2f);

        LenderContainer1.anchoredPosition = new Vector2(LenderContainer1.anchoredPosition.x + 6, LenderContainer1.anchoredPosition.y - 50);
        LenderContainer1.DOAnchorPos(new Vector2(LenderContainer1.anchoredPosition.x - 6, LenderContainer1.anchoredPosition.y + 50), 0.2f).SetDelay(0.1f);

        LenderContainer3.anchoredPosition = new Vector2(LenderContainer3.anchoredPosition.x - 6, LenderContainer3.anchoredPosition.y - 50);
        LenderContainer3.DOAnchorPos(new Vector2(LenderContainer3.anchoredPosition.x + 6, LenderContainer3.anchoredPosition.y + 50), 0.2f).SetDelay(0.2f);
    }

    private void AssignLenderSprite(TTB.Business.Lender l, Image head, Image body)
    {
        head.sprite = ViewManager.GetLenderHeadSprite(l);
        body.sprite = ViewManager.GetLenderBodySprite(l);
        // The sprites are assigned first, because both adjust calls work on the images that now
        // hold them.
        CommonUIFunction.AdjustTraderHeadImage(head, 2f);
        CommonUIFunction.AdjustTraderBodyImage(body, 2f);
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        UpdateTitle();
        // The success bar text contains a translated word, so it is rebuilt whenever the language
        // changes.
        OnLendSuccessCountChanged();
        for (int i = 0; i < LoanElementViewList.Count; i++)
        {
            LoanElementViewList[i].UpdateTranslateText();
        }
    }



    public void OnLendSuccessCountChanged()
    {
        var success = UserService.UserData.LendSuccessCount;
        var required = UserService.GeneralConfig.LendSuccessCount;
        // For example, 3 successes out of 5 required gives "3 / 5 " followed by the translated
        // UI_Lend_Lent message.
        LoanSuccessBar.UpdateBarProgress(success, required);
        LoanSuccessBar.RewardProcessText.text = string.Format("{0} / {1} {2}", success, required, UserService.GetTranslatedNewMessage("UI_Lend_Lent"));
        // The claim button is visible only while UserService reports that the reward can be
        // claimed.
        LoanSuccessBar.ClaimButton.gameObject.SetActive(UserService.CanClaimLendTokenReward());
    }

    private void UpdateTitle()
    {
        // English shows the image title and other languages show the text title, so exactly one of
        // them is active.
        TextTitle.gameObject.SetActive(!UserService.IsEnglish());
        TextSprite.gameObject.SetActive(UserService.IsEnglish());
    }

    public void OnCloseButtonClick()
    {
        SoundManager.PlayButtonGeneral();
        ViewManager.ToggleClose(this);
        ViewManager.MenuButtonView.ToggleHighlight(null);
    }

    public void OnBtnShowLenderClick()
    {
        SoundManager.PlayButtonGeneral();
        // Show comes before Init, so the loan panel is already visible while it builds or
        // refreshes its contents.
        ViewManager.LoanPanelView.Show();
        ViewManager.LoanPanelView.Init();
    }

    public void OnLoanRewardClaimButtonClicked()
    {
        UserService.ClaimLoanTokenReward();
    }

    public void Refresh()
    {

    }

    public override void Close(bool transition = true)
    {
        base.Close(transition);
    }

}
