// Stand-in for the Facebook SDK for Unity (Facebook.Unity): initialising and logging in succeed
// with the local player, who grants the permissions asked for; a share is posted, an invite
// sent, and a Graph call answers for the local player ("me?fields=name" gives the name). Each
// call is logged and its callback runs at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public interface IResult
	{
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAccessTokenRefreshResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	/// <summary>Every kind of answer: its fields as a dictionary and as JSON text.</summary>
	class Result : ILoginResult, IAccessTokenRefreshResult, IShareResult, IAppInviteResult, IGraphResult
	{
		public IDictionary<string, object> ResultDictionary { get; private set; }

		public string RawResult {
			// Every value is written as quoted text, so the invite answer reads
			// {"didComplete":"True"} where JSON would carry the literal true.
			get { return "{" + string.Join(",", ResultDictionary.Select(p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}"; }
		}

		public Result(IDictionary<string, object> resultDictionary)
		{
			ResultDictionary = resultDictionary;
		}

		public override string ToString()
		{
			return RawResult;
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public IEnumerable<string> Permissions { get; internal set; }

		public override string ToString()
		{
			return "AccessToken(" + string.Join(",", Permissions) + ")";
		}
	}

	public static class FB
	{
		const string LocalPlayerName = "Local Player";
		static int _posts;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static string AppId {
			// This is a fixed id, whereas the SDK gives the app id set in its Facebook settings.
			get { return "stand-in-app"; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			// onHideUnity and authResponse are not used here, whereas the SDK calls onHideUnity on
			// web builds when its dialogs cover the game.
			IsInitialized = true;
			Debug.Log("Facebook stand-in: initialised");
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("Facebook stand-in: app activated");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		/// <summary>The local player logs in and grants these permissions on top of those granted before.</summary>
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var granted = AccessToken.CurrentAccessToken == null ? new List<string>() : AccessToken.CurrentAccessToken.Permissions.ToList();
			granted.AddRange((permissions ?? Enumerable.Empty<string>()).Except(granted));
			AccessToken.CurrentAccessToken = new AccessToken { Permissions = granted };
			Debug.Log("Facebook stand-in: logged in as " + LocalPlayerName + " with " + string.Join(",", granted));
			if (callback != null)
				callback(new Result(new Dictionary<string, object> { { "granted_permissions", string.Join(",", granted) } }));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Debug.Log("Facebook stand-in: logged out");
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			var postId = "post-" + (++_posts);
			Debug.Log("Facebook stand-in: shared \"" + linkName + "\" " + link + " as " + postId);
			if (callback != null)
				callback(new Result(new Dictionary<string, object> { { "postId", postId } }));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// formData is dropped and nothing is sent, whereas the SDK posts it with the Graph
			// request.
			Graph(query, method, callback);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Graph(query, method, callback);
		}

		/// <summary>A read of "me" gives the local player; any other call gives the id of what it made.</summary>
		static void Graph(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Debug.Log("Facebook stand-in: " + method + " " + query);
			var answer = query.StartsWith("me?", StringComparison.Ordinal)
				? new Dictionary<string, object> { { "id", "local" }, { "name", LocalPlayerName } }
				: new Dictionary<string, object> { { "id", "object-" + (++_posts) } };
			if (callback != null)
				callback(new Result(answer));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Debug.Log("Facebook stand-in: invite sent for " + appLinkUrl);
				if (callback != null)
					callback(new Result(new Dictionary<string, object> { { "didComplete", true } }));
			}

			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				// CurrentAccessToken stays as it is, whereas the SDK replaces it with the
				// refreshed token.
				if (callback != null)
					callback(new Result(new Dictionary<string, object> { { "access_token", "local" } }));
			}
		}
	}
}
