// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the parts of a GameObject. The
// engine (PlayerLoop) sends their messages; MonoBehaviour runs coroutines and Invoke.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectValue;
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool enableSent;

		public GameObject gameObject {
			get { return gameObjectValue; }
		}

		public Transform transform {
			get { return gameObjectValue.transform; }
		}

		public override string name {
			get { return gameObjectValue.name; }
			set { gameObjectValue.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObjectValue.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObjectValue.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObjectValue.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) {
				var found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		/// <summary>Changing it sends OnEnable or OnDisable while the GameObject is active.</summary>
		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value)
					return;
				_enabled = value;
				PlayerLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled {
			get { return _enabled && gameObjectValue != null && gameObjectValue.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; }

		/// <summary>Runs to the first yield now; null (with an error) when the GameObject is inactive.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine);
		}

		/// <summary>Starts the coroutine method of that name (any access) with one argument.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = PlayerLoop.FindMethod(GetType(), methodName, 1);
			return StartCoroutine((IEnumerator)method.Invoke(this, new[] { value }));
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this);
		}

		/// <summary>Calls the method of that name (any access) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			PlayerLoop.Invoke(this, methodName, time);
		}
	}
}
