/*
 * Call queues actions on a static InvokePump through BeginInvoke; an instance's FixedUpdate pumps
 * it on Unity's main thread, and its Awake must run first to create the pump.
 */
using System;
using Melsatra;
using Melsatra.Threading;

using UnityEngine;
using TTB;

public class MainThread : MonoBehaviour
{
	static InvokePump _pump;

	void Awake() {
		_pump = new InvokePump();
	}

	public static InvokePump Pump  {
		get { return _pump; }
	}

	// 呼叫在main thread 執行的method
	public static void Call(Action<object> func, object obj) {
		_pump.BeginInvoke(() => {
			func(obj);
		});
	}

	public static void Call(Action func) {
		
		_pump.BeginInvoke(func); 

	}

	void FixedUpdate() {
		_pump.Update();

	}
}
