using UnityEngine;

/// <summary>
/// A place in the isometric world that an IsoObject can be put on.
/// </summary>
public class IsoSpot : MonoBehaviour
{
	public Vector3 Position;
	/// <summary>
	/// The size of the box that an object standing or sitting here takes up.
	/// </summary>
	public Vector3 Size;
}
