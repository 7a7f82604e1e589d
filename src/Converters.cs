/*
 * Formats numbers for display: durations as short unit strings or mm:ss, floats to at most one
 * decimal, large counts with K/M/B/T suffixes, and sprite sizes fitted to a box. All members are
 * static and keep no state, and several are extension methods on int, long and Sprite.
 */
using System;
using UnityEngine;

public static class Converters
{
    /// <summary>
    /// Thresholds for the T and B suffixes in ShortenNumberText, 10^12 and 10^9.
    /// </summary>
    public const long Trillion = 1000000000000;

    public const long Billion =  1000000000;

    /// <summary>
    /// Writes up to unitCount units, from days down, and stops at the first empty unit after one
    /// was written, so a gap ends the text: 90061 s with unitCount 2 gives "1d 1h", and 86460 s (1d
    /// 0h 1m) gives "1d" even with unitCount 3.
    /// </summary>
    public static string UnitTimerText(this int value, bool showSecond = false, int unitCount = 1)
    {
        var time = TimeSpan.FromSeconds(System.Convert.ToDouble(value));
        string timerText = string.Empty;

        int unit = unitCount;
        
        bool previousUnitNotEmpty = false;

        string dayDelimiter = string.Empty;
        string hourDelimiter = string.Empty;
        
        if(unit > 0 && time.TotalDays >= 1)
        {
            timerText += string.Format("{0}d", (int)time.TotalDays);
            unit--;
            
            dayDelimiter = " ";
            previousUnitNotEmpty = true;
        }

        if(unit > 0 && time.Hours > 0)
        {
            timerText += string.Format("{0}{1}h", dayDelimiter, time.Hours);
            unit--;

            hourDelimiter = " ";
            previousUnitNotEmpty = true;
        }
        else if(previousUnitNotEmpty)
        {
            return timerText;
        }

        if(unit > 0 && time.Minutes > 0)
        {
            timerText += string.Format("{0}{1}m", hourDelimiter, time.Minutes);
            unit--;
            previousUnitNotEmpty = true;
        }
        else if(previousUnitNotEmpty)
        {
            return timerText;
        }

        // With nothing written so far, such as 45 s with unitCount 1, this gives "<1m", or "45s"
        // when showSecond is set; 0 s with showSecond gives an empty string.
        if(unit > 0)
        {
            unit--;

            if(!showSecond)
            {
                timerText += "<1m";
            }
            else if(time.Seconds > 0)
            { 
                timerText += string.Format("{0}s", time.Seconds);
            }
        }

        return timerText;
    }

    public static string TimerText(int value)
    {
        // Only the minute and second components are used, so hours are dropped: 3725 s gives
        // "02:05".
        var time = TimeSpan.FromSeconds(System.Convert.ToDouble(value));
        return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }

    public static string FloatText(float value)
    {
        // Decimal rounding avoids float artefacts and rounds halves to even; a whole result loses
        // its decimal, so 2.96 gives "3" and 2.44 gives "2.4".
        decimal decValue = Math.Round((decimal)value, 1);

        if ( (decValue % 1) == 0)
        {
            return string.Format("{0:0}", decValue);
        }
        return string.Format("{0:0.0}", decValue);
    }

    /// <summary>
    /// Picks the largest suffix the value reaches. Exact multiples print as whole numbers, and
    /// others are truncated, not rounded, to two decimals by integer division before "n2"
    /// formatting: 1234567 becomes 123 hundredths, so "1.23M", while 5000 gives "5K". Values under
    /// 1000, negatives included, print unchanged.
    /// </summary>
    public static string ShortenNumberText(this long value)
    {
        string resultText = null;

        if (value >= Trillion)
        {
            if (value % Trillion == 0)
            {
                resultText = (value / Trillion).ToString() + "T";
            }
            else
            {
                long shit = value / (Trillion / 100L);
                resultText = (shit / 100.0f).ToString("n2") + "T";
            }
        }
        else if (value >= Billion)
        {
            if (value % Billion == 0)
            {
                resultText = (value / Billion).ToString() + "B";
            }
            else
            {
                long shit = value / (Billion / 100L);
                resultText = (shit / 100.0f).ToString("n2") + "B";
            }
        }
        else if (value >= 1000000L)
        {
            if (value % 1000000L == 0)
            {
                resultText = (value / 1000000L).ToString() + "M";
            }
            else
            {
                long shit = value / (1000000L / 100L);
                resultText = (shit / 100.0f).ToString("n2") + "M";
            }
        }
        else if (value >= 1000)
        {
            if (value % 1000 == 0)
            {
                resultText = (value / 1000).ToString() + "K";
            }
            else
            {
                long shit = value / (1000 / 100);
                resultText = (shit / 100.0f).ToString("n2") + "K";
            }
        }
        else
        {
            resultText = value.ToString();
        }

        return resultText;
    }

    /// <summary>
    /// Sets the longer side to its maximum and scales the other side to keep the aspect ratio. A
    /// 200x100 sprite in 50x80 gives 50x25. A null sprite gets the full box.
    /// </summary>
    public static Vector2 GetSpriteResize(this Sprite sprite, float maxWidth, float maxHeight)
    {
        if(sprite == null)
            return new Vector2(maxWidth, maxHeight);

        Vector2 size = Vector2.zero;

        // A square sprite takes this branch: 100x100 in 50x80 gives 50x50.
        if (sprite.rect.width >= sprite.rect.height)
        {
            size.x = maxWidth;
            size.y = maxWidth * sprite.rect.height / sprite.rect.width;
        }
        else
        {
            size.x = maxHeight * sprite.rect.width / sprite.rect.height;
            size.y = maxHeight;
        }
        return size;
    }
}
