/*
 * Holds one DOTween Sequence so it can be killed later. ClearSequence kills it without completing
 * it, and AssignSequence overwrites it without killing.
 */
using UnityEngine;
using DG.Tweening;

public class SequenceObject : MonoBehaviour
{

    Sequence _sequence;

    public void AssignSequence(Sequence sequence)
    {
        _sequence = sequence;
    }

    public void ClearSequence()
    {
        if (_sequence != null)
        {
            _sequence.Kill(false);
            _sequence = null;
        }
    }
}
