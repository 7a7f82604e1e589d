using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using TTB.Business;
using TTB.Models;
using UnityEngine;

namespace TTB.Services
{
    /// <summary>
    /// The player's own rows, the services the rules call, and loading and saving.
    /// </summary>
    public partial class UserService
    {
        private UserData _userData;
        private UserPlayer _userPlayer;
        private UserStats _userStats;
        private GeneralConfig _generalConfig;
        private bool _firstLaunch;
        private bool _shouldTopoSort;
        private bool _shouldSendStats;
        private float _lastUnitOfWorkCommitTime;
        private float _lastDatabaseCommitTime;

        /// <summary>
        /// Seconds of game time between two commits of the queued saves, and between two saves of
        /// the game clock.
        /// </summary>
        private const float UNIT_OF_WORK_COMMIT_INTERVAL = 1f;
        private const float DATABASE_COMMIT_INTERVAL = 10f;

        public float CurrentGameTime
        {
            get { return Melsatra.GameTime.CurrentGameTime; }
        }

        [Preload]
        public GeneralConfig GeneralConfig
        {
            get
            {
                if (_generalConfig == null)
                {
                    _generalConfig = GeneralConfigDao.GetAll().First();
                }
                return _generalConfig;
            }
        }

        /// <summary>
        /// The save's one user_data row. A save without one is a first launch: the row is made
        /// then, with the starting gems and map of the initial config.
        /// </summary>
        public UserData UserData
        {
            get
            {
                if (_userData == null)
                {
                    _userData = UserDataDao.GetAll().FirstOrDefault();
                    if (_userData == null)
                    {
                        _firstLaunch = true;
                        _userData = new UserData
                        {
                            UserGem = InitialConfig.InitialGem,
                            WorldMapId = InitialConfig.WorldMapId > 0 ? InitialConfig.WorldMapId : GetDefaultWorldMap().WorldMapId,
                            LaunchTime = DateTime.Now,
                            SignOutTime = DateTime.Now,
                            LaunchVersion = Melsatra.ApplicationDetails.CurrentSkin != null ? Melsatra.ApplicationDetails.CurrentDetails.ApplicationVersion : string.Empty,
                        };
                        UserDataDao.Create(_userData);
                    }
                }
                return _userData;
            }
        }

        public UserPlayer UserPlayer
        {
            get
            {
                if (_userPlayer == null)
                {
                    InitUserPlayer();
                }
                return _userPlayer;
            }
        }

        public UserStats UserStats
        {
            get
            {
                if (_userStats == null)
                {
                    _userStats = UserStatsDao.GetAll().FirstOrDefault();
                    if (_userStats == null)
                    {
                        _userStats = new UserStats();
                        UserStatsDao.Create(_userStats);
                    }
                }
                return _userStats;
            }
        }

        public TTB.Managers.SoundManager SoundManager
        {
            get
            {
                TTB.Managers.SoundManager soundManager;
                Melsatra.SC.TryResolve(out soundManager);
                return soundManager;
            }
        }

        public SocialService SocialService
        {
            get
            {
                SocialService socialService;
                Melsatra.SC.TryResolve(out socialService);
                return socialService;
            }
        }

        /// <summary>
        /// Reads every [Preload] property once, a frame apart, so the caches are filled while the
        /// loading screen shows.
        /// </summary>
        public IEnumerator PreloadAsync()
        {
            var properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.IsDefined(typeof(PreloadAttribute), true));
            foreach (var property in properties)
            {
                property.GetValue(this, null);
                yield return null;
            }
        }

        /// <summary>
        /// True when this launch found no saved player data.
        /// </summary>
        public bool CheckFirstLaunch()
        {
            var userData = UserData;
            return _firstLaunch;
        }

        public void InitUserPlayer()
        {
            if (_userPlayer != null)
            {
                return;
            }
            _userPlayer = UserPlayerDao.GetAll().FirstOrDefault();
            if (_userPlayer == null)
            {
                _userPlayer = new UserPlayer { ActionType = "Idle" };
                UserPlayerDao.Create(_userPlayer);
            }
        }

        /// <summary>
        /// The last step of loading: the clocks of the per-second updates start now, and the
        /// counters of a first launch get their starting values, and an investor saved mid-visit
        /// is the current one again.
        /// </summary>
        public void InitUserData()
        {
            UserData.LastUpdateTime = CurrentGameTime;
            if (_firstLaunch)
            {
                UserData.NewsRemainTime = GeneralConfig.NewsCooldownTime;
                UserData.TraderSleepRemainTime = GetCurrentTraderConfig(false).TraderSleepCooldownTime;
            }
            UpdateEnableFlags();
            UpdateCurrentUserInvestor();
            UserDataDao.Save(UserData);
        }

        public bool ShouldCommitUnitOfWork
        {
            get { return CurrentGameTime - _lastUnitOfWorkCommitTime >= UNIT_OF_WORK_COMMIT_INTERVAL; }
        }

        public bool ShouldCommitDatabase
        {
            get { return CurrentGameTime - _lastDatabaseCommitTime >= DATABASE_COMMIT_INTERVAL; }
        }

        /// <summary>
        /// Writes the saves queued since the last commit.
        /// </summary>
        public void CommitUnitOfWork()
        {
            _lastUnitOfWorkCommitTime = CurrentGameTime;
            lock (_dbLock)
            {
                var unitOfWork = Melsatra.Data.IDataAccessObjectExtensionMethods.UnitOfWork;
                if (unitOfWork != null)
                {
                    unitOfWork.Commit();
                }
            }
        }

        /// <summary>
        /// Stores the game clock with the player data and writes it, with anything still queued.
        /// </summary>
        public void CommitDatabase()
        {
            _lastDatabaseCommitTime = CurrentGameTime;
            UserData.GameTime = CurrentGameTime;
            UserDataDao.Save(UserData);
            CommitUnitOfWork();
        }

        public void UpdateSignOutTime()
        {
            UserData.SignOutTime = DateTime.Now;
            UserData.GameTime = CurrentGameTime;
            UserDataDao.Save(UserData);
        }

        /// <summary>
        /// Reading it clears it: one sort answers every request made since the last one.
        /// </summary>
        public bool ShouldTopoSort
        {
            get
            {
                var shouldTopoSort = _shouldTopoSort;
                _shouldTopoSort = false;
                return shouldTopoSort;
            }
        }

        public void UpdateShouldTopoSort()
        {
            _shouldTopoSort = true;
        }

        /// <summary>
        /// Reading it clears it, so progression is logged once per request.
        /// </summary>
        public bool ShouldSendStats
        {
            get
            {
                var shouldSendStats = _shouldSendStats;
                _shouldSendStats = false;
                return shouldSendStats;
            }
        }

        public void UpdateShouldSendStats(bool value)
        {
            _shouldSendStats = value;
        }

        /// <summary>
        /// Adds amount to the UserStats property named by statKey (a bool stat is set instead);
        /// on the Japan map the matching Japan stat counts too.
        /// </summary>
        public void UpdateStatsAction(string statKey, long amount = 1)
        {
            lock (_statsLock)
            {
                var counted = AddToStat(statKey, amount);
                if (GetCurrentWorldMapId() == WorldMap.Japan)
                {
                    counted |= AddToStat("Japan" + statKey, amount);
                }
                if (counted)
                {
                    UserStatsDao.Save(UserStats);
                }
                else
                {
                    Debug.LogWarning("No stat named " + statKey);
                }
            }
        }

        private bool AddToStat(string statKey, long amount)
        {
            var property = typeof(UserStats).GetProperty(statKey);
            if (property == null)
            {
                return false;
            }
            var value = property.GetValue(UserStats, null);
            if (value is bool)
            {
                property.SetValue(UserStats, amount != 0, null);
            }
            else
            {
                property.SetValue(UserStats, Convert.ChangeType(Convert.ToInt64(value) + amount, property.PropertyType), null);
            }
            return true;
        }

        /// <summary>
        /// Called before the database disconnects on pause: the saves still queued are written
        /// while the connection is open. The service holds no connection of its own.
        /// </summary>
        public void ResetConnection()
        {
            CommitUnitOfWork();
        }
    }
}
