/*
 * What's-new panel. Init titles the log with the app version, sizes the log element to its text,
 * initialises each entry under Grid and stores a close callback. Closing plays a sound, closes the
 * panel, refreshes the background overlay and then runs the callback. The other handlers open
 * external links.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
	public class WhatsNewPanelView : BasePanelView
	{
		public LayoutElement LogElement;
		public Text LogTitleText;
		public Text LogText;
		
		public GameObject Grid;

		private Action _cb;
		
		public void Init(Action onCloseCallback = null)
		{
		    LogTitleText.text = "Version " +  TTBApplicationDetails.CurrentDetails.ApplicationVersion;
            // The minimum height is the text's preferred height plus 33, so a preferred height of
            // 200 gives 233.
            LogElement.minHeight = LogText.preferredHeight + 33;

			// Inactive entries are not returned, because GetComponentsInChildren excludes them by
			// default.
			var elementViews = Grid.GetComponentsInChildren<WhatsNewElementView>();
			if (elementViews != null) {
				foreach (var item in elementViews) {
					item.Init ();
				}
			}

			UpdateTranslateText();

			// With a null callback, closing runs nothing extra.
			_cb = onCloseCallback;
		}

		#region Events
		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral ();
			Close ();

			// Update the background overlay that needed to be hide when other top layer panel open again
			ViewManager.UpdateBgOverlay ();

			if (_cb != null) {
				_cb ();
			}
		}

		public void OnFacebookButtonClick()
		{
			SoundManager.PlayButtonGeneral ();
			Application.OpenURL("https://www.facebook.com/examplegamepage/");
		}

		public void OnEVLBannerClick()
		{
			SoundManager.PlayButtonGeneral ();
			Application.OpenURL(AppsFlyerService.EVLTrackingLinkURL);
		}

		public void OnREDBannerClick()
		{
			SoundManager.PlayButtonGeneral ();
			Application.OpenURL("http://m.onelink.me/ONELINK_ID");
		}
		#endregion
	}
}
