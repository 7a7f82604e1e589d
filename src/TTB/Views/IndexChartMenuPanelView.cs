/*
 * Drives a bottom panel that lists the player's index investments, with one element view per
 * invested company taken from UserService. Init builds or rebuilds the List of element views. It
 * then subscribes to the invested-company collection, to refresh and offer changes on the user's
 * index chart, and to the trading success count, and pushes each change out to every view in List.
 * Close clears the subscriptions of each element view and of the panel itself, so Init must run
 * again every time the panel opens for updates to flow again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using Melsatra;
using DG.Tweening;
using TTB.Business;
using TTB.Services;

namespace TTB.Views
{
    public class IndexChartMenuPanelView : BaseBottomPanelView
    {
        public LayoutGroup Grid;
        public GameObject IndexChartElementViewPrefab;
        public Text TotalValueText;
        public Image InvestmentIcon1;
        public Image InvestmentIcon2;
        public Image InvestmentIcon3;
        public Image TextSprite;
        public Text TextTitle;

        private ToggleScrollRect _scrollRect;
        public Image ImageCoinIcon;
        /// <summary>
        /// Views that are live for this panel, kept in step with InvestedIndexCompanyList by Init
        /// and OnUserIndexCompanyChanged; every broadcast handler walks this list.
        /// </summary>
        public List<IndexChartElementView> List = new List<IndexChartElementView>();
        public IndexTradeWinBar IndexTradewinBar;

        /// <summary>
        /// False only until the first Init, which builds views from scratch; later calls reuse the
        /// views of claimable companies instead.
        /// </summary>
        private bool _inited;

        private UserIndexChart UserIndexChart { get; set; }
        public ObservableCollection<UserIndexCompany> InvestedIndexCompanyList { get; set; }

        public void Init()
        {
            if (!_inited)
            {
                _inited = true;
                UserIndexChart = UserService.GetUserIndexChart(0);
                InvestedIndexCompanyList = UserService.InvestedIndexCompanyList;
                // Views are parented to Grid in collection order, so sorting by Sequence reorders
                // List but not the children of Grid.
                List = InvestedIndexCompanyList.Select(x => CreateElementView(x)).OrderBy(x => x.UserIndexCompany.IndexCompany.Sequence).ToList();
                _scrollRect = GetComponentInChildren<ToggleScrollRect>();
            }
            else
            {
                // Copied into a separate list so that removing from List inside the loop does not
                // change the collection being enumerated.
                var investmentViewList = new List<IndexChartElementView>(List.Where(x => x.UserIndexCompany.State != "CanClaim"));
                foreach (var investmentView in investmentViewList)
                {
                    List.Remove(investmentView);
                    Destroy(investmentView.gameObject);
                }
                foreach (var investmentView in List)
                {
                    // Kept views had their subscriptions cleared by Close, so they must subscribe
                    // again before they are reused.
                    investmentView.Resubscribe();
                }
                foreach (var userCompany in UserService.InvestedIndexCompanyList.OrderBy(x => x.IndexCompany.Sequence))
                {
                    // A company is skipped only if a view with its id survived and the company is
                    // in CanClaim state. Example: A is CanClaim with a kept view and B is not, so
                    // only B gets a new view, appended after the kept ones.
                    if (!List.Any(x => x.UserIndexCompany.IndexCompanyId == userCompany.IndexCompanyId && userCompany.State == "CanClaim"))
                    {
                        List.Add(CreateElementView(userCompany));
                    }
                }
            }
            ImageCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName(0));

            // These subscriptions are added on every Init and removed by Close, so one open and
            // close cycle holds one set of them.
            AddDisposable(CollectionWeakSubscription.Subscribe<ObservableCollection<UserIndexCompany>>(InvestedIndexCompanyList, OnUserIndexCompanyChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserIndexChart, int>(UserIndexChart, () => UserIndexChart.RemainRefreshTime, OnRemainRefreshTimeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserIndexChart, bool>(UserIndexChart, () => UserIndexChart.TriggerRefreshOffer, OnOfferRefreshChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserIndexChart, bool>(UserIndexChart, () => UserIndexChart.TriggerRefreshOfferRemainTime, OnOfferRemainTimeChanged));

            // Handlers are called once here because the subscriptions only report later changes,
            // not the current state.
            OnRemainRefreshTimeChanged();
            OnOfferRefreshChanged();
            RefreshTotalValue();
            AnimatedBuyInvestmentButton();

            ((RectTransform)GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>()).anchoredPosition = new Vector2(((RectTransform)GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>()).anchoredPosition.x, 0);
            // Called by name after one second; it unlocks vertical scrolling only if the
            // SpookyIndexResultDialog tutorial is finished.
            Invoke("UpdateEnableScrollRect", 1.0f);

            IndexTradewinBar.RewardTokenAmountText.text = UserService.GeneralConfig.IndexTradingSuccessTokenReward.ToString();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserData, int>(UserService.UserData, () => UserService.UserData.IndexTradingSuccessCount, OnIndexChartSuccessCountChanged));
            OnIndexChartSuccessCountChanged();
            UpdateTranslateText();
            
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_050_open_index", 1);

            var spookyResultDialog = UserService.GetUserTutorial("SpookyIndexResultDialog");
            // While that tutorial is present and unfinished, each change to its ActionType checks
            // the scroll lock again, so scrolling unlocks as soon as it finishes.
            if (spookyResultDialog != null && spookyResultDialog.ActionType != "Finished")
            {
                AddDisposable(PropertyWeakSubscription.Subscribe<UserTutorial, string>(spookyResultDialog, () => spookyResultDialog.ActionType, UpdateEnableScrollRect));
            }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateTitle();
            // Each element view updates its own texts after the panel title is set.
            for (int i = 0, iMax = List.Count; i < iMax; i++)
            {
                List[i].UpdateTranslateText();
            }
        }

        public void OnUserIndexCompanyChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // New companies are appended as views at the end of List without re-sorting by
                    // Sequence.
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        var userCompany = (UserIndexCompany)e.NewItems[i];
                        List.Add(CreateElementView(userCompany));
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (UserIndexCompany item in e.OldItems)
                    {
                        var userCompany = item;
                        // Matched by IndexCompanyId; only the first view with that id is removed.
                        var targetObj = List.FirstOrDefault(x => x.UserIndexCompany.IndexCompanyId == userCompany.IndexCompanyId);
                        if (targetObj != null)
                        {
                            List.Remove(targetObj);
                            // The view is disposed before its GameObject is destroyed, so its
                            // subscriptions are dropped as well.
                            targetObj.Dispose();
                            Destroy(targetObj.gameObject);
                        }
                        else
                        {
                            // A company with no view is only logged; the loop carries on with the
                            // next removed item.
                            Debug.Log("investment " + userCompany.IndexCompany.CompanyName + " can't be removed in investments.");
                        }
                    }
                    break;
            }
            // Runs for every action, so Replace, Move and Reset change no views but still update
            // the total.
            RefreshTotalValue();
        }

        public void RefreshTotalValue()
        {
            // The total comes from UserService and is shortened for display, not summed from the
            // views.
            TotalValueText.text = Converters.ShortenNumberText(UserService.GetTotalIndexInvestmentValue());
        }

        private void OnOfferRefreshChanged()
        {
            foreach (var elem in List)
            {
                elem.UpdateElement();
            }
        }

        private void OnOfferRemainTimeChanged()
        {
            foreach (var elem in List)
            {
                elem.UpdateRemainTime();
            }
        }

        public void OnRemainRefreshTimeChanged()
        {
            foreach (var elem in List)
            {
                elem.UpdateCooldown();
            }
        }

        private void UpdateTitle()
        {
            // Exactly one title is visible: the sprite title for English, the text title for every
            // other language.
            TextTitle.gameObject.SetActive(!UserService.IsEnglish());
            TextSprite.gameObject.SetActive(UserService.IsEnglish());
        }

        public void UpdateEnableScrollRect()
        {
            // Vertical scrolling stays locked until the SpookyIndexResultDialog tutorial is
            // finished.
            _scrollRect.vertical = UserService.IsTutorialFinished("SpookyIndexResultDialog");
        }

        private void AnimatedBuyInvestmentButton()
        {
            // Each later pick is passed the earlier picks, so three different companies can fill
            // the three icons.
            var company1 = UserService.GetRandomIndexCompany(null, null);
            var company2 = UserService.GetRandomIndexCompany(company1, null);
            var company3 = UserService.GetRandomIndexCompany(company1, company2);
            // InvestmentIcon2 gets the first pick and animates first; Icon1 and Icon3 follow after
            // 0.1 s and 0.2 s delays.
            InvestmentIcon2.sprite = ViewManager.IconAtlas.GetSprite(company1.Icon);
            InvestmentIcon1.sprite = ViewManager.IconAtlas.GetSprite(company2.Icon);
            InvestmentIcon3.sprite = ViewManager.IconAtlas.GetSprite(company3.Icon);
            // Each icon is moved 50 units down, and Icon1 and Icon3 6 units sideways, then tweened
            // back over 0.2 s. Example: y 120 is set to 70 and then tweens back to 120.
            InvestmentIcon2.rectTransform.anchoredPosition = new Vector2(InvestmentIcon2.rectTransform.anchoredPosition.x, InvestmentIcon2.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon2.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon2.rectTransform.anchoredPosition.x, InvestmentIcon2.rectTransform.anchoredPosition.y + 50), 0.2f);
            InvestmentIcon1.rectTransform.anchoredPosition = new Vector2(InvestmentIcon1.rectTransform.anchoredPosition.x + 6, InvestmentIcon1.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon1.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon1.rectTransform.anchoredPosition.x - 6, InvestmentIcon1.rectTransform.anchoredPosition.y + 50), 0.2f).SetDelay(0.1f);
            InvestmentIcon3.rectTransform.anchoredPosition = new Vector2(InvestmentIcon3.rectTransform.anchoredPosition.x - 6, InvestmentIcon3.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon3.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon3.rectTransform.anchoredPosition.x + 6, InvestmentIcon3.rectTransform.anchoredPosition.y + 50), 0.2f).SetDelay(0.2f);
        }

        public void OnBuyIndexChartInvestmentClick()
        {
            this.SoundManager.PlayButtonGeneral();
            // The trade panel is shown before it is initialised.
            ViewManager.IndexChartPanelView.Show(true);
            ViewManager.IndexChartPanelView.Init();
            UserService.CheckFinishTutorial("SpookyIndexTradeButton");
            UserService.CheckStartTutorial("SpookyIndexBuyHighLowDialog");
            // The tutorial step change above can affect the scroll lock, so it is checked again
            // straight away.
            UpdateEnableScrollRect();
        }

        public void OnCloseButtonClick()
        {
            this.SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            // Passing null clears any highlighted menu button.
            ViewManager.MenuButtonView.ToggleHighlight(null);
        }

        public void Refresh()
        {
            RefreshTotalValue();
            foreach (var elem in List)
            {
                elem.UpdateElement();
            }
        }

        public IndexChartElementView CreateElementView(UserIndexCompany userIndexCompany)
        {
            // Each call adds a new child under Grid; callers must put the view into List
            // themselves.
            var instance = Instantiate(IndexChartElementViewPrefab);
            var elem = instance.GetComponent<IndexChartElementView>();
            elem.Init(userIndexCompany);
            elem.transform.SetParent(Grid.transform);
            // Scale is reset to one because reparenting keeps world scale, which can leave a
            // different local scale under the layout.
            elem.transform.localScale = Vector3.one;
            return elem;
        }

        public void OnIndexRewardClaimButtonClicked()
        {
            UserService.ClaimIndexTradeTokenReward();
        }

        public void OnIndexChartSuccessCountChanged()
        {
            // Example: 3 wins of 5 needed shows "3 / 5" followed by the translated word for wins.
            var currentValue = UserService.UserData.IndexTradingSuccessCount;
            var maxValue = UserService.GeneralConfig.IndexTradingSuccessCount;
            IndexTradewinBar.UpdateBarProgress(currentValue, maxValue);
 
            IndexTradewinBar.RewardProcessText.text = string.Format("{0} / {1} {2}", currentValue, maxValue, UserService.GetTranslatedNewMessage("UI_IndexChart_Wins"));
            // The claim button appears only when UserService reports the reward can be claimed;
            // claiming goes through OnIndexRewardClaimButtonClicked.
            IndexTradewinBar.ClaimButton.gameObject.SetActive(UserService.CanClaimIndexTradeTokenReward());
        }

        public override void Close(bool transition = true)
        {
            // Element views are kept, not destroyed; their subscriptions are cleared here and
            // restored by Resubscribe during the next Init.
            foreach (var investment in List)
            {
                investment.ClearDisposables();
            }
            ClearDisposables();
            base.Close(transition);
        }
    }
}
