// Stand-in for UnityEngine.GameObject: a named, tagged node of the scene holding components, found
// by name or path among active objects; SetActive runs Awake/OnEnable/OnDisable down the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		/// <summary>False for templates (prefabs, Resources): they get no messages and aren't found.</summary>
		[NonSerialized] internal bool inScene;
		internal bool activeSelfValue = true;
		/// <summary>Being destroyed: inactive from now, but not yet equal to null.</summary>
		[NonSerialized] internal bool dying;

		public string tag { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			tag = "Untagged";
			components.Add(new RectTransform { gameObjectValue = this });
			if (inScene)
				PlayerLoop.Enter(this);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy {
			get { return inScene && !dying && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy)
				PlayerLoop.Activate(this, !was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)PlayerLoop.AddComponent(this, typeof(T), 0);
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Tree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		/// <summary>This object and all below it, depth first.</summary>
		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (var child in transform.children.ToList())
				foreach (var go in child.gameObject.Tree())
					yield return go;
		}

		/// <summary>By name, or by path "Parent/Child" ("/Root/Child" from a root), among active objects.</summary>
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			return PlayerLoop.Objects.FirstOrDefault(go => go.activeInHierarchy && Matches(go.transform, parts, parts.Length - 1));
		}

		private static bool Matches(Transform t, string[] parts, int i)
		{
			if (i < 0)
				return true;
			if (parts[i] == "")
				return i == 0 && t == null;
			return t != null && t.gameObject.name == parts[i] && Matches(t.parent, parts, i - 1);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return PlayerLoop.Objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
		}
	}
}
