// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy (parent, children in sibling
// order) and the stored local position, rotation, scale and UI rectangle. Every GameObject carries
// a RectTransform here, so GetComponent<RectTransform>() always finds one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Transform parent {
			get { return parentValue; }
			set { SetParent(value); }
		}

		public int childCount {
			get { return children.Count; }
		}

		/// <summary>Over a copy of the children, so destroying or moving them while looping is safe.</summary>
		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		private Vector3 LossyScale {
			get {
				var s = localScale;
				for (var p = parentValue; p != null; p = p.parentValue)
					s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
				return s;
			}
		}

		public Vector3 position {
			get {
				if (parentValue == null)
					return localPosition;
				var s = parentValue.LossyScale;
				var p = localPosition;
				return parentValue.position + parentValue.rotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			}
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(rotation) * (position - this.position);
			var s = LossyScale;
			return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>Moving under an inactive parent (or out of one) sends OnDisable (or Awake/OnEnable).</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var go = gameObject;
			bool was = go.activeInHierarchy;
			var worldPosition = position;
			var worldRotation = rotation;
			if (parentValue != null)
				parentValue.children.Remove(this);
			parentValue = parent;
			if (parent != null)
				parent.children.Add(this);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
			}
			if (was != go.activeInHierarchy)
				PlayerLoop.Activate(go, !was);
		}

		public void SetAsFirstSibling()
		{
			if (parentValue != null) {
				parentValue.children.Remove(this);
				parentValue.children.Insert(0, this);
			}
		}
	}

	/// <summary>Anchored position is the local position's x and y; rect is the size around the pivot.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D {
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Rect rect {
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}
}
