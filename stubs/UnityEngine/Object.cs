// Stand-in for UnityEngine.Object: the base of every engine object. Destroy is deferred to the end
// of the frame, after which the object compares equal to null as in Unity; Instantiate clones a
// whole hierarchy (see SerializedFields) and the clone joins the scene with Awake and OnEnable.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;

		public virtual string name { get; set; }

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			return ReferenceEquals(x, y) || (IsNull(x) && IsNull(y));
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			PlayerLoop.Destroy(obj, false);
		}

		public static void DestroyImmediate(Object obj)
		{
			PlayerLoop.Destroy(obj, true);
		}

		/// <summary>Objects on active GameObjects of the scene.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return PlayerLoop.FindAll(type, false).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return PlayerLoop.FindAll(typeof(T), false).Cast<T>().ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			return PlayerLoop.FindAll(type, false).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)SerializedFields.Clone(original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var clone = Instantiate(original);
			var transform = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (transform != null) {
				transform.position = position;
				transform.rotation = rotation;
			}
			return clone;
		}
	}
}
