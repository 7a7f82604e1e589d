// Stand-in for UnityEngine.Random over System.Random.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static float value {
			get { return (float)_random.NextDouble(); }
		}

		/// <summary>Integer range: max exclusive.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : _random.Next(min, max);
		}

		/// <summary>Float range: max inclusive.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)_random.NextDouble() * (max - min);
		}

		/// <summary>Setting it restarts the sequence from that seed.</summary>
		public static int seed {
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			_random = new System.Random(seed);
		}
	}
}
