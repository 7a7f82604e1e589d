// Stand-in for the Unity player's engine loop: the scene's objects, the order of messages, each
// frame's steps (Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame,
// deferred Destroy, scene reload) and the application messages. Not a Unity API: the player (and
// the tests through it) build the scene with SceneBuilder and call Frame in real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Tuple<MonoBehaviour, MethodInfo, float>> _invokes = new List<Tuple<MonoBehaviour, MethodInfo, float>>();
		private static readonly List<Object> _toDestroy = new List<Object>();
		private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> _methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		private static readonly List<Action> _later = new List<Action>();
		private static bool _reloadRequested;

		/// <summary>Builds the scene; called by LoadScene and by SceneManager/Application reloads.</summary>
		public static Action SceneBuilder;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Every GameObject of the scene, in creation order.</summary>
		public static IEnumerable<GameObject> Objects {
			get { return _objects.Where(go => !go.destroyed).ToList(); }
		}

		/// <summary>A GameObject outside the scene, as a prefab is: a template for Instantiate and Resources.</summary>
		public static GameObject Template(string name)
		{
			return new GameObject(name, false);
		}

		/// <summary>Resources.Load finds the resource at this path, or a path beginning with it.</summary>
		public static void AddResource(string path, Object resource)
		{
			Resources.Add(path, resource);
		}

		/// <summary>Presses the key in the next frame (Input, Event.current).</summary>
		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		/// <summary>The focused IMGUI text field takes this text in the next frame.</summary>
		public static void Type(string text)
		{
			GUI.typed = text;
		}

		/// <summary>The IMGUI button with this label returns true in the next frame.</summary>
		public static void Click(string label)
		{
			GUI.clicked = label;
		}

		/// <summary>The texts IMGUI drew in the last frame.</summary>
		public static IList<string> GuiLabels {
			get { return GUI.labels.AsReadOnly(); }
		}

		internal static void Enter(GameObject go)
		{
			go.inScene = true;
			_objects.Add(go);
		}

		/// <summary>Runs the action at the start of the next frame, as a plug-in's answer from its own thread arrives.</summary>
		internal static void Later(Action action)
		{
			_later.Add(action);
		}

		internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			return Objects.Where(go => includeInactive || go.activeInHierarchy)
				.SelectMany(go => new Object[] { go }.Concat(go.components))
				.Where(type.IsInstanceOfType);
		}

		// ---- messages ----

		/// <summary>The method of that name and parameter count on the type or a base below MonoBehaviour.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = Tuple.Create(type, name, parameters);
			MethodInfo method;
			if (!_methods.TryGetValue(key, out method)) {
				for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(AnyInstance).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				_methods[key] = method;
			}
			return method;
		}

		/// <summary>Calls the message if the component has it; an exception is logged, as Unity does.</summary>
		private static void Send(Component c, string message, params object[] args)
		{
			if (!(c is MonoBehaviour))
				return;
			var method = FindMethod(c.GetType(), message, args.Length);
			if (method == null)
				return;
			try {
				var result = method.Invoke(c, args);
				if (result is IEnumerator)
					StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!go.components.Any(require.requiredComponent.IsInstanceOfType))
					AddComponent(go, require.requiredComponent, depth);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = go;
			go.components.Add(c);
			SerializedFields.Fill(c, depth);
			if (go.activeInHierarchy)
				Wake(c);
			return c;
		}

		/// <summary>Awake (once), then OnEnable if enabled.</summary>
		private static void Wake(Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				Send(c, "Awake");
			}
			var b = c as Behaviour;
			if (b != null && b.enabled && !c.enableSent && !c.destroyed && c.gameObject.activeInHierarchy) {
				c.enableSent = true;
				Send(c, "OnEnable");
			}
		}

		private static void Disable(Component c)
		{
			if (c.enableSent) {
				c.enableSent = false;
				Send(c, "OnDisable");
			}
		}

		/// <summary>The GameObject became active (or inactive) in the hierarchy: wake (or disable) it and what is below.</summary>
		internal static void Activate(GameObject root, bool active)
		{
			foreach (var go in root.Tree().ToList())
				foreach (var c in go.components.ToList()) {
					if (active && go.activeInHierarchy) {
						Wake(c);
					} else if (!active && !go.activeInHierarchy) {
						Disable(c);
						StopCoroutines(c as MonoBehaviour);
					}
				}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || !b.gameObject.activeInHierarchy)
				return;
			if (b.enabled)
				Wake(b);
			else
				Disable(b);
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null)
				return;
			if (obj is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			} else if (immediate) {
				DestroyNow(obj);
			} else if (!_toDestroy.Contains(obj)) {
				_toDestroy.Add(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			var go = obj as GameObject;
			if (go == null) {
				var c = (Component)obj;
				Disable(c);
				Forget(c);
				c.gameObject.components.Remove(c);
				return;
			}
			var tree = go.Tree().ToList();
			bool wasActive = go.activeInHierarchy;
			tree.ForEach(each => each.dying = true);
			if (wasActive)
				Activate(go, false);
			foreach (var each in tree) {
				foreach (var c in each.components.ToList())
					Forget(c);
				each.destroyed = true;
				_objects.Remove(each);
			}
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
		}

		private static void Forget(Component c)
		{
			if (c.awoken)
				Send(c, "OnDestroy");
			c.destroyed = true;
			var mb = c as MonoBehaviour;
			StopCoroutines(mb);
			_invokes.RemoveAll(i => i.Item1 == mb);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			try {
				if (!co.routine.MoveNext()) {
					co.done = true;
					return;
				}
			} catch (Exception e) {
				co.done = true;
				Debug.LogException(e);
				return;
			}
			var wait = co.routine.Current;
			if (wait is IEnumerator)
				wait = StartCoroutine(co.owner, (IEnumerator)wait);
			co.waitingFor = wait;
			co.yieldFrame = Time.frameCount;
			if (wait is WaitForSeconds)
				co.resumeTime = Time.time + ((WaitForSeconds)wait).seconds;
		}

		private static bool Ready(Coroutine co, string phase)
		{
			var wait = co.waitingFor;
			if (wait is WaitForEndOfFrame || wait is WaitForFixedUpdate)
				return phase == wait.GetType().Name;
			if (phase != "Update" || Time.frameCount <= co.yieldFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= co.resumeTime;
			return !(wait is Coroutine) || ((Coroutine)wait).done;
		}

		private static void ResumeCoroutines(string phase)
		{
			foreach (var co in _coroutines.ToList())
				if (!co.done && Ready(co, phase))
					Advance(co);
			_coroutines.RemoveAll(co => co.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var co in _coroutines)
				if (co.owner == (object)owner)
					co.done = true;
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time)
		{
			var method = FindMethod(owner.GetType(), methodName, 0);
			if (method == null)
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
			else
				_invokes.Add(Tuple.Create(owner, method, Time.time + time));
		}

		private static void RunInvokes()
		{
			foreach (var due in _invokes.Where(i => i.Item3 <= Time.time).ToList()) {
				_invokes.Remove(due);
				try {
					due.Item2.Invoke(due.Item1, null);
				} catch (TargetInvocationException e) {
					Debug.LogException(e.InnerException);
				}
			}
		}

		// ---- the frame ----

		/// <summary>Behaviours that take part in this frame's messages.</summary>
		private static List<MonoBehaviour> Live()
		{
			return Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		private static void SendAll(string message)
		{
			foreach (var mb in Live())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
					Send(mb, message);
		}

		/// <summary>Runs one frame that took realDeltaTime seconds of real time.</summary>
		public static void Frame(float realDeltaTime)
		{
			Time.BeginFrame(realDeltaTime);
			Input.BeginFrame();
			var answers = _later.ToList();
			_later.Clear();
			foreach (var answer in answers)
				try {
					answer();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			foreach (var mb in Live())
				if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed) {
					mb.started = true;
					Send(mb, "Start");
				}
			while (Time.NextFixedStep()) {
				SendAll("FixedUpdate");
				ResumeCoroutines("WaitForFixedUpdate");
			}
			Time.EndFixedSteps();
			SendAll("Update");
			RunInvokes();
			ResumeCoroutines("Update");
			SendAll("LateUpdate");
			GUI.BeginFrame();
			SendAll("OnGUI");
			ResumeCoroutines("WaitForEndOfFrame");
			while (_toDestroy.Count > 0) {
				var due = _toDestroy.ToList();
				_toDestroy.Clear();
				due.ForEach(DestroyNow);
			}
			if (_reloadRequested)
				LoadScene();
		}

		/// <summary>Destroys the whole scene now, then runs SceneBuilder.</summary>
		public static void LoadScene()
		{
			_reloadRequested = false;
			QuitRequested = false;
			foreach (var go in Objects.Where(go => go.transform.parent == null).ToList())
				DestroyNow(go);
			_coroutines.Clear();
			_invokes.Clear();
			_later.Clear();
			_toDestroy.Clear();
			if (SceneBuilder != null)
				SceneBuilder();
		}

		/// <summary>Reloads at the end of the frame, as SceneManager.LoadScene does.</summary>
		internal static void RequestReload()
		{
			_reloadRequested = true;
		}

		/// <summary>OnApplicationPause(paused) to every behaviour of active objects.</summary>
		public static void Pause(bool paused)
		{
			foreach (var mb in Live())
				Send(mb, "OnApplicationPause", paused);
		}

		/// <summary>OnApplicationQuit to every behaviour of active objects.</summary>
		public static void Quit()
		{
			foreach (var mb in Live())
				Send(mb, "OnApplicationQuit");
		}
	}
}
