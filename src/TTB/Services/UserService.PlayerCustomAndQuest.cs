/*
 * Manages the player's customization items and the quest system on the shared UserService state.
 * Items become claimable through the max-coin and achievement unlock checks, and become owned by
 * claim, purchase or gacha gain, all through SetPlayerCustomOwned, which also reports the
 * HavePlayerCustom task. Equipping writes WearedDictionary through SetWearDictionary, which keeps
 * the per-skill totals of worn items in step for the skill queries. InitAndAddQuest loads saved
 * quests and tasks and reconciles them with the quest and task-group definitions. It then sorts
 * quests into the locked list, the available lists and the current quest, and TaskFullfill
 * advances the current quest's tasks as events are reported.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    public partial class UserService
    {
        /// <summary>
        /// Owned items with ids at or below DefaultPlayerCustomIdBelow are left out of the count.
        /// For example, with a threshold of 10 and owned ids 3, 12 and 40, it returns 2.
        /// </summary>
        public int GetOwnedPlayerCustom()
        {
            return UserPlayerCustomDictionary.Values.Where(x => 
                x.IsOwned() && x.PlayerCustomId > DefaultPlayerCustomIdBelow).Count();
        }

        /// <summary>
        /// This gender key indexes the per-gender unlock queues and dictionaries. It is computed
        /// from UserPlayer.IsMale only while _playerGender is null, so after that the cached value
        /// is returned unchanged.
        /// </summary>
        string PlayerGender {
            get {
                if (_playerGender == null)
                {
                    _playerGender = UserPlayer.IsMale()? "Male" : "Female";
                }
                return _playerGender;
            }
        }

        /// <summary>
        /// Only the head of the gender's queue is examined. Heads with no user record are dropped,
        /// a head whose unlock value exceeds GetPlayerMaxCoin(1) stops the loop, and reachable
        /// heads are marked claimable and dequeued. With unlock values 100, 500, 200 and a max coin
        /// of 300, the first item is released, the loop stops at 500, and the 200 item waits behind
        /// it.
        /// </summary>
        void CheckMaxCoinUnlock()
        {
            while(UnlockMaxCoinPlayerCustom[PlayerGender].Count > 0)
            {
                var upc = GetUserPlayerCustom(UnlockMaxCoinPlayerCustom[PlayerGender].Peek());
                if (upc == null)
                {
                    // A head with no user record is discarded so it cannot block the rest of the
                    // queue.
                    UnlockMaxCoinPlayerCustom[PlayerGender].Dequeue();
                }
                else if (GetPlayerMaxCoin(1) < upc.PlayerCustom.GetIntUnlockValue())
                {
                    break;
                }
                else
                {
                    upc.SetCanClaim();
                    UnlockMaxCoinPlayerCustom[PlayerGender].Dequeue();
                }
            }

            // The overall achievement uses GetPlayerMaxCoin(1), while the per-map achievement
            // below uses GetPlayerMaxCoin(0). Map ids without a key here, such as 4, skip the
            // per-map update.
            UpdateAchievementAmount("MaxCoin", GetPlayerMaxCoin(1));
            string key = null;
            if (GetCurrentWorldMapId() == 1)
            {
                key = "MaxCoinUS";
            }
            else if (GetCurrentWorldMapId() == 2)
            {
                key = "MaxCoinJapan";
            }
            else if (GetCurrentWorldMapId() == 3)
            {
                key = "MaxCoinSpooky";
            }
            else if (GetCurrentWorldMapId() == 5)
            {
                key = "MaxCoinEngland";
            }
            if (key != null)
            {
                UpdateAchievementAmount(key, GetPlayerMaxCoin(0));
            }
        }
        /// <summary>
        /// The lookup key joins the name and rating, so ("MaxCoin", 3) becomes "MaxCoin_3". A
        /// matched item is marked claimable, saved and removed from the dictionary, so it fires
        /// only once. If its user record is missing, the key stays and later calls retry.
        /// </summary>
        void CheckAchievementUnlock(string achievementName, int rating)
        {
            string key = string.Format("{0}_{1}", achievementName, rating);
            if (UnlockAchievementPlayerCustomDictionary[PlayerGender].ContainsKey(key))
            {
                var upc = GetUserPlayerCustom(UnlockAchievementPlayerCustomDictionary[PlayerGender][key]);
                if (upc != null)
                {
                    upc.SetCanClaim();
                    UserPlayerCustomDao.Save(upc);

                    UnlockAchievementPlayerCustomDictionary[PlayerGender].Remove(key);
                }
            }
        }

        /// <summary>
        /// This path is for items already flagged claimable. A missing or unclaimable record does
        /// nothing. Otherwise ownership is granted through SetPlayerCustomOwned and, by default,
        /// the item is equipped.
        /// </summary>
        public void ClaimPlayerCustom(int playerCustomId, bool wear = true)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            if (upc != null && upc.CanClaim())
            {
                SetPlayerCustomOwned(upc);
                if (wear)
                {
                    EquipPlayerCustom(playerCustomId);
                }
            }
        }
        /// <summary>
        /// Grants ownership with no claim or currency check. A null lookup is passed through, and
        /// SetPlayerCustomOwned ignores it.
        /// </summary>
        void SetOwned(int playerCustomId)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            SetPlayerCustomOwned(upc);
        }

        /// <summary>
        /// Null and already-owned records are skipped, so repeated grants add nothing more to the
        /// collection achievement or the HavePlayerCustom task. The record is saved before progress
        /// is reported.
        /// </summary>
        void SetPlayerCustomOwned(UserPlayerCustom upc) {
            if (upc != null && !upc.IsOwned())
            {
                upc.SetOwned();
                UserPlayerCustomDao.Save(upc);

                UpdateAchievementAmount("CollectPlayerCustomization", 1);
                TaskFullfill(TaskId.HavePlayerCustom, upc.PlayerCustomId, 1);
            }
        }

        /// <summary>
        /// The purchase is refused for claim-only items and when CanSpendCurrency rejects the
        /// item's UnlockType and integer unlock value. The currency is spent before ownership is
        /// granted.
        /// </summary>
        public void BuyPlayerCustom(int playerCustomId, bool wear = true)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            if (upc != null && !upc.PlayerCustom.IsClaimCustom() && CanSpendCurrency(upc.PlayerCustom.UnlockType, upc.PlayerCustom.GetIntUnlockValue()))
            {
                this.SpendCurrency(upc.PlayerCustom.UnlockType, upc.PlayerCustom.GetIntUnlockValue());
                SetPlayerCustomOwned(upc);
                if (wear)
                {
                    EquipPlayerCustom(playerCustomId);
                }
            }
        }

        /// <summary>
        /// Returns true only when the item was already owned and the duplicate was paid out as
        /// GeneralConfig.TokenGachaDuplicateGem gems. A newly owned item or a missing record
        /// returns false.
        /// </summary>
        bool GainPlayerCustomById(int playerCustomId)
        {
            bool compensatedWithGems = false;
            var upc = GetUserPlayerCustom(playerCustomId);
            if (upc != null)
            {
                if (!upc.IsOwned())
                {
                    SetPlayerCustomOwned(upc);
                }
                else
                {
                    compensatedWithGems = true;
                    this.EarnGem(GeneralConfig.TokenGachaDuplicateGem);
                }
            }
            return compensatedWithGems;
        }
        /// <summary>
        /// Maps a custom Type string, such as "Head", to the id worn in that slot. A value of 0
        /// marks a slot emptied by an unequip. The dictionary is created lazily, and only
        /// SetWearDictionary writes to it here.
        /// </summary>
        public Dictionary<string, int> WearedDictionary
        {
            get
            {
                if (_wearedDictionary == null)
                {
                    _wearedDictionary = new Dictionary<string, int>();
                }
                return _wearedDictionary;
            }
        }
        /// <summary>
        /// Missing records and items already worn are ignored. The slot's current item is removed
        /// with triggerEq false, so TriggerEquip is raised only once, at the end of this method.
        /// </summary>
        public void EquipPlayerCustom(int playerCustomId)
        {
            var upc = GetUserPlayerCustom(playerCustomId);
            if (upc != null && !upc.Wear)
            {
                // SetWearDictionary subtracts the old item's skill contribution before the new
                // item's contribution is added.
                UnequipPlayerCustom(upc.PlayerCustom.Type, false);
                SetWearDictionary(upc.PlayerCustom.Type, playerCustomId);
                upc.Wear = true;
                UserPlayerCustomDao.Save(upc);
                // UpdateCurrentEarnCoin runs for skill id 308 only after SetWearDictionary has
                // updated the worn skill totals.
                if (upc.PlayerCustom.SkillId == 308) {
                    UpdateCurrentEarnCoin();
                }
                UserPlayer.TriggerEquip = true;
            }    
        }
        /// <summary>
        /// A slot is cleared only when its item is owned and worn. Writing 0 through
        /// SetWearDictionary drops that item's skill contribution. EquipPlayerCustom passes
        /// triggerEq false to avoid raising a second trigger.
        /// </summary>
        public void UnequipPlayerCustom(string playerCustomType, bool triggerEq = true)
        {
            if (WearedDictionary.ContainsKey(playerCustomType))
            {
                var upc = GetUserPlayerCustom(WearedDictionary[playerCustomType]);
                if (upc != null && upc.IsOwned() && upc.Wear)
                {
                    SetWearDictionary(upc.PlayerCustom.Type, 0);
                    upc.Wear = false;
                    UserPlayerCustomDao.Save(upc);
                    if (upc.PlayerCustom.SkillId == 308) {
                        UpdateCurrentEarnCoin();
                    }
                    if (triggerEq) {
                        UserPlayer.TriggerEquip = true;
                    }
                }
            }
        }

        /// <summary>
        /// Holds SkillData per skill id, summed over all worn items. Entries are not removed here,
        /// only reduced, so HasPlayerCustomSkill treats a Count of 0 as having no skill.
        /// </summary>
        Dictionary<int, SkillData> WearContainSkillIdSet
        {
            get
            {
                if (_wearContainSkillIdSet == null)
                {
                    _wearContainSkillIdSet = new Dictionary<int, SkillData>();
                }
                return _wearContainSkillIdSet;
            }
        }
        /// <summary>
        /// Keeps the slot map and the skill totals in step. If the slot held a positive id whose
        /// item has a skill with a non-empty entry, that item's SkillAmount and SkillRank are
        /// reduced first. Then the new id is stored, and its skill is added if the id is positive.
        /// Passing 0 only subtracts. Swapping two items of the same skill with amounts 20 and 30
        /// reduces by 20 and then adds 30.
        /// </summary>
        void SetWearDictionary(string type, int playerCustomId)
        {
            if (WearedDictionary.ContainsKey(type) && WearedDictionary[type] > 0) {
                var upc = GetUserPlayerCustom(WearedDictionary[type]);
                if (upc != null && upc.PlayerCustom != null && upc.PlayerCustom.SkillId > 0 && WearContainSkillIdSet.ContainsKey(upc.PlayerCustom.SkillId) && WearContainSkillIdSet[upc.PlayerCustom.SkillId].Count > 0)
                {
                    WearContainSkillIdSet[upc.PlayerCustom.SkillId].ReduceAmount(upc.PlayerCustom.SkillAmount, upc.PlayerCustom.SkillRank);
                }
            }
            WearedDictionary[type] = playerCustomId;
            if (playerCustomId > 0) {
                var upc = GetUserPlayerCustom(playerCustomId);
                if (upc != null && upc.PlayerCustom != null && upc.PlayerCustom.SkillId > 0)
                {
                    if (!WearContainSkillIdSet.ContainsKey(upc.PlayerCustom.SkillId))
                    {
                        WearContainSkillIdSet[upc.PlayerCustom.SkillId] = new SkillData();
                    }
                    WearContainSkillIdSet[upc.PlayerCustom.SkillId].AddAmount(upc.PlayerCustom.SkillAmount, upc.PlayerCustom.SkillRank);
                }
            }
        }
        /// <summary>
        /// Returns 0 for a type that was never worn, which matches the 0 stored for an emptied
        /// slot.
        /// </summary>
        public int GetWearedPlayerCustomIdByType(string type)
        {
            if (WearedDictionary.ContainsKey(type))
            {
                return WearedDictionary[type];
            }
            return 0;
        }

        public bool HasPlayerCustomSkill(int skillId)
        {
            return WearContainSkillIdSet.ContainsKey(skillId) && WearContainSkillIdSet[skillId].Count > 0;
        }
        /// <summary>
        /// The stored amount is divided by 100 as a float, so 150 becomes 1.5. Returns 0 when no
        /// worn item currently provides the skill.
        /// </summary>
        public float GetPlayerCustomSkillAmount(int skillId, int rank = 0)
        {
            if (HasPlayerCustomSkill(skillId))
            {
                var amount = WearContainSkillIdSet[skillId].GetAmount(rank);
                return ((float)amount) / 100;
            }
            return 0;
        }
        /// <summary>
        /// Builds the sprite frame names for one custom from its ImageName, Type, animation type
        /// and facing. For example, a Head with ImageName "hat" in "sit" facing front gives
        /// "hat_head_front_3". Unknown ids and types other than Accessory, Head, Body and Fire
        /// return null.
        /// </summary>
        public string[] GetPlayerCustomAnimationSpriteName(int playerCustomId, string animType = "idle", bool front = true)
        {   
            var pc = GetPlayerCustom(playerCustomId);
            if (pc != null)
            {
                // An accessory with no image name, or the "kneefail" animation, returns null, so
                // no accessory frames are drawn.
                if (pc.Type == "Accessory")
                {
                    if (string.IsNullOrEmpty(pc.ImageName))
                    {
                        return null;
                    }
                    else if (animType == "kneefail")
                    {
                        return null;
                    }
                    else if (animType == "sit")
                    {
                        string[] data = { string.Format("{0}_accessory_{1}_3", pc.ImageName, front? "front":"back") };
                        return data;
                    }
                    else
                    {
                        // Outside of sitting, accessories and heads cycle frames 2 and 3, while
                        // sitting shows frame 3 alone.
                        string[] data = { string.Format("{0}_accessory_{1}_2", pc.ImageName, front? "front":"back"), string.Format("{0}_accessory_{1}_3", pc.ImageName, front? "front":"back")  };
                        return data;
                    }
                }
                else if (pc.Type == "Head")
                {
                    if (animType == "kneefail")
                    {
                        // The fail head frame name has no front or back suffix.
                        string[] data = { string.Format("{0}_fail_head", pc.ImageName) };
                        return data;
                    }
                    else if (animType == "sit")
                    {
                        string[] data = { string.Format("{0}_head_{1}_3", pc.ImageName, front? "front":"back") };
                        return data;
                    }
                    else
                    {
                        string[] data = { string.Format("{0}_head_{1}_2", pc.ImageName, front? "front":"back"), string.Format("{0}_head_{1}_3", pc.ImageName, front? "front":"back") };
                        return data;
                    }
                }
                else if (pc.Type == "Body")
                {
                    if (animType == "kneefail")
                    {
                        string[] data = { string.Format("{0}_fail", pc.ImageName) };
                        return data;
                    }
                    else if (animType == "sit")
                    {
                        string[] data = { string.Format("{0}_sit_body_{1}_1", pc.ImageName, front? "front":"back"), string.Format("{0}_sit_body_{1}_2", pc.ImageName, front? "front":"back") };
                        return data;
                    }
                    // "idle" uses stand frames 2 and 3. Any other animation type, apart from
                    // "kneefail" and "sit", uses four frames in the order 4, 5, 4, 6, so frame 4
                    // repeats within the cycle.
                    if (animType == "idle")
                    {
                        string[] data = { string.Format("{0}_stand_body_{1}_2", pc.ImageName, front? "front":"back"), string.Format("{0}_stand_body_{1}_3", pc.ImageName, front? "front":"back") };
                        return data;
                    }
                    else
                    {
                        string[] data = { string.Format("{0}_stand_body_{1}_4", pc.ImageName, front? "front":"back"), string.Format("{0}_stand_body_{1}_5", pc.ImageName, front? "front":"back"), string.Format("{0}_stand_body_{1}_4", pc.ImageName, front? "front":"back"), string.Format("{0}_stand_body_{1}_6", pc.ImageName, front? "front":"back")   };
                        return data;
                    }
                }
                else if (pc.Type == "Fire")
                {
                    // Fire ignores both the animation type and the facing, and always returns
                    // frames 1 to 4.
                    string[] data = { string.Format("{0}_1", pc.ImageName), string.Format("{0}_2", pc.ImageName), string.Format("{0}_3", pc.ImageName), string.Format("{0}_4", pc.ImageName) };
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// UnityEngine.Random.Range with int arguments excludes its upper bound, so idx falls in
        /// 0..count-1. Returns null when the type or gender is unknown, the list is empty, or the
        /// chosen id has no definition.
        /// </summary>
        public string GetRandomPlayerCustomDisplayImageName(string gender, string type)
        {
            if (PlayerCustomTypeToGenderDictionary.ContainsKey(type) && PlayerCustomTypeToGenderDictionary[type].ContainsKey(gender)){
                int count = PlayerCustomTypeToGenderDictionary[type][gender].Count;
                if (count > 0)
                {
                    int idx = UnityEngine.Random.Range(0, count);
                    var pc = GetPlayerCustom(PlayerCustomTypeToGenderDictionary[type][gender][idx]);
                    if (pc != null)
                    {
                        return pc.GetDisplaySpriteName();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Holds available quest ids grouped by QuestType. InitAndAddQuest adds Ready quests here
        /// directly.
        /// </summary>
        Dictionary<QuestType, List<int>> AvailQuestDictionary {
            get {
                if (_availQuestDictionary == null) {
                    _availQuestDictionary = new Dictionary<QuestType, List<int>>();
                }
                return _availQuestDictionary;
            }
        }
        /// <summary>
        /// Holds the ids of quests in the Locked state. CheckUnlockQuest takes ids out as their
        /// conditions are met.
        /// </summary>
        List<int> LockedQuestList {
            get {
                if (_lockedQuestList == null) {
                    _lockedQuestList = new List<int>();
                }
                return _lockedQuestList;
            }
        }
        /// <summary>
        /// Holds per-user quest progress keyed by QuestId. It is filled from storage and extended
        /// with records for newly defined quests in InitAndAddQuest.
        /// </summary>
        Dictionary<int, UserQuest> UserQuestDictionary
        {
            get
            {
                if (_userQuestDictionary == null)
                {
                    _userQuestDictionary = new Dictionary<int, UserQuest>();
                }
                return _userQuestDictionary;
            }
        }
        UserQuest GetUserQuest(int questId)
        {
            return UserQuestDictionary.ContainsKey(questId)? UserQuestDictionary[questId] : null;
        }
        /// <summary>
        /// The steps are: load saved quests; attach saved tasks, queueing orphans whose quest is
        /// gone; for each quest definition, create a Locked record if missing and link the
        /// definition; reconcile its tasks with the task groups; detach tasks whose group is gone;
        /// route the quest by state; delete the queued tasks; and finally run the unlock check.
        /// </summary>
        public void InitAndAddQuest()
        {
            IEnumerable<UserQuest> userQuestList = UserQuestDao.GetAll();
            foreach (var userQuest in userQuestList)
            {
                UserQuestDictionary[userQuest.QuestId] = userQuest;
            }
            // Tasks collect here and are deleted from storage only after every quest has been
            // processed.
            List<UserTask> removeUserTaskList = new List<UserTask>();
            IEnumerable<UserTask> userTaskList = UserTaskDao.GetAll();
            foreach (var userTask in userTaskList)
            {
                UserQuest userQuest = GetUserQuest(userTask.QuestId);
                if (userQuest == null)
                {
                    removeUserTaskList.Add(userTask);
                    continue;
                }
                userQuest.AddUserTask(userTask);
            }
            IEnumerable<TaskGroup> taskGroupList = TaskGroupDao.GetAll();
            IEnumerable<Quest> allQuest = QuestDao.GetAll();
            // Records the task-group ids matched during this pass. The stale-task check below uses
            // it to find tasks whose group is no longer listed.
            HashSet<int> currentTaskGrouIdSetInQuest = new HashSet<int>();
            foreach (var quest in allQuest)
            {
                UserQuest userQuest = GetUserQuest(quest.QuestId);
                if (userQuest == null)
                {
                    userQuest = new UserQuest();
                    userQuest.QuestId = quest.QuestId;
                    userQuest.QuestType = quest.QuestType;
                    userQuest.QuestState = QuestState.Locked;
                    UserQuestDao.Create(userQuest);
                    UserQuestDictionary[userQuest.QuestId] = userQuest;
                }
                userQuest.Quest = quest;
                // Task groups belong to a quest when their GroupId equals the quest's TaskGroupId.
                // Each matching row backs one task, keyed by its own TaskGroupId.
                var groupList = taskGroupList.Where(x => x.GroupId == quest.TaskGroupId);
                foreach ( var group in groupList)
                {
                    currentTaskGrouIdSetInQuest.Add(group.TaskGroupId);
                    UserTask userTask = userQuest.GetUserTaskByTaskGroupId(group.TaskGroupId);
                    if (userTask == null)
                    {
                        // A new task starts in the Started state with TotalAmount 0 and
                        // TargetAmount 1, and copies its type ids and TaskAmount from the group.
                        userTask = new UserTask();
                        userTask.TaskId = group.TaskId;
                        userTask.QuestType = quest.QuestType;
                        userTask.QuestId = quest.QuestId;
                        userTask.TaskState = TaskState.Started;
                        userTask.TotalAmount = 0;
                        userTask.TypeId1 = group.TypeId1;
                        userTask.TypeId2 = group.TypeId2;
                        userTask.TaskAmount = group.TaskAmount;
                        userTask.TargetAmount = 1;
                        userTask.RefTaskGroupId = group.TaskGroupId;
                        UserTaskDao.Create(userTask);
                        userQuest.AddUserTask(userTask);
                    }
                    else
                    {
                        // A changed TaskAmount is copied over and progress is kept. A changed
                        // TaskId resets TotalAmount to 0 and TargetAmount to 1. Changed type ids
                        // reset TotalAmount to 0. Negative progress is clamped to 0. For example,
                        // progress 7 with a new TypeId1 becomes 0.
                        bool needToSave = false;
                        if (userTask.TaskAmount != group.TaskAmount)
                        {
                            userTask.TaskAmount = group.TaskAmount;
                            needToSave = true;
                        }
                        if (userTask.TaskId != group.TaskId)
                        {
                            userTask.TaskId = group.TaskId;
                            userTask.TotalAmount = 0;
                            userTask.TargetAmount = 1;
                            needToSave = true;
                        }
                        if (userTask.TypeId1 != group.TypeId1 || userTask.TypeId2 != group.TypeId2)
                        {
                            userTask.TypeId1 = group.TypeId1;
                            userTask.TypeId2 = group.TypeId2;
                            userTask.TotalAmount = 0;
                            needToSave = true;
                        }
                        if (userTask.TotalAmount < 0)
                        {
                            userTask.TotalAmount = 0;
                            needToSave = true;
                        }
                        // Corrections are written only for Started quests, after CheckTaskFinish
                        // re-evaluates the task against the new values.
                        if (needToSave && userQuest.QuestState == QuestState.Started)
                        {
                            CheckTaskFinish(userTask);
                            UserTaskDao.Save(userTask);
                        }
                    }
                }
                // Any task on the quest whose group id was not matched is detached here and queued
                // for deletion at the end.
                var taskGroupIdListInQuest = userQuest.GetTaskGroupIdList();
                foreach (var taskGroupId in taskGroupIdListInQuest)
                {
                    if (currentTaskGrouIdSetInQuest.Contains(taskGroupId) == false)
                    {
                        var taskToRemove = userQuest.GetUserTaskByTaskGroupId(taskGroupId);
                        userQuest.RemoveTaskRef( taskGroupId);
                        removeUserTaskList.Add(taskToRemove);
                    }
                }

                // Locked quests wait for CheckUnlockQuest, and Ready quests go straight into the
                // available lists.
                if (userQuest.QuestState == QuestState.Locked)
                {
                    LockedQuestList.Add(userQuest.QuestId);
                }
                else if (userQuest.QuestState == QuestState.Ready)
                {
                    if (!AvailQuestDictionary.ContainsKey(userQuest.QuestType))
                    {
                        AvailQuestDictionary[userQuest.QuestType] = new List<int>();
                    }
                    AvailQuestDictionary[userQuest.QuestType].Add(userQuest.QuestId);
                }
                else if (userQuest.QuestState == QuestState.Started
                         || userQuest.QuestState == QuestState.Finished)
                {
                    if (userQuest.QuestState == QuestState.Started)
                    {
                        userQuest.CheckChangeToFinishState();
                        // A Dynamic quest that is still Started after the finish check is offered
                        // again once the dynamic cooldown has reached 0.
                        if (UserData.DynamicQuestCooldown <= 0 && userQuest.QuestType == QuestType.Dynamic && userQuest.QuestState == QuestState.Started)
                        {
                            AddToAvailQuestList(userQuest);
                        }
                    }
                    // The current quest is a Dynamic one while the cooldown is running, or a Limit
                    // one once it has ended. Finished quests qualify as well. If several quests
                    // qualify, the last one processed stays current.
                    if ((UserData.DynamicQuestCooldown > 0 && userQuest.QuestType == QuestType.Dynamic) || 
                        (UserData.DynamicQuestCooldown<= 0 && userQuest.QuestType == QuestType.Limit))
                    {
                        _currentQuest = userQuest;
                        CheckCurrentQuestFinish();
                    }
                } else if (userQuest.QuestState == QuestState.CoolDown) {
                    // A quest in CoolDown stays current while the dynamic cooldown is positive.
                    // Otherwise it is offered again.
                    if (UserData.DynamicQuestCooldown > 0) {
                        _currentQuest = userQuest;
                    }
                    else
                    {
                        AddToAvailQuestList(userQuest);
                    }
                }
            }
            foreach (var task in removeUserTaskList)
            {
                UserTaskDao.Remove(task);
            }
            removeUserTaskList.Clear();
            // Runs last, so prerequisite states are checked after every quest has been loaded and
            // routed.
            CheckUnlockQuest();
        }
        /// <summary>
        /// Matches are collected first and removed in a second pass, because removing from
        /// LockedQuestList while indexing it would skip entries.
        /// </summary>
        void CheckUnlockQuest()
        {
            List<int> unlockedId = new List<int>();
            for (int i = 0; i < LockedQuestList.Count; ++i)
            {
                if (IsQuestCanUnlock(LockedQuestList[i]))
                {
                    unlockedId.Add(LockedQuestList[i]);
                }
            }
            for (int i = 0; i < unlockedId.Count; ++i) {
                LockedQuestList.Remove(unlockedId[i]);
                UserQuest userQuest = GetUserQuest(unlockedId[i]);
                AddToAvailQuestList(userQuest);
            }
        }

        /// <summary>
        /// A quest needs both its record and its definition. If the prerequisite has a record, it
        /// must be Finished or Rewarded; a prerequisite id with no record does not block. A quest
        /// bound to a location also needs that map unlocked and GetOfficeValue at least CoinUnlock,
        /// so an office value of 800 against a CoinUnlock of 1000 returns false.
        /// </summary>
        bool IsQuestCanUnlock(int questId)
        {
            UserQuest userQuest = GetUserQuest(questId);
            if (userQuest == null || userQuest.Quest == null)
            {
                return false;
            }
            UserQuest prerequisiteQuest = GetUserQuest(userQuest.Quest.PrerequisiteQuestId);
            if (prerequisiteQuest != null && prerequisiteQuest.QuestState != QuestState.Finished && prerequisiteQuest.QuestState != QuestState.Rewarded)
            {
                return false;
            }

            if (userQuest.Quest.Location != WorldMapId.Nil)
            {
                if (!IsUnlockedWorldMap(userQuest.Quest.Location) || GetOfficeValue(userQuest.Quest.Location) < userQuest.Quest.CoinUnlock)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only tasks of the current quest that use this TaskId are touched, and finished tasks are
        /// skipped. The modes are cumulative sums, sums filtered by type id, high-water marks and
        /// one-shot matches. Afterwards the quest itself is checked for completion.
        /// </summary>
        public void TaskFullfill(TaskId task, int typeId = 0, double amount = 1)
        {
            UserQuest currentQuest = GetCurrentQuest(false);
            if (currentQuest != null && currentQuest.TaskIdExist.Contains((int)task))
            {
                List<int> userTaskIds = currentQuest.GetUserTaskIdByTaskId((int)task);
                foreach (var id in userTaskIds) {
                    var userTask = currentQuest.GetUserTask(id);
                    if (userTask == null || userTask.TaskState == TaskState.Finished) {
                        continue;
                    }
                    switch (task)
                    {
                        // These tasks add up amounts from any source. Progress 3 plus 2 against a
                        // FinalReachAmount of 5 finishes the task. Below that, the new total is
                        // saved.
                        case TaskId.GetBossTap:
                        case TaskId.HireNewTrader:
                        case TaskId.HirePremiumTrader:
                        case TaskId.ProfitAllTraderInvestment:
                        case TaskId.RecoverTraderInvestment:
                        case TaskId.ProfitIndexTrading:
                        case TaskId.MakeCoinsPercentage:
                            userTask.TotalAmount += amount;
                            if (userTask.TotalAmount >= userTask.FinalReachAmount)
                            {
                                userTask.ChangeToFinishState();
                            }
                            else
                            {
                                UserTaskDao.Save(userTask);
                            }
                            break;
                        // These tasks also sum amounts, but only reports whose typeId equals
                        // TypeId1 count.
                        case TaskId.GetInvestor:
                        case TaskId.GetInvestorPlayerSkill:
                        case TaskId.UsePlayerSkill:
                        case TaskId.ProfitTraderInvestment:
                            if (userTask.TypeId1 == typeId)
                            {
                                userTask.TotalAmount += amount;
                                if (userTask.TotalAmount >= userTask.FinalReachAmount)
                                {
                                    userTask.ChangeToFinishState();
                                }
                                else
                                {
                                    UserTaskDao.Save(userTask);
                                }
                            }
                            break;
                        // A TypeId1 of 0 accepts reports of any type.
                        case TaskId.InvestTraderInvestment:
                            if (userTask.TypeId1 == typeId || userTask.TypeId1 == 0)
                            {
                                userTask.TotalAmount += amount;
                                if (userTask.TotalAmount >= userTask.FinalReachAmount)
                                {
                                    userTask.ChangeToFinishState();
                                }
                                else
                                {
                                    UserTaskDao.Save(userTask);
                                }
                            }
                            break;
                        // Here amount is a current value rather than an increment. The task
                        // finishes once amount reaches FinalReachAmount; otherwise only the
                        // highest value seen is kept. With a target of 10, reports of 4 and then 3
                        // leave the progress at 4.
                        case TaskId.SellPlayerInvestment:
                        case TaskId.UpgradeTrader:
                        case TaskId.UpgradePlayerSkill:
                        case TaskId.HaveCoins:
                            if (userTask.TypeId1 == typeId)
                            {
                                if (userTask.FinalReachAmount <= amount)
                                {
                                    userTask.ChangeToFinishState();
                                }
                                else if (userTask.TotalAmount < amount){
                                    userTask.TotalAmount = amount;
                                    UserTaskDao.Save(userTask);
                                }
                            }
                            break;
                        case TaskId.BuyPlayerInvestment:
                            if (userTask.TypeId1 == typeId)
                            {
                                if (userTask.FinalReachAmount >= amount)
                                {
                                    userTask.ChangeToFinishState();
                                }
                            }
                            break;
                        // Same high-water rule as above, but without the type filter.
                        case TaskId.ProfitPlayerInvestment:
                        case TaskId.UpgradeBondLicense:
                        case TaskId.UpgradeStockLicense:
                        case TaskId.UpgradeArtifactLicense:
                        case TaskId.UpgradeAnyTrader:
                        case TaskId.UpgradeMaxTrader:
                        case TaskId.ProfitMarginalTrading:
                            if (userTask.FinalReachAmount <= amount) {
                                userTask.ChangeToFinishState();
                            }
                            else if (userTask.TotalAmount < amount){
                                userTask.TotalAmount = amount;
                                UserTaskDao.Save(userTask);
                            }
                            break;
                        // These tasks finish on the first report with a matching TypeId1, and
                        // amount is ignored.
                        case TaskId.UnlockPlayerInvestment:
                        case TaskId.UnlockPlayerSkill:
                        case TaskId.HaveDecoration:
                        case TaskId.UnlockWorld:
                        case TaskId.UnlockIndexCompany:
                            if (userTask.TypeId1 == typeId )
                            {
                                userTask.ChangeToFinishState();
                            }
                            break;
                        // Either type id can match. SetPlayerCustomOwned reports this task with
                        // the custom's id.
                        case TaskId.HavePlayerCustom:
                            if (userTask.TypeId1 == typeId || userTask.TypeId2 == typeId)
                            {
                                userTask.ChangeToFinishState();
                            }
                            break;
                        // Here amount is a trader level and is used only as a gate. When it meets
                        // the tier, progress becomes the number of owned traders at or above that
                        // level. For a tier of 20 with 3 such traders and a FinalReachAmount of 5,
                        // TotalAmount is saved as 3.
                        case TaskId.HaveLevelTraders10:
                        case TaskId.HaveLevelTraders20:
                        case TaskId.HaveLevelTraders30:
                        case TaskId.HaveLevelTraders40:
                        case TaskId.HaveLevelTraders50:
                            int targetLevel = 0;
                            if (task == TaskId.HaveLevelTraders10)
                            {
                                targetLevel = NEWS_RECORD_COUNT;
                            }
                            else if (task == TaskId.HaveLevelTraders20)
                            {
                                targetLevel = 20;
                            }
                            else if (task == TaskId.HaveLevelTraders30)
                            {
                                targetLevel = 30;
                            }
                            else if (task == TaskId.HaveLevelTraders40)
                            {
                                targetLevel = 40;
                            }
                            else if (task == TaskId.HaveLevelTraders50)
                            {
                                targetLevel = 50;
                            }
                            if (amount >= targetLevel)
                            {
                                int currentAmount = UserTraderList.Where(x => x.IsOwned && x.GetMaxLevel() >= targetLevel).Count();
                                if (userTask.FinalReachAmount <= currentAmount)
                                {
                                    userTask.ChangeToFinishState();
                                }
                                else if (userTask.TotalAmount < currentAmount) {
                                    userTask.TotalAmount = currentAmount;
                                    UserTaskDao.Save(userTask);
                                }
                            }
                            break;
                    }

                }
                // CompleteQuestTrigger is raised whenever the quest is Finished after this call,
                // including when it was already finished before.
                currentQuest.CheckChangeToFinishState();
                if (currentQuest.QuestState == QuestState.Finished)
                {
                    UserData.CompleteQuestTrigger = true;
                }
            }
        }

    }
}
