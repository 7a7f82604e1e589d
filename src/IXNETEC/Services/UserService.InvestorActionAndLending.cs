/*
 * Runs two game systems on the shared service state: timed tap events driven by investors, and
 * loans offered by lenders. An investor moves through action states ("Active", "Complete",
 * "Cooldown" and transition states) via UpdateUserInvesterAction. The per-map helpers feed it
 * coins, give up, flag resets or grant learning, and each acts on the first matching investor in
 * AvailUserInvestorIdList. Lending reads lazily built config dictionaries and moves a
 * UserLendRecord from generation through accept or reject, interest collection and a
 * success-or-default roll. It then enters a waiting cooldown whose length depends on the player's
 * lend popularity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;
using UnityEngine;

namespace TTB.Services
{
  public partial class UserService
  {
    /// <summary>
    /// Applies the entry work for the given state and persists it, then mirrors the resulting
    /// ActionType to CurrentUserInvestor when this investor is the one shown.
    /// </summary>
    public void UpdateUserInvesterAction(UserInvestor ui, string actionType)
    {
      // Investors started on the map the player is viewing get the extra duration bonus.
      var isTargetMapCurrent = ui.TargetWorldMapId == GetCurrentWorldMapId();
      switch (actionType)
      {
        case "Active":
          ui.Amount = 0;
          ui.LastUpdateTime = CurrentGameTime;
          // Timer is the base duration plus the bonus on the current map; TotalInvestTime keeps
          // this start value so Cooldown can later measure elapsed time.
          ui.ActionRemainTime = GeneralConfig.TapEventDuration
            + (isTargetMapCurrent ? TapEventDurationAddAmount : 0);
          ui.TotalInvestTime = ui.ActionRemainTime;
          ui.ActionType = "Active";
          ui.UsedSkill = false;
          var uwm = GetUserWorldMap(ui.TargetWorldMapId);
          // A zero sequence id is lifted to 1 and saved before it is used as the base of the
          // random pick.
          if (uwm.TapSeqId == 0)
          {
            uwm.TapSeqId = 1;
            UserWorldMapDao.Save(uwm);
          }
          // Unity's integer Random.Range excludes its max, so the +1 makes the jump inclusive of
          // MaxTapEventJump.
          var tapRequireId = uwm.TapSeqId
            + UnityEngine.Random.Range(ui.Investor.MinTapEventJump, ui.Investor.MaxTapEventJump + 1);
          // The jump may be negative, so head and tail order the two ids before drawing. Example:
          // TapSeqId 5 and a jump of 3 give 8, and the final id is drawn uniformly from 5..8; a
          // jump of -2 gives a draw from 3..5.
          var head = uwm.TapSeqId > tapRequireId ? tapRequireId : uwm.TapSeqId;
          var tail = uwm.TapSeqId <= tapRequireId ? tapRequireId : uwm.TapSeqId;
          tapRequireId = UnityEngine.Random.Range(head, tail + 1);
          var tapEvent = GetTapEventNew(tapRequireId);
          // Falls back to the event at the current sequence id when the drawn id has no event.
          if (tapEvent == null)
          {
            tapEvent = GetTapEventNew(uwm.TapSeqId);
          }
          ui.RequireAmount = tapEvent.CoinTapRequirement;
          UserInvestorDao.Save(ui);
          CheckStartTutorial("TapEventDialog");
          if (TapjoyTrackEventOnceCB != null)
          {
            TapjoyTrackEventOnceCB("tutorial_step_017_greatnowlets", 1);
          }
          break;
        case "Complete":
          // Leaves a short fixed remaining time before the next state takes over.
          ui.ActionRemainTime = 3;
          ui.ActionType = "Complete";
          UserInvestorDao.Save(ui);
          break;
        case "Cooldown":
          // Unlike Active, a zero sequence id lifted here is only persisted by the world-map save
          // at the end of this case.
          var uwm2 = GetUserWorldMap(ui.TargetWorldMapId);
          if (uwm2.TapSeqId == 0)
          {
            uwm2.TapSeqId = 1;
          }
          // Tasks are fulfilled before UsedSkill is cleared below, because the skill task depends
          // on that flag.
          if (ui.Amount >= ui.RequireAmount)
          {
            TaskFullfill(TaskId.GetInvestor, ui.InvestorId, 1);
            if (ui.UsedSkill)
            {
              TaskFullfill(TaskId.GetInvestorPlayerSkill, ui.InvestorId, 1);
            }
          }
          ui.UsedSkill = false;
          // On success the map's tap sequence advances toward events the player can meet. The
          // search uses the player's coins-per-full-duration rate.
          if (ui.Amount >= ui.RequireAmount)
          {
            var newTapEvent = GetTapEventNew(uwm2.TapSeqId);
            // Elapsed time is the start duration minus the time left when the target was reached.
            // A minimum of 1 prevents division by zero.
            var investTime = ui.TotalInvestTime - ui.InvestRemainTime;  // use this instead of total+remain to make sure min xpm won't go too high
            if (investTime <= 0)
            {
              investTime = 1;
            }
            // Example: TotalInvestTime 30, InvestRemainTime 10 and RequireAmount 1000 give
            // investTime 20 and xpm 30*1000/20 = 1500. That is the amount the player's pace would
            // earn over a full event.
            var xpm = (long) (ui.TotalInvestTime * ui.RequireAmount / investTime);
            // Scans downward from the farthest allowed jump. It takes the highest id above the
            // current one whose requirement is below xpm. If none qualifies, TapSeqId stays
            // unchanged.
            var targetTapId = newTapEvent.TapEventNewId + newTapEvent.MaxJumpBound;
            for (var i = targetTapId; i > uwm2.TapSeqId; i--)
            {
              newTapEvent = GetTapEventNew(i);
              if (newTapEvent != null && newTapEvent.CoinTapRequirement < xpm)
              {
                uwm2.TapSeqId = i;
                break;
              }
            }
            ui.NeedReset = false;
            ui.Amount = 0;
            UpdateAchievementAmount("InvestorSuccessCount", 1);
            if (GetCurrentWorldMapId() == 2)
            {
              UpdateAchievementAmount("InvestorSuccessCountJp", 1);
            }
          }
          // Reads the event at the possibly advanced sequence id, so the cooldown range comes from
          // the new event.
          var doubleCheckTapEvent = GetTapEventNew(uwm2.TapSeqId);
          ui.ActionRemainTime = (int) UnityEngine.Random.Range(doubleCheckTapEvent.MinRandCooldownTime, doubleCheckTapEvent.MaxRandCoolDownTime)
            - TapEventCooldownReduceAmount;
          ui.Amount = 0;
          ui.ActionType = "Cooldown";
          // Clears the shown investor before relocation. The mirror step after the switch
          // therefore does not run for this case.
          if (CurrentUserInvestor.UserInvestor == ui)
          {
            CurrentUserInvestor.UserInvestor = null;
          }
          // The investor is sent to another owned map, with the cooldown as its wait.
          AssignNextLocation(ui, (int) ui.ActionRemainTime);
          UserWorldMapDao.Save(uwm2);
          CheckStartTutorial("TraderMenuDialog");
          CheckStartTutorial("JapanTraderIntroDialog");
          if (TapjoyTrackEventOnceCB != null)
          {
            TapjoyTrackEventOnceCB("tutorial_step_020_impressive", 1);
          }
          break;
        default:
          // Only LeaveTransition pushes news, chosen by whether the collected amount reached the
          // requirement; other unnamed states are just stored.
          if (actionType == "LeaveTransition")
          {
            if (ui.Amount >= ui.RequireAmount)
              PushNews("TapEventSuccess");
            else
              PushNews("TapEventFail");
          }
          ui.ActionType = actionType;
          UserInvestorDao.Save(ui);
          break;
      }
      if (CurrentUserInvestor.UserInvestor == ui)
      {
        CurrentUserInvestor.InvestorActionTypeChange = ui.ActionType;
      }
    }

    public Action<string, long> TapjoyTrackEventCB { get; set; }
    public Action<string, int> TapjoyTrackEventOnceCB { get; set; }
    public Action<long, int> TapjoyLogPlayerReachCoinCB { get; set; }

    /// <summary>
    /// Picks the investor's next map: the only owned map when one is owned, otherwise a random
    /// owned map other than its current target.
    /// </summary>
    private void AssignNextLocation(UserInvestor ui, int coolDownTime)
    {
      var worldMapIdList = GetOwnedWorldMapIdList();
      var targetWorldMapId = ui.TargetWorldMapId;
      if (worldMapIdList.Count == 1)
      {
        targetWorldMapId = worldMapIdList[0];
      }
      else
      {
        var newOwnedWorldMaps = worldMapIdList.Where(x => x != targetWorldMapId).ToList();
        var randomIndex = UnityEngine.Random.Range(0, newOwnedWorldMaps.Count);
        targetWorldMapId = newOwnedWorldMaps[randomIndex];
      }
      AssignInvestorTargetWorldMap(ui, targetWorldMapId, coolDownTime, true);
    }

    /// <summary>
    /// A worldMapId of 0 means the map currently viewed; this default is shared by the per-map
    /// helpers below. Returns true as soon as one investor targeting the map is Active.
    /// </summary>
    private bool HasActiveInvestor(int worldMapId = 0)
    {
      if (worldMapId == 0)
      {
        worldMapId = GetCurrentWorldMapId();
      }
      for (var i = 0; i < AvailUserInvestorIdList.Count; i++)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[i]);
        if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True only when every investor targeting the map is in Cooldown. This includes the case where
    /// none target it, since the loop then never returns false.
    /// </summary>
    private bool HasCoolDownInvestor(int worldMapId = 0)
    {
      if (worldMapId == 0)
      {
        worldMapId = GetCurrentWorldMapId();
      }
      for (var i = 0; i < AvailUserInvestorIdList.Count; i++)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[i]);
        if (ui.ActionType != "Cooldown" && ui.TargetWorldMapId == worldMapId)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Adds tapped coins to the first Active investor on the map. Later matching investors are not
    /// touched because of the break.
    /// </summary>
    private void UpdateUserInvestorAmount(long amount, int worldMapId = 0)
    {
      if (worldMapId == 0)
      {
        worldMapId = GetCurrentWorldMapId();
      }
      for (var i = 0; i < AvailUserInvestorIdList.Count; i++)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[i]);
        if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
        {
          // Equivalent to Amount + amount < RequireAmount. Example: Require 100, Amount 80 and
          // amount 30 give 70 > 80 as false, so Amount is capped at 100 and the event completes.
          if (ui.RequireAmount - amount > ui.Amount)
          {
            ui.Amount += amount;
          }
          else
          {
            ui.Amount = ui.RequireAmount;
            // Records the time left at completion, which Cooldown subtracts from TotalInvestTime
            // to get the time actually spent.
            ui.InvestRemainTime = ui.ActionRemainTime;  // set the time so that invest time can be calculated correctly
            UpdateUserInvesterAction(ui, "Complete");
          }
          if (CurrentUserInvestor.UserInvestor == ui)
          {
            CurrentUserInvestor.InvestorAmount = ui.Amount;
          }
          break;
        }
      }
    }

    /// <summary>
    /// Ends the first Active event on the map early. Amount is left as it was, so Cooldown sees the
    /// requirement as unmet unless it was already reached.
    /// </summary>
    public void GiveUpUserInvestor(int worldMapId = 0)
    {
      if (worldMapId == 0)
      {
        worldMapId = GetCurrentWorldMapId();
      }
      for (var i = 0; i < AvailUserInvestorIdList.Count; i++)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[i]);
        if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
        {
          UpdateUserInvesterAction(ui, "Complete");
          break;
        }
      }
    }

    /// <summary>
    /// Only flags the first Active investor on the map; the flag is cleared in the Cooldown case
    /// when the requirement is met.
    /// </summary>
    public void ResetUserInvestorTapId(int worldMapId = 0)
    {
      if (worldMapId == 0)
      {
        worldMapId = GetCurrentWorldMapId();
      }
      for (var i = 0; i < AvailUserInvestorIdList.Count; i++)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[i]);
        if (ui.ActionType == "Active" && ui.TargetWorldMapId == worldMapId)
        {
          ui.NeedReset = true;
          UserInvestorDao.Save(ui);
          break;
        }
      }
    }

    /// <summary>
    /// Sets the pending learning pop for the first investor leaving the map. The fraction of the
    /// requirement reached is capped at 1. Example: multiplier 2, Amount 50 and RequireAmount 100
    /// give 2*0.5*100 = 100.
    /// </summary>
    public void UserInvestorEarnLearning(int worldMapId = 0)
    {
      if (worldMapId == 0)
      {
        worldMapId = GetCurrentWorldMapId();
      }
      for (var i = 0; i < AvailUserInvestorIdList.Count; i++)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[i]);
        if (ui.ActionType == "LeaveTransition" && ui.TargetWorldMapId == worldMapId)
        {
          UserPlayer.TriggerPopLearning = (int)(GeneralConfig.TapEventLearningMultiplier * Mathf.Min((float) ui.Amount / ui.RequireAmount, 1f) * 100);
          break;
        }
      }
    }

    /// <summary>
    /// Returns the two animation frame names, built by concatenating the id after "investor_0".
    /// Example: id 3 with isHead gives "investor_03_head_front_2" and "investor_03_head_front_3".
    /// </summary>
    public string[] GetInvestorAnimationSpriteName(int investorId, bool isHead)
    {
      if (isHead)
      {
        var spriteNames = new string[] {"investor_0" + investorId + "_head_front_2", "investor_0" + investorId + "_head_front_3"};
        return spriteNames;
      }
      var spriteNames2 = new string[] {"investor_0" + investorId + "_stand_body_front_2", "investor_0" + investorId + "_stand_body_front_3"};;
      return spriteNames2;
    }

    /// <summary>
    /// Relocates only the first listed investor, passing DefaultPlayerCustomIdBelow as its wait
    /// time; does nothing when no investor is available.
    /// </summary>
    public void SkipTutorialInvestorRemainTimeReset()
    {
      if (AvailUserInvestorIdList.Count > 0)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[0]);
        AssignNextLocation(ui, DefaultPlayerCustomIdBelow);
      }
    }

    /// <summary>
    /// Captures whether an investor was shown before refreshing, so music is restored only when
    /// leaving a map removes the investor scene.
    /// </summary>
    private void UpdateUserInvestorOnChangeWorld()
    {
      var isLending = CurrentUserInvestor.UserInvestor != null;
      UpdateCurrentUserInvestor();
      if (isLending && CurrentUserInvestor.UserInvestor == null)
      {
        SoundManager.PlayMusic("background_music");
      }
    }

    /// <summary>
    /// Selects the first investor on the current map that is arriving, leaving or Active, or null
    /// when none is.
    /// </summary>
    private void UpdateCurrentUserInvestor()
    {
      var currentMapId = GetCurrentWorldMapId();
      for (var i = 0; i < AvailUserInvestorIdList.Count; i++)
      {
        var ui = GetUserInvestor(AvailUserInvestorIdList[i]);
        if ((ui.ActionType == "LeaveTransition" || ui.ActionType == "ComeTransition" || ui.ActionType == "Active")
          && ui.TargetWorldMapId == currentMapId)
        {
          CurrentUserInvestor.UserInvestor = ui;
          return;
        }
      }
      CurrentUserInvestor.UserInvestor = null;
    }

    /// <summary>
    /// Built once on first access from all rows, keyed by LenderId; a later row with the same id
    /// replaces an earlier one.
    /// </summary>
    [Preload]
    public Dictionary<int, Lender> LenderDictionary {
      get
      {
        if (_lenderDictionary == null)
        {
          _lenderDictionary = new Dictionary<int, Lender>();
          var allList = LenderDao.GetAll();
          foreach (var item in allList)
          {
            _lenderDictionary[item.LenderId] = item;
          }
        }
        return _lenderDictionary;
      }
    }

    [Preload]
    public Dictionary<int, LenderClassTypeUnlock> LenderClassDictionary {
      get
      {
        if (_lenderClassDictionary == null)
        {
          _lenderClassDictionary = new Dictionary<int, LenderClassTypeUnlock>();
          var allList = LenderClassTypeUnlockDao.GetAll();
          foreach (var item in allList)
          {
            _lenderClassDictionary[item.LenderClassType] = item;
          }
        }
        return _lenderClassDictionary;
      }
    }

    /// <summary>
    /// Groups rows by TotalPaymentCount, so each key holds a container that collects every row
    /// sharing that count.
    /// </summary>
    [Preload]
    public Dictionary<int, DefaultPeriodContainer> DefaultPeriodDictionary {
      get
      {
        if (_defaultPeriodDictionary == null)
        {
          _defaultPeriodDictionary = new Dictionary<int, DefaultPeriodContainer>();
          var allList = DefaultPeriodCountDao.GetAll();
          foreach (var item in allList)
          {
            if (!_defaultPeriodDictionary.ContainsKey(item.TotalPaymentCount))
            {
              _defaultPeriodDictionary[item.TotalPaymentCount] = new DefaultPeriodContainer();
            }
            _defaultPeriodDictionary[item.TotalPaymentCount].AddDefaultPeriodCount(item);
          }
        }
        return _defaultPeriodDictionary;
      }
    }

    [Preload]
    public List<HistoricalDefaultConfig> HistoricalDefaultConfigList
    {
      get
      {
        if (_historicalDefaultConfigList == null)
        {
          // Sorted ascending so GetDefaultRate can take the first bracket whose threshold covers
          // the lender's history.
          _historicalDefaultConfigList = HistoricalDefaultConfigDao.GetAll().OrderBy(x => x.HistoricalDefaultRate).ToList();
        }
        return _historicalDefaultConfigList;
      }
    }

    [Preload]
    public Dictionary<int, InterestDefaultConfigContainer> InterestDefaultDictionary {
      get
      {
        if (_interestDefaultDictionary == null)
        {
          _interestDefaultDictionary = new Dictionary<int, InterestDefaultConfigContainer>();
          var allList = InterestDefaultConfigDao.GetAll();
          foreach (var item in allList)
          {
            if (!_interestDefaultDictionary.ContainsKey(item.LenderClassType))
            {
              _interestDefaultDictionary[item.LenderClassType] = new InterestDefaultConfigContainer();
            }
            _interestDefaultDictionary[item.LenderClassType].AddInterestDefaultConfig(item);
          }
        }
        return _interestDefaultDictionary;
      }
    }

    [Preload]
    public Dictionary<int, LenderConfigContainer> LenderConfigDictionary {
      get
      {
        if (_lenderConfigDictionary == null)
        {
          _lenderConfigDictionary = new Dictionary<int, LenderConfigContainer>();
          var allList = LenderConfigDao.GetAll();
          foreach (var item in allList)
          {
            if (!_lenderConfigDictionary.ContainsKey(item.LenderClassType))
            {
              _lenderConfigDictionary[item.LenderClassType] = new LenderConfigContainer();
            }
            _lenderConfigDictionary[item.LenderClassType].AddLenderConfig(item);
          }
        }
        return _lenderConfigDictionary;
      }
    }

    /// <summary>
    /// Returns null when the class has no configs. The call in LendRecordGenLender reads fields
    /// from the result without a check.
    /// </summary>
    private LenderConfig GetLenderConfig(int lenderClassType, string lendPeriod)
    {
      if (LenderConfigDictionary.ContainsKey(lenderClassType))
      {
        return LenderConfigDictionary[lenderClassType].GetLenderConfig(lendPeriod);
      }
      return null;
    }

    /// <summary>
    /// The max is filled only as a side effect of building LenderRefreshDictionary. The negative
    /// check triggers that build the first time it is read.
    /// </summary>
    private int MaxLendPopularity { get
      {
        if (_maxLendPopularity < 0)
        {
          var dummy = LenderRefreshDictionary;  // loading the dictionary computes the max popularity
        }
        return _maxLendPopularity;
      } }

    /// <summary>
    /// Keyed by popularity level, and tracks the highest level seen so success can raise popularity
    /// up to it.
    /// </summary>
    [Preload]
    public Dictionary<int, LenderRefresh> LenderRefreshDictionary {
      get
      {
        if (_lenderRefreshDictionary == null)
        {
          _lenderRefreshDictionary = new Dictionary<int, LenderRefresh>();
          var allList = LenderRefreshDao.GetAll();
          foreach (var item in allList)
          {
            _lenderRefreshDictionary[item.Popularity] = item;
            if (_maxLendPopularity < item.Popularity)
            {
              _maxLendPopularity = item.Popularity;
            }
          }
        }
        return _lenderRefreshDictionary;
      }
    }

    [Preload]
    public Dictionary<int, UserLender> UserLenderDictionaty  {
      get
      {
        if (_userLenderDictionary == null)
        {
          _userLenderDictionary = new Dictionary<int, UserLender>();
          var allList = UserLenderDao.GetAll();
          foreach (var item in allList)
          {
            _userLenderDictionary[item.LenderId] = item;
          }
        }
        return _userLenderDictionary;
      }
    }

    [Preload]
    Dictionary<int, UserLendRecord> UserLendRecordDictionary  {
      get
      {
        if (_userLendRecordDictionary == null)
        {
          _userLendRecordDictionary = new Dictionary<int, UserLendRecord>();
          var allList = UserLendRecordDao.GetAll();
          foreach (var item in allList)
          {
            _userLendRecordDictionary[item.LenderClassType] = item;
          }
        }
        return _userLendRecordDictionary;
      }
    }

    public UserLender GetUserLender(int lenderId)
    {
      if (UserLenderDictionaty.ContainsKey(lenderId))
      {
        return UserLenderDictionaty[lenderId];
      }
      return null;
    }

    public UserLendRecord GetUserLendRecord(int lenderClass)
    {
      if (UserLendRecordDictionary.ContainsKey(lenderClass))
      {
        return UserLendRecordDictionary[lenderClass];
      }
      return null;
    }

    /// <summary>
    /// The first-offer flag lives in PlayerPrefs, not in the database. A missing key or 0 means the
    /// first loan has not been decided, and GetDefaultRate returns 0 in that case.
    /// </summary>
    private void ResetFirstDefaultRate()
    {
      PlayerPrefs.SetInt(FirstDefaultRate, 0);
      PlayerPrefs.Save();
    }

    private bool IsFirstDefaultRate()
    {
      return !PlayerPrefs.HasKey(FirstDefaultRate) || PlayerPrefs.GetInt(FirstDefaultRate) == 0;
    }

    private void FinishFirstDefaultRate()
    {
      PlayerPrefs.SetInt(FirstDefaultRate, 1);
      PlayerPrefs.Save();
    }

    /// <summary>
    /// Must run before the lending flow. It creates missing locked records and player lender rows,
    /// attaches configs, and fills each class record's lender pool.
    /// </summary>
    public void InitAddAllLend()
    {
      var initUnlockClass = 0;
      foreach (var kpLct in LenderClassDictionary)
      {
        var ulr = GetUserLendRecord(kpLct.Key);
        if (ulr == null)
        {
          ulr = new UserLendRecord();
          ulr.LenderClassType = kpLct.Key;
          ulr.State = UserLendRecord.LendRecordState.Lock;
          ulr.CoolDown = 0;
          ulr.CollectAmount = 0;
          ulr.CollectedAmount = 0;
          ulr.NextCollectTime = 0;
          ulr.LenderId = 0;
          ulr.TargetInterest = 0;
          ulr.ExtraInterestRate = 0;
          ulr.ResultFail = false;
          UserLendRecordDao.Create(ulr);
          UserLendRecordDictionary[ulr.LenderClassType] = ulr;
        }
        // Attached on every call, whether the record is new or loaded, so unlock costs always come
        // from the current config.
        ulr.LenderClassTypeUnlock = kpLct.Value;  // recheck status
        // A locked class whose unlock cost is zero is unlocked for free at the end. When several
        // qualify, the last one iterated wins.
        if (ulr.LenderClassTypeUnlock.RequirementAmount == 0 && ulr.IsLocked)
        {
          initUnlockClass = ulr.LenderClassType;
        }
      }

      foreach (var kpLender in LenderDictionary)
      {
        var ul = GetUserLender(kpLender.Key);
        if (ul == null)
        {
          ul = new UserLender();
          ul.LenderId = kpLender.Key;
          ul.SuccessReturnCount = 0;
          ul.FailReturnCount = 0;
          UserLenderDao.Create(ul);
          UserLenderDictionaty[ul.LenderId] = ul;
        }
        ul.Lender = kpLender.Value;
        var ulr = GetUserLendRecord(ul.Lender.LenderClassType);
        // Registers the lender in its class record's pool with its display chance. GetRandomLender
        // later draws from that pool.
        ulr.AddLenderChance(ul.LenderId, ul.Lender.DisplayChance);
      }

      if (initUnlockClass > 0)
      {
        UnlockLenderClass(initUnlockClass);
      }
    }

    private List<int> _allLenderClass;
    /// <summary>
    /// Snapshot of class keys taken on first call; classes added to the dictionary later are not
    /// included.
    /// </summary>
    public List<int> GetAllLenderClass()
    {
      if (_allLenderClass == null)
      {
        _allLenderClass = new List<int>(LenderClassDictionary.Keys);
      }
      return _allLenderClass;
    }

    /// <summary>
    /// Spends the class unlock cost and generates its first offer. Returns false when the record is
    /// missing, already unlocked or unaffordable.
    /// </summary>
    public bool UnlockLenderClass(int lenderClassType)
    {
      var ulr = GetUserLendRecord(lenderClassType);
      if (ulr != null && ulr.IsLocked)
      {
        if (CanSpendCurrency(ulr.LenderClassTypeUnlock.RequirementType, ulr.LenderClassTypeUnlock.RequirementAmount))
        {
          SpendCurrency(ulr.LenderClassTypeUnlock.RequirementType, ulr.LenderClassTypeUnlock.RequirementAmount);
          LendRecordGenLender(ulr);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Draws a lender from the class pool and builds an offer in WaitForAccept.
    /// </summary>
    private void LendRecordGenLender(UserLendRecord ulr)
    {
      if (ulr != null)
      {
        var lenderId = ulr.GetRandomLender();
        ulr.LenderId = lenderId;
        // Until that tutorial is done, the offer is fixed: one period, a return period of 20 and
        // 1000 coins.
        if (!IsTutorialFinished("EnglandLendDialog"))
        {
          ulr.PeriodCount = 1;
          ulr.InterestReturnPeriod = 20;
          ulr.ReturnPeriodReduceRate = 0;
          ulr.LendCurrency = "Coin";
          ulr.LendAmount = 1000;
          ulr.CollectAmount = 0;
          ulr.CollectedAmount = 0;
          ulr.State = UserLendRecord.LendRecordState.WaitForAccept;
          UserLendRecordDao.Save(ulr);
        }
        else
        {
          var lender = GetLender(lenderId);
          var lenderConfig = GetLenderConfig(lender.LenderClassType, lender.LendPeriod);
          ulr.PeriodCount = UnityEngine.Random.Range(lenderConfig.MinPeriodCount, lenderConfig.MaxPeriodCount);
          ulr.InterestReturnPeriod = lenderConfig.InterestReturnPeriod;
          // The reduce rate comes from the player's level in skill 128, and is 0 at level 0.
          var upgrade = GetUserSkill(128, 0);
          if (upgrade.Level == 0)
          {
            ulr.ReturnPeriodReduceRate = 0;
          }
          else
          {
            ulr.ReturnPeriodReduceRate = upgrade.CurrentSkillUpgrade.Amount;
          }
          ulr.LendCurrency = lenderConfig.Currency;
          // The offer is a random portion of the player's current balance in the lend currency.
          // Example: 10000 coins with portion 0.2 give 2000. A cap of 1500 lowers this to 1500,
          // and a minimum of 2500 would raise it to 2500 instead.
          var lendPortion = UnityEngine.Random.Range(lenderConfig.MinLendPortion, lenderConfig.MaxLendPortion);
          long currentCurrency = 0;
          // Any currency not listed leaves the balance at 0, so the minimum lend amount applies.
          switch (lenderConfig.Currency)
          {
            case "Coin":
              currentCurrency = GetCurrentCoin();
              break;
            case "Gem":
              currentCurrency = UserData.UserGem;
              break;
            case "Learning":
              currentCurrency = GetCurrentLearning();
              break;
            case "Token":
              currentCurrency = UserData.UserToken;
              break;
          }
          currentCurrency = (long)(currentCurrency * lendPortion);
          // The cap is checked first; the minimum applies only when the cap did not.
          if (currentCurrency > lenderConfig.InvestmentCap)
          {
            currentCurrency = lenderConfig.InvestmentCap;
          }
          else if (lenderConfig.MinLendAmount > currentCurrency)
          {
            currentCurrency = lenderConfig.MinLendAmount;
          }
          ulr.LendAmount = (long)currentCurrency;
          ulr.CollectAmount = 0;
          ulr.CollectedAmount = 0;
          ulr.State = UserLendRecord.LendRecordState.WaitForAccept;
          UserLendRecordDao.Save(ulr);
        }
      }
    }

    /// <summary>
    /// Closes the first-offer flag even when the player cannot pay. Otherwise nothing changes when
    /// the lend amount is unaffordable.
    /// </summary>
    public void AcceptLendRecord(UserLendRecord ulr)
    {
      if (IsFirstDefaultRate())
      {
        FinishFirstDefaultRate();
      }
      if (CanSpendCurrency(ulr.LendCurrency, ulr.LendAmount))
      {
        SpendCurrency(ulr.LendCurrency, ulr.LendAmount);
        if (ulr.LendCurrency == "Coin")
        {
          UserData.TotalLended += ulr.LendAmount;
          UserDataDao.Save(UserData);
        }
        // The full loan period becomes the countdown. Collection amounts and the sticky failure
        // flag are reset for the new loan.
        ulr.CoolDown = ulr.TotalPeriod;
        ulr.UpdateNextCollectionTime(true);
        ulr.CollectAmount = 0;
        ulr.CollectedAmount = 0;
        ulr.State = UserLendRecord.LendRecordState.Collecting;
        ulr.ResultFail = false;
        UserLendRecordDao.Save(ulr);
      }
    }

    /// <summary>
    /// Declining costs one popularity point, never below 0, then starts the wait for the next
    /// lender.
    /// </summary>
    public void RejectLendRecord(UserLendRecord ulr)
    {
      if (IsFirstDefaultRate())
      {
        FinishFirstDefaultRate();
      }
      if (ulr != null)
      {
        if (UserData.LendPopularity > 0)
        {
          UserData.LendPopularity--;
          UserDataDao.Save(UserData);
        }
        LendRecordChangeToWaiting(ulr);
      }
    }

    /// <summary>
    /// The wait comes from the refresh row for the current popularity. Without a row it is 30,
    /// counted from the current game time.
    /// </summary>
    private void LendRecordChangeToWaiting(UserLendRecord ulr)
    {
      if (LenderRefreshDictionary.ContainsKey(UserData.LendPopularity))
      {
        var lenderRefresh = LenderRefreshDictionary[UserData.LendPopularity];
        ulr.CoolDown = lenderRefresh.RefreshTime;
      }
      else
      {
        ulr.CoolDown = 30f;
      }
      ulr.LastUpdate = CurrentGameTime;
      ulr.State = UserLendRecord.LendRecordState.WaitForNextLender;
      UserLendRecordDao.Save(ulr);
    }

    /// <summary>
    /// Resolves through the player lender row, so it returns null until InitAddAllLend has attached
    /// the Lender.
    /// </summary>
    Lender GetLender(int lenderId)
    {
      var ul = GetUserLender(lenderId);
      if (ul != null)
      {
        return ul.Lender;
      }
      return null;
    }

    List<int> _randomLenderIdList;
    /// <summary>
    /// Hands out three lenders per call from a shuffled id list, advancing a shared cursor. The
    /// list is reshuffled in place when the cursor is unset or start+3 reaches the count. Example:
    /// with 10 ids, calls use 0-2, 3-5 and 6-8, and the next call reshuffles.
    /// </summary>
    public void GetLenderForLoanMenuButton(out Lender lender1, out Lender lender2, out Lender lender3)
    {
      if (_randomLenderIdList == null)
      {
        // Ids are copied once, so lenders added after the first call are not offered here.
        _randomLenderIdList = new List<int>(UserLenderDictionaty.Keys);
      }
      if (_startRandomLenderIndex < 0 || _startRandomLenderIndex + 3 >= _randomLenderIdList.Count)
      {
        // Fisher-Yates shuffle: each slot swaps with a random slot at or after it.
        for (var i = 0; i < _randomLenderIdList.Count; i++)
        {
          var oLid = _randomLenderIdList[i];
          var rIndex = UnityEngine.Random.Range(i, _randomLenderIdList.Count);
          _randomLenderIdList[i] = _randomLenderIdList[rIndex];
          _randomLenderIdList[rIndex] = oLid;
        }
        _startRandomLenderIndex = 0;
      }
      lender1 = GetLender(_randomLenderIdList[_startRandomLenderIndex++]);
      lender2 = GetLender(_randomLenderIdList[_startRandomLenderIndex++]);
      lender3 = GetLender(_randomLenderIdList[_startRandomLenderIndex++]);
    }

    /// <summary>
    /// Moves pending interest into the wallet and into the collected total; does nothing when none
    /// is pending.
    /// </summary>
    public void CollectLendRecordInterest(UserLendRecord ulr)
    {
      if (ulr.CollectAmount > 0)
      {
        EarnCurrency(ulr.LendCurrency, ulr.CollectAmount);
        ulr.CollectedAmount += ulr.CollectAmount;
        if (ulr.LendCurrency == "Coin")
        {
          UserData.TotalLendCollected += ulr.CollectAmount;
          UserDataDao.Save(UserData);
        }
        ulr.CollectAmount = 0;
        UserLendRecordDao.Save(ulr);
      }
    }

    /// <summary>
    /// Unity's float Random.Range includes both ends, so success needs the roll strictly above
    /// DefaultRate. A failure is saved and sticks, so later calls return false without rolling
    /// again.
    /// </summary>
    public bool DefineLendResult(UserLendRecord ulr)
    {
      if (ulr.ResultFail)
      {
        return false;
      }
      var roll = UnityEngine.Random.Range(0f, 1f);
      if (roll > ulr.DefaultRate)
      {
        return true;
      }
      ulr.ResultFail = true;
      UserLendRecordDao.Save(ulr);
      return false;
    }

    public void LendSuccessResult(UserLendRecord ulr)
    {
      // Returns the principal plus any interest not yet collected, then clears both amounts for
      // the next offer.
      EarnCurrency(ulr.LendCurrency, ulr.LendAmount + ulr.CollectAmount);
      ulr.CollectAmount = 0;
      ulr.CollectedAmount = 0;
      if (ulr.LendCurrency == "Coin")
      {
        UserData.TotalLendCollected += ulr.LendAmount;
        UserDataDao.Save(UserData);
      }
      var ul = GetUserLender(ulr.LenderId);
      ul.SuccessReturnCount++;
      UserLenderDao.Save(ul);
      // Popularity rises by one, up to the highest level in the refresh table.
      if (UserData.LendPopularity < MaxLendPopularity)
      {
        UserData.LendPopularity++;
        UserDataDao.Save(UserData);
      }
      LendRecordChangeToWaiting(ulr);
      // The success count stops growing once the reward is claimable, until ClaimLoanTokenReward
      // resets it.
      if (!CanClaimLendTokenReward())
      {
        UserData.LendSuccessCount++;
        UserDataDao.Save(UserData);
      }
      // Commits all the saves above together.
      CommitUnitOfWork();
    }

    public void LendFailResult(UserLendRecord ulr)
    {
      // On default only the pending interest is paid out; the principal is lost.
      EarnCurrency(ulr.LendCurrency, ulr.CollectAmount);
      ulr.CollectAmount = 0;
      ulr.CollectedAmount = 0;
      var ul = GetUserLender(ulr.LenderId);
      ul.FailReturnCount++;
      UserLenderDao.Save(ul);
      if (UserData.LendPopularity > 0)
      {
        UserData.LendPopularity--;
        UserDataDao.Save(UserData);
      }
      LendRecordChangeToWaiting(ulr);
      CommitUnitOfWork();
    }

    /// <summary>
    /// Resets the success count before paying the token reward; does nothing below the threshold.
    /// </summary>
    public void ClaimLoanTokenReward()
    {
      if (CanClaimLendTokenReward())
      {
        UserData.LendSuccessCount = 0;
        EarnToken(GeneralConfig.LendSuccessTokenReward);
      }
    }

    public bool CanClaimLendTokenReward()
    {
      return UserData.LendSuccessCount >= GeneralConfig.LendSuccessCount;
    }

    /// <summary>
    /// Random base rate from the class, period and current-interest config, plus an adjustment from
    /// the lender's history, clamped to the global bounds. With no matching config the rate is 1,
    /// the worst rate a roll in DefineLendResult can face.
    /// </summary>
    public float GetDefaultRate(int lenderId)
    {
      if (IsFirstDefaultRate())
      {
        return 0;
      }
      var ul = GetUserLender(lenderId);
      var currentInterest = GetCurrentInterestRate();
      var idc = GetInterestDefaultConfig(ul.Lender.LenderClassType, ul.Lender.LendPeriod, currentInterest);
      if (idc == null)
      {
        return 1;
      }
      var totalDefaultRate = UnityEngine.Random.Range(idc.MinDefaultRate, idc.MaxDefaultRate);
      // Example: base 0.2 with 1 failure in 4 returns gives a history of 0.25. With brackets at
      // 0.2 and 0.5, the 0.5 bracket's DefaultRate is added. A history above every bracket adds
      // nothing.
      if (ul.TotalReturnCount > 0)
      {
        var historicalRate = (float)ul.FailReturnCount / ul.TotalReturnCount;
        for (var i = 0; i < HistoricalDefaultConfigList.Count; i++)
        {
          if (historicalRate <= HistoricalDefaultConfigList[i].HistoricalDefaultRate)
          {
            totalDefaultRate += HistoricalDefaultConfigList[i].DefaultRate;
            break;
          }
        }
      }
      // Clamping runs after the adjustment, so a negative bracket value cannot push the rate below
      // the global minimum.
      if (totalDefaultRate < GeneralConfig.MinDefaultRate)
      {
        totalDefaultRate = GeneralConfig.MinDefaultRate;
      }
      else if (totalDefaultRate > GeneralConfig.MaxDefaultRate)
      {
        totalDefaultRate = GeneralConfig.MaxDefaultRate;
      }
      return totalDefaultRate;
    }
  }
}
