/*
 * Keeps an orthographic camera at a whole-number screen-pixel scale and snaps it to a followed
 * object's position on that pixel grid. The scale is recomputed whenever the screen size changes.
 */
using UnityEngine;

public class PixelPerfectCam : MonoBehaviour
{

	#region public data

	public Vector2 targetViewportSizeInPixels = new Vector2 (480, 320);
	public GameObject followTarget;
	public bool lockToPixels = true;
	public float pixelsPerUnit = 32;

	#endregion

	#region UnityCallback

	// Use this for initialization
	protected void Start ()
	{
		_camera = GetComponent<Camera> ();
		if (!_camera) {
			Debug.LogWarning ("No camera for pixel perfect cam to use");
			return;
		}

		_camera.orthographic = true;
		ResizeCamToTargetSize ();
	}

	// Update is called once per frame
	public void Update ()
	{
		if (_winSize.x != Screen.width || _winSize.y != Screen.height)
			ResizeCamToTargetSize ();

		if (_camera && followTarget) {
			Vector2 followWorldPosition = new Vector2 (followTarget.transform.position.x, followTarget.transform.position.y);      

			// Rounds to the nearest screen pixel. With 96 pixels per unit, x = 1.01 becomes 97 /
			// 96.
			float x = Mathf.Round (_pixelLockedPPU * followWorldPosition.x);
			float y = Mathf.Round (_pixelLockedPPU * followWorldPosition.y);   

			_camera.transform.position = new Vector3 (x / _pixelLockedPPU, y / _pixelLockedPPU, _camera.transform.position.z);
		}
	}

	#endregion

	#region Private

	private int _currentScreenWidth;
	private int _currentScreenHeight;
	private Vector2 _winSize;
	private Camera _camera;
	private float _pixelLockedPPU = 32f;

	#endregion

	public void ResizeCamToTargetSize ()
	{
		if (_currentScreenWidth != Screen.width || _currentScreenHeight != Screen.height) {           

			// Example: 1920 by 1080 against 480 by 320 gives 4 and 3.375. The smaller value is
			// floored to a pixelScale of 3, and pixelScale is never below 1.
			var scaleWidth = Screen.width / targetViewportSizeInPixels.x;
			var scaleHeight = Screen.height / targetViewportSizeInPixels.y;

			float scale = 0f;
			if (scaleWidth > scaleHeight) {
				scale = scaleHeight;
			} else {
				scale = scaleWidth;
			}

			int pixelScale = Mathf.FloorToInt (scale);

			if (pixelScale < 1)
				pixelScale = 1;

			// With that example, 1080 / 2 / 3 = 180 screen pixels, and 180 / 32 gives a
			// half-height of 5.625 units. _pixelLockedPPU then becomes 96.
			float zoom = Screen.height / 2 / pixelScale;
			zoom = zoom / pixelsPerUnit;

			_camera.orthographicSize = zoom;     
			_pixelLockedPPU = pixelScale * pixelsPerUnit;
		}

		_winSize = new Vector2 (Screen.width, Screen.height);
	}
}
