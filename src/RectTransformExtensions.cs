using UnityEngine;

/// <summary>
/// Width and height of a RectTransform, read from its rect and set through its sizeDelta.
/// </summary>
public static class RectTransformExtensions
{
	public static float GetWidth(this RectTransform rectTransform)
	{
		return rectTransform.rect.width;
	}

	public static float GetHeight(this RectTransform rectTransform)
	{
		return rectTransform.rect.height;
	}

	public static void SetWidth(this RectTransform rectTransform, float width)
	{
		rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform rectTransform, float height)
	{
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
	}

	public static void SetSize(this RectTransform rectTransform, Vector2 size)
	{
		rectTransform.sizeDelta = size;
	}
}
