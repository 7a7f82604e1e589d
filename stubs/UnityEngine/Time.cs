// Stand-in for UnityEngine.Time: real time from the player's frames, scaled by timeScale; fixed
// steps of 0.02 s of scaled time, so none run while timeScale is 0.
namespace UnityEngine
{
	public static class Time
	{
		private const float MaximumDeltaTime = 1f / 3f;
		private static float _deltaTime;
		private static float _fixedTime;
		private static bool _inFixedStep;

		public static float timeScale { get; set; } = 1f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float fixedDeltaTime {
			get { return 0.02f; }
		}

		/// <summary>Inside FixedUpdate this is fixedDeltaTime, as in Unity.</summary>
		public static float deltaTime {
			get { return _inFixedStep ? fixedDeltaTime : _deltaTime; }
		}

		internal static void BeginFrame(float realDeltaTime)
		{
			frameCount++;
			unscaledDeltaTime = realDeltaTime < MaximumDeltaTime ? realDeltaTime : MaximumDeltaTime;
			unscaledTime += unscaledDeltaTime;
			_deltaTime = unscaledDeltaTime * timeScale;
			time += _deltaTime;
		}

		internal static bool NextFixedStep()
		{
			if (_fixedTime + fixedDeltaTime > time)
				return false;
			_fixedTime += fixedDeltaTime;
			_inFixedStep = true;
			return true;
		}

		internal static void EndFixedSteps()
		{
			_inFixedStep = false;
		}
	}
}
