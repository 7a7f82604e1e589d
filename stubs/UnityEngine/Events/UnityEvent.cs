// Stand-in for UnityEngine.Events: UnityEvent calls its listeners on Invoke (a button's onClick).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] private readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			_listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (var listener in _listeners.ToArray())
				listener();
		}
	}
}
