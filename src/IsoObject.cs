using UnityEngine;

/// <summary>
/// An object of the isometric world, at an isometric position.
/// </summary>
public class IsoObject : MonoBehaviour
{
	public Vector3 Position;
}
