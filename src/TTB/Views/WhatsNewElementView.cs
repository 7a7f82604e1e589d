/*
 * Fills one what's-new entry from inspector-set translation keys, turning [NEW_LINE] markers in
 * the description into line breaks. The entry is then hidden unless its platform is All or
 * Android.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
	public class WhatsNewElementView : BaseView
	{
		public enum PlatformEnum
		{
			All = 0,
			Android = 1,
			Ios = 2,
		}

		public Text TitleText;
		public Text TaglineText;
		public Text DescriptionText;

		// Hmm, because dictionary was not initalized here, then have to make settings from outside
		public string TitleTranslationText;
		public string TaglineTranslationText;
		public string DescriptionTranslationText;
		
		public PlatformEnum Platform;
		
		public void Init()
		{
			UpdateTranslateFontSize ();
			TitleText.text = UserService.GetTranslatedNewMessage(TitleTranslationText);
			TaglineText.text = UserService.GetTranslatedNewMessage(TaglineTranslationText);
			DescriptionText.text = UserService.GetTranslatedNewMessage(DescriptionTranslationText).Replace("[NEW_LINE]","\n");
			// Of the declared platforms, only Ios reaches this branch, so those entries are
			// deactivated.
			if (Platform != PlatformEnum.All && Platform != PlatformEnum.Android) {
				gameObject.SetActive(false);
			}
		}
	}
}
