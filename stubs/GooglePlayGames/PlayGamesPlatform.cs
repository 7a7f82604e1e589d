// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform) and the
// UnityEngine.SocialPlatforms.ILocalUser it hands out: sign-in succeeds with the local player;
// the achievement and leaderboard screens, progress reports and sign-out are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
		}

		static PlayGamesPlatform _instance;
		readonly LocalUser _localUser = new LocalUser();

		public static PlayGamesPlatform Instance {
			get {
				if (_instance == null)
					_instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		public ILocalUser localUser {
			get { return _localUser; }
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			// silent is ignored and sign-in always succeeds, while the plug-in can pass false, for
			// example when a silent sign-in finds no account.
			_localUser.authenticated = true;
			Debug.Log("Play Games stand-in: signed in as the local player");
			callback(true);
		}

		public void SignOut()
		{
			_localUser.authenticated = false;
			Debug.Log("Play Games stand-in: signed out");
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Play Games stand-in: achievements shown");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Play Games stand-in: leaderboard shown");
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Play Games stand-in: score " + score + " reported to leaderboard " + board);
			if (callback != null)
				callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Play Games stand-in: achievement " + achievementID + " at " + progress + "%");
			callback(true);
		}
	}
}
