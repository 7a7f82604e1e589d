/*
 * Draws a five-point line chart inside a 48-unit-high area. RefreshChart places five dot images at
 * x positions 0, 10, 20, 30 and 40 according to their values, then SetLine stretches and rotates
 * four line images to join neighbouring dots. UpdateChartData unpacks a ChartData struct into
 * RefreshChart.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chart : MonoBehaviour
{
    private const float MIN_Y = 0.0f;
    private const float MAX_Y = 48.0f;

    public Image Line1;
    public Image Line2;
    public Image Line3;
    public Image Line4;
    public Image Dot1;
    public Image Dot2;
    public Image Dot3;
    public Image Dot4;
    public Image Dot5;

    public struct ChartData
    {
        public float max;
        public float min;
        public float unit;
        public float point1;
        public float point2;
        public float point3;
        public float point4;
        public float point5;
    }

    public void RefreshChart(float max, 
        float min, 
        float unit, 
        float point1,
        float point2, 
        float point3, 
        float point4, 
        float point5)
    {
        // This is the height of one unit step. Because the unit cancels out, a point's height
        // works out to 48·(point−min)/(max−min). For example, with max 100, min 0 and unit 10, gap
        // is 4.8 and a point of 50 sits at 24. When max equals min, the divisor is zero and the
        // float positions become infinite or NaN.
        float gap = MAX_Y / ((max - min) / unit);

        Dot1.rectTransform.localPosition = new Vector3(0.0f, MIN_Y + gap * ((point1 - min) / unit), 0.0f);
        Dot2.rectTransform.localPosition = new Vector3(10.0f, MIN_Y + gap * ((point2 - min) / unit), 0.0f);
        Dot3.rectTransform.localPosition = new Vector3(20.0f, MIN_Y + gap * ((point3 - min) / unit), 0.0f);
        Dot4.rectTransform.localPosition = new Vector3(30.0f, MIN_Y + gap * ((point4 - min) / unit), 0.0f);
        Dot5.rectTransform.localPosition = new Vector3(40.0f, MIN_Y + gap * ((point5 - min) / unit), 0.0f);

        // The lines must be set after every dot is placed, because they read the dots' new
        // positions.
        this.SetLine(
            this.Line1, 
            this.Dot1.rectTransform.localPosition,
            this.Dot2.rectTransform.localPosition);
        this.SetLine(
            this.Line2,
            this.Dot2.rectTransform.localPosition,
            this.Dot3.rectTransform.localPosition);
        this.SetLine(
            this.Line3,
            this.Dot3.rectTransform.localPosition,
            this.Dot4.rectTransform.localPosition);
        this.SetLine(
            this.Line4,
            this.Dot4.rectTransform.localPosition,
            this.Dot5.rectTransform.localPosition);
    }

    public void UpdateChartData(ChartData chartData)
    {
        this.RefreshChart(
            chartData.max,
            chartData.min,
            chartData.unit,
            chartData.point1,
            chartData.point2,
            chartData.point3,
            chartData.point4,
            chartData.point5
            );
    }

    /// <summary>
    /// Sets the line's length to the distance between the points and its thickness to 3. The pivot
    /// is moved to the left middle so the line starts at pointA. The line is rotated by the Atan2
    /// angle in degrees, so points (0,0) and (10,10) give a length of about 14.14 and an angle of
    /// 45. The rotation is applied as a world rotation.
    /// </summary>
    public void SetLine(Image Line, Vector3 pointA, Vector3 pointB)
    {
        Vector3 differenceVector = pointB - pointA;

        RectTransform lineRect = Line.rectTransform;
        lineRect.sizeDelta = new Vector2(differenceVector.magnitude, 3f);
        lineRect.pivot = new Vector2(0, 0.5f);
        lineRect.localPosition = pointA;
        float angle = Mathf.Atan2(differenceVector.y, differenceVector.x) * (180 / Mathf.PI);
        lineRect.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }
}
