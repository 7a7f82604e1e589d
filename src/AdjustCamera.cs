/*
 * Fits the main orthographic camera to the screen on Awake, also in edit mode. DoAdjust picks a
 * reference width, sets the camera's half-height so that width spans the screen, scales the
 * EventSystem drag threshold to match, and shifts the camera vertically.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class AdjustCamera : MonoBehaviour
{

    private float _originalWidth = 320;
    private float _orginalHeight = 480;

    // Use this for initialization
    void Awake()
    {
        DoAdjust();
    }

    public void DoAdjust()
    {
        float ratio = (float)Screen.width / (float)Screen.height;

        // The first matching branch wins. If none matches, the size from the previous call, or the
        // 320 by 480 default, stays in force.
        if (ratio < 0.63f)
        {
            _originalWidth = 320;
            _orginalHeight = 480;
        }
        else if (Screen.width % 250 == 0)
        {
            _originalWidth = 250;
            _orginalHeight = 375;
        }
        else if (Screen.width % 270 == 0)
        {
            _originalWidth = 270;
            _orginalHeight = 405;
        }
        else if (Screen.width == 768)
        {
            _originalWidth = 384;
            _orginalHeight = 576;
        }

        // For example, a 1080 by 1920 screen has ratio 0.5625 and uses width 320, giving an
        // adjusted height of about 568.9 and an orthographic size of about 284.4.
        float adjustedHeight = ((float)Screen.height / (float)Screen.width) * _originalWidth;

        Camera.main.orthographicSize = adjustedHeight / 2;

        // Needs a GameObject named exactly EventSystem that carries this component, or this line
        // throws.
        EventSystem eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();

        // For 1080 pixels over width 320 this gives 33.75, which is truncated to 33.
        eventSystem.pixelDragThreshold = (int)(10 * Screen.width / _originalWidth);

        // This tests the camera's aspect, not the ratio computed above. Wider views are lowered a
        // further 45 units.
        if (Camera.main.aspect < 0.6f)
        {
            Camera.main.transform.position = new Vector3(0, (_orginalHeight - adjustedHeight) / 2, -5);
        }
        else
        {
            Camera.main.transform.position = new Vector3(0, (_orginalHeight - adjustedHeight) / 2 - 45, -5);
        }

    }

}
