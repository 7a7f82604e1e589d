// Stand-in for UnityEngine.WWW, for local files: file:// and the Android package URL
// jar:file://<dataPath>!/assets/<name>, which reads <dataPath>/assets/<name>. Done at once.
// Also WWWForm, the form data a request would carry.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public string text {
			get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
		}

		public WWW(string url)
		{
			this.url = url;
			var path = url;
			if (path.StartsWith("jar:file://"))
				path = path.Substring("jar:file://".Length).Replace("!/assets/", "/assets/");
			else if (path.StartsWith("file://"))
				path = path.Substring("file://".Length);
			if (File.Exists(path)) {
				bytes = File.ReadAllBytes(path);
			} else {
				bytes = new byte[0];
				error = "Couldn't open file " + path;
			}
			isDone = true;
		}

		/// <summary>Spaces become '+', as in Unity's.</summary>
		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}

	public class WWWForm
	{
		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			Debug.Log("WWWForm: " + fieldName + " " + fileName + " (" + contents.Length + " bytes)");
		}
	}
}
