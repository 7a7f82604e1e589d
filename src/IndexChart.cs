/*
 * Draws a line chart of long values inside Container from pooled dot and line images, plus labels,
 * a yellow marker, a green price line and optional shading. Init sizes the pools and sets the
 * value range, and RefreshChart and SetGreenLine rely on it having run. Values map to y linearly
 * between the container's bottom and top edges, and points are spaced a tenth of the container
 * width apart. Trailing segments can be drawn with the dotted sprite, and the yellow marker sits
 * on the last point before them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class IndexChart : MonoBehaviour {

    public Image Container;

    // manually set container rect to prevent chart between area bound
    private float MIN_Y;
    /// <summary>
    /// Overwritten from the container rect on each RefreshChart and SetGreenLine call.
    /// </summary>
    private float MAX_Y = 100;

    public Image DotImage; // the point in chart
    public Image LineImage; // the chart line between two points
    public Image DottedLineImage; // the dotted line

    private List<Image> _dots; // contain all chart points
    private List<Image> _lines; // contain all chart lines

    public Text StartIndexPriceText; // dilay index when start
    public Text ResultIndexPriceText; // dilay index when finish
    public string YellowLineMessage { get; set; } // yellow line text input from outside

    public Image GreenLineImage; // set to count breakeven point
    public Image UpperShadeImage; // set to count breakeven point
    public Image LowerShadeImage; // set to count breakeven point
    public GameObject YellowLineContainer;
    public Text NowIndexPriceText;

    private bool _init;

    /// <summary>
    /// Only grows across Init calls, so the pools never shrink and RefreshChart walks every pooled
    /// dot.
    /// </summary>
    private int _totalPoints;
    private float _max;
    private float _min;
    private float _unit;

    /// <summary>
    /// Can be called repeatedly: the pools are created once and only topped up. The templates are
    /// switched on before cloning so the clones start active, then hidden again, and SetShade(null)
    /// hides both shades.
    /// </summary>
    public void Init(int totalPoints, float max, float min, float unit) {
        if (totalPoints > _totalPoints) {
            _totalPoints = totalPoints;
        }

        if (!_init) {
            _dots = new List<Image>();
            _lines = new List<Image>();
            _init = true;
        }

        _max = max;
        _min = min;
        _unit = unit;

        LineImage.gameObject.SetActive(true);
        DotImage.gameObject.SetActive(true);
        DottedLineImage.gameObject.SetActive(true);

        // prepare lines
        for (var i = _lines.Count; i < totalPoints - 1; i++) {
            // One line for each pair of adjacent points, hence totalPoints - 1.
            _lines.Add(Instantiate(LineImage));
            _lines[i].transform.SetParent(Container.rectTransform);
        }

        // only add number of point
        for (var i = _dots.Count; i < totalPoints; i++) {
            _dots.Add(Instantiate(DotImage));
            _dots[i].transform.SetParent(Container.rectTransform);
        }

        LineImage.gameObject.SetActive(false);
        DotImage.gameObject.SetActive(false);
        DottedLineImage.gameObject.SetActive(false);
        GreenLineImage.gameObject.SetActive(false);
        SetShade(null);
    }

    /// <summary>
    /// Pooled dots past points.Length are hidden along with the line into them, and points beyond
    /// the pool size are not drawn. At least one point is needed when the label texts are set,
    /// because points[0] and lastDot are used.
    /// </summary>
    public void RefreshChart(long[] points, int numOfHollowLines = 0, string indexPointColor = "white", string indexPointOverrideText = null) {
        MIN_Y = Container.rectTransform.rect.yMin;
        MAX_Y = Container.rectTransform.rect.yMax;

        // Pixels per unit step: a container height of 200 with range 100..120 and unit 5 gives
        // 200/4 = 50, so a value of 110 sits at MIN_Y + 50*2 = MIN_Y + 100.
        var yUnit = (MAX_Y - MIN_Y)/((_max - _min)/_unit);

        var positionX = Container.rectTransform.rect.xMin;
        // A fixed ten gaps across the width, so 11 points span the container.
        var deltaX = Container.rectTransform.GetWidth()/10f;

        var numOfNormalPoints = points.Length - numOfHollowLines;
        Image lastDot = null;

        for (var i = 0; i < _totalPoints; i++) {
            if (i >= points.Length) {
                _dots[i].gameObject.SetActive(false);

                if (i > 0) {
                    var line = _lines[i - 1];
                    line.gameObject.SetActive(false);
                }
            }
            else {
                _dots[i].rectTransform.localPosition = new Vector3(positionX, MIN_Y + yUnit*((points[i] - _min)/_unit));
                if (!_dots[i].IsActive()) {
                    _dots[i].gameObject.SetActive(true);
                }

                lastDot = _dots[i];

                // move to next position
                positionX += deltaX;

                // draw lines
                if (i > 0) {
                    var line = _lines[i - 1];

                    // Lines into the last numOfHollowLines points use the tiled dotted sprite: 8
                    // points with 3 hollow give a normal count of 5, so the lines into points 5, 6
                    // and 7 are dotted.
                    if (i >= numOfNormalPoints) {
                        line.sprite = DottedLineImage.sprite;
                        line.type = Image.Type.Tiled;
                    }
                    else if (line.sprite != LineImage.sprite) {
                        // Restores the solid sliced sprite only when the pooled line still carries
                        // another sprite.
                        line.sprite = LineImage.sprite;
                        line.type = Image.Type.Sliced;
                    }

                    SetLine(line, _dots[i - 1].rectTransform.localPosition, _dots[i].rectTransform.localPosition);
                    // The first sibling renders first, which keeps the lines beneath the dots.
                    line.transform.SetAsFirstSibling();
                    // Reset because SetParent in Init keeps world scale, which can leave a local
                    // scale other than one.
                    line.transform.localScale = Vector3.one;

                    if (!line.IsActive()) {
                        line.gameObject.SetActive(true);
                    }
                }
            }
        }

        if (StartIndexPriceText != null) {
            StartIndexPriceText.text = string.Format("<color=white>{0}</color>", points[0]);
            StartIndexPriceText.transform.localPosition = _dots[0].transform.localPosition;
        }

        if (ResultIndexPriceText != null) {
            // The override text replaces the last value, and indexPointColor goes into a rich-text
            // color tag.
            var indexPointText = indexPointOverrideText == null ? points[points.Length - 1].ToString() : indexPointOverrideText;
            ResultIndexPriceText.text = string.Format("<color={1}>{0}</color>", indexPointText, indexPointColor);
            ResultIndexPriceText.transform.localPosition = lastDot.transform.localPosition;
        }

        // position the yellow line
        if (YellowLineContainer != null) {
            // x of the last solid point: with 8 points and 3 hollow it is xMin + 4*deltaX, the x
            // of dot 4, while y and z are kept.
            YellowLineContainer.transform.localPosition = new Vector3(Container.rectTransform.rect.xMin + deltaX * (points.Length - (numOfHollowLines + 1)), YellowLineContainer.transform.localPosition.y, YellowLineContainer.transform.localPosition.z);
            NowIndexPriceText.text = string.Format("{0} {1}", YellowLineMessage, points[points.Length - (numOfHollowLines + 1)]);
        }        
    }

    /// <summary>
    /// Stretches a line image from pointA to pointB: width is the distance and height is 3, with
    /// the pivot on the left middle so it grows from pointA, rotated by the angle of the segment.
    /// </summary>
    public void SetLine(Image Line, Vector3 pointA, Vector3 pointB) {
        var rect = pointB - pointA;
        var line = Line.rectTransform;
        line.sizeDelta = new Vector2(rect.magnitude, 3);
        line.pivot = new Vector2(0f, 0.5f);
        line.localPosition = pointA;
        var angle = Mathf.Atan2(rect.y, rect.x)*Mathf.Rad2Deg;
        line.rotation = Quaternion.Euler(0, 0, angle);
    }

    /// <summary>
    /// A price of 0 hides the line; any other price moves it using the same y mapping as
    /// RefreshChart without changing whether it is shown.
    /// </summary>
    public void SetGreenLine(long indexPrice) {
        MIN_Y = Container.rectTransform.rect.yMin;
        MAX_Y = Container.rectTransform.rect.yMax;

        var yUnit = (MAX_Y - MIN_Y)/((_max - _min)/_unit);

        if (GreenLineImage != null) {
            if (indexPrice == 0) {
                GreenLineImage.gameObject.SetActive(false);
            }
            else {
                GreenLineImage.transform.localPosition = new Vector3(GreenLineImage.transform.localPosition.x, MIN_Y + yUnit * ((indexPrice - _min) / _unit), GreenLineImage.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Shows the upper shade for High and the lower shade for Low, each sized to the vertical gap
    /// between that shade and the green line; a shade is hidden unless its value is given, so null
    /// hides both. Nothing changes when GreenLineImage is unassigned.
    /// </summary>
    public void SetShade(string ownedLotType) {
        if (GreenLineImage != null) {
            if (UpperShadeImage != null) {
                if (ownedLotType == "High") {
                    UpperShadeImage.rectTransform.SetHeight((float)Math.Abs(UpperShadeImage.rectTransform.localPosition.y - GreenLineImage.rectTransform.localPosition.y));
                    UpperShadeImage.gameObject.SetActive(true);
                }
                else {
                    UpperShadeImage.gameObject.SetActive(false);
                }
            }

            if (LowerShadeImage != null) {
                if (ownedLotType == "Low") {
                    LowerShadeImage.rectTransform.SetHeight((float)Math.Abs(GreenLineImage.rectTransform.localPosition.y - LowerShadeImage.rectTransform.localPosition.y));
                    LowerShadeImage.gameObject.SetActive(true);
                }
                else {
                    LowerShadeImage.gameObject.SetActive(false);
                }
            }
        }
    }
}
