/*
 * Base for bottom panels. The default transitions invoke their callback at once, so Show and Close
 * toggle activity immediately unless overridden.
 */
using UnityEngine;
using System;
using Melsatra;
using TTB.Services;

namespace TTB.Views
{
	public class BaseBottomPanelView : BaseView
	{
		public TranslateTextObject[] TranslateTextList;

		
		public virtual void Show (bool transition = true)
		{
			if (transition) {
				TransitionIn (delegate {
                    this.gameObject.SetActive(true);
				});
			} else {
                this.gameObject.SetActive(true);
			}
		}
		
		public virtual void Close (bool transition = true)
		{
			// Disposal runs first, then hiding, then StopAllCoroutines.
			Dispose(true);
			
			if (transition) {
				TransitionOut (delegate {
					this.gameObject.SetActive(false);
				});
			} else {
                this.gameObject.SetActive(false);
			}
			
			StopAllCoroutines();
		}
		
		public virtual void TransitionIn (Action callback)
		{
			callback();
		}
		
		public virtual void TransitionOut (Action callback)
		{
			callback();
			
		}
		
		public virtual void UpdateTranslateText()
		{
			UpdateTranslateFontSize();
			
			foreach(TranslateTextObject tto	 in TranslateTextList)
			{
				// Entries with no Text component are skipped.
				if (tto.TranslateText != null)	
					tto.TranslateText.text = UserService.GetTranslatedNewMessage(tto.TextValue);
			}
		}
		
	}
}
