using System;
using System.Linq;
using TTB.Business;
using TTB.Models;

namespace TTB.Services
{
    /// <summary>
    /// The game's progress over time: GameTimeManager calls UpdateGameProgress every few ticks,
    /// and each part counts its own seconds of game time.
    /// </summary>
    public partial class UserService
    {
        private float _lastProgressTime;

        /// <summary>
        /// Runs the once-a-second updates that are due: the traders' work and pay, the player
        /// and the skills, then the timers of every feature.
        /// </summary>
        public void UpdateGameProgress()
        {
            lock (gameProgressLock)
            {
                if (CurrentGameTime - _lastProgressTime >= 1f)
                {
                    _lastProgressTime = CurrentGameTime - (CurrentGameTime - _lastProgressTime) % 1f;
                    UpdateUserTraderProgress();
                    UpdatePlayerProgress();
                    UpdatePlayerSkillRemainTime();
                    UpdateAchievementAmount(AchievementType.CoinPerSecond, (long)GetTotalTraderEarnCoinPerSecond());
                }
                UpdateUserData();
                UserPlayer.TapCountPerSecond = _tapCountThisSecond;
                _tapCountThisSecond = 0;
                UpdateUserInvestorRemainTime();
                UpdateTraderInvestmentRemainTime();
                UpdatePlayerInvestmentPrice();
                UpdateMailRemainTime();
                UpdateBuffRemainTime();
                UpdateUserDecorationTraderRemainTime();
                UpdateUserRecommendTraderRemainTime();
                UpdateUserDecorationTypeRemainTime();
                UpdateUserStoreProductBundleRemainTime();
                UpdateUserStoreProductCooldownRemainTime();
                UpdateIndexChart();
                UpdateLendChart();
            }
        }

        /// <summary>
        /// A second of every trader at a desk, on any map: its action runs on, and a trader at
        /// work (idle or in a frenzy, not asleep or in jail) is paid its coin and learning each
        /// period; a frenzy pays the frenzy coin every second on top. An owned trader in jail,
        /// taken off his desk, counts down his time too. Once the accused trader is back at its
        /// desk, the waiting police comes for it.
        /// </summary>
        private void UpdateUserTraderProgress()
        {
            foreach (var userTrader in AllActiveUserTraderList.Union(OwnedUserTraderList.Where(x => x.ActionType == UserTrader.JAIL)).ToList())
            {
                if (userTrader.Trader == null)
                {
                    continue;
                }
                if (userTrader.ActionRemainTime > 0)
                {
                    userTrader.ActionRemainTime--;
                }
                UpdateUserTraderAction(userTrader);
                var userPolice = GetUserPolice();
                if (userTrader.ActionType == "PoliceActive" && userPolice.TraderId == userTrader.TraderId && userPolice.ActionType == "Standby")
                {
                    UpdatePoliceAction("ComeTransition");
                }
                var atWork = userTrader.ActionType == UserTrader.IDLE || userTrader.ActionType == UserTrader.IDLE_STOP
                    || userTrader.ActionType == UserTrader.IDLE_FRENZY;
                if (!atWork)
                {
                    UserTraderDao.Save(userTrader);
                    continue;
                }
                if (userTrader.ActionType == UserTrader.IDLE_FRENZY && userTrader.Trader.FrenzyCoinPerSecond > 0)
                {
                    TraderPassiveEarnCoin(userTrader, userTrader.Trader.FrenzyCoinPerSecond);
                }
                if (--userTrader.EarnCoinRemainTime <= 0)
                {
                    userTrader.EarnCoinRemainTime = userTrader.Trader.EarnCoinPeriod;
                    TraderPassiveEarnCoin(userTrader, (int)GetTraderEarnCoin(userTrader));
                }
                if (userTrader.Trader.EarnLearningPeriod > 0 && --userTrader.EarnLearningRemainTime <= 0)
                {
                    userTrader.EarnLearningRemainTime = userTrader.Trader.EarnLearningPeriod;
                    TraderPassiveEarnLearning(userTrader, (int)PassiveLearningBuff(userTrader));
                }
                UserTraderDao.Save(userTrader);
            }
        }

        /// <summary>
        /// A player knocked out by a failed investor visit is back after the disable period.
        /// </summary>
        private void UpdatePlayerProgress()
        {
            if (UserPlayer.ActionType != UserPlayerActionType.Disabled)
            {
                return;
            }
            if (UserPlayer.ActionRemainTime > 0)
            {
                UserPlayer.ActionRemainTime--;
            }
            if (UserPlayer.ActionRemainTime <= 0)
            {
                UpdatePlayerAction(UserPlayerActionType.DisableReturn);
            }
        }

        /// <summary>
        /// Sets what the player's figure does; being disabled lasts the config's disable period.
        /// </summary>
        public void UpdatePlayerAction(string actionType)
        {
            lock (_playerLock)
            {
                UserPlayer.ActionType = actionType;
                UserPlayer.ActionRemainTime = actionType == UserPlayerActionType.Disabled ? GeneralConfig.PlayerDisablePeriod : 0;
                UserPlayerDao.Save(UserPlayer);
            }
        }

        /// <summary>
        /// A finger held on the boss keeps the holding skill paying; letting go restarts its
        /// count.
        /// </summary>
        public void UpdateFingerDown(bool down)
        {
            _fingerDown = down;
            if (!down)
            {
                var userSkill = GetUserSkill(111, 0);
                if (userSkill != null)
                {
                    userSkill.HoldingLastUpdateTime = -1;
                }
            }
        }

        /// <summary>
        /// Back from a pause or a closed game: the vaults gather what the traders earned in the
        /// game time spent away.
        /// </summary>
        public void ResumeUpdateGameTime(DateTime signOutTime, DateTime now, bool fromPause)
        {
            var elapsed = (float)(now - signOutTime).TotalSeconds * Melsatra.GameTime.TimeScale;
            if (elapsed > 0)
            {
                UpdateOfflineVaultCoin(elapsed);
            }
        }

        /// <summary>
        /// The coin hire's price: the row of the current map for the most coin hires done so far.
        /// </summary>
        public TraderGetchaConfig GetCurrentTraderGetchaConfig()
        {
            var worldMapId = GetCurrentWorldMapId();
            var rows = TraderGetchaConfigDao.GetAll().Where(x => x.WorldMapId == worldMapId || x.WorldMapId == WorldMap.All)
                .OrderBy(x => x.CoinGetchaCount).ToList();
            return rows.LastOrDefault(x => x.CoinGetchaCount <= UserStats.TraderCoinGetchaCount) ?? rows.FirstOrDefault();
        }

        /// <summary>
        /// The investor shown for a map in its info panel: the first one the map unlocks.
        /// </summary>
        public int GetWorldInfoInvestorId(int worldMapId)
        {
            var investor = InvestorDictionary.Values.Where(x => x.UnlockWorldMapId == worldMapId).OrderBy(x => x.InvestorId).FirstOrDefault()
                ?? InvestorDictionary.Values.OrderBy(x => x.InvestorId).FirstOrDefault();
            return investor != null ? investor.InvestorId : 0;
        }

        /// <summary>
        /// Reports the highest coin of each owned map to that map's leaderboard.
        /// </summary>
        public void SubmitToLeaderboard()
        {
            if (SocialService == null || !SocialService.Inited || Melsatra.ApplicationDetails.CurrentSkin == null)
            {
                return;
            }
            var details = Melsatra.ApplicationDetails.CurrentDetails;
            if (details.AndroidLeaderboardInfo == null)
            {
                return;
            }
            foreach (var worldMapId in GetOwnedWorldMapIdList())
            {
                var leaderboardId = details.AndroidLeaderboardInfo.GetLeaderboardId(worldMapId);
                if (!string.IsNullOrEmpty(leaderboardId))
                {
                    SocialService.ReportScore(leaderboardId, GetPlayerMaxCoin(worldMapId));
                }
            }
        }
    }
}
