/*
 * Turns a Rigidbody-driven camera into a free-flying debug view shown in a small viewport. Every
 * frame, Update reads the F-keys for hints, control, fullscreen and jumping to another camera.
 * While control is on, it also moves the body with relative forces and rotates it from mouse
 * input. NextCamera keeps an index into the scene's camera list between calls, so repeated F4
 * presses step through the other cameras in turn.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Camera))]
public class DevCamera : MonoBehaviour 
{
    public enum RotationAxes {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }
	
	[System.Serializable]
	public class MouseLook{
		 public RotationAxes axes = RotationAxes.MouseXAndY;
        public float sensitivityX = 15F;
        public float sensitivityY = 15F;
 
        public float minimumX = -360F;
        public float maximumX = 360F;
 
        public float minimumY = -60F;
        public float maximumY = 60F;
 
        [HideInInspector]
        public float rotationY = 0F;
	}
	
	[System.Serializable]
	public class Movement{
        public float speed = 5.0f;
        public float multiply = 10.0f;
		public ForceMode forceMode = ForceMode.VelocityChange;
	}
	
	/// <summary>
	/// Is Full Screen Flag
	/// It will be change when toggle with immdiately effect.
	/// </summary>
	public bool IsFull = false;
	
    public Rect defaultScreen = new Rect(0.75f, 0f, 0.25f, 0.25f);
	public Rect fullScreen = new Rect(0f, 0f, 1.0f, 1.0f);
	
	/// <summary>
	/// Show the hits with GUI on screen
	/// </summary>
    public bool showHints = true;
	
	/// <summary>
	/// Signal that the transform should be change
	/// </summary>
	public bool takeControl = false;
	
	/// <summary>
	/// Index of the next scene camera that NextCamera copies; it is wrapped to 0 only once it runs
	/// past the end of the current list.
	/// </summary>
	private int cameraPt = 0;
	public MouseLook mouseLook;
	public Movement movement;
	
#region Initialization
    void Awake()
    {
        GetComponent<Camera>().rect = defaultScreen;
		// Rotation is frozen so that forces never spin the body; Update also requires
		// freezeRotation before applying any input, which leaves rotation to mouse look alone.
		if( GetComponent<Rigidbody>())
        	GetComponent<Rigidbody>().freezeRotation = true;
		
		NextCamera();
    }
#endregion
#region Update Functions
    void Update()
    {
		GlobalHandler();
		
        if( GetComponent<Rigidbody>().freezeRotation && takeControl)
        {
			MoveDirection();
            MouseLookUpdate();
        }
    }
	
	void OnGUI()
	{
		if( showHints)
		{
			GUILayout.BeginVertical(GUI.skin.box);
			GUILayout.Label("DevCamera Hits :");
			GUILayout.Label("F1 : Show/Hide this Hits.");
			GUILayout.Label("F2 : Enable/Disable control.");
			GUILayout.Label("F3 : Toggle fullscreen.");
			GUILayout.Label("F4 : Jump to next camera position.");
			GUILayout.Label("W/A/S/D : move direction.");
			GUILayout.Label("E : move up.");
			GUILayout.Label("Q : move down.");
			GUILayout.Label("Shift : speed multiply.");
			GUILayout.EndVertical();
		}
	}
#endregion

#region Runtime
	void GlobalHandler()
	{
		if( Input.GetKeyDown(KeyCode.F1)){
			showHints = !showHints;
		}
		
		if( Input.GetKeyDown(KeyCode.F2)){
			ToggleDevCameraControl();
		}
		
		if( Input.GetKeyDown(KeyCode.F3)){
			ToggleFullscreen();
		}
		
		// F4 acts on key release, while F1 to F3 act on key press.
		if( Input.GetKeyUp(KeyCode.F4)){
			NextCamera();
		}
	}
	
	void NextCamera()
	{
		Camera[] cameras = FindObjectsOfType<Camera>();
		// Example with cameras [A, this, B]: starting from index 0, the view copies A and moves to
		// 1. The next call lands on itself at 1, advances to 2 and recurses to copy B. The call
		// after that sees 3 >= 3, wraps to 0 and copies A again.
		if( cameraPt >= cameras.Length)
		{
			cameraPt = 0;
		}
		
		// if has only one that is DevCamera
        if (cameras.Length <= 1)
        {
            return;
        }
		
		if(cameras[cameraPt] != null && cameras[cameraPt].gameObject != gameObject)
		{
			transform.position = cameras[cameraPt].transform.position;
			transform.rotation = cameras[cameraPt].transform.rotation;
			cameraPt ++;
		}
		else
		{
			cameraPt ++;
			NextCamera();
		}
	}
	
	void MoveDirection()
	{
		// Holding either Shift key multiplies the speed, giving 5 × 10 = 50 with the defaults;
		// several held keys add their forces in the same frame.
		float speed = movement.speed;
		if( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			speed *= movement.multiply;
		}
		
		if( Input.GetKey(KeyCode.W)){
			MoveForward(speed);
		}
		
		if( Input.GetKey(KeyCode.A)){
			MoveLeft(speed);
		}

		if( Input.GetKey(KeyCode.S)){
			MoveBackward(speed);
		}

		if( Input.GetKey(KeyCode.D)){
			MoveRight(speed);
		}
		
		if( Input.GetKey(KeyCode.E)){
			MoveUp(speed);
		}
		
		if( Input.GetKey(KeyCode.Q)){
			MoveDown(speed);
		}
	}
	
	/// <summary>
	/// with only avaliable on Rigidbody added otherwise won't take effect.
	/// </summary>
	/// <param name='speed'>
	/// Speed.
	/// </param>
	private void MoveForward(float speed){
		// Force is applied along the camera's own axes, so W follows the current look direction;
		// with the default VelocityChange mode, each frame adds the speed straight to the
		// velocity, ignoring mass.
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * speed, movement.forceMode);
	}
	
	private void MoveBackward(float speed){
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.back * speed, movement.forceMode);
	}
	
	private void MoveLeft(float speed){
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.left * speed, movement.forceMode);
	}
	
	private void MoveRight(float speed){
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.right * speed, movement.forceMode);
	}
	
	private void MoveUp(float speed){
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.up * speed, movement.forceMode);
	}

	private void MoveDown(float speed){
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.down * speed, movement.forceMode);
	}

	
	private void ToggleFullscreen()
	{
		if( IsFull)
		{
			ToggleFullscreen(false);
		}
		else
		{
			ToggleFullscreen(true);
		}
	}
	
	void ToggleFullscreen(bool full)
	{
		// The flag is updated together with the viewport, so the parameterless toggle always reads
		// the current state.
		GetComponent<Camera>().rect = full ? fullScreen : defaultScreen;
		IsFull = full;
	}
	
	void ToggleDevCameraControl()
	{
		takeControl = !takeControl;		
		
        // The cursor component is optional; when it is present, SetHidden receives the new control
        // state.
        var cursor = GetComponent<Kit.CursorLock>();
        if (cursor != null)
        {
            cursor.SetHidden(takeControl);
        }
	}

    void MouseLookUpdate ()
    {
        if (mouseLook.axes == RotationAxes.MouseXAndY)
        {
            // Yaw is rebuilt from the current local angle each frame, while pitch is accumulated
            // in rotationY, clamped and then negated, because a positive X euler angle tilts the
            // view down. Example: rotationY 55 plus Mouse Y 0.5 at sensitivity 15 gives 62.5,
            // which is clamped to 60, so the X angle becomes -60.
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * mouseLook.sensitivityX;
     
            mouseLook.rotationY += Input.GetAxis("Mouse Y") * mouseLook.sensitivityY;
            mouseLook.rotationY = Mathf.Clamp (mouseLook.rotationY, mouseLook.minimumY, mouseLook.maximumY);
     
            transform.localEulerAngles = new Vector3(-mouseLook.rotationY, rotationX, 0);
        }
        else if (mouseLook.axes == RotationAxes.MouseX)
        {
            // Yaw-only mode rotates about the local Y axis and leaves pitch untouched.
            transform.Rotate(0, Input.GetAxis("Mouse X") * mouseLook.sensitivityX, 0);
        }
        else
        {
            mouseLook.rotationY += Input.GetAxis("Mouse Y") * mouseLook.sensitivityY;
            mouseLook.rotationY = Mathf.Clamp (mouseLook.rotationY, mouseLook.minimumY, mouseLook.maximumY);
     
            transform.localEulerAngles = new Vector3(-mouseLook.rotationY, transform.localEulerAngles.y, 0);
        }
    }
#endregion
}
