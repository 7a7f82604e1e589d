using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dev panel: DebugConsoleButton toggles visible; while visible, OnGUI draws every enabled
/// developer tool in the order they were enabled.
/// </summary>
public class DevManager : MonoBehaviour
{
	public bool visible;

	/// <summary>
	/// Scale applied to the dev GUI; one draws it at device pixels.
	/// </summary>
	public Vector3 ResizeRatio = Vector3.one;

	private readonly List<DevMonoBehaviour> _tools = new List<DevMonoBehaviour>();

	public float deviceWidth
	{
		get { return Screen.width; }
	}

	public float deviceHeight
	{
		get { return Screen.height; }
	}

	public void Register(DevMonoBehaviour tool)
	{
		if (!_tools.Contains(tool))
		{
			_tools.Add(tool);
		}
	}

	public void Unregister(DevMonoBehaviour tool)
	{
		_tools.Remove(tool);
	}

	void OnGUI()
	{
		if (!visible)
		{
			return;
		}
		foreach (var tool in _tools.ToArray())
		{
			tool.HandleDebugGUI();
		}
	}
}
