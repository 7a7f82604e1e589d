// Stand-in for UnityEngine.PlayerPrefs: the keys are kept in playerprefs.json in
// Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Values are reread from the file whenever Application.persistentDataPath points somewhere
	/// new, and each Set, DeleteKey or DeleteAll writes the file at once, unlike Unity, which
	/// writes prefs to disk only on Save or on quitting.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> _values;
		private static string _loadedFrom;

		private static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		private static Dictionary<string, JsonElement> Values {
			get {
				var path = FilePath;
				if (_values == null || _loadedFrom != path) {
					_loadedFrom = path;
					_values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
						: new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}

		private static void Set(string key, JsonElement value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, JsonSerializer.SerializeToElement(value));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, JsonSerializer.SerializeToElement(value));
		}

		public static void SetString(string key, string value)
		{
			Set(key, JsonSerializer.SerializeToElement(value));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			JsonElement value;
			return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out var i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JsonElement value;
			return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number ? value.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement value;
			return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
