/*
 * Jiggles a UI element while it is enabled by looping its anchored position diagonally down-left
 * by ShakeAmplitude and back, each leg lasting ShakePeriod seconds. From (100, 50) with amplitude
 * 2, it moves to (98, 48) and returns.
 */
using UnityEngine;
using DG.Tweening;

public class TweenPositionObject : MonoBehaviour
{
    public float ShakePeriod = 0.2f;
    public float ShakeAmplitude = 2f;
    private Sequence _sequence;
    private RectTransform _rect;

    private Vector2 _originalPosition;

    public void Awake()
    {
        _rect = GetComponent<RectTransform>();
        // Captured once in Awake, so OnEnable resets to this position before each new loop.
        _originalPosition = _rect.anchoredPosition;
    }

    public void OnEnable()
    {
        if (_sequence == null)
        {
            _rect.anchoredPosition = _originalPosition;

            _sequence = DOTween.Sequence().Append(_rect.DOAnchorPos(new Vector2(_originalPosition.x - ShakeAmplitude, _originalPosition.y - ShakeAmplitude), ShakePeriod).SetEase(Ease.Linear))
                                          .Append(_rect.DOAnchorPos(new Vector2(_originalPosition.x, _originalPosition.y), ShakePeriod).SetEase(Ease.Linear)).
                                            SetLoops(-1);

            _sequence.Play();
        }
    }

    /// <summary>
    /// Kill without completing leaves the element wherever it stopped, and the next OnEnable puts
    /// it back.
    /// </summary>
    public void OnDisable()
    {
        if (_sequence != null)
        {
            _sequence.Kill(false);
            _sequence = null;
        }
    }
}
