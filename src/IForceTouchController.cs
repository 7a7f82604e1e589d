/*
 * Lets a ForceTouchChartDisplayer report when a force touch starts and ends, and ask whether one
 * may start.
 */
using UnityEngine;

public interface IForceTouchController
{
    void OnForceTouchStarted(ForceTouchChartDisplayer sender);
    void OnForceTouchFinished(ForceTouchChartDisplayer sender);
    bool CanStartTorchTouch(ForceTouchChartDisplayer sender);
}
