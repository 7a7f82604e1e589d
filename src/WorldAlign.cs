/*
 * Resizes a RectTransform to the screen's aspect ratio at its current width, then scales it
 * uniformly so the new height maps to 426 units. This runs once on Awake, in the editor as well as
 * in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldAlign : MonoBehaviour
{
    private const float ORIGINAL_HEIGHT = 426;

    private float _currentHeight;

    void Awake ()
    {
        UpdateScale ();
    }

    void UpdateScale()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        float width = rectTransform.sizeDelta.x;

        // A width of 200 on a 1000×2000 screen gives a height of 400 and a scale of 426 / 400 =
        // 1.065.
        float newHeight = (float)Screen.height * width / (float)Screen.width;

        if (_currentHeight != newHeight)
        {
            _currentHeight = newHeight;

            float factor = ORIGINAL_HEIGHT / newHeight;

            rectTransform.sizeDelta = new Vector3(width, newHeight);

            rectTransform.localScale = new Vector3(factor, factor, factor);
        }
    }
}
