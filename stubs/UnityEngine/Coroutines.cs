// Stand-in for Unity's coroutine types: what a coroutine may yield. Any other yielded value
// (null, a number) waits one frame; a yielded IEnumerator runs as a nested coroutine.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine; the PlayerLoop resumes it when what it waits for is done.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool done;
	}

	/// <summary>Waits the given seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Resumes after the frame's LateUpdate and OnGUI.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Resumes after the next FixedUpdate, so never while timeScale is 0.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
