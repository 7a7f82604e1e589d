/*
 * Activates Play Games and signs the player in. A successful sign-in sets Inited and a PlayerPrefs
 * flag, which CanInitAtBegin reads on later launches to decide whether to sign in at start.
 * SignOut clears both. The achievement and score reports only log their result.
 */
using System;
using GooglePlayGames;
using UnityEngine;

namespace TTB.Services
{
    /// <summary>
    /// The player's Google Play Games account: sign-in, achievements and the leaderboard. Once the
    /// player has signed in, later launches sign in again at start.
    /// </summary>
    public class SocialService
    {
        private const string SignedInKey = "social_signed_in";

        public bool Inited { get; private set; }

        public bool CanInitAtBegin()
        {
            // Missing key defaults to 0, so a fresh install does not sign in at start.
            return PlayerPrefs.GetInt(SignedInKey, 0) == 1;
        }

        public void Init(Action<bool> cb)
        {
            PlayGamesPlatform.Activate();
            PlayGamesPlatform.Instance.Authenticate(success =>
            {
                // Set on every attempt, so a failed sign-in also leaves Inited false.
                Inited = success;
                if (success)
                {
                    // The flag is only ever set here, so a failed sign-in keeps whatever an
                    // earlier launch stored.
                    PlayerPrefs.SetInt(SignedInKey, 1);
                }
                if (cb != null)
                {
                    cb(success);
                }
            }, false);
        }

        public void SignOut()
        {
            PlayGamesPlatform.Instance.SignOut();
            Inited = false;
            PlayerPrefs.SetInt(SignedInKey, 0);
        }

        public void ShowAchievements()
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }

        public void ShowLeaderBoard()
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }

        public void ReportAchievementProgress(string achievementId, int progress)
        {
            PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, success =>
            {
                // The result is only logged, so a failed report is not retried.
                Debug.Log("report achievement " + achievementId + ": " + success);
            });
        }

        public void ReportScore(string leaderboardId, long score)
        {
            PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, success =>
            {
                Debug.Log("report score " + leaderboardId + ": " + success);
            });
        }
    }
}
