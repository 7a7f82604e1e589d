/*
 * Serializable pair of a UI Text and an integer font size.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TranslationFontSize
{
    public Text TranslateText;
    public int OrgFontSize;
}
