// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, Event and the skin types): drawing does
// nothing, but the texts drawn in a frame are kept for the player's `show`; Event.current carries
// the key pressed this frame; the focused text field (the first one drawn) takes the typed text;
// a button clicked by its label (the player's `click`) returns true once, in the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleCenter = 4,
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
		public GUIStyleState hover { get; } = new GUIStyleState();
		public GUIStyleState active { get; } = new GUIStyleState();
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public bool stretchWidth { get; set; }
		public bool stretchHeight { get; set; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public sealed class Event
	{
		public static Event current { get; } = new Event();

		public KeyCode keyCode { get; internal set; }
	}

	public static class GUI
	{
		internal static readonly List<string> labels = new List<string>();
		internal static string typed;
		internal static string clicked;
		private static string _click;
		private static string _focused;
		private static string _nextControlName = "";

		public static int depth { get; set; }
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Matrix4x4 matrix { get; set; }

		internal static void BeginFrame()
		{
			labels.Clear();
			Event.current.keyCode = Input.FirstDown;
			_click = clicked;
			clicked = null;
		}

		/// <summary>True for the button whose label was clicked since the last frame (once); its label is kept as "[text]".</summary>
		public static bool Button(Rect position, string text)
		{
			labels.Add("[" + text + "]");
			if (_click != text)
				return false;
			_click = null;
			return true;
		}

		public static void SetNextControlName(string name)
		{
			_nextControlName = name;
		}

		public static string GetNameOfFocusedControl()
		{
			return _focused ?? "";
		}

		internal static string TextField(string text)
		{
			var name = _nextControlName;
			_nextControlName = "";
			if (_focused == null)
				_focused = name;
			if (_focused == name && typed != null) {
				text = typed;
				typed = null;
			}
			return text;
		}
	}

	public static class GUILayout
	{
		private static readonly GUILayoutOption _option = new GUILayoutOption();

		public static GUILayoutOption ExpandWidth(bool expand) { return _option; }
		public static GUILayoutOption MaxHeight(float maxHeight) { return _option; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(new Rect(), text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }

		public static void Box(string text, params GUILayoutOption[] options)
		{
			GUI.labels.Add(text);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.labels.Add(text);
		}

		public static void Label(GUIContent content, params GUILayoutOption[] options)
		{
			GUI.labels.Add(content.text);
		}

		/// <summary>The focused field returns the text typed since the last frame.</summary>
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return GUI.TextField(text);
		}
	}
}
