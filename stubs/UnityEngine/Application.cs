// Stand-in for UnityEngine.Application: paths come from the settings GAME_DATA_PATH (dataPath,
// the built assets) and GAME_SAVE_PATH (persistentDataPath, the save files); LoadLevel reloads the
// scene through the PlayerLoop, Quit asks the player to stop, OpenURL logs.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum SystemLanguage
	{
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		English = 10,
		Japanese = 22,
	}

	/// <summary>A portrait phone screen.</summary>
	public static class Screen
	{
		public static int width {
			get { return 1080; }
		}

		public static int height {
			get { return 1920; }
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel {
			get { return "Stand-in device"; }
		}

		public static string operatingSystem {
			get { return Environment.OSVersion.ToString(); }
		}

		/// <summary>Stable for this machine and user.</summary>
		public static string deviceUniqueIdentifier {
			get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}
	}

	public static class Application
	{
		/// <summary>GAME_DATA_PATH, else the Data folder beside the program.</summary>
		public static string dataPath {
			get {
				var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				return Path.GetFullPath(string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Data") : path);
			}
		}

		/// <summary>GAME_SAVE_PATH, else the Save folder beside the program; made when absent.</summary>
		public static string persistentDataPath {
			get {
				var path = Environment.GetEnvironmentVariable("GAME_SAVE_PATH");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Save") : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath {
			get { return "jar:file://" + dataPath + "!/assets"; }
		}

		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor {
			get { return false; }
		}

		public static SystemLanguage systemLanguage {
			get { return SystemLanguage.English; }
		}

		/// <summary>-1: the player runs at 30 frames a second, as a phone does.</summary>
		public static int targetFrameRate { get; set; } = -1;

		public static int loadedLevel {
			get { return 0; }
		}

		/// <summary>Reloads the one scene at the end of the frame.</summary>
		public static void LoadLevel(int index)
		{
			PlayerLoop.RequestReload();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			PlayerLoop.QuitRequested = true;
		}
	}
}
