// The Unity player's loop over the PlayerLoop: frames in real time at Application.targetFrameRate,
// and the typed commands of the start (tap, click, wait, show, key, type, pause, resume, quit). The
// program and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Runner
	{
		private static readonly Stopwatch _clock = Stopwatch.StartNew();
		private static double _lastFrame;

		public static bool Paused { get; private set; }
		public static bool Quitted { get; private set; }

		/// <summary>Builds the scene with the builder (also on every reload) and starts the clock.</summary>
		public static void Boot(Action buildScene)
		{
			Paused = Quitted = false;
			PlayerLoop.SceneBuilder = buildScene;
			PlayerLoop.LoadScene();
			_lastFrame = _clock.Elapsed.TotalSeconds;
		}

		private static double FrameInterval {
			get { return 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }
		}

		/// <summary>Waits for the next frame's time, then runs it; false while paused or quitted.</summary>
		public static bool Frame()
		{
			var wait = _lastFrame + FrameInterval - _clock.Elapsed.TotalSeconds;
			if (wait > 0)
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			var now = _clock.Elapsed.TotalSeconds;
			var delta = (float)(now - _lastFrame);
			_lastFrame = now;
			if (Paused || Quitted)
				return false;
			PlayerLoop.Frame(delta);
			if (PlayerLoop.QuitRequested)
				Quit();
			return true;
		}

		/// <summary>Runs frames for this many seconds of real time; returns how many ran.</summary>
		public static int RunFor(float seconds)
		{
			var end = _clock.Elapsed.TotalSeconds + seconds;
			int frames = 0;
			while (_clock.Elapsed.TotalSeconds < end && !Quitted)
				if (Frame())
					frames++;
			return frames;
		}

		private static void Quit()
		{
			PlayerLoop.Quit();
			Quitted = true;
		}

		/// <summary>Runs one typed command and returns its result.</summary>
		public static string Execute(string line)
		{
			var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
			if (words.Count == 0)
				return "";
			var rest = line.Trim().Substring(words[0].Length).Trim();
			try {
				switch (words[0]) {
				case "tap":
					return words.Count < 2 ? "usage: tap <object path> <Method> [args]" : Tap(words[1], words.Skip(2).ToList());
				case "click":
					PlayerLoop.Click(rest);
					Frame();
					return PlayerLoop.GuiLabels.Contains("[" + rest + "]") ? "clicked " + rest : "no IMGUI button " + rest;
				case "wait":
					return "ran " + RunFor(float.Parse(rest, CultureInfo.InvariantCulture)) + " frames";
				case "show":
					return Show(rest.Trim('"'));
				case "key":
					PlayerLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					Frame();
					Frame();
					return "pressed " + rest;
				case "type":
					PlayerLoop.Type(rest);
					Frame();
					return "typed \"" + rest + "\"";
				case "pause":
				case "resume":
					Paused = words[0] == "pause";
					PlayerLoop.Pause(Paused);
					return Paused ? "paused" : "resumed";
				case "quit":
					Quit();
					return "quit";
				}
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException) {
				return "error: " + e.Message;
			}
			return "unknown command; commands: tap, click, wait, show, key, type, pause, resume, quit";
		}

		/// <summary>
		/// GameObject.Find, but a part "Name[N]" takes the Nth (from 0, in sibling order) of the active objects that the path up to
		/// it finds, and the rest of the path goes on below that one.
		/// </summary>
		private static GameObject Find(string path, GameObject root = null)
		{
			var m = Regex.Match(path, @"^(.*?)\[(\d+)\](?:/(.*))?$");
			if (!m.Success && root == null)
				return GameObject.Find(path);
			var name = "/" + (m.Success ? m.Groups[1].Value : path).TrimStart('/');
			var found = PlayerLoop.Objects.Where(go => go.activeInHierarchy && (root != null ? PathOf(go.transform, root.transform) == name
				: path.StartsWith("/") ? PathOf(go.transform, null) == name : PathOf(go.transform, null).EndsWith(name)))
				.OrderBy(go => go.transform.parent == null ? 0 : go.transform.parent.Cast<Transform>().ToList().IndexOf(go.transform)).ToList();
			int n = m.Success ? int.Parse(m.Groups[2].Value) : 0;
			if (n >= found.Count)
				return null;
			return m.Success && m.Groups[3].Success ? Find(m.Groups[3].Value, found[n]) : found[n];
		}

		/// <summary>"/A/B/C" from below the root (or from the scene's top) down to the object.</summary>
		private static string PathOf(Transform t, Transform root)
		{
			return t == null || t == root ? "" : PathOf(t.parent, root) + "/" + t.gameObject.name;
		}

		/// <summary>
		/// Calls the public method on a component of the object, as a button wired in the editor does; without a method, presses its Button.
		/// A handler is refused while the button wired to it (WiredButton) is hidden or its Button disabled, as no finger can press it.
		/// </summary>
		private static string Tap(string path, List<string> args)
		{
			var go = Find(path);
			if (go == null)
				return "no active object " + path;
			if (args.Count == 0) {
				var button = go.GetComponent<Button>();
				if (button == null)
					return path + " has no Button";
				if (!button.enabled)
					return "refused: " + path + "'s Button is disabled";
				button.onClick.Invoke();
				return "pressed " + path;
			}
			var name = args[0];
			var values = args.Skip(1).ToArray();
			foreach (var c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go))
				foreach (var method in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
					if (method.Name == name && method.GetParameters().Length == values.Length) {
						var button = WiredButton(c, method);
						if (button != null && !button.activeInHierarchy)
							return "refused: " + name + "'s button " + button.name + " is hidden";
						if (button != null && button.GetComponent<Button>()?.enabled == false)
							return "refused: " + name + "'s button " + button.name + " is disabled";
						var parameters = method.GetParameters().Select((p, i) => Convert(values[i], p.ParameterType)).ToArray();
						object result;
						try {
							result = method.Invoke(c, parameters);
						} catch (TargetInvocationException e) {
							UnityEngine.Debug.LogException(e.InnerException);
							return "error: " + e.InnerException.Message;
						}
						return c.GetType().Name + "." + name + (method.ReturnType == typeof(void) ? " done" : " = " + result);
					}
			return "no public method " + name + " with " + values.Length + " arguments on " + path;
		}

		/// <summary>A name's words, lower case, less On, Click(ed), Button and Btn; a digit is its word (1 = one).</summary>
		private static HashSet<string> Words(string name)
		{
			var numbers = new[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
			return new HashSet<string>(Regex.Matches(name, "[A-Z]+(?![a-z])|[A-Z]?[a-z]+|[0-9]").Cast<Match>()
				.Select(m => char.IsDigit(m.Value[0]) ? numbers[m.Value[0] - '0'] : m.Value.ToLower()).Except(new[] { "on", "click", "clicked", "button", "btn" }));
		}

		/// <summary>
		/// The button wired to the handler: of the component's fields named Btn…, …Button or …Btn, the one with the handler's words, else
		/// a Button below the component named with the handler's words (one that no field holds), else a field whose words the handler
		/// holds all of, else one holding all the handler's words. A button whose own handler (On… with its words) stands in the
		/// handler's class or a subclass is wired to that one alone; a subclass's handler may take a button of its base class.
		/// </summary>
		private static GameObject WiredButton(Component c, MethodInfo handler)
		{
			var words = Words(handler.Name);
			var handlers = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name.StartsWith("On") && handler.DeclaringType.IsAssignableFrom(m.DeclaringType)).Select(m => Words(m.Name)).ToList();
			var buttons = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => Regex.IsMatch(f.Name, "^Btn|(Button|Btn)$"))
				.Select(f => new { Words = Words(f.Name), Object = f.GetValue(c) as GameObject ?? (f.GetValue(c) as Component)?.gameObject })
				.Where(b => b.Object != null && b.Words.Count > 0 && words.Count > 0).ToList();
			var loose = buttons.Where(b => !handlers.Any(h => h.SetEquals(b.Words))).ToList();
			return buttons.FirstOrDefault(b => b.Words.SetEquals(words))?.Object
				?? c.GetComponentsInChildren<Button>(true).Select(b => b.gameObject).FirstOrDefault(go => words.Count > 0 && Words(go.name).SetEquals(words))
				?? loose.FirstOrDefault(b => b.Words.IsSubsetOf(words))?.Object ?? loose.FirstOrDefault(b => b.Words.IsSupersetOf(words))?.Object;
		}

		private static object Convert(string value, Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, value, true);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The active objects below the path (or the whole scene) with their Text values, then what IMGUI drew.</summary>
		private static string Show(string path)
		{
			var text = new StringBuilder();
			var roots = path == "" ? PlayerLoop.Objects.Where(go => go.transform.parent == null) : new[] { Find(path) };
			foreach (var root in roots)
				if (root != null && root.activeInHierarchy)
					Show(root.transform, 0, text);
			if (text.Length == 0)
				text.AppendLine("no active object " + path);
			foreach (var label in PlayerLoop.GuiLabels)
				text.AppendLine("IMGUI: " + label);
			return text.ToString().TrimEnd();
		}

		private static void Show(Transform t, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).Append(t.gameObject.name);
			var label = t.gameObject.GetComponent<Text>();
			if (label != null)
				text.Append(": \"").Append(label.text).Append('"');
			text.AppendLine();
			foreach (Transform child in t)
				if (child.gameObject.activeSelf)
					Show(child, depth + 1, text);
		}
	}
}
