using UnityEngine;

/// <summary>
/// The one T of the scene: the one found there, else one made on a new GameObject named after T.
/// Found again after a scene reload destroyed it.
/// </summary>
public static class DevSingleton<T> where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
