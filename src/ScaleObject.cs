/*
 * Pulses the object's scale in an endless loop while it is enabled, from 1 up to _scaleSize and
 * back, each leg taking _scalePeriod seconds; with the defaults it goes 1, 1.1, 1 over 0.4 s.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleObject : MonoBehaviour
{
    public float _scalePeriod = 0.2f;
    public float _scaleSize = 1.1f;

    private Sequence _sequence;
    private Transform _transform;

    private Vector2 _originalPosition;

    public void Awake()
    {
        _transform = transform;
    }

    public void OnEnable()
    {
        if (_sequence == null)
        {
            _transform.localScale = Vector3.one;

            _sequence = DOTween.Sequence().Append(_transform.DOScale(Vector3.one * _scaleSize, _scalePeriod).SetEase(Ease.Linear))
                                          .Append(_transform.DOScale(Vector3.one, _scalePeriod).SetEase(Ease.Linear)).
                                            SetLoops(-1);

            _sequence.Play();
        }
    }

    /// <summary>
    /// Killing without completing and clearing the field lets the next OnEnable reset the scale and
    /// build a fresh sequence.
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
