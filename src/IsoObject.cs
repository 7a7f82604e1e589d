using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object of the isometric world, at an isometric position.
/// </summary>
public class IsoObject : MonoBehaviour, IComparable<IsoObject>
{
	public Vector3 Position;
	/// <summary>
	/// The box the object takes up, from Position towards the viewer on x and y and upwards on z.
	/// </summary>
	public Vector3 Size;

	[Header("Sorting")]
	public SpriteRenderer FgSprite;
	public SpriteRenderer BgSprite;
	/// <summary>
	/// Further foreground sprites, stacked above FgSprite in this order.
	/// </summary>
	public SpriteRenderer[] FgSpriteArr;

	private readonly List<IsoObject> _behindObjects = new List<IsoObject>();

	/// <summary>
	/// The sorting order that IsoSortingManager.TopoSort gave the object.
	/// </summary>
	public int Depth { get; set; }

	/// <summary>
	/// The objects drawn behind this one, as IsoSortingManager.CalcDependencies found them.
	/// </summary>
	public List<IsoObject> BehindObjects
	{
		get { return _behindObjects; }
	}

	/// <summary>
	/// Set while IsoSortingManager's depth-first pass has reached the object.
	/// </summary>
	public bool Visited { get; set; }

	/// <summary>
	/// 1 when other is behind this object (its box ends before this one's starts on some axis),
	/// -1 when this object is behind other, 0 when neither is.
	/// </summary>
	public int CompareTo(IsoObject other)
	{
		if (other == null)
		{
			return 0;
		}
		if (IsBehind(other, this))
		{
			return 1;
		}
		if (IsBehind(this, other))
		{
			return -1;
		}
		return 0;
	}

	private static bool IsBehind(IsoObject back, IsoObject front)
	{
		return IsBefore(back.Position.x, back.Size.x, front.Position.x, front.Size.x)
			|| IsBefore(back.Position.y, back.Size.y, front.Position.y, front.Size.y)
			|| IsBefore(back.Position.z, back.Size.z, front.Position.z, front.Size.z);
	}

	/// <summary>
	/// Whether the range [min, min + size] ends where or before the other one starts on one axis.
	/// Two flat ranges at the same place are not before each other.
	/// </summary>
	private static bool IsBefore(float min, float size, float otherMin, float otherSize)
	{
		return min + size <= otherMin && min < otherMin + otherSize;
	}
}
