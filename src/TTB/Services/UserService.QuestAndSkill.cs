/*
 * Tracks quest progress and player skills for the user service. NextQuest takes a quest from
 * AvailQuestDictionary and makes it the current quest, trying a story quest first and otherwise a
 * random dynamic one. CheckCurrentQuestFinish then runs CheckTaskFinish on each task, which either
 * finishes the task or saves its progress. GetQuestReward pays out the finished current quest and
 * then marks it Rewarded, puts it in cooldown or returns it to the pool. The skill half lazily
 * loads skill templates, upgrade rows and user skills into cached collections. The
 * UserSkillDictionary getter also fills the per-world map that GetUserSkill and CreateUserSkill
 * read, so that getter has to run before either is used.
 */
using System.Collections.Generic;
using TTB.Business;
using System.Linq;
using Melsatra;
using UnityEngine;
using TTB.Models;
using System;

namespace TTB.Services
{
    public partial class UserService
    {
        #region logic

        /// <summary>
        /// Checks one task against the live user state. A task that is met is switched with
        /// ChangeToFinishState. Counted tasks that are not yet met instead store their current
        /// progress in TotalAmount and are saved. A null task or one already Finished is skipped,
        /// and any TaskId not listed below is left unchanged.
        /// </summary>
        private void CheckTaskFinish (UserTask ut)
        {
            if (ut != null && ut.TaskState != TaskState.Finished) {
                switch ((TaskId)ut.TaskId) {
                case TaskId.UnlockPlayerInvestment:
                    // TypeId1 holds the investment id, and the task finishes once that investment
                    // is unlocked.
                    UserPlayerInvestment up = GetUserPlayerInvestment (ut.TypeId1);
                    if (up != null && up.Unlocked) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.UpgradeBondLicense:
                case TaskId.UpgradeStockLicense:
                case TaskId.UpgradeArtifactLicense:
                    // Each license task maps to one of the three license skill fields that
                    // InitUpdatePlayerSkill assigns. If that field is still null, the task is left
                    // untouched.
                    UserSkill us = null;
                    if (ut.TaskId == (int)TaskId.UpgradeBondLicense) {
                        us = BondTradingLicense;
                    } else if (ut.TaskId == (int)TaskId.UpgradeArtifactLicense) {
                        us = ArtifactTradingLicense;
                    } else if (ut.TaskId == (int)TaskId.UpgradeStockLicense) {
                        us = StockTradingLicense;
                    }
                    if (us != null) {
                        // For example, with FinalReachAmount 3, a license at level 2 saves
                        // TotalAmount 2, while level 3 finishes the task.
                        if (us.Level >= ut.FinalReachAmount) {
                            ut.ChangeToFinishState ();
                        } else {
                            ut.TotalAmount = us.Level;
                            UserTaskDao.Save (ut);
                        }
                    }
                    break;
                case TaskId.HireNewTrader:
                    // hnbc counts event traders that are owned and have trader data, and hntc
                    // counts the same traders whether owned or not.
                    int hnbc = UserTraderList.Where (x => x.IsOwned && x.Trader != null && IsEventItem ("Trader", x.TraderId)).Count ();
                    int hntc = UserTraderList.Where (x => x.Trader != null && IsEventItem ("Trader", x.TraderId)).Count ();
                    // The task finishes only when the owned count has reached the target and the
                    // number of unowned event traders is below it. With 5 event traders and a
                    // target of 2, owning 2 leaves 3 unowned, so the task is not finished. Owning
                    // 4 leaves 1 unowned, so it finishes.
                    if ((hntc - hnbc) < ut.FinalReachAmount && ut.FinalReachAmount <= hnbc) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.HirePremiumTrader:
                    // This applies the same owned-versus-total test as above, limited to traders
                    // whose grade is "Premium".
                    int hpbc = UserTraderList.Where (x => x.IsOwned && x.Trader != null && IsEventItem ("Trader", x.TraderId) && x.Trader.TraderGrade == "Premium").Count ();
                    int hptc = UserTraderList.Where (x => x.Trader != null && IsEventItem ("Trader", x.TraderId) && x.Trader.TraderGrade == "Premium").Count ();
                    if ((hptc - hpbc) < ut.FinalReachAmount && ut.FinalReachAmount <= hpbc) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.UpgradeTrader:
                    UserTrader traderTarget = GetUserTrader (ut.TypeId1);
                    if (traderTarget != null) {
                        // The target trader comes from TypeId1, and its GetMaxLevel value is both
                        // the finish test and the saved progress.
                        if (traderTarget.GetMaxLevel () >= ut.FinalReachAmount) {
                            ut.ChangeToFinishState ();
                        } else {
                            ut.TotalAmount = traderTarget.GetMaxLevel ();
                            UserTaskDao.Save (ut);
                        }
                    }
                    break;
                case TaskId.UpgradeAnyTrader:
                    // This counts owned traders whose max level has reached FinalReachAmount.
                    var ually = UserTraderList.Where (x => {
                        return x.IsOwned && x.GetMaxLevel () >= ut.FinalReachAmount;
                    }).Count ();
                    // The count is compared with every trader in UserTraderList, owned or not, so
                    // one unowned trader keeps the task open. An empty list gives 0 >= 0 and
                    // finishes it.
                    bool upgallyResult = ually >= UserTraderList.Count ? true : false;
                    if (upgallyResult) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.UpgradeMaxTrader:
                    // This counts owned traders whose GetMaxLevel has reached their template's
                    // MaxLevel, and that count is both the finish test and the saved progress.
                    int upmaxbc = UserTraderList.Where (x => x.IsOwned && x.Trader != null && x.Trader.MaxLevel <= x.GetMaxLevel ()).Count ();
                    if (ut.FinalReachAmount <= upmaxbc) {
                        ut.ChangeToFinishState ();
                    } else {
                        ut.TotalAmount = upmaxbc;
                        UserTaskDao.Save (ut);
                    }
                    break;
                case TaskId.UnlockPlayerSkill:
                    // TypeId1 is the skill id, and world map ids 1 to 5 are tried in turn. The
                    // first world where the skill exists and is unlocked finishes the task.
                    for (int i = 1; i < 6; i++) {
                        UserSkill us4US = GetUserSkill (ut.TypeId1, i);
                        if (us4US != null && !us4US.Locked) {
                            ut.ChangeToFinishState ();
                            break;
                        }
                    }
                    break;
                case TaskId.UpgradePlayerSkill:
                    for (int i = 1; i < 6; i++) {
                        UserSkill us4US = GetUserSkill (ut.TypeId1, i);
                        // This is the same world scan as above, but the skill must also have
                        // reached the FinalReachAmount level.
                        if (us4US != null && !us4US.Locked && us4US.Level >= ut.FinalReachAmount) {
                            ut.ChangeToFinishState ();
                            break;
                        }
                    }
                    break;
                case TaskId.HaveDecoration:
                    UserDecoration ud = GetUserDecoration (ut.TypeId1);
                    if (ud != null && ud.Owned) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.HavePlayerCustom:
                    UserPlayerCustom upc = null;
                    // Male players are checked against the custom id in TypeId1, and all other
                    // players against TypeId2.
                    if (UserPlayer.IsMale ()) {
                        upc = GetUserPlayerCustom (ut.TypeId1);
                    } else {
                        upc = GetUserPlayerCustom (ut.TypeId2);
                    }
                    if (upc != null && upc.IsOwned ()) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.UnlockWorld:
                    if (IsUnlockedWorldMap (ut.TypeId1)) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.UnlockIndexCompany:
                    UserPlayerInvestment ok = GetUserPlayerInvestment (ut.TypeId1);
                    if (ok != null && ok.Unlocked) {
                        ut.ChangeToFinishState ();
                    }
                    break;
                case TaskId.HaveLevelTraders10:
                case TaskId.HaveLevelTraders20:
                case TaskId.HaveLevelTraders30:
                case TaskId.HaveLevelTraders40:
                case TaskId.HaveLevelTraders50:
                    // Each HaveLevelTraders task id maps to a fixed level threshold from 10 to 50.
                    // FinalReachAmount is then the number of traders needed at that level.
                    int targetLevel = 0;
                    if (ut.TaskId == (int)TaskId.HaveLevelTraders10) {
                        targetLevel = 10;
                    } else if (ut.TaskId == (int)TaskId.HaveLevelTraders20) {
                        targetLevel = 20;
                    } else if (ut.TaskId == (int)TaskId.HaveLevelTraders30) {
                        targetLevel = 30;
                    } else if (ut.TaskId == (int)TaskId.HaveLevelTraders40) {
                        targetLevel = 40;
                    } else if (ut.TaskId == (int)TaskId.HaveLevelTraders50) {
                        targetLevel = 50;
                    }
                    int hlbc = UserTraderList.Where (x => {
                        return x.IsOwned && x.GetMaxLevel () >= targetLevel;
                    }).Count ();
                    // For example, with HaveLevelTraders20 and FinalReachAmount 3, two owned
                    // traders at level 20 or above save TotalAmount 2, and three finish the task.
                    if (ut.FinalReachAmount <= hlbc) {
                        ut.ChangeToFinishState ();
                    } else {
                        ut.TotalAmount = hlbc;
                        UserTaskDao.Save (ut);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 獲取當前任務模板associated獎勵。
        /// </summary>
        /// <returns>true if the reward was granted, false otherwise.</returns>
        public bool GetQuestReward (int questId, out bool isAlreadyOwned, out int duplicateGem)
        {
            // The trigger flag is cleared before any check, so it is reset even when the method
            // returns false.
            UserData.CompleteQuestTrigger = false;
            isAlreadyOwned = false;
            duplicateGem = 0;

            UserQuest uq = GetUserQuest (questId);
            if (uq != null) {
                // Only the current quest in the Finished state can be paid. Every other call
                // returns false with isAlreadyOwned false and duplicateGem 0.
                if (_currentQuest == uq && uq.QuestState == QuestState.Finished) {
                    if (uq.Quest.RewardType == "Coin" || uq.Quest.RewardType == "Gem" || uq.Quest.RewardType == "Token" || uq.Quest.RewardType == "Key") {
                        EarnCurrency (uq.Quest.RewardType, uq.Quest.RewardAmount);
                    } else if (uq.Quest.RewardType == "PlayerCustom") {
                        // RewardAmount holds the male custom id and RewardAmount2 the female one.
                        int pcId = this.UserPlayer.IsMale () ? (int)uq.Quest.RewardAmount : (int)uq.Quest.RewardAmount2;
                        isAlreadyOwned = GainPlayerCustomById (pcId);
                    } else if (uq.Quest.RewardType == "Decoration") {
                        isAlreadyOwned = GainDecorationById ((int)uq.Quest.RewardAmount);
                    } else if (uq.Quest.RewardType == "Trader") {
                        isAlreadyOwned = GainTraderById ((int)uq.Quest.RewardAmount);
                    }
                    // A reward the player already owns is reported through duplicateGem as the
                    // configured gem amount. This method does not grant those gems itself.
                    if (isAlreadyOwned) {
                        duplicateGem = GeneralConfig.TokenGachaDuplicateGem;
                    }

                    // Story quests become Rewarded and leave the cycle. ResetCurrentQuest then
                    // clears the current quest without requeuing it, because it only requeues
                    // dynamic quests.
                    if (uq.QuestType == QuestType.Story) {
                        uq.QuestState = QuestState.Rewarded;
                        UserQuestDao.Save (uq);
                        ResetCurrentQuest ();
                    } else if (uq.QuestType == QuestType.Dynamic) {
                        // While a cooldown remains, the dynamic quest stays current in the
                        // CoolDown state. CheckDynamicQuestCoolDown later returns it to the pool
                        // once the cooldown drops below zero.
                        if (UserData.DynamicQuestCooldown > 0) {
                            uq.QuestState = QuestState.CoolDown;
                            UserQuestDao.Save (uq);
                        } else {
                            // With no cooldown left, the quest goes straight back to the pool as
                            // Ready. The current quest is cleared, so the next GetCurrentQuest
                            // call picks a new one.
                            AddToAvailQuestList (uq);
                            _currentQuest = null;
                        }
                    }
                    if (TapjoyTrackEventCB != null && IsNewUser ()) {
                        TapjoyTrackEventCB (TapjoyEvent.GetFinishQuestEvent (uq.QuestId), 1);
                    }
                    // Unlock checks run after the state change, so they see this quest as rewarded
                    // or cooling down.
                    CheckUnlockQuest ();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Puts a quest back into the pool for its type as Ready, saving it only when its state
        /// actually changes. The list for a quest type is created the first time that type is
        /// added.
        /// </summary>
        private void AddToAvailQuestList (UserQuest uq)
        {
            if (uq.QuestState != QuestState.Ready) {
                uq.QuestState = QuestState.Ready;
                UserQuestDao.Save (uq);
            }
            if (!AvailQuestDictionary.ContainsKey (uq.QuestType)) {
                AvailQuestDictionary [uq.QuestType] = new List<int> ();
            }
            AvailQuestDictionary [uq.QuestType].Add (uq.QuestId);
        }

        /// <summary>
        /// 獲取當前任務模板的associated任務。
        /// </summary>
        /// <returns>The current quest.</returns>
        public UserQuest GetCurrentQuest (bool nextQuest = true)
        {
            // A new quest is drawn only when none is current and nextQuest is true. Passing false
            // just peeks and can return null.
            if (_currentQuest == null && nextQuest) {
                NextQuest ();
            }
            return _currentQuest;
        }

        private void NextQuest ()
        {
            // Story quests are tried first (i is 0), and dynamic quests are tried only when no
            // story quest is taken. Among story quests, the first id in the list is used.
            for (int i = 0; i < 2; i++) {
                QuestType qType = i == 0 ? QuestType.Story : QuestType.Dynamic;
                if (AvailQuestDictionary.ContainsKey (qType) && AvailQuestDictionary [qType].Count > 0) {
                    int newQuestId = 0;
                    if (qType == QuestType.Story) {
                        newQuestId = AvailQuestDictionary [qType] [0];
                    } else {
                        // The last quest shown is excluded from the draw. If it is the only
                        // dynamic quest available, the loop moves on and no quest is picked.
                        // Random.Range with int bounds excludes the upper bound, so the index
                        // stays within the list.
                        List<int> avaQuestList = AvailQuestDictionary [qType].Where (x => x != UserData.LastQuestId).ToList ();
                        if (avaQuestList.Count == 0) {
                            continue;
                        } else {
                            newQuestId = avaQuestList [UnityEngine.Random.Range (0, avaQuestList.Count)];
                        }
                    }
                    // The chosen id leaves the pool while it is current, and AddToAvailQuestList
                    // returns it later.
                    AvailQuestDictionary [qType].Remove (newQuestId);                    
                    _currentQuest = GetUserQuest (newQuestId);
                    _currentQuest.StartQuest ();

                    // Each RecordProfit task gets its target set from GetPlayerMaxCoin for the
                    // world in TypeId1, with 0 treated as world 1.
                    if (_currentQuest.TaskIdExist.Contains ((int)TaskId.RecordProfit)) {
                        List<int> umpTaskIdList = _currentQuest.GetUserTaskIdByTaskId ((int)TaskId.RecordProfit);
                        for (int j = 0; j < umpTaskIdList.Count; j++) {
                            UserTask ump = _currentQuest.GetUserTask (umpTaskIdList [j]);
                            if (ump != null) {
                                int workdMapId = ump.TypeId1 == 0 ? 1 : ump.TypeId1;
                                long coin = GetPlayerMaxCoin (workdMapId);
                                ump.TargetAmount = coin;
                                UserTaskDao.Save (ump);
                            }
                        }
                    }

                    // Starting a dynamic quest sets the cooldown to QuestRefreshTime, and starting
                    // a story quest clears it.
                    if (qType == QuestType.Dynamic) {
                        UserData.DynamicQuestCooldown = GeneralConfig.QuestRefreshTime;
                    } else {
                        UserData.DynamicQuestCooldown = 0f;
                    }
                    // LastQuestId is stored so the next dynamic draw skips this quest.
                    UserData.LastQuestId = _currentQuest.QuestId;
                    UserDataDao.Save (UserData);
                    // Tasks are checked right away, so conditions the player already meets finish
                    // at start. The changes are then committed together.
                    CheckCurrentQuestFinish ();
                    CommitUnitOfWork ();
                    UserData.NewQuestTrigger = true;

                    if (TapjoyTrackEventCB != null && IsNewUser ()) {
                        // The start event for quest 4 gets a "_1" suffix when investment 201 has
                        // at least one lot.
                        if (_currentQuest.QuestId == 4) {
                            string eventName = TapjoyEvent.GetStartQuestEvent (_currentQuest.QuestId);
                            UserPlayerInvestment up = GetUserPlayerInvestment (201);
                            if (up != null && up.LotCount > 0) {
                                eventName = string.Format ("{0}_1", eventName);
                            }
                            TapjoyTrackEventCB (eventName, 1);
                        } else {
                            TapjoyTrackEventCB (TapjoyEvent.GetStartQuestEvent (_currentQuest.QuestId), 1);
                        }
                    }
                    // Only one quest is started per call, so the dynamic pass never runs after a
                    // story quest is taken.
                    break;
                }
            }
        }

        /// <summary>
        /// Runs the task checks first so that the quest-level CheckChangeToFinishState sees
        /// up-to-date task states.
        /// </summary>
        private void CheckCurrentQuestFinish ()
        {
            if (_currentQuest != null) {
                foreach (UserTask ut in _currentQuest.AllUserTask) {
                    CheckTaskFinish (ut);
                }
                _currentQuest.CheckChangeToFinishState ();
            }
        }

        /// <summary>
        /// Returns a dynamic current quest to the pool, while a story quest is simply dropped. In
        /// both cases no quest is current afterwards.
        /// </summary>
        private void ResetCurrentQuest ()
        {
            if (_currentQuest != null && _currentQuest.QuestType == QuestType.Dynamic) {
                AddToAvailQuestList (_currentQuest);
            }
            _currentQuest = null;
        }

        /// <summary>
        /// Acts only once the cooldown has gone negative, clamping it to 0 first. GetCurrentQuest
        /// may start a new quest here if none is current. A current dynamic quest that is not
        /// Finished, including one in CoolDown, is then sent back to the pool.
        /// </summary>
        private void CheckDynamicQuestCoolDown ()
        {
            if (UserData.DynamicQuestCooldown < 0) {
                UserData.DynamicQuestCooldown = 0f;
                UserQuest uq = GetCurrentQuest ();
                if (uq != null && uq.QuestType == QuestType.Dynamic && uq.QuestState != QuestState.Finished) {
                    ResetCurrentQuest ();
                }
            }
        }

        /// <summary>
        /// 檢查目前是否有此任務
        /// </summary>
        /// <param name="taskId">Task identifier.</param>
        public bool HaveTaskStarting (TaskId taskId)
        {
            // Peeks with nextQuest false, so asking never starts a quest. The result is true when
            // any task of that kind is still Started.
            UserQuest uq = this.GetCurrentQuest (false);
            if (uq != null && uq.TaskIdExist.Contains ((int)taskId)) {
                List<int> utIdList = uq.GetUserTaskIdByTaskId ((int)taskId);
                for (int i = 0; i < utIdList.Count; i++) {
                    UserTask ut = uq.GetUserTask (utIdList [i]);
                    if (ut != null && ut.TaskState == TaskState.Started) {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool HaveTaskStarting (TaskId taskId, int typeId)
        {
            UserQuest uq = this.GetCurrentQuest (false);
            if (uq != null && uq.TaskIdExist.Contains ((int)taskId)) {
                List<int> utIdList = uq.GetUserTaskIdByTaskId ((int)taskId);
                for (int i = 0; i < utIdList.Count; i++) {
                    UserTask ut = uq.GetUserTask (utIdList [i]);
                    // A non-positive typeId never matches. Otherwise the typeId may match either
                    // TypeId1 or TypeId2 of a started task.
                    if (ut != null && ut.TaskState == TaskState.Started && typeId > 0) {
                        if (ut.TypeId1 == typeId || ut.TypeId2 == typeId) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Relocks every quest and resets each task to Started with zero progress, saving every
        /// record, and then rebuilds the quest state through InitAndAddQuest.
        /// </summary>
        public void ResetAllQuest ()
        {
            AvailQuestDictionary.Clear ();
            LockedQuestList.Clear ();
            foreach (UserQuest uq in UserQuestDictionary.Values) {
                uq.QuestState = QuestState.Locked;
                foreach (UserTask ut in uq.AllUserTask) {
                    ut.TotalAmount = 0;
                    ut.TaskState = TaskState.Started;
                    UserTaskDao.Save (ut);
                }
                UserQuestDao.Save (uq);
            }
            UserQuestDictionary.Clear (); 
            // This runs after the pool was cleared, so a current dynamic quest is added to the
            // emptied pool as Ready before InitAndAddQuest runs.
            ResetCurrentQuest ();
            UserData.DynamicQuestCooldown = 0f;
            UserDataDao.Save (UserData);
            InitAndAddQuest ();
        }

        /// <summary>
        /// Forces the current quest to Finished, drawing a new quest first if none is current. Each
        /// task is finished through ChangeToFinishState.
        /// </summary>
        public void CheatFinishCurrentQuest ()
        {
            UserQuest uq = this.GetCurrentQuest ();
            uq.QuestState = QuestState.Finished;
            foreach (UserTask ut in uq.AllUserTask) {
                ut.ChangeToFinishState ();
            }
            UserQuestDao.Save (uq);
        }

        /// <summary>
        /// Mail rewards use lowercase type strings that differ from the quest reward names.
        /// Unrecognised types grant nothing, and duplicateGem is always assigned before returning.
        /// </summary>
        public void GainRewardFomrMail (Melsatra.MailService.MailRewardInfo rInfo, out bool isAlreadyOwned, out int duplicateGem)
        {
            isAlreadyOwned = false;
            if (rInfo.RewardType == "coin") {
                EarnCoin (rInfo.RewardValue, false);
            } else if (rInfo.RewardType == "gem" || rInfo.RewardType == "gem_no_ads") {
                EarnGem (rInfo.RewardValue);
                // "gem_no_ads" grants gems like "gem" and also marks the player as paid, saving
                // only when the flag was not already set.
                if (rInfo.RewardType == "gem_no_ads" && !UserStats.Paid) {
                    UserStats.Paid = true;
                    UserStatsDao.Save (UserStats);
                }
            } else if (rInfo.RewardType == "token") {
                EarnToken (rInfo.RewardValue);
            } else if (rInfo.RewardType == "learning") {
                EarnLearning (rInfo.RewardValue);
            } else if (rInfo.RewardType == "key") {
                EarnKey ((int)rInfo.RewardValue);
            } else if (rInfo.RewardType == "trader") {
                isAlreadyOwned = GainTraderById ((int)rInfo.RewardValue);
            } else if (rInfo.RewardType == "ps") {
                isAlreadyOwned = GainPlayerCustomById ((int)rInfo.RewardValue);
            } else if (rInfo.RewardType == "deco") {
                isAlreadyOwned = GainDecorationById ((int)rInfo.RewardValue);
            } else if (rInfo.RewardType == "jail_trader") {
                // RewardValue is a trader id here, and only a trader the player owns is rescued.
                UserTrader jailTrader = GetUserTraderByTraderId ((int)rInfo.RewardValue);
                if (jailTrader != null && jailTrader.IsOwned) {
                    RescueUserTrader (jailTrader, 0, true);
                }
            }
            if (isAlreadyOwned) {
                duplicateGem = GeneralConfig.TokenGachaDuplicateGem;
            } else {
                duplicateGem = 0;
            }
        }

        #endregion

        #region Skill

        /// <summary>
        /// Built once from all skill rows and keyed by SkillId, so a later row with the same id
        /// overwrites an earlier one. The cache is never refreshed afterwards.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, Skill> SkillDictionary {
            get {
                if (_skillDictionary == null) {
                    _skillDictionary = new Dictionary<int, Skill> ();
                    IEnumerable<Skill> skills = SkillDao.GetAll ();
                    foreach (Skill skill in skills) {
                        _skillDictionary [skill.SkillId] = skill;
                    }
                }
                return _skillDictionary;
            }
        }

        /// <summary>
        /// Returns null for an unknown skill id, and GetUserSkill and the world-type lists depend
        /// on that behaviour.
        /// </summary>
        public Skill GetSkill (int skillId)
        {
            if (SkillDictionary.ContainsKey (skillId)) {
                return SkillDictionary [skillId];
            }
            return null;
        }

        /// <summary>
        /// This is a cached list, so GetSkillUpgrade scans it linearly and returns the first row
        /// matching both skill id and level, or null.
        /// </summary>
        [Models.Preload]
        public List<SkillUpgrade> SkillUpgradeList {
            get {
                if (_SkillUpgradeList == null) {
                    _SkillUpgradeList = SkillUpgradeDao.GetAll ().ToList ();
                }
                return _SkillUpgradeList;
            }
        }

        public SkillUpgrade GetSkillUpgrade (int skillId, int level)
        {
            return SkillUpgradeList.FirstOrDefault (x => x.SkillId == skillId && x.Level == level);
        }

        /// <summary>
        /// Builds the id-keyed map and, alongside it, the map keyed by world and then skill. Each
        /// user skill is linked to its template, has its lock state refreshed by skill type, and is
        /// passed to UpdateSkillInfo with 0. Every stored SkillId must exist in SkillDictionary,
        /// because us.Skill.SkillType is read at once.
        /// </summary>
        [Models.Preload]
        public Dictionary<int, UserSkill> UserSkillDictionary {
            get {
                if (_userSkillDictionary == null) {
                    _userSkillDictionary = new Dictionary<int, UserSkill> ();
                    _worldUserSkillDictionary = new Dictionary<int, Dictionary<int, UserSkill>> ();
                    IEnumerable<UserSkill> userSkills = UserSkillDao.GetAll ().OrderBy (x => x.SkillId);
                    foreach (UserSkill us in userSkills) {
                        _userSkillDictionary [us.UserSkillId] = us;
                        if (!_worldUserSkillDictionary.ContainsKey (us.WorldMapId)) {
                            _worldUserSkillDictionary [us.WorldMapId] = new Dictionary<int, UserSkill> ();
                        }
                        // Each world holds one entry per skill id, and rows are read in SkillId
                        // order, so a later row with the same pair replaces an earlier one.
                        _worldUserSkillDictionary [us.WorldMapId] [us.SkillId] = us;
                        us.Skill = GetSkill (us.SkillId);

                        if (us.Skill.SkillType == SkillType.Player_Unique.ToString ()) {
                            UpdateUniqueUserSkillLocked (us);
                        } else {
                            UpdateUserSkillLocked (us);
                        }

                        UpdateSkillInfo (us, 0);
                    }
                }
                return _userSkillDictionary;
            }
        }

        /// <summary>
        /// Returns the field filled by the UserSkillDictionary getter, so it is null until that
        /// getter has run.
        /// </summary>
        public Dictionary<int, Dictionary<int, UserSkill>> WorldUserSkillDictionary {
            get {
                return _worldUserSkillDictionary;
            }
        }

        /// <summary>
        /// A world id of 0 means the current world, and the method returns null when that world has
        /// no skills.
        /// </summary>
        public Dictionary<int, UserSkill> GetUserSkillDictionary (int worldMapId = 0)
        {
            if (worldMapId == 0) {
                worldMapId = this.GetCurrentWorldMapId ();
            }
            if (WorldUserSkillDictionary.ContainsKey (worldMapId)) {
                return WorldUserSkillDictionary [worldMapId];
            }
            return null;
        }

        /// <summary>
        /// Player_Unique skills are kept under world 0, so they are first looked up with the world
        /// id exactly as passed. With the default 0 they are found there. For other skills, 0 is
        /// replaced by the current world: GetUserSkill(102) while in world 2 reads world 2's entry.
        /// </summary>
        public UserSkill GetUserSkill (int skillId, int worldMapId = 0)
        {
            Skill skill = this.GetSkill (skillId);
            if (skill != null && skill.SkillType == SkillType.Player_Unique.ToString ()) {
                if (WorldUserSkillDictionary.ContainsKey (worldMapId) && WorldUserSkillDictionary [worldMapId].ContainsKey (skillId)) {
                    return WorldUserSkillDictionary [worldMapId] [skillId];
                }
            }

            if (worldMapId == 0) {
                worldMapId = this.GetCurrentWorldMapId ();
            }
            if (WorldUserSkillDictionary.ContainsKey (worldMapId) && WorldUserSkillDictionary [worldMapId].ContainsKey (skillId)) {
                return WorldUserSkillDictionary [worldMapId] [skillId];
            }
            return null;
        }

        /// <summary>
        /// A null skill type means the player skill type of the current world. Each type's list is
        /// cached on first request and not rebuilt later.
        /// </summary>
        public List<Skill> GetSkillListByWorldMapSkillType (string skillType = null)
        {
            if (skillType == null) {
                skillType = GetWorldMapPlayerSkillType (0);
            }
            if (_mapSkillListDicitonary == null) {
                _mapSkillListDicitonary = new Dictionary<string, List<Skill>> ();
            }
            if (!_mapSkillListDicitonary.ContainsKey (skillType)) {
                _mapSkillListDicitonary [skillType] = SkillDictionary.Values.Where (x => x.SkillType == skillType).ToList ();
            }
            return _mapSkillListDicitonary [skillType];
        }

        /// <summary>
        /// The list is rebuilt on every call, and the dictionary only keeps the most recent result
        /// for each location.
        /// </summary>
        public List<Skill> GetSkillListByDisplayLocation (string displayLocation)
        {
            if (_mapSkillToDisplayLocationDictionary == null) {
                _mapSkillToDisplayLocationDictionary = new Dictionary<string, List<Skill>> ();
            }
            _mapSkillToDisplayLocationDictionary [displayLocation] = SkillDictionary.Values.Where (x => x.DisplayLocation == displayLocation).ToList ();
            return _mapSkillToDisplayLocationDictionary [displayLocation];
        }

        /// <summary>
        /// Ensures every user skill record exists. For each owned world it creates any missing
        /// "Player_All" skills and skills of that world's own type. Unique skills are created once
        /// and pinned to world 0, then the license fields are assigned. Finally, "Index" skills are
        /// created for world map 3 and "Bank" skills for world map 5.
        /// </summary>
        public void InitUpdatePlayerSkill ()
        {
            List<Skill> psList = GetSkillListByWorldMapSkillType ("Player_All");
            foreach (KeyValuePair<int, UserWorldMap> worldPair in UserWorldMapDictionary) {
                UserWorldMap uwm = worldPair.Value;
                if (!uwm.IsOwned) {
                    continue;
                }
                int worldMapId = worldPair.Key;
                for (int i = 0; i < psList.Count; i++) {
                    UserSkill us = GetUserSkill (psList [i].SkillId, worldMapId);
                    if (us == null) {
                        CreateUserSkill (psList [i], worldMapId);
                    }
                }
                string skillType = GetWorldMapPlayerSkillType (worldMapId);
                List<Skill> skillList = GetSkillListByWorldMapSkillType (skillType);
                for (int j = 0; j < skillList.Count; j++) {
                    UserSkill us = GetUserSkill (skillList [j].SkillId, worldMapId);
                    if (us == null) {
                        CreateUserSkill (skillList [j], worldMapId);
                    }
                }
            }

            List<Skill> sskillList = GetSkillListByWorldMapSkillType (SkillType.Player_Unique.ToString ());
            foreach (Skill skill in sskillList) {
                // Unique skills are searched across all worlds by SkillId, and any copy under a
                // non-zero world is moved to world 0 and saved.
                UserSkill us = UserSkillDictionary.Values.Where (x => x.SkillId == skill.SkillId).FirstOrDefault ();
                if (us == null) {
                    us = this.CreateUserSkill (skill, 0);
                }
                if (us.WorldMapId > 0) {
                    us.WorldMapId = 0;
                    UserSkillDao.Save (us);
                }
            }

            // These lookups use the default world id, so non-unique skills resolve against the
            // current world at the time of the call.
            this.CoinTap = this.GetUserSkill (101);
            this.StockTradingLicense = this.GetUserSkill (102);
            this.ArtifactTradingLicense = this.GetUserSkill (103);
            this.BondTradingLicense = this.GetUserSkill (104);

            List<Skill> indexSkillList = this.GetSkillListByDisplayLocation ("Index");
            for (int i = 0; i < indexSkillList.Count; i++) {
                UserSkill us = GetUserSkill (indexSkillList [i].SkillId, 3);
                if (us == null) {
                    CreateUserSkill (indexSkillList [i], 3);
                }
            }
            List<Skill> bankSkillList = this.GetSkillListByDisplayLocation ("Bank");
            for (int i = 0; i < bankSkillList.Count; i++) {
                UserSkill us = GetUserSkill (bankSkillList [i].SkillId, 5);
                if (us == null) {
                    CreateUserSkill (bankSkillList [i], 5);
                }
            }
        }

        /// <summary>
        /// Skills 101 and 126 start at level 1 and all others at 0. The record is stored through
        /// UserSkillDao.Create before it is registered in either dictionary.
        /// </summary>
        public UserSkill CreateUserSkill (Skill skill, int worldMapId)
        {
            UserSkill us = new UserSkill () {
                SkillId = skill.SkillId,
                Level = (skill.SkillId == 101 || skill.SkillId == 126) ? 1 : 0,
                ActionType = "Idle",
                ActionRemainTime = 0,
                WorldMapId = worldMapId,
            };
            UserSkillDao.Create (us);
            // The template is attached before UpdateSkillInfo and the lock checks because the
            // lock-check branch reads us.Skill.
            us.Skill = skill;
            UpdateSkillInfo (us, 0);

            if (us.Skill.SkillType == SkillType.Player_Unique.ToString ()) {
                UpdateUniqueUserSkillLocked (us);
            } else {
                UpdateUserSkillLocked (us);
            }

            if (!WorldUserSkillDictionary.ContainsKey (us.WorldMapId)) {
                WorldUserSkillDictionary [us.WorldMapId] = new Dictionary<int, UserSkill> ();
            }
            WorldUserSkillDictionary [us.WorldMapId] [skill.SkillId] = us;

            // The id map is keyed by UserSkillId as it stands after UserSkillDao.Create, and the
            // world map by world id and skill id, matching the layout the UserSkillDictionary
            // getter builds.
            UserSkillDictionary [us.UserSkillId] = us;
            return us;
        }

        #endregion
    }
}
