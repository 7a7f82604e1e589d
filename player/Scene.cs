// The scene the player builds, in code, under the names the game finds (no Unity scene file
// exists). For now: what the game's built files need; the full scene comes with issue 'The start'.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
	public static class Scene
	{
		public static void Build()
		{
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			new GameObject("MainThread").AddComponent<MainThread>();
			// The dev panel starts open, as after a tap on the DebugConsoleButton (IMGUI buttons
			// can't be tapped here), so the console takes typed commands.
			new GameObject("DevManager").AddComponent<DevManager>().visible = true;
			new GameObject("DevConsole").AddComponent<DevConsole>();
			new GameObject("DebugConsoleButton").AddComponent<DebugConsoleButton>();
		}
	}
}
