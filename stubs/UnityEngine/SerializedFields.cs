// Stand-in for what Unity's serializer does with a component's serialized fields: the editor's
// filling of them (Fill, when a component is added) and their copying in Instantiate (Clone).
// Serialized: public instance fields that are not readonly or [NonSerialized], of a serializable
// type; in the stand-in's own components, every such field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxDepth = 8;

		private static bool IsEngine(Type type)
		{
			return type.Assembly == typeof(Object).Assembly;
		}

		private static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		/// <summary>A class or struct of the game marked [Serializable].</summary>
		private static bool IsSerializableClass(Type type)
		{
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum
				&& !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
		}

		private static bool IsSerializable(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			if (IsList(type))
				return IsSerializable(type.GetGenericArguments()[0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType && IsEngine(type)) || IsSerializableClass(type);
		}

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || IsEngine(t)) && IsSerializable(f.FieldType))
						yield return f;
		}

		// ---- filling ----

		/// <summary>
		/// Fills the null serialized fields the game declares: a GameObject or component gets a blank
		/// child named after the field (a game behaviour already in the scene is used instead), an
		/// asset a blank placeholder, a string "", an array or list an empty one, a [Serializable]
		/// class a new instance.
		/// </summary>
		internal static void Fill(Component c, int depth)
		{
			foreach (var f in Fields(c.GetType()).Where(f => !IsEngine(f.DeclaringType) && f.GetValue(c) == null)) {
				var type = f.FieldType;
				object value = null;
				if (type == typeof(string))
					value = "";
				else if (type.IsArray)
					value = Array.CreateInstance(type.GetElementType(), 0);
				else if (type == typeof(GameObject))
					value = depth < MaxDepth ? Child(c, f.Name) : null;
				else if (typeof(Component).IsAssignableFrom(type))
					value = FillComponent(c, f.Name, type, depth);
				else if (typeof(Object).IsAssignableFrom(type))
					value = type.IsAbstract ? null : Activator.CreateInstance(type, true);
				else if (IsList(type) || IsSerializableClass(type))
					value = Activator.CreateInstance(type, true);
				if (value is Object && !(value is GameObject) && !(value is Component))
					((Object)value).name = f.Name;
				if (value != null)
					f.SetValue(c, value);
			}
		}

		private static GameObject Child(Component c, string name)
		{
			var child = new GameObject(name, c.gameObject.inScene);
			child.transform.SetParent(c.transform, false);
			return child;
		}

		private static Component FillComponent(Component c, string name, Type type, int depth)
		{
			if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || depth >= MaxDepth)
				return null;
			if (!IsEngine(type)) {
				var existing = PlayerLoop.FindAll(type, true).FirstOrDefault();
				if (existing != null)
					return (Component)existing;
			}
			var child = Child(c, name);
			return child.GetComponent<Transform>() is Component t && type.IsInstanceOfType(t) ? t : PlayerLoop.AddComponent(child, type, depth + 1);
		}

		// ---- cloning ----

		/// <summary>Instantiate: copies the hierarchy of a GameObject or component, then the clone joins the scene.</summary>
		internal static Object Clone(Object original)
		{
			var root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var clone = CloneTree(root, map);
			clone.name = root.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component))
				CopyFields(pair.Key, pair.Value, map, 0);
			foreach (GameObject go in map.Values.OfType<GameObject>())
				PlayerLoop.Enter(go);
			if (clone.activeInHierarchy)
				PlayerLoop.Activate(clone, true);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, false) { tag = source.tag, activeSelfValue = source.activeSelfValue };
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var c in source.components.Skip(1)) {
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObjectValue = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform) {
				var childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
		}

		/// <summary>References into the copied hierarchy point into the clone; others stay.</summary>
		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			var obj = value as Object;
			if (!ReferenceEquals(obj, null)) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (depth >= MaxDepth)
				return null;
			var array = value as Array;
			if (array != null) {
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			var target = Activator.CreateInstance(value.GetType(), true);
			var list = value as IList;
			if (list != null) {
				foreach (var item in list)
					((IList)target).Add(CopyValue(item, map, depth + 1));
			} else {
				CopyFields(value, target, map, depth + 1);
			}
			return target;
		}
	}
}
