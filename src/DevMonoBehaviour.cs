using UnityEngine;

/// <summary>
/// Base of the developer tools: while enabled, a tool is listed with the DevManager, which calls its
/// HandleDebugGUI inside its own OnGUI when the dev panel is visible.
/// </summary>
public class DevMonoBehaviour : MonoBehaviour
{
	public virtual void OnEnable()
	{
		DevSingleton<DevManager>.Instance.Register(this);
	}

	/// <summary>
	/// Leaves a DevManager that is already gone (scene reload) alone rather than making a new one.
	/// </summary>
	public virtual void OnDisable()
	{
		var manager = FindObjectOfType<DevManager>();
		if (manager != null)
		{
			manager.Unregister(this);
		}
	}

	/// <summary>
	/// Draws the tool with GUILayout.
	/// </summary>
	public virtual void HandleDebugGUI()
	{
	}
}
