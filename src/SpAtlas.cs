using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A packed sprite atlas asset: the sprites an Atlas looks up by name.
/// </summary>
public class SpAtlas : ScriptableObject
{
	public List<Sprite> Sprites = new List<Sprite>();
}
