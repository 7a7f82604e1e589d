/*
 * Serializable pair of a UI Text and a string value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TranslateTextObject
{
    public Text TranslateText;
    public string TextValue;
}
