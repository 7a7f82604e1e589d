// Stand-in for the UnityEngine asset types (Sprite, Texture, Texture2D, Material,
// ScriptableObject) and Resources: what the scene registers under a path prefix is loaded from
// there; anything else loads as a blank template GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			return new T();
		}
	}

	/// <summary>A blank sprite: 100 x 100 pixels, pivot at the centre.</summary>
	public class Sprite : Object
	{
		public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get { return new Vector2(rect.width / 2, rect.height / 2); } }
		public Bounds bounds { get { return new Bounds { extents = new Vector3(rect.width / 200, rect.height / 200, 0) }; } }
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }

		/// <summary>There is no screen to read.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public static class Resources
	{
		private static readonly List<KeyValuePair<string, Object>> _registered = new List<KeyValuePair<string, Object>>();

		internal static void Add(string path, Object resource)
		{
			_registered.RemoveAll(r => r.Key == path);
			_registered.Add(new KeyValuePair<string, Object>(path, resource));
		}

		/// <summary>The resource registered at the path, else at the longest prefix of it, else a blank template.</summary>
		public static Object Load(string path)
		{
			var found = _registered.Where(r => path.StartsWith(r.Key)).OrderByDescending(r => r.Key.Length).FirstOrDefault();
			return found.Value ?? new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return _registered.Where(r => r.Key.StartsWith(path)).Select(r => r.Value).OfType<T>().ToArray();
		}
	}
}
