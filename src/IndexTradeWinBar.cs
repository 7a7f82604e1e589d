/*
 * Sizes a reward progress bar's fill image in proportion to current over max.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndexTradeWinBar : MonoBehaviour
{
	private const float MIN_WIDTH = 10f;
	private const float MAX_WIDTH = 110f;
	
    public Image BarFillImage;

    public Text RewardProcessText;

    public Text RewardTokenAmountText;

    public Button ClaimButton;

    public void UpdateBarProgress (int current, int max)
    {
	    var rect = BarFillImage.rectTransform;
	    // 0 of 4 gives width 10, 3 of 4 gives 10 + 75 = 85, and 4 of 4 gives 110.
	    float newWidth = MIN_WIDTH + ((100f) * ((float)current / (float)max));
	    rect.SetWidth (newWidth);
    }
}
