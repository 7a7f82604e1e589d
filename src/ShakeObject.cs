/*
 * Wobbles a UI element by rotating it about its z axis in bursts that repeat forever while it is
 * enabled. Each burst swings to -_shakeAmplitude, back to 0, to +_shakeAmplitude and back to 0,
 * does this twice, then waits _delay seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeObject : MonoBehaviour
{
    public float _shakePeriod = 0.2f;
    public float _shakeAmplitude = 10f;
    public float _randomRange = 0.2f;
    public float _delay = 1.5f;
    private Sequence _sequence;
    private RectTransform _rect;

    private Vector2 _originalPosition;

    public void Awake()
    {
        _rect = GetComponent<RectTransform>();
        _originalPosition = _rect.anchoredPosition;
    }

    public void OnEnable()
    {
        if (_sequence == null)
        {
            _rect.anchoredPosition = _originalPosition;

            // Each of the eight rotation steps lasts a quarter period, so one full swing takes
            // _shakePeriod; with the defaults a cycle is 8 × 0.05 + 1.5 = 1.9 s.
            float quarterPeriod = _shakePeriod / 4;

            // OutCirc on the way out and InCirc on the way back make the motion slow near the
            // extremes and fast through zero.
            _sequence = DOTween.Sequence().Append(_rect.DORotate(new Vector3(0, 0, -_shakeAmplitude), quarterPeriod).SetEase(Ease.OutCirc))
                                          .Append(_rect.DORotate(new Vector3(0, 0, 0), quarterPeriod).SetEase(Ease.InCirc))
                                          .Append(_rect.DORotate(new Vector3(0, 0, _shakeAmplitude), quarterPeriod).SetEase(Ease.OutCirc))
                                          .Append(_rect.DORotate(new Vector3(0, 0, 0), quarterPeriod).SetEase(Ease.InCirc))
                                          .Append(_rect.DORotate(new Vector3(0, 0, -_shakeAmplitude), quarterPeriod).SetEase(Ease.OutCirc))
                                          .Append(_rect.DORotate(new Vector3(0, 0, 0), quarterPeriod).SetEase(Ease.InCirc))
                                          .Append(_rect.DORotate(new Vector3(0, 0, _shakeAmplitude), quarterPeriod).SetEase(Ease.OutCirc))
                                          .Append(_rect.DORotate(new Vector3(0, 0, 0), quarterPeriod).SetEase(Ease.InCirc))
                                          .AppendInterval(_delay)
                                          .SetLoops(-1);

            _sequence.Play();
        }
    }

    /// <summary>
    /// Clearing the reference after Kill lets OnEnable rebuild the sequence when the object is
    /// enabled again.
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
