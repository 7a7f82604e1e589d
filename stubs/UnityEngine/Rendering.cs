// Stand-in for the UnityEngine components that draw or move things (Camera, Renderer,
// SpriteRenderer, Canvas, CanvasGroup, CanvasRenderer, Rigidbody): they hold what the game sets;
// nothing is drawn and there is no physics.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		public float aspect {
			get { return Screen.width * rect.width / (Screen.height * rect.height); }
		}

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main {
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}
	}

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Canvas : Behaviour
	{
		/// <summary>Layout is not computed here.</summary>
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public class CanvasRenderer : Component
	{
		internal float alpha = 1f;
		internal Color color = Color.white;

		public void SetAlpha(float alpha)
		{
			this.alpha = alpha;
		}

		public void SetColor(Color color)
		{
			this.color = color;
		}
	}

	public enum ForceMode
	{
		Force = 0,
		VelocityChange = 2,
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation { get; set; }

		/// <summary>No physics runs here, so a force moves nothing.</summary>
		public void AddRelativeForce(Vector3 force, ForceMode mode) { }
	}
}
