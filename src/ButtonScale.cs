/*
 * Shrinks a Button with a DOTween tween while it is pressed and grows it back on release or when
 * the pointer leaves.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using DG.Tweening;

public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{

    public float TargetScale = 0.95f;
    public float TweenPeriod = 0.2f;

    private Vector3 _currentScale;
    private Button _button;

    public void Awake()
    {
        // The resting scale is captured once here, so scale changes made after Awake are undone by
        // the next release.
        _currentScale = transform.localScale;
        _button = GetComponent<Button>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(_button != null && _button.enabled)
        {
            // For a resting scale of 1 this tweens to 0.95 over 0.2 seconds.
            transform.DOScale(TargetScale * _currentScale, TweenPeriod);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_button != null && _button.enabled)
        {
            transform.DOScale(_currentScale, TweenPeriod);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // This has no enabled check, so leaving a disabled button still restores its scale.
        transform.DOScale(_currentScale, TweenPeriod);
    }
}
