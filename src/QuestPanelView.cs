/*
 * Shows the player's current quest as a list of task rows and one reward row, or a waiting view
 * with a cooldown timer when there is no quest or the quest is cooling down. Task and reward rows
 * are pooled: ClearElementList parks the rows in use under CacheElementObject and queues them, and
 * the GetCache methods hand them back or create new ones from the prefabs. Init picks which
 * container to show, and AssignUserQuest rebuilds the rows for a quest and stores it in
 * _userQuest. UpdateTranslateText and OnBtnCollectClick both read that field. OnBtnCollectClick
 * claims the reward, opens the matching reward panel, then loads the next quest into the same
 * panel or closes it.
 */
using System.Collections;
using System.Collections.Generic;
using TTB.Business;
using TTB.Views;
using UnityEngine;
using UnityEngine.UI;

public class QuestPanelView : BasePanelView
{
    public Text TextQuestTitle;
    public GameObject TaskElementViewPrefab;

    /// <summary>
    /// Parent that AssignUserQuest moves each task row into, one row per task of the quest.
    /// </summary>
    public LayoutGroup Grid;
    
    public GameObject QuestRewardElementViewPrefab;
    /// <summary>
    /// Parent for the single reward row built by AssignUserQuest.
    /// </summary>
    public LayoutGroup RewardGrid;

    /// <summary>
    /// Shown only for quests of type Dynamic. TextCountDown below is rewritten every second by
    /// UpdateDynamicCountDown while Content is active.
    /// </summary>
    public Image ImageCountDown;
    public Text TextCountDown;
    /// <summary>
    /// Content holds the quest rows and NoWaitQuestContent the waiting message. After Init exactly
    /// one of the two is active, and the countdown coroutine checks which one to write to.
    /// </summary>
    public GameObject Content;
    public GameObject NoWaitQuestContent;
    /// <summary>
    /// Holding parent for pooled rows that are not on screen.
    /// </summary>
    public RectTransform CacheElementObject;

    public Text TextNoQuestDetail;

    public GameObject ImageDisableCollect;
    public GameObject BtnCollect;

    /*+=================================================================+*/
    /* F I E L D S																		*/
    /*+=================================================================+*/
    private Queue<TaskElementView> _cacheElementViewQueue;
    /// <summary>
    /// Idle reward rows ready for reuse. The queue on the line above does the same for task rows.
    /// </summary>
    private Queue<QuestRewardElementView> _cacheQuestRewardElementViewQueue;
    /// <summary>
    /// Rows currently on screen. ClearElementList moves every entry back into the queues and
    /// empties these lists.
    /// </summary>
    private List<TaskElementView> _tevList;
    private List<QuestRewardElementView> _qrevList;
    /// <summary>
    /// Quest currently displayed. OnBtnCollectClick sets it to null before claiming, so a second
    /// click before the next quest is assigned does nothing.
    /// </summary>
    private UserQuest _userQuest = null;

    /*+=================================================================+*/
    /* P R O P E R T I E S																*/
    /*+=================================================================+*/
    public Queue<TaskElementView> CacheElementViewQueue { get { return _cacheElementViewQueue ?? (_cacheElementViewQueue = new Queue<TaskElementView>()); } }
    /// <summary>
    /// These properties create their collection on first access, so callers never see null.
    /// </summary>
    public Queue<QuestRewardElementView> CacheQuestRewardElementViewQueue { get { return _cacheQuestRewardElementViewQueue ?? (_cacheQuestRewardElementViewQueue = new Queue<QuestRewardElementView>()); } }
    public List<TaskElementView> TevList { get { return _tevList ?? (_tevList = new List<TaskElementView>()); } }
    private List<QuestRewardElementView> QrevList { get { return _qrevList ?? (_qrevList = new List<QuestRewardElementView>()); } }

    /*+=================================================================+*/
    /* M E T H O D S																	*/
    /*+=================================================================+*/
    #region Element function
    private void CacheElement(TaskElementView smev)
    {
        // Resets the row before parking it. It is reparented without keeping world position, so
        // its local layout values carry over into the next grid.
        smev.ResetElement();
        smev.transform.SetParent(CacheElementObject.transform, false);
        CacheElementViewQueue.Enqueue(smev);
    }
    private void CacheQuestRewardElement(QuestRewardElementView qrev)
    {
        qrev.ResetElement();
        qrev.transform.SetParent(CacheElementObject.transform, false);
        CacheQuestRewardElementViewQueue.Enqueue(qrev);
    }

    /// <summary>
    /// Returns a detached task row for the caller to parent. It comes from the queue when one is
    /// waiting, otherwise from a new prefab instance whose scale is forced to one.
    /// </summary>
    private TaskElementView GetCacheElement()
    {
        if (CacheElementViewQueue.Count > 0)
        {
            var e = CacheElementViewQueue.Dequeue();
            // Detaches the row from the cache holder; AssignUserQuest then parents it into Grid.
            e.transform.SetParent(null, false);
            return e;
        }
        else
        {
            var g = (GameObject)Instantiate(TaskElementViewPrefab);
            g.transform.localScale = Vector3.one;
            var e = g.GetComponent<TaskElementView>();
            return e;
        }
    }
    
    /// <summary>
    /// Same pooling as GetCacheElement, for reward rows and their own queue and prefab.
    /// </summary>
    private QuestRewardElementView GetCacheQuestRewardElement()
    {
        if (CacheQuestRewardElementViewQueue.Count > 0)
        {
            var e = CacheQuestRewardElementViewQueue.Dequeue();
            e.transform.SetParent(null, false);
            return e;
        }
        else
        {
            var g = (GameObject)Instantiate(QuestRewardElementViewPrefab);
            g.transform.localScale = Vector3.one;
            var e = g.GetComponent<QuestRewardElementView>();
            return e;
        }
    }
    #endregion

    /// <summary>
    /// Chooses between the waiting view and the quest view. A null quest, or one in CoolDown, shows
    /// the waiting message, and the countdown runs only when a quest exists. Any other quest is
    /// shown through AssignUserQuest.
    /// </summary>
    public void Init(UserQuest uq)
    {
        // Opening this panel while the "QuestButton" tutorial is running completes that tutorial
        // step and tracks one analytics event.
        if (UserService.IsTutorialStarted("QuestButton"))
        {
            UserService.CheckFinishTutorial("QuestButton");

            TapjoyManager.TrackEvent("tutorial_step_056_questcomplete_open", 1);
        }



        // Both containers are hidden first so that exactly one is turned back on below.
        Content.SetActive(false);
        NoWaitQuestContent.SetActive(false);
        if (uq == null || uq.QuestState == QuestState.CoolDown)
        {
            // Stops a countdown left over from an earlier call so that at most one countdown loop
            // runs.
            StopAllCoroutines();
            NoWaitQuestContent.SetActive(true);
            UpdateTranslateText();
            if (uq != null)
                StartCoroutine(UpdateDynamicCountDown());
        }
        else
        {
            Content.SetActive(true);
            // Showing a live quest clears the new-quest flag in the user data.
            UserService.UserData.NewQuestTrigger = false;
            AssignUserQuest(uq);

        }
    }

    /// <summary>
    /// Rebuilds the panel for a quest. It stops the countdown, returns the old rows to the pools,
    /// stores the quest, and restarts the timer only for Dynamic quests. It then adds one task row
    /// per entry of AllUserTask in list order, one reward row, sets the collect button state and
    /// refreshes the texts. Init and OnBtnCollectClick both call it.
    /// </summary>
    private void AssignUserQuest(UserQuest uq)
    {
        StopAllCoroutines();
        ClearElementList();
        _userQuest = uq;
        if (_userQuest.QuestType == QuestType.Dynamic)
        {
            ImageCountDown.gameObject.SetActive(true);
            StartCoroutine(UpdateDynamicCountDown());
        }
        else
        {
            ImageCountDown.gameObject.SetActive(false);
        }

        for (int i = 0; i < _userQuest.AllUserTask.Count; i++)
        {
            UserTask ut = _userQuest.AllUserTask[i];
            var Ta = GetCacheElement();
            Ta.transform.SetParent(Grid.transform, false);
            // Each task row gets GoShortCut as its callback, so tapping it closes this panel and
            // opens the related menu.
            Ta.Init(ut, this.GoShortCut);
            TevList.Add(Ta);
        }
        
        var qrev = GetCacheQuestRewardElement();
        qrev.transform.SetParent(RewardGrid.transform, false);
        // PlayerCustom rewards have one amount per gender. A male player uses RewardAmount and any
        // other player uses RewardAmount2, the same split OnBtnCollectClick applies when it claims
        // the reward.
        var rewardAmount = _userQuest.Quest.RewardAmount;
        if (_userQuest.Quest.RewardType == "PlayerCustom" && !UserService.UserPlayer.IsMale())
        {
            rewardAmount = _userQuest.Quest.RewardAmount2;
        }
        qrev.Init(_userQuest.Quest.RewardType, rewardAmount);
        QrevList.Add(qrev);


        // Collect is usable only when the quest is Finished; in every other state the grey image
        // appears instead.
        BtnCollect.gameObject.SetActive(_userQuest.QuestState == QuestState.Finished);
        ImageDisableCollect.gameObject.SetActive(!BtnCollect.activeSelf);

        UpdateTranslateText();
    }

    /// <summary>
    /// Closes this panel, then opens the screen that matches the task's TaskId. A null task is
    /// ignored, and a TaskId with no case only closes the panel.
    /// </summary>
    void GoShortCut(UserTask ut)
    {
        if (ut == null)
        {
            return;
        }

        // For a new user on quest 4, tracks a "<start event>_go" analytics event once. A
        // PlayerPrefs key "event_<name>" is written after sending, so later taps skip it.
        if (UserService.IsNewUser() && ut.QuestId == 4)
        {
            var eventName = TapjoyEvent.GetStartQuestEvent(ut.QuestId);

            eventName = string.Format("{0}_go", eventName);
            if (!PlayerPrefs.HasKey("event_" + eventName))
            {
                TapjoyManager.TrackEvent(eventName, 1);
                PlayerPrefs.SetInt("event_" + eventName, 1);
            }
        }


        // Closing first stops the countdown and pools the rows before the other menus open.
        OnBtnCloseClick();

        switch ((TaskId)ut.TaskId)
        {
            case TaskId.BuyPlayerInvestment:
            case TaskId.SellPlayerInvestment:
            case TaskId.UnlockPlayerInvestment:
                ViewManager.MenuButtonView.OnPlayerInvestmentButtonClick();
                ViewManager.PlayerInvestmentMenuPanelView.OnBuyPlayerInvestmentButtonClick();
                // The investment found by TypeId1 picks the Stock, Bond or Artifact tab; any other
                // type leaves the buy panel's tab unchanged.
                var investment = UserService.GetPlayerInvestment(ut.TypeId1);
                switch (investment.InvestmentType)
                {
                    case "Stock":
                        ViewManager.BuyPlayerInvestmentPanelView.OnStockButtonClick();
                        break;
                    case "Bond":
                        ViewManager.BuyPlayerInvestmentPanelView.OnBondButtonClick();
                        break;
                    case "Artifact":
                        ViewManager.BuyPlayerInvestmentPanelView.OnArtifactButtonClick();
                        break;

                }
                break;
            case TaskId.HireNewTrader:
            case TaskId.HirePremiumTrader:
                ViewManager.MenuButtonView.OnTraderButtonClick();
                ViewManager.TraderMenuPanelView.OnHireTraderButtonClick();

                break;
            case TaskId.UnlockPlayerSkill:
            case TaskId.UpgradePlayerSkill:
                //goto skill
                ViewManager.MenuButtonView.OnPlayerButtonClick();
                break;
            case TaskId.HaveDecoration:
                //goto Decoration
                ViewManager.MenuButtonView.OnDecorationButtonClick();
                // The decoration switcher opens only when both the decoration and the user's
                // decoration type are found; otherwise only the decoration menu is shown.
                var decoration = UserService.GetDecoration(ut.TypeId1);
                if (decoration != null)
                {
                    var udt = UserService.GetUserDecorationType(decoration.DecorationType);
                    if (udt != null)
                    {
                        ViewManager.SwitchDecorationMenuPanelView.Show();
                        ViewManager.SwitchDecorationMenuPanelView.Init(udt);
                    }
                }

                break;
            case TaskId.HavePlayerCustom:
                //goto playerCustom
                ViewManager.MenuButtonView.OnPlayerButtonClick();
                ViewManager.PlayerSkillMenuPanelView.OnPlayerCustomButtonClick();
                // Male players use TypeId1 and others TypeId2. The item type then picks the tab:
                // Accessory 0, Head 1, Body 2, Fire 3; any other type leaves the tab as it is.
                var playerCustomId = UserService.UserPlayer.IsMale() ? ut.TypeId1 : ut.TypeId2;
                var playerCustom = UserService.GetPlayerCustom(playerCustomId);
                if (playerCustom != null)
                {
                    if (playerCustom.Type == "Accessory")
                    {
                        ViewManager.PlayerCustomPanelView.OnBtnTapClick(0);
                    }
                    else if (playerCustom.Type == "Head")
                    {
                        ViewManager.PlayerCustomPanelView.OnBtnTapClick(1);
                    }
                    else if (playerCustom.Type == "Body")
                    {
                        ViewManager.PlayerCustomPanelView.OnBtnTapClick(2);
                    }
                    else if (playerCustom.Type == "Fire")
                    {
                        ViewManager.PlayerCustomPanelView.OnBtnTapClick(3);
                    }
                }
                break;
            case TaskId.UnlockWorld:
                ViewManager.HUDView.OnBtnWorldMapClick();
                break;
            case TaskId.UnlockIndexCompany:
                ViewManager.MenuButtonView.OnPlayerInvestmentButtonClick();
                break;
        }
    }


    /// <summary>
    /// Sets the quest title when a quest is held, otherwise the no-quest text. While the waiting
    /// view is active, the countdown overwrites that text every second.
    /// </summary>
    public override void UpdateTranslateText()
    {
        base.UpdateTranslateText();
        if (_userQuest != null)
        {
            TextQuestTitle.text = UserService.GetTranslatedNewMessage(_userQuest.QuestTitleKey);
        }
        else
        {
            TextNoQuestDetail.text = UserService.GetTranslatedNewMessage("UI_Quest_NoQuest");
        }
    }

    /// <summary>
    /// Loops until StopAllCoroutines, rewriting once per second the timer of whichever container is
    /// active. The cooldown is cast to int before formatting.
    /// </summary>
    IEnumerator UpdateDynamicCountDown()
    {
        while (true)
        {
            if (Content.activeSelf)
            {
                TextCountDown.text = string.Format("{0}", Converters.UnitTimerText((int)UserService.UserData.DynamicQuestCooldown, true, 3));
            }
            else if (NoWaitQuestContent.activeSelf)
            {
                var tid = UserService.GetTranslatedNewMessage("UI_Quest_NextQuestIn");
                var timer = Converters.UnitTimerText((int)UserService.UserData.DynamicQuestCooldown, true, 3);
                TextNoQuestDetail.text = string.Format("{0}{1}", tid, timer);
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Stops the countdown and returns all rows to the pools before closing, so the next Init
    /// starts from empty grids.
    /// </summary>
    public void OnBtnCloseClick()
    {
        StopAllCoroutines();
        ClearElementList();

        SoundManager.PlayButtonGeneral();
        Close();
    }
    /// <summary>
    /// Every row is parked before its list is cleared, so no row is queued twice or lost.
    /// </summary>
    void ClearElementList()
    {
        for (int i = 0; i < TevList.Count; i++)
        {
            CacheElement(TevList[i]);
        }
        TevList.Clear();
        for (int i = 0; i < QrevList.Count; i++)
        {
            CacheQuestRewardElement(QrevList[i]);
        }
        QrevList.Clear();
    }

    /// <summary>
    /// Acts only on a Finished quest. A Trader reward shows the trader overlay even when
    /// duplicated. Otherwise a duplicate shows duplicatedCount gems; for example a duplicated
    /// Decoration shows the gem panel, not the decoration detail. The remaining types show their
    /// detail panel or a currency panel.
    /// </summary>
    public void OnBtnCollectClick()
    {
        //Check current quest
        if (_userQuest != null && _userQuest.QuestState == QuestState.Finished)
        {
            UserQuest uq = _userQuest;
            _userQuest = null;

            bool isDuplicated = false;
            int duplicatedCount = 0;
            if (UserService.GetQuestReward(uq.QuestId, out isDuplicated, out duplicatedCount))
            {
                //Show earn currency
                if (uq.Quest.RewardType == "Trader")
                {
                    var t = UserService.GetTrader((int)uq.Quest.RewardAmount);
                    ViewManager.EnableGraphicRaycaster(false);
                    ViewManager.EarnTraderOverlayView.Show();
                    ViewManager.EarnTraderOverlayView.Init(t, 0, 0, isDuplicated ? duplicatedCount : 0);
                    ViewManager.TraderMenuPanelView.UpdateTraderCount();
                }
                else if (isDuplicated)
                {
                    ViewManager.EarnCurrencyPanelView.Show();
                    ViewManager.EarnCurrencyPanelView.Init("Gem", duplicatedCount, EarnType.DuplicatedEventItem);
                }
                else if (uq.Quest.RewardType == "Decoration")
                {
                    var d = UserService.GetDecoration((int)uq.Quest.RewardAmount);
                    if (d != null)
                    {
                        ViewManager.DecorationDetailPanelView.Show();
                        ViewManager.DecorationDetailPanelView.Init(d);
                    }
                }
                else if (uq.Quest.RewardType == "PlayerCustom")
                {
                    var c = UserService.UserPlayer.IsMale() ? UserService.GetPlayerCustom((int)uq.Quest.RewardAmount) : UserService.GetPlayerCustom((int)uq.Quest.RewardAmount2);
                    if (c != null)
                    {
                        ViewManager.PlayerCustomDetailPanelView.Show();
                        ViewManager.PlayerCustomDetailPanelView.Init(c);
                    }
                }
                else
                {
                    ViewManager.EarnCurrencyPanelView.Show();
                    ViewManager.EarnCurrencyPanelView.Init(uq.Quest.RewardType, uq.Quest.RewardAmount, EarnType.Others);
                }
            }
            else
            {
                Debug.LogError("fuck you can't get reward");
            }

            //Check new quest
            uq = UserService.GetCurrentQuest(true); //Because I need to get new quest
            if (uq == null || uq.QuestState == QuestState.CoolDown)
            {
                OnBtnCloseClick();
            }
            else
            {
                SoundManager.PlayButtonGeneral();
                AssignUserQuest(uq);
            }
        }
    }
}
