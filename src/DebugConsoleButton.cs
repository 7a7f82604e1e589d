/*
 * Draws one screen button, only in debug builds, that flips the visible flag on the DevManager
 * singleton. Start caches the manager, builds a private skin and computes the button rectangle.
 * Each OnGUI pass then reapplies the skin and scale matrix, recomputes the rectangle from pos and
 * size, and draws the button.
 */
using UnityEngine;

public class DebugConsoleButton : MonoBehaviour
{
	public Texture2D texture;
	public string text = "C";
	
	/// <summary>
	/// The normalized coordinates. (0~1) in percent of screen.
	/// </summary>
	public Vector2 pos;
	
	/// <summary>
	/// The size in pixel of each touchable button.
	/// </summary>
	public Vector2 size;
	
	public Color textColor = Color.green;
	public TextAnchor align = TextAnchor.MiddleCenter;
	public int fontSize = 40;
	
	private Rect _rect;
	private GUISkin _skin;
	private DevManager _devManager;
	
	public void Awake(){
		// Debug Button just focus on debug build.
		if( !Debug.isDebugBuild){
			// Disabling here keeps Start and OnGUI from running in other builds, so neither the
			// button nor its skin is created.
			this.enabled = false;
			return;
		}
	}
	
	public void Start ()
	{
		_devManager = DevSingleton<DevManager>.Instance;
		InitStyle();
		UpdateSetting();
	}
	
	public void OnGUI()
	{
		GUI.depth = 0;
		GUI.skin = _skin;
		GUIAdjustRatio();
		
		UpdateSetting();
		
		if( GUI.Button( _rect, text))
		{
			DevSingleton<DevManager>.Instance.visible = !DevSingleton<DevManager>.Instance.visible;
		}
	}
	
	public void UpdateSetting()
	{
		// The x and y fractions are scaled to the device size, and the checks below slide the box
		// back inside the device area. Example with a 1920x1080 device, pos (0.95, 0.5) and size
		// (200, 100): x = 1824, and since 1824 + 200 > 1920, x is clamped to 1720.
		_rect = new Rect(
			Mathf.Clamp(pos.x, 0f, 1f) * _devManager.deviceWidth,
			Mathf.Clamp(pos.y, 0f, 1f) * _devManager.deviceHeight,
			Mathf.Clamp(size.x, 0f, _devManager.deviceWidth),
			Mathf.Clamp(size.y, 0f, _devManager.deviceHeight) );
		
		if( _rect.x + _rect.width > _devManager.deviceWidth)
			_rect.x = Mathf.Clamp(_rect.x, 0f, _devManager.deviceWidth - _rect.width);
		
		if( _rect.y + _rect.height > _devManager.deviceHeight)
			_rect.y = Mathf.Clamp(_rect.y, 0f, _devManager.deviceHeight - _rect.height);
	}
	
	private void InitStyle()
	{
		_skin = ScriptableObject.CreateInstance<GUISkin>();
		_skin.button = new GUIStyle();
		_skin.button.alignment = align;
		_skin.button.fontSize = fontSize;
		_skin.button.normal.textColor = textColor;
		_skin.button.hover.textColor = textColor;
		_skin.button.active.textColor = textColor;
		_skin.button.normal.background = texture;
		_skin.button.hover.background = texture;
		_skin.button.active.background = texture;
		_skin.button.stretchWidth = true;	// true : button size can change dynamically
		_skin.button.stretchHeight = true;	// true : button size can change dynamically
	}
	
	private void GUIAdjustRatio()
	{
		// GUI.matrix is replaced only for a non-unit ratio, using the ratio's x and y as a
		// translation and the whole ratio as the scale.
		if( _devManager.ResizeRatio != Vector3.one){
			GUI.matrix = Matrix4x4.TRS( new Vector3(_devManager.ResizeRatio.x, _devManager.ResizeRatio.y, 0), Quaternion.identity, _devManager.ResizeRatio);
		}
	}
}
