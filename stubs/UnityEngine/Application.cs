// Stand-in for UnityEngine.Application: paths come from the settings GAME_DATA_PATH (dataPath,
// the built assets) and GAME_SAVE_PATH (persistentDataPath, the save files).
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
	}
}
