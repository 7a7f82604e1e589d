/*
 * Drives the index trading panel: a shared price chart, one element view per index company, the
 * player skills shown at the Index location, and two tabs that switch between the trade and
 * license panels. Init builds the element and skill views only on its first call. Resubscribe then
 * wires property subscriptions on the user's index chart, so changes redraw the chart, element
 * timers and offers. Selecting an element stores its company, and OnSelectedIndexCompanyChanged
 * redraws the green target line and shading from it. Close drops every subscription and clears the
 * selection, so Init must run again before the panel is reused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TTB;
using TTB.Business;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TTB.Views
{
    public class IndexChartPanelView : BasePanelView
    {
        /// <summary>
        /// String keys for ShowTab; _currentTab holds one of them so that clicking the tab already
        /// shown does nothing.
        /// </summary>
        private class TabType
        {
            public const string IndexChartTab = "IndexChartTab";
            public const string LicenseTab = "LicenseTab";
        }

        public Button IndexTradeTabButton;
        public Button LicensesTabButton;

        public Image IndexTradeTabSelectedImage;
        public Image LicensesTabSelectedImage;

        public GameObject IndexTradePanel;
        public GameObject LicensePanel;

        public GameObject IndexChartElementViewPrefab;
        public List<IndexChartElementView> IndexChartElementList = new List<IndexChartElementView>();
        public IndexChart IndexChart;

        public Text CurrentIndexPriceText;
        public Image CurrentIndexPriceCurrencyTypeIcon;
        public Text RefreshTimeText;

        public GameObject IndexChartGrid;
        public GameObject IndexPlayerSkillElementViewPrefab;
        public List<PlayerSkillElementView> PlayerSkillElementList = new List<PlayerSkillElementView>();
        public GameObject IndexPlayerSkillGrid;

        /// <summary>
        /// Guards the one-time construction in Init; element and skill views are created once and
        /// reused on later openings.
        /// </summary>
        private bool _isInit = false;

        private string _currentTab;

        public ToggleScrollRect ScrollRect;

        /// <summary>
        /// Selected company; it stays non-null only while it passes the checks in
        /// OnSelectedIndexCompanyChanged.
        /// </summary>
        private UserIndexCompany _selectedIndexCompany = null;

        private UserIndexChart UserIndexChart
        {
            get;
            set;
        }

        public void Init()
        {
            // Fetched on every Init, before the guard, so the subscriptions in Resubscribe target
            // the chart returned on this call.
            UserIndexChart = UserService.GetUserIndexChart(0);
            if (!_isInit)
            {
                _isInit = true;
                IndexChart.Init(10, UserService.IndexChartMax, UserService.IndexChartMin, 1000f);
                // Companies are ordered by their Sequence value, so the grid lists them in that
                // order; CreateElementView parents each view to IndexChartGrid.
                IndexChartElementList = UserService.UserIndexCompanyList.OrderBy(x => x.IndexCompany.Sequence).Select(x => CreateElementView(x)).ToList();

                // Only skills of the current world map whose display location is "Index" get a
                // view.
                IEnumerable<UserSkill> skillEnum = UserService.UserSkillDictionary.Values.Where(x => x.WorldMapId == UserService.GetCurrentWorldMapId() && x.Skill.DisplayLocation == "Index");
                PlayerSkillElementList = skillEnum.Select(x => CreateSkillElementView(x)).ToList();

                if (!UserService.IsTutorialFinished("SpookyIndexBuyHighLowButton"))
                    UserService.GainIndexChartTutorialCoins();
            }

            // Resubscribe runs on every Init because Close clears the disposables it registers.
            Resubscribe();
            ShowTab(TabType.IndexChartTab);
        }

        public void Resubscribe()
        {
            // Each subscription goes through AddDisposable so that ClearDisposables in Close ends
            // it.
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserIndexChart, () => UserIndexChart.RemainRefreshTime, OnRemainRefreshTimeChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserIndexChart, () => UserIndexChart.TriggerRefreshOffer, OnOfferRefreshChanged));
            AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(UserIndexChart, () => UserIndexChart.TriggerRefreshOfferRemainTime, OnOfferRemainTimeChanged));

            var spookyResultDialog = UserService.GetUserTutorial("SpookyIndexResultDialog");
            // The scroll-lock subscription is added only while that tutorial exists and is
            // unfinished; otherwise UpdateEnableScrollRect below sets scrolling directly.
            if (spookyResultDialog != null && spookyResultDialog.ActionType != "Finished")
                AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(spookyResultDialog, () => spookyResultDialog.ActionType, UpdateEnableScrollRect));

            // Passing true forces a chart redraw even when refresh time remains, so a reopened
            // panel shows current points.
            OnRemainRefreshTimeChanged(true);
            OnOfferRefreshChanged();
            OnSkillUpgradeClicked();
            UpdateTranslateText();

            IndexChart.YellowLineMessage = UserService.GetTranslatedNewMessage("UI_IndexChart_CurrentIndex");

            UpdateEnableScrollRect();

            foreach (var indexChartElement in IndexChartElementList)
            {
                indexChartElement.UpdateTranslateText();
            }

            foreach (var skillElement in PlayerSkillElementList)
            {
                skillElement.UpdateTranslateText();
            }

            // Selection is reset on every resubscribe, which hides the green line and deselects
            // every element.
            _selectedIndexCompany = null;
            OnSelectedIndexCompanyChanged();
        }

        void OnOfferRefreshChanged()
        {
            foreach (var element in IndexChartElementList)
            {
                element.UpdateElement();
            }
        }

        void OnOfferRemainTimeChanged()
        {
            foreach (var element in IndexChartElementList)
            {
                element.UpdateRemainTime();
            }
        }

        /// <summary>
        /// Parameterless form used as the property-change callback; it redraws the chart only once
        /// the remaining time reaches zero or below.
        /// </summary>
        public void OnRemainRefreshTimeChanged()
        {
            OnRemainRefreshTimeChanged(false);
        }

        /// <summary>
        /// Waits for the end of the current frame, then redraws the chart, price text and every
        /// element. OnSelectedIndexCompanyChanged runs last, so the green line set from
        /// ChartIndexCurrent is replaced by the selected company's target, or hidden when nothing
        /// is selected.
        /// </summary>
        public IEnumerator DelayedChartUpdate(){
            yield return new WaitForEndOfFrame();

            IndexChart.RefreshChart(UserIndexChart.ChartIndexPoints, 0, "white", null);
            IndexChart.SetGreenLine(UserIndexChart.ChartIndexCurrent);
            CurrentIndexPriceText.text = UserIndexChart.ChartIndexCurrent.ToString();

            foreach (var element in IndexChartElementList)
            {
                element.UpdateElement();
            }

            OnSelectedIndexCompanyChanged();
        }

        public void OnRemainRefreshTimeChanged(bool forceRefresh)
        {
            // Timer text and each element's cooldown update on every call, whether or not the
            // chart redraws.
            RefreshTimeText.text = Converters.UnitTimerText(UserIndexChart.RemainRefreshTime, true, 2);
            if (UserIndexChart.RemainRefreshTime <= 0 || forceRefresh)
            {
                StartCoroutine(DelayedChartUpdate());
            }

            foreach (var element in IndexChartElementList)
            {
                element.UpdateCooldown();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close(true);
            ViewManager.IndexChartMenuPanelView.Refresh();
        }

        public IndexChartElementView CreateElementView(UserIndexCompany userIndexCompany)
        {
            var elementObj = GameObject.Instantiate(IndexChartElementViewPrefab);

            var indexChartElement = elementObj.GetComponent<IndexChartElementView>();
            indexChartElement.Init(userIndexCompany);

            // The instance is parented under the grid and its localScale is reset to one after
            // parenting.
            indexChartElement.transform.SetParent(IndexChartGrid.transform);
            indexChartElement.transform.localScale = Vector3.one;
            // Clicking an element routes its company to SelectElement.
            indexChartElement.OnElementSelected = SelectElement;

            return indexChartElement;
        }

        public PlayerSkillElementView CreateSkillElementView(UserSkill userSkill)
        {
            var elementObj = GameObject.Instantiate(IndexPlayerSkillElementViewPrefab);

            elementObj.transform.SetParent(IndexPlayerSkillGrid.transform);
            elementObj.transform.localScale = Vector3.one;

            var elemnetView = elementObj.GetComponent<PlayerSkillElementView>();

            // Any upgrade click re-runs OnSkillUpgradeClicked, which refreshes every skill
            // element, not just the clicked one.
            elemnetView.UpgradeButton.onClick.AddListener(OnSkillUpgradeClicked);

            elemnetView.Init(userSkill);
            return elemnetView;
        }

        public void OnIndexTradeTabClick()
        {
            if (_currentTab == TabType.IndexChartTab)
                return;

            ShowTab(TabType.IndexChartTab);
        }

        public void OnLicensesTabClick()
        {
            if (_currentTab == TabType.LicenseTab)
                return;

            ShowTab(TabType.LicenseTab);
        }

        public void OnSkillUpgradeClicked()
        {
            foreach (var skillElement in PlayerSkillElementList)
            {
                skillElement.OnUserLearningChanged();
            }
        }

        /// <summary>
        /// Visibility of both tabs comes from the one string; a value matching neither tab hides
        /// both panels.
        /// </summary>
        public void ShowTab(string tab)
        {
            IndexTradeTabSelectedImage.gameObject.SetActive((tab == TabType.IndexChartTab));
            IndexTradePanel.gameObject.SetActive(tab == TabType.IndexChartTab);

            LicensesTabSelectedImage.gameObject.SetActive((tab == TabType.LicenseTab));
            LicensePanel.gameObject.SetActive(tab == TabType.LicenseTab);

            _currentTab = tab;
        }


        /// <summary>
        /// Subscriptions are cleared after the base close, then SelectElement(null) hides the
        /// target line and shade and deselects all elements.
        /// </summary>
        public override void Close(bool transition = true)
        {
            base.Close(transition);
            ClearDisposables();
            SelectElement(null);
        }

        public void UpdateEnableScrollRect()
        {
            // Vertical scrolling stays disabled until that tutorial is finished.
            ScrollRect.vertical = UserService.IsTutorialFinished("SpookyIndexResultDialog");
        }

        public void OnSelectedIndexCompanyChanged()
        {
            // A selection survives only when the company exists, its State is "Idle" or "Bought",
            // and it has a current recommendation; otherwise it is dropped here.
            if (_selectedIndexCompany != null && (_selectedIndexCompany.State == "Idle" || _selectedIndexCompany.State == "Bought") && _selectedIndexCompany.CurrentIndexRecommendation != null)
            {
                IndexChart.GreenLineImage.gameObject.SetActive(true);
                IndexChart.SetGreenLine(_selectedIndexCompany.CurrentIndexRecommendation.TargetIndexPrice);
                // Shade is drawn for the owned lot type only when the company holds at least one
                // lot and has refreshes left; e.g. OwnedLots 2 with RemainRefreshCount 0 draws no
                // shade.
                IndexChart.SetShade((_selectedIndexCompany.OwnedLots <= 0 || _selectedIndexCompany.RemainRefreshCount <= 0) ? null : _selectedIndexCompany.OwnedLotType);
            }
            else
            {
                IndexChart.GreenLineImage.gameObject.SetActive(false);
                IndexChart.SetShade(null);
                _selectedIndexCompany = null;
            }

            foreach (var indexChartElementView in IndexChartElementList)
            {
                // Compared by reference, so only the element holding the selected company instance
                // is highlighted.
                indexChartElementView.SetSelected(_selectedIndexCompany == indexChartElementView.UserIndexCompany);
            }
        }

        public void SelectElement(UserIndexCompany userIndexCompany)
        {
            _selectedIndexCompany = userIndexCompany;
            OnSelectedIndexCompanyChanged();
        }
    }
}
