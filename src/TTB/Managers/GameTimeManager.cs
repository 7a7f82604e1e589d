/*
 * Drives periodic game-state work from a background timer: a System.Threading.Timer fires every 50
 * ms and only bumps a counter and a flag, while FixedUpdate on the Unity loop reads them and runs
 * one step of a four-step cycle against UserService, IsoSortingManager and StatisticsService. Init
 * must run first; it computes GameTime from saved data and calls ResumeGame, which creates the
 * timer. PauseGame and QuitGame stop the timer and save the sign-out time and pending changes, and
 * a later ResumeGame restarts it and catches game time up. Unity's time and time scale are copied
 * into GameTime on Start and on every FixedUpdate.
 */
using System;
using System.Threading;
using Melsatra;
using Melsatra.Data;
using TTB.Services;
using UnityEngine;

namespace TTB.Managers
{
    public class GameTimeManager : MonoBehaviour
    {
        private IsoSortingManager _IsoSortingManager;
        /// <summary>
        /// Resolved from SC on first access and cached; the lookup repeats on each access while the
        /// result is still null.
        /// </summary>
        public IsoSortingManager IsoSortingManager
        {
            get
            {
                if (_IsoSortingManager == null)
                {
                    _IsoSortingManager = SC.Resolve<IsoSortingManager>();
                }
                return _IsoSortingManager;
            }
        }

        private UserService _UserService;
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }
                return _UserService;
            }
        }

        private StatisticsService _StatisticsService;
        public StatisticsService StatisticsService
        {
            get
            {
                if (_StatisticsService == null)
                {
                    _StatisticsService = SC.Resolve<StatisticsService>();
                }
                return _StatisticsService;
            }
        }
        /// <summary>
        /// Created by InitTimer and disposed by KillTimer; while it is null no ticks arrive and
        /// FixedUpdate only copies the time values.
        /// </summary>
        private Timer _tickTimer;
        /// <summary>
        /// Raised by TickCallback on a timer thread and reset by FixedUpdate; it climbs from 1 to 4
        /// and stays at 4 until FixedUpdate sets it back to 0.
        /// </summary>
        private int _updateCount;
        private bool _shouldUpdate;
        private bool _firstLaunch;

        private void Start()
        {
            GameTime.Time = Time.time;
            GameTime.TimeScale = Time.timeScale;
        }

        private void FixedUpdate()
        {
            GameTime.Time = Time.time;
            GameTime.TimeScale = Time.timeScale;
            if (_shouldUpdate)
            {
                //LOW PRIORITY
                UserService.UpdateMassiveEarnCoin();

                // The count picks the step: 1 and 3 update the coin hold buff, 2 updates game
                // progress, and 4 runs the save and sort work, so one full cycle spans four ticks,
                // about 200 ms. If two ticks arrive between FixedUpdate calls, only the step for
                // the latest count runs.
                if (_updateCount == 1 || _updateCount == 3)
                {
                    _shouldUpdate = false;
                    UserService.UpdateCoinHoldBuffRemainTime();
                }
                else if (_updateCount == 2)
                {
                    _shouldUpdate = false;
                    UserService.UpdateGameProgress();
                }
                else if (_updateCount >= 4)
                {
                    _shouldUpdate = false;
                    _updateCount = 0;
                    // At most one of these runs per cycle, in priority order: database commit,
                    // then unit-of-work commit, then the topological sort of the iso objects.
                    if (UserService.ShouldCommitDatabase)
                    {
                        UserService.CommitDatabase();
                    }
                    else if (UserService.ShouldCommitUnitOfWork)
                    {
                        UserService.CommitUnitOfWork();
                    }
                    else if (UserService.ShouldTopoSort)
                    {
                        IsoSortingManager.TopoSort();
                        UserService.UpdateShouldSendStats(false);
                    }
                    // Checked in every step-4 cycle, whichever branch above ran.
                    if (UserService.ShouldSendStats)
                    {
                        StatisticsService.LogProgression();
                    }

                }
            }
        }

        public void Init(bool firstLaunch)
        {
            GameTime.Calculate(UserService.UserData.GameTime, UserService.UserData.SignOutTime, DateTime.Now);
            _firstLaunch = firstLaunch;
            // Passes false so the resume is not treated as coming from a pause, though on a first
            // launch that catch-up call is skipped entirely.
            ResumeGame(false);
        }

        public void InitTimer()
        {
            if (_tickTimer == null)
            {
                // 1 Milliseconds = 0.001 seconds
                _tickTimer = new System.Threading.Timer(new TimerCallback(this.TickCallback), null,
                  TimeSpan.FromSeconds(0.050f), //DueTime Initial delay before calling callback
                  TimeSpan.FromSeconds(0.050f)); //Repeat Time Interval between calls to the callback method.
            }
        }
        private void KillTimer()
        {
            if (_tickTimer != null)
            {
                _tickTimer.Dispose();
                // Cleared so the next InitTimer call builds a new timer.
                _tickTimer = null;
            }
        }

        public void TickCallback(System.Object state)
        {
            // With the cap at 4, ticks that arrive before FixedUpdate has handled step 4 are
            // dropped rather than counted.
            if (_updateCount < 4)
            {
                _updateCount++;
                _shouldUpdate = true;
            }
        }

        public void ResumeGame(bool fromPause = true)
        {
            InitTimer();
            // On the first launch the catch-up of game time from the sign-out time is skipped once
            // and the flag is cleared, so every later resume runs it.
            if (_firstLaunch)
            {
                _firstLaunch = false;
            }
            else
            {
                UserService.ResumeUpdateGameTime(UserService.UserData.SignOutTime, DateTime.Now, fromPause);
            }
            // Recomputed after the catch-up so GameTime reflects the updated saved game time.
            GameTime.Calculate(UserService.UserData.GameTime, UserService.UserData.SignOutTime, DateTime.Now);
        }

        public void PauseGame()
        {
            // Ticks stop before saving, so no further steps are requested while paused.
            KillTimer();
            UserService.UpdateSignOutTime();
            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();
        }

        public void QuitGame()
        {
            // Same sequence as PauseGame: stop ticks, record the sign-out time, then commit the
            // unit of work before the database.
            KillTimer();
            UserService.UpdateSignOutTime();
            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();
        }
    }
}
