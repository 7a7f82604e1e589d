/*
 * While enabled, plays a looping DOTween wiggle on a UI element: rotations swing to negative and
 * positive amplitude and back twice, then pause, repeating until the object is disabled.
 */
using DG.Tweening;
using UnityEngine;

public class JumpShakeObject : MonoBehaviour
{
    Sequence _sequence;
    RectTransform _rect;
    Vector2 _originalPosition;

    public float _shakePeriod = 0.2f;
    public float _shakeAmplitude = 10;
    public float _randomRange = 0.2f;
    public float _delay = 1.5f;

    public void Awake ()
    {
	    _rect = GetComponent<RectTransform>();
	    // Cached once so that each enable restores the same resting position.
	    _originalPosition = _rect.anchoredPosition;
    }

    public void OnEnable()
    {
        // The null check stops a repeated enable from stacking a second sequence, and OnDisable
        // clears it so the next enable rebuilds the sequence from current field values.
        if (_sequence == null)
        {
	        _rect.anchoredPosition = _originalPosition;
	        
	        // Each of the eight tweens lasts a quarter period, so the default 0.2 gives 0.05 per
	        // tween and 0.4 s of wiggle before the 1.5 s delay.
	        float shakeHalfPeriod = _shakePeriod / 4f;
	        
            _sequence = DOTween.Sequence();

            _sequence.Append(_rect.DORotate(new Vector3(0, 0, -_shakeAmplitude), shakeHalfPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), shakeHalfPeriod).SetEase(Ease.InCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, _shakeAmplitude), shakeHalfPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), shakeHalfPeriod).SetEase(Ease.InCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, -_shakeAmplitude), shakeHalfPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), shakeHalfPeriod).SetEase(Ease.InCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, _shakeAmplitude), shakeHalfPeriod).SetEase(Ease.OutCirc));
            _sequence.Append(_rect.DORotate(new Vector3(0, 0, 0), shakeHalfPeriod).SetEase(Ease.InCirc));
            
            _sequence.AppendInterval(_delay);
            // With -1 the sequence loops without end until OnDisable kills it.
            _sequence.SetLoops(-1);
            _sequence.Play();
        }
    }

    public void OnDisable()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }
    }
}
