// Stand-in for UnityEngine.Input: keys come from the player's typed `key` command, pressed for one
// frame (down and held that frame, up the next); no touches and no axes on this machine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		A = 97,
		D = 100,
		E = 101,
		Q = 113,
		S = 115,
		W = 119,
		KeypadEnter = 271,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		RightShift = 303,
		LeftShift = 304,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
	}

	public static class Input
	{
		private static readonly List<KeyCode> _queued = new List<KeyCode>();
		private static List<KeyCode> _down = new List<KeyCode>();
		private static List<KeyCode> _up = new List<KeyCode>();

		/// <summary>The key goes down in the next frame and up in the one after.</summary>
		internal static void Press(KeyCode key)
		{
			_queued.Add(key);
		}

		internal static void BeginFrame()
		{
			_up = _down;
			_down = new List<KeyCode>(_queued);
			_queued.Clear();
		}

		/// <summary>The first key that went down this frame, for Event.current.</summary>
		internal static KeyCode FirstDown {
			get { return _down.Count > 0 ? _down[0] : KeyCode.None; }
		}

		public static bool GetKey(KeyCode key)
		{
			return _down.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return _up.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static int touchCount {
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new System.ArgumentException("Index out of bounds.");
		}
	}
}
