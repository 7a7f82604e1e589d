/*
 * Drives the loan panel, which has two tabs. The lend chart tab lists one record view per lender
 * class, and the power-up tab lists the bank skills of the current world map. The first Init
 * builds the chart and both lists, and later Inits only refresh the records. Every Init binds to
 * lend chart 0 and to the user data, subscribes to the refresh time, the chart update trigger and
 * the lend popularity, hides both tabs, opens the lend chart tab and writes the current values. A
 * skill upgrade copies a return period reduction into every record that is waiting for acceptance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TTB.Business;
using System;
using System.Linq;
using Melsatra;

public class LoanPanelView : TTB.Views.BasePanelView
{
    /// <summary>
    /// Selects which tab ChangeTab enters. LendChart is the default value.
    /// </summary>
    private enum TabIndex
    {
        LendChart, PowerUp
    }
    public GameObject LendChartTab;
    public GameObject PowerUpTab;
    public Image ImageLendChartTabSelected;
    public Image ImagePowerUpTabSelected;
    public GameObject LendRecordContent;
    public GameObject PowerUpContent;

    public GameObject LendRecordElementPrefab;
    public GameObject LoanPlayerSkillElementViewPrefab;
    /// <summary>
    /// One heart image per popularity point, switched on and off by OnLendPopularityChange.
    /// </summary>
    public Image[] ImageHeartArr;
    public IndexChart LoanChart;
    public Text RefreshTimeText;
    public Text CurrentInterestRateText;

    /// <summary>
    /// Both lists are created lazily by the properties below and filled only on the first Init.
    /// </summary>
    private List<LendRecordElementView> _lendRecordElementList;
    private List<TTB.Views.PlayerSkillElementView> _loanPlayerSkillElementList;


    private List<LendRecordElementView> LendRecordElementList
    {
        get
        {
            if (_lendRecordElementList == null)
            {
                _lendRecordElementList = new List<LendRecordElementView>();
            }
            return _lendRecordElementList;
        }
    }

    private List<TTB.Views.PlayerSkillElementView> LoanPlayerSkillElementList
    {
        get
        {
            if (_loanPlayerSkillElementList == null)
            {
                _loanPlayerSkillElementList = new List<TTB.Views.PlayerSkillElementView>();
            }
            return _loanPlayerSkillElementList;
        }
    }

    /// <summary>
    /// Reassigned to lend chart 0 on every Init, before the subscriptions and handlers that read
    /// it.
    /// </summary>
    private UserLendChart UserLendChart { get; set; }


    /// <summary>
    /// The tab that is currently entered. It starts as LendChart, the enum default.
    /// </summary>
    private TabIndex _currentTap;

    private bool _inited;

    public void Init()
    {
        // Must be set before the subscriptions below and before handlers such as OnUpdateChart,
        // which dereference it.
        UserLendChart = UserService.GetUserLendChart(0);
        if (!_inited)
        {
            // The chart is initialised only once, with the service's maximum and minimum interest
            // price.
            LoanChart.Init(10, UserService.MaxInterestPrice, UserService.MinInterestPrice, 10);
            var classList = UserService.GetAllLenderClass();
            for (int i = 0; i < classList.Count; i++)
            {
                var ulr = UserService.GetUserLendRecord(classList[i]);
                var elementView = CreateLendRecordElement(ulr);
                LendRecordElementList.Add(elementView);
            }

            // Only skills of the current world map whose DisplayLocation is "Bank" get a view in
            // the power-up tab. The query is evaluated when the foreach enumerates it.
            var userSkillList = UserService.UserSkillDictionary.Values.Where(x => x.WorldMapId == UserService.GetCurrentWorldMapId() && x.Skill.DisplayLocation == "Bank");

            foreach (var item in userSkillList)
            {
                var skillEV = CreateSkillElementView(item);
                LoanPlayerSkillElementList.Add(skillEV);
            }

            _inited = true;
        }
        else 
        {
            for (int i = 0; i < LendRecordElementList.Count; i++)
            {
                LendRecordElementList[i].Refresh();
            }
        }

        AddDisposable(PropertyWeakSubscription.Subscribe<UserLendChart, int>(UserLendChart, () => UserLendChart.RemainRefreshTime, OnRemainRefreshTimeChanged));
        AddDisposable(PropertyWeakSubscription.Subscribe<UserLendChart, bool>(UserLendChart, () => UserLendChart.UpdateLendChartTrigger, OnUpdateChart));
        AddDisposable(PropertyWeakSubscription.Subscribe<TTB.Business.UserData, int>(UserService.UserData, () => UserService.UserData.LendPopularity, OnLendPopularityChange));

        // Every tab object is hidden first, so ChangeTab starts from a known state. Its first call
        // leaves LendChart, the enum default, which changes nothing here, and then enters
        // LendChart.
        LendChartTab.gameObject.SetActive(false);
        PowerUpTab.gameObject.SetActive(false);
        ImageLendChartTabSelected.gameObject.SetActive(false);
        ImagePowerUpTabSelected.gameObject.SetActive(false);
        LendRecordContent.gameObject.SetActive(false);
        PowerUpContent.gameObject.SetActive(false);
        ChangeTab(TabIndex.LendChart);
        // The handlers are called directly so that the refresh text, the chart and the hearts show
        // the current values.
        OnRemainRefreshTimeChanged();
        OnUpdateChart();
        OnLendPopularityChange();


        UpdateTranslateText();

        //trigger lend tutorial
        if(UserService.IsTutorialStarted("EnglandLendButton"))
        {
            // Moves the tutorial on: when EnglandLendButton has started, it is finished and
            // EnglandLendDialog is started.
            UserService.CheckFinishTutorial("EnglandLendButton");
            UserService.CheckStartTutorial("EnglandLendDialog");
        }
    }

    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        foreach (var item in LoanPlayerSkillElementList)
        {
            item.UpdateTranslateText();
        }

        for (int i = 0; i < LendRecordElementList.Count; i++)
        {
            LendRecordElementList[i].UpdateTranslateText();
        }
    }

    public TTB.Views.PlayerSkillElementView CreateSkillElementView(TTB.Business.UserSkill userSkill)
    {
        var go = UnityEngine.Object.Instantiate(LoanPlayerSkillElementViewPrefab);
        // The view is reparented into the power-up content, and its scale is reset after SetParent
        // so the prefab keeps its size.
        go.transform.SetParent(PowerUpContent.transform);
        go.transform.localScale = Vector3.one;

        var cmpnt = go.GetComponent<TTB.Views.PlayerSkillElementView>();
        // Every skill view's upgrade button calls OnSkillUpgradeClicked, so any upgrade refreshes
        // all skill views and records.
        cmpnt.UpgradeButton.onClick.AddListener(OnSkillUpgradeClicked);
        cmpnt.Init(userSkill);
        return cmpnt;
    }

    /// <summary>
    /// Refreshes the learning state of every skill view. Then, if user skill 128 has a level above
    /// zero, it copies that skill's current upgrade amount into ReturnPeriodReduceRate for each
    /// record in the WaitForAccept state, saves the record and refreshes its view. Records in other
    /// states, and views without a record, are left unchanged.
    /// </summary>
    public void OnSkillUpgradeClicked()
    {
        foreach (var item in LoanPlayerSkillElementList)
        {
            item.OnUserLearningChanged();
        }

        var coinTapUS = UserService.GetUserSkill(128);
        if (coinTapUS.Level > 0)
        {
            for (int i = 0; i < LendRecordElementList.Count; i++)
            {
                if (LendRecordElementList[i].UserLendRecord != null && LendRecordElementList[i].UserLendRecord.State == UserLendRecord.LendRecordState.WaitForAccept)
                {
                    LendRecordElementList[i].UserLendRecord.ReturnPeriodReduceRate = coinTapUS.CurrentSkillUpgrade.Amount;
                    TTB.Models.UserLendRecordDao.Save(LendRecordElementList[i].UserLendRecord);
                    LendRecordElementList[i].Refresh();
                }
            }
        }
    }



    public void OnLendPopularityChange()
    {
        for (int i = 0; i < ImageHeartArr.Length; i++)
        {
            // Example: a popularity of 3 with 5 hearts shows hearts 0 to 2 and hides hearts 3 and
            // 4. A popularity of zero or less hides all of them.
            ImageHeartArr[i].gameObject.SetActive(i < UserService.UserData.LendPopularity);
        }
    }

    public void OnRemainRefreshTimeChanged()
    {
        // Formats the remaining time with two units. Every record view is then refreshed whenever
        // the remaining time changes.
        RefreshTimeText.text = Converters.UnitTimerText(UserLendChart.RemainRefreshTime, unitCount : 2);
        for (int i = 0; i < LendRecordElementList.Count; i++)
        {
            LendRecordElementList[i].Refresh();
        }
    }

    public void OnUpdateChart()
    {
        // The chart points are converted one by one to long for RefreshChart. The green line and
        // the percent text use the current index, so an index of 7 shows "7%".
        LoanChart.RefreshChart(Array.ConvertAll(UserLendChart.ChartIndexPoints, val => (long)val));
        LoanChart.SetGreenLine(UserLendChart.ChartIndexCurrent);
        CurrentInterestRateText.text = UserLendChart.ChartIndexCurrent.ToString() + "%";
        for (int i = 0; i < LendRecordElementList.Count; i++)
        {
            LendRecordElementList[i].ChartUpdated();
        }
    }

    private LendRecordElementView CreateLendRecordElement(TTB.Business.UserLendRecord ulr)
    {
        //create from prefab
        var go = UnityEngine.Object.Instantiate(LendRecordElementPrefab);

        //change parent
        var iev = go.GetComponent<LendRecordElementView>();
        // Each record view gets its record and the click callback before it is reparented into the
        // lend record content.
        iev.Init(ulr, OnLendRecordElementClickCB);

        iev.transform.SetParent(LendRecordContent.transform);
        iev.transform.localScale = Vector3.one;

        return iev;
    }

    private void OnLendRecordElementClickCB(int btnIndex, LendRecordElementView lrev)
    {

    }

    private void ChangeTab(TabIndex tab)
    {
        // Leaves the previous tab before recording and entering the new one, so that only one
        // tab's objects stay active. Choosing the tab that is already open leaves it and enters it
        // again.
        switch (_currentTap)
        {
            case TabIndex.LendChart:
                OnLeaveLendChart();
                break;
            case TabIndex.PowerUp:
                OnLeavePowerUp();
                break;
        }

        _currentTap = tab;

        switch (_currentTap)
        {
            case TabIndex.LendChart:
                OnEnterLendChart();
                break;
            case TabIndex.PowerUp:
                OnEnterPowerUp();
                break;
        }
    }

    private void OnEnterLendChart()
    {
        LendChartTab.gameObject.SetActive(true);
        ImageLendChartTabSelected.gameObject.SetActive(true);
        LendRecordContent.gameObject.SetActive(true);
    }

    private void OnLeaveLendChart()
    {
        LendChartTab.gameObject.SetActive(false);
        ImageLendChartTabSelected.gameObject.SetActive(false);
        LendRecordContent.gameObject.SetActive(false);
    }

    private void OnEnterPowerUp()
    {
        PowerUpTab.gameObject.SetActive(true);
        ImagePowerUpTabSelected.gameObject.SetActive(true);
        PowerUpContent.gameObject.SetActive(true);
    }

    private void OnLeavePowerUp()
    {
        PowerUpTab.gameObject.SetActive(false);
        ImagePowerUpTabSelected.gameObject.SetActive(false);
        PowerUpContent.gameObject.SetActive(false);
    }

    public void OnBtnLendChartClick()
    {
        ChangeTab(TabIndex.LendChart);
    }

    public void OnBtnPowerUpClick()
    {
        ChangeTab(TabIndex.PowerUp);
    }

    public void OnCloseButtonClick()
    {
        SoundManager.PlayButtonGeneral();
        Close();
        ViewManager.LoanMenuPanelView.Refresh();
    }

    public override void Close(bool transition = true)
    {
        base.Close(transition);
    }
}
