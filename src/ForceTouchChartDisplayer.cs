/*
 * Turns a press on a touch screen into either a tap or a force-touch gesture, with a chart that
 * grows with finger pressure until a hard press confirms. Init must run first; until it does, the
 * pointer handlers and Update return at once. OnPointerDown starts a session, Update reads the
 * first touch's pressure each frame to show, scale and bounce the chart, and OnPointerUp or
 * OnPointerExit end it. The optional controller is asked before a session starts and told when one
 * starts and when it finishes. The success callback fires either on a light release or on a hard
 * press after the bounce has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ForceTouchChartDisplayer : MonoBehaviour {

    private const float CHART_MIN_SCALE = 0.4f;
    private const float CHART_MAX_SCALE = 0.8f;
    private const float CHART_BOUNCE_MAX_SCALE = 1f;
    /// <summary>
    /// A release whose highest pressure stayed at or below this counts as a plain tap and fires the
    /// success callback.
    /// </summary>
    private const float NO_FORCE_TOUCH_PRESSURE = 1f;
    /// <summary>
    /// Pressure above this shows the chart, and it is also the zero point of the scaling step in
    /// Update.
    /// </summary>
    private const float MIN_TOUCH_PRESSURE = 1.1f;
    /// <summary>
    /// The 1.4 divisor in Update equals this minus MIN_TOUCH_PRESSURE, so reaching this pressure
    /// gives CHART_MAX_SCALE.
    /// </summary>
    private const float MAX_TOUCH_PRESSURE = 2.5f;
    /// <summary>
    /// At or above this pressure the chart bounces once to CHART_MAX_SCALE.
    /// </summary>
    private const float ANIMATE_TOUCH_PRESSURE = 3f;
    /// <summary>
    /// Above this pressure, once the bounce has finished, the session closes as a success.
    /// </summary>
    private const float TOUCH_SUCCESS_PRESSURE = 6f;
    private const float MAX_DIM_ALPHA_VALUE = 0.8f;

    #region Inspector Properties

    public Transform DisplayPosition;

    #endregion


    #region Cache Properties

    /// <summary>
    /// Keeps the last value read, because frames with no touches do not update it.
    /// </summary>
    private float _currentPressure;
    /// <summary>
    /// Highest pressure in the current session, which decides on release whether it was a tap.
    /// </summary>
    private float _maxReachedPressure;
    private bool _isStarted;
    private bool _isChartShowing;
    private Vector3 _currentChartScale;

    private Chart _chart;
    private Func<Chart.ChartData> _getChartDataFunc;
    private Action _onSuccessCallback;

    private IForceTouchController _forceTouchController;

    private Image _dimBackground;

    private bool _isInit;

    #endregion


    #region Mono Methods

    /// <summary>
    /// Stores the collaborators and enables the handlers and Update. getChartDataFunc is only
    /// called when the chart first appears in a session, and the controller may be null.
    /// </summary>
    public void Init(Chart chart, Image dimBackground, Func<Chart.ChartData> getChartDataFunc, Action onSuccessCallback, IForceTouchController forceTouchController = null) {
        _chart = chart;
        _getChartDataFunc = getChartDataFunc;
        _onSuccessCallback = onSuccessCallback;
        _forceTouchController = forceTouchController;
        
        _dimBackground = dimBackground;
        _isInit = true;
    }


    #endregion


    #region Main Methods

    /// <summary>
    /// Sets the chart to zero scale so nothing shows until Update scales it on a later frame, and
    /// clears the bounce flag left by any earlier session.
    /// </summary>
    void _startRunningTouchLogic() {
        _isStarted = true;
        _currentChartScale = Vector3.zero;
        _hasTriggeredBounce = false;
        _chart.transform.localScale = _currentChartScale;
        _isChartShowing = false;


        if (_forceTouchController != null) {
            _forceTouchController.OnForceTouchStarted(this);
        }
    }

    /// <summary>
    /// Shows the chart at the anchor with fresh data; its scale stays at zero until the next
    /// frame's scaling branch runs.
    /// </summary>
    void _displayChart(Vector3 rootPosition, Chart.ChartData chartData) {
        _chart.UpdateChartData(chartData);
        _chart.gameObject.SetActive(true);
        _chart.transform.position = rootPosition;
        _isChartShowing = true;

        _showDimBackground();
    }

    /// <summary>
    /// Hides the chart and dim and zeros both pressures so the next press starts clean, then tells
    /// the controller.
    /// </summary>
    void _stopRunningTouchLogic() {
        _chart.gameObject.SetActive(false);
        _isChartShowing = false;
        _currentPressure = 0;
        _maxReachedPressure = 0;
        _isStarted = false;

        _hideDimBackground();
        _hasTriggeredBounce = false;

        if (_forceTouchController != null) {
            _forceTouchController.OnForceTouchFinished(this);
        }
    }

    void _hideDimBackground() {
        if (_dimBackground != null) {
            _setDimBackgroundAlpha(0);
            _dimBackground.gameObject.SetActive(false);
        }
    }

    void _showDimBackground() {
        if (_dimBackground != null) {
            _dimBackground.gameObject.SetActive(true);
        }
    }

    void _setDimBackgroundAlpha(float value) {
        if (_dimBackground != null) {
        }
    }

    #endregion


    #region EventHandlers

    /// <summary>
    /// Starts a session only if none is running and the controller, when present, allows it;
    /// repeated presses during a session are ignored.
    /// </summary>
    public void OnPointerDown() {
        if (_isInit == false) {
            return;
        }

        if (_forceTouchController != null && _forceTouchController.CanStartTorchTouch(this) == false) {
            return;
        }

        if (_isStarted == false) {
            _startRunningTouchLogic();
        }
    }

    /// <summary>
    /// A release ends the session, and it counts as a tap success only if pressure never rose above
    /// NO_FORCE_TOUCH_PRESSURE: a peak of 0.8 fires the callback, while 1.5 does not. Pressure
    /// stays 0 when no touch is ever read, so that also counts as a tap.
    /// </summary>
    public void OnPointerUp() {
        if (_isInit == false) {
            return;
        }

        if (_isStarted) {
            if (_maxReachedPressure >= 0f && _maxReachedPressure <= NO_FORCE_TOUCH_PRESSURE) {
                if (_onSuccessCallback != null) {
                    _onSuccessCallback();
                }
            }

            _stopRunningTouchLogic();
        }
    }

    /// <summary>
    /// Leaving the element cancels the session without calling the success callback.
    /// </summary>
    public void OnPointerExit() {
        if (_isInit == false) {
            return;
        }

        if (_isStarted) {
            _stopRunningTouchLogic();
        }
    }

    #endregion

    /// <summary>
    /// Set once pressure reaches ANIMATE_TOUCH_PRESSURE; it gates the success check and caps the
    /// scaling.
    /// </summary>
    bool _hasTriggeredBounce;
    /// <summary>
    /// True while the bounce tween runs; cleared by the tween's callback or when pressure drops
    /// below ANIMATE_TOUCH_PRESSURE.
    /// </summary>
    bool isBouncing = false;
    Sequence _sequence;
    float _current_max_scale;
    public void Update() {

        if (_isInit == false) {
            return;
        }

        if (_isStarted) {
            // Only the first touch is read; with no touches the previous pressure is kept.
            if (Input.touchCount > 0) {
                _currentPressure = Input.GetTouch(0).pressure;
            }

            if (_maxReachedPressure < _currentPressure) {
                _maxReachedPressure = _currentPressure;
            }

            // At or below MIN_TOUCH_PRESSURE nothing changes, so the chart keeps its last scale.
            if (_currentPressure > MIN_TOUCH_PRESSURE) {
                if (_isChartShowing == false) {
                    // The first frame over the threshold only displays the chart; scaling begins
                    // on the next frame.
                    _displayChart(DisplayPosition.position, _getChartDataFunc());
                }
                else {

                // Normalised pressure, where 1.4 is MAX_TOUCH_PRESSURE minus MIN_TOUCH_PRESSURE:
                // 1.8 gives (1.8-1.1)/1.4 = 0.5, so the scale is 0.4+0.4*0.5 = 0.6, and 2.5 gives
                // 1.
                var currentStep = (_currentPressure - MIN_TOUCH_PRESSURE) / 1.4f;

                // Success needs the bounce to have started and finished; while the tween runs this
                // branch does nothing, so a hard press during the bounce waits for it.
                if (_currentPressure > TOUCH_SUCCESS_PRESSURE && _hasTriggeredBounce) {
                    if (_hasTriggeredBounce) {
                        if (isBouncing == false) {
                                // State is reset before the callback, so the callback sees a
                                // stopped displayer.
                                _stopRunningTouchLogic();

                                //Force to close.

                                if (_onSuccessCallback != null) {
                                    _onSuccessCallback();
                                }
                            }
                        }
                    }
                    else {
                        //If _currentPressure >= 3f but <= 6f, or above 6f before the bounce has been triggered.
                        if (_currentPressure >= ANIMATE_TOUCH_PRESSURE) {
                            // The bounce starts once per crossing and is re-armed only after
                            // pressure falls below MAX_TOUCH_PRESSURE.
                            if (_hasTriggeredBounce == false) {
                                _hasTriggeredBounce = true;

                                isBouncing = true;

                                // Kills any earlier tween without completing it, so that tween's
                                // callback does not run.
                                if (_sequence != null) {
                                    _sequence.Kill(false);
                                }

                                _sequence = DOTween.Sequence();
                                // Eases to CHART_MAX_SCALE over 0.15 seconds, then the appended
                                // callback clears isBouncing.
                                _sequence.Append(_chart.transform.DOScale(new Vector3(CHART_MAX_SCALE, CHART_MAX_SCALE, CHART_MAX_SCALE), 0.15f)
                                    .SetEase(Ease.OutExpo));
                                _sequence.AppendCallback(delegate() {
                                    isBouncing = false;
                                });

                                _sequence.Play();
                            }

                            // Dim alpha grows with pressure above ANIMATE_TOUCH_PRESSURE: at 4.5
                            // it is (4.5-3)/6 = 0.25, times 0.8 gives 0.2, and at 6 it gives 0.4.
                            var tempAlphaValue = (_currentPressure - ANIMATE_TOUCH_PRESSURE) / TOUCH_SUCCESS_PRESSURE;
                            _setDimBackgroundAlpha(tempAlphaValue*MAX_DIM_ALPHA_VALUE);
                        }
                        else {
                            // Dropping below ANIMATE_TOUCH_PRESSURE cancels a bounce still in
                            // progress, so the manual scaling below takes over.
                            if (isBouncing) {
                                if (_sequence != null) {
                                    _sequence.Kill(false);
                                }

                                isBouncing = false;
                            }

                            // After a bounce the scale is capped at CHART_MAX_SCALE. Before one,
                            // the step is not capped, so a pressure of 2.9 gives a step of about
                            // 1.29 and a scale of about 0.91.
                            if (_hasTriggeredBounce) {
                                currentStep = Mathf.Min(1f, currentStep);
                            }

                            _currentChartScale.x = _currentChartScale.y = _currentChartScale.z = CHART_MIN_SCALE + (CHART_MAX_SCALE - CHART_MIN_SCALE) * currentStep;
                            _chart.transform.localScale = _currentChartScale;
                            _setDimBackgroundAlpha(0);

                            // Falling below MAX_TOUCH_PRESSURE, where the step is under 1, re-arms
                            // the bounce.
                            if (_hasTriggeredBounce) {
                                if (currentStep < 1) {
                                    _hasTriggeredBounce = false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
