// Stand-in for the device's iCloud storage (Apple's device service, which the game's
// Melsatra.iCloudService classes use): a plain folder, GAME_CLOUD_PATH, default iCloud/ in the
// save folder, holding each stored record as a file of that name.
using System;
using System.IO;

namespace iCloud
{
	public static class iCloudFolder
	{
		/// <summary>GAME_CLOUD_PATH, else iCloud/ in the save folder; made when absent.</summary>
		public static string Path {
			get {
				var path = Environment.GetEnvironmentVariable("GAME_CLOUD_PATH");
				path = string.IsNullOrEmpty(path) ? System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "iCloud") : path;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Write(string name, byte[] bytes)
		{
			File.WriteAllBytes(System.IO.Path.Combine(Path, name), bytes);
			UnityEngine.Debug.Log("iCloud stand-in: stored " + name + " (" + bytes.Length + " bytes)");
		}

		/// <summary>The record's bytes, or null when none is stored.</summary>
		public static byte[] Read(string name)
		{
			var file = System.IO.Path.Combine(Path, name);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
	}
}
