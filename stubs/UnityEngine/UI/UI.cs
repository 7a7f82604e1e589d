// Stand-in for UnityEngine.UI: the UI components hold what the game sets (texts, sprites, colours,
// sizes); Button.onClick calls its listeners when the button is pressed. Nothing is drawn and no
// layout is computed.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}

		public CanvasRenderer canvasRenderer {
			get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
		}

		/// <summary>Nothing is drawn, so the fade ends at once.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}

		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple = 0,
			Sliced = 1,
			Tiled = 2,
		}

		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get; set; } = 1f;

		/// <summary>The size of the sprite.</summary>
		public override void SetNativeSize()
		{
			if (sprite != null)
				rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;

		/// <summary>One line of fontSize per line of text.</summary>
		public float preferredHeight {
			get { return (text ?? "").Split('\n').Length * fontSize; }
		}
	}

	public class Selectable : UIBehaviour
	{
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class Scrollbar : Selectable
	{
	}

	public class ScrollRect : UIBehaviour
	{
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public bool vertical { get; set; } = true;

		public virtual void OnBeginDrag(PointerEventData eventData) { }

		public virtual void OnEndDrag(PointerEventData eventData) { }

		/// <summary>Nothing scrolls by itself here.</summary>
		public void StopMovement() { }
	}

	public class LayoutGroup : UIBehaviour
	{
	}

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class LayoutElement : UIBehaviour
	{
		public float minHeight { get; set; } = -1f;
	}

	public class GraphicRaycaster : Behaviour
	{
	}
}
