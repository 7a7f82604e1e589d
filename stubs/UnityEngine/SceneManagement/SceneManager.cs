// Stand-in for UnityEngine.SceneManagement: the game has one scene; loading it again reloads it at
// the end of the frame (everything destroyed, the PlayerLoop's SceneBuilder run again).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name {
			get { return "Main"; }
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene();
		}

		public static void LoadScene(string sceneName)
		{
			PlayerLoop.RequestReload();
		}
	}
}
