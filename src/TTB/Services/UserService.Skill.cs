using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    /// <summary>
    /// Player skills (levels bought with their upgrade currency; timed skills go Idle, Active,
    /// Cooldown) and the trader skills that unlock with a trader's level.
    /// </summary>
    public partial class UserService
    {
        private Dictionary<int, TraderSkill> _traderSkillDictionary;

        public UserSkill CoinTap { get; private set; }

        public UserSkill StockTradingLicense { get; private set; }

        public UserSkill ArtifactTradingLicense { get; private set; }

        public UserSkill BondTradingLicense { get; private set; }

        /// <summary>
        /// The player skill type of a map's own skills (0: the current map).
        /// </summary>
        public string GetWorldMapPlayerSkillType(int worldMapId)
        {
            return "Player_" + GetWorldMap(worldMapId).Location;
        }

        /// <summary>
        /// Adds levels to the skill and points it at the upgrade rows of its level and the next.
        /// </summary>
        public void UpdateSkillInfo(UserSkill userSkill, int levels)
        {
            userSkill.CurrentSkillUpgrade = GetSkillUpgrade(userSkill.SkillId, userSkill.Level + levels);
            userSkill.NextSkillUpgrade = GetSkillUpgrade(userSkill.SkillId, userSkill.Level + levels + 1);
            userSkill.Level += levels;
            if (userSkill.CurrentSkillUpgrade != null)
            {
                userSkill.HoldingCoolDownTime = userSkill.CurrentSkillUpgrade.CooldownTime;
            }
            userSkill.HoldingLastUpdateTime = -1;
        }

        /// <summary>
        /// A skill is locked until the skill it requires reaches the required level.
        /// </summary>
        public void UpdateUserSkillLocked(UserSkill userSkill)
        {
            var skill = userSkill.Skill;
            if (skill == null || skill.RequireSkillId == 0)
            {
                userSkill.Locked = false;
                return;
            }
            var requiredSkill = GetUserSkill(skill.RequireSkillId, userSkill.WorldMapId);
            userSkill.Locked = requiredSkill == null || requiredSkill.Level < skill.RequireSkillLevel;
        }

        /// <summary>
        /// A unique skill, shared by every map, locks as the others do: it requires no other
        /// skill, so its first level is bought like theirs.
        /// </summary>
        public void UpdateUniqueUserSkillLocked(UserSkill userSkill)
        {
            UpdateUserSkillLocked(userSkill);
        }

        /// <summary>
        /// Buys up to levels levels, each at its upgrade's price, stopping at the top level or
        /// when the player can't pay. Skills that wait for this one are unlocked; a skill bought
        /// for the first time gets its HUD button.
        /// </summary>
        public void UpgradeUserSkill(UserSkill userSkill, int levels)
        {
            lock (_playerSkillLock)
            {
                var bought = 0;
                while (bought < levels && userSkill.NextSkillUpgrade != null && !userSkill.Locked
                       && CanSpendCurrency(userSkill.NextSkillUpgrade.CurrencyType, userSkill.NextSkillUpgrade.CurrencyCost))
                {
                    SpendCurrency(userSkill.NextSkillUpgrade.CurrencyType, userSkill.NextSkillUpgrade.CurrencyCost);
                    UpdateSkillInfo(userSkill, 1);
                    bought++;
                }
                if (bought == 0)
                {
                    return;
                }
                UserSkillDao.Save(userSkill);
                if (userSkill.Level == bought)
                {
                    TaskFullfill(TaskId.UnlockPlayerSkill, userSkill.SkillId, 1);
                    TTB.Managers.ViewManager viewManager;
                    if (Melsatra.SC.TryResolve(out viewManager))
                    {
                        viewManager.HUDView.UpdateSkillIcon(true);
                    }
                }
                TaskFullfill(TaskId.UpgradePlayerSkill, userSkill.SkillId, userSkill.Level);
                foreach (var us in UserSkillDictionary.Values.Where(x => x.Skill != null && x.Skill.RequireSkillId == userSkill.SkillId))
                {
                    UpdateUserSkillLocked(us);
                }
            }
            UpdateTraderSkillAmount();
        }

        /// <summary>
        /// The coin tap skill is used by each tap on the boss. Another skill starts when it is
        /// idle, for its upgrade's duration less the player's skill time reduction; skills
        /// without a duration do nothing here.
        /// </summary>
        public void ActivePlayerSkill(UserSkill userSkill)
        {
            if (userSkill != null && userSkill == CoinTap)
            {
                TapCoin();
                return;
            }
            lock (_playerSkillLock)
            {
                if (userSkill == null || userSkill.Level <= 0 || userSkill.Locked || userSkill.CurrentSkillUpgrade == null
                    || userSkill.CurrentSkillUpgrade.Duration <= 0 || userSkill.ActionType != "Idle")
                {
                    return;
                }
                userSkill.ActionType = "Active";
                userSkill.ActionRemainTime = (int)(userSkill.CurrentSkillUpgrade.Duration * (1 - PlayerSkillTimeReduceAmount));
                UserSkillDao.Save(userSkill);
                UserPlayer.ActiveSkillId = userSkill.SkillId;
            }
            TriggerBuffChanged();
            TaskFullfill(TaskId.UsePlayerSkill, userSkill.SkillId, 1);
            UpdateTraderSkillAmount();
        }

        /// <summary>
        /// Ends every running skill and cool-down at once, as a refresh bought in the store does.
        /// </summary>
        public void RefreshAllPlayerSkill()
        {
            lock (_playerSkillLock)
            {
                foreach (var userSkill in UserSkillDictionary.Values.Where(x => x.ActionType != "Idle"))
                {
                    userSkill.ActionType = "Idle";
                    userSkill.ActionRemainTime = 0;
                    UserSkillDao.Save(userSkill);
                }
            }
            UpdateTraderSkillAmount();
        }

        /// <summary>
        /// Counts the timed skills down a second: an active skill then cools down for its
        /// upgrade's cool-down time, and is idle again after it.
        /// </summary>
        private void UpdatePlayerSkillRemainTime()
        {
            var changed = false;
            lock (_playerSkillLock)
            {
                foreach (var userSkill in UserSkillDictionary.Values.Where(x => x.ActionType != "Idle"))
                {
                    if (userSkill.ActionRemainTime > 0)
                    {
                        userSkill.ActionRemainTime--;
                    }
                    if (userSkill.ActionRemainTime > 0)
                    {
                        continue;
                    }
                    if (userSkill.ActionType == "Active" && userSkill.CurrentSkillUpgrade != null && userSkill.CurrentSkillUpgrade.CooldownTime > 0)
                    {
                        userSkill.ActionType = "Cooldown";
                        userSkill.ActionRemainTime = userSkill.CurrentSkillUpgrade.CooldownTime;
                    }
                    else
                    {
                        userSkill.ActionType = "Idle";
                    }
                    UserSkillDao.Save(userSkill);
                    changed = true;
                }
            }
            if (changed)
            {
                UpdateTraderSkillAmount();
                TriggerBuffChanged();
            }
        }

        /// <summary>
        /// Tells the player's and the desks' figures that the running buffs changed.
        /// </summary>
        private void TriggerBuffChanged()
        {
            UserPlayer.TriggerBuff = !UserPlayer.TriggerBuff;
            foreach (var userTraderSpot in GetUserTraderSpotList())
            {
                userTraderSpot.TriggerBuff = !userTraderSpot.TriggerBuff;
            }
        }

        public bool IsUserSkillActive(int skillId)
        {
            var userSkill = GetUserSkill(skillId);
            return userSkill != null && userSkill.ActionType == "Active" && userSkill.ActionRemainTime > 0;
        }

        public int GetUserSkillActionRemainTime(int skillId)
        {
            var userSkill = GetUserSkill(skillId);
            return userSkill != null && userSkill.ActionType == "Active" ? userSkill.ActionRemainTime : 0;
        }

        public float GetGroupFrenzyChanceAmount()
        {
            return GrpFrenzyChanceAddAmount;
        }

        public float GetGroupTraderJailTimeReduceSkillAmount()
        {
            return GrpTraderJailTimeReduce;
        }

        /// <summary>
        /// The trader skill of each trader, by trader id.
        /// </summary>
        [Preload]
        public Dictionary<int, TraderSkill> TraderSkillDictionary
        {
            get
            {
                if (_traderSkillDictionary == null)
                {
                    _traderSkillDictionary = new Dictionary<int, TraderSkill>();
                    foreach (var traderSkill in TraderSkillDao.GetAll())
                    {
                        traderSkill.Skill = GetSkill(traderSkill.SkillId);
                        _traderSkillDictionary[traderSkill.TraderId] = traderSkill;
                    }
                }
                return _traderSkillDictionary;
            }
        }

        /// <summary>
        /// A trader has its skill once its level reaches the skill's unlock level. At load the
        /// trader's per-map levels and map are not linked yet, so the level is read from its
        /// stored levels, on its map or else the current one.
        /// </summary>
        public void UpdateTraderSkill(UserTrader userTrader)
        {
            TraderSkill traderSkill;
            TraderSkillDictionary.TryGetValue(userTrader.TraderId, out traderSkill);
            userTrader.UserTraderLevel = userTrader.UserTraderLevel ?? GetUserTraderLevel(userTrader.TraderId);
            var level = userTrader.GetLevelByWorld(userTrader.CurrentWorldMapId > 0 ? userTrader.CurrentWorldMapId : GetCurrentWorldMapId());
            userTrader.TraderSkill = traderSkill != null && level >= traderSkill.SkillUnlockLevel ? traderSkill : null;
        }
    }
}
