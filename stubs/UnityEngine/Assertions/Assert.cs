// Stand-in for UnityEngine.Assertions.Assert: a failed check logs an error, as Unity's does.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null)
		{
			if (!condition)
				Debug.LogError("Assertion failed. " + message);
		}
	}
}
