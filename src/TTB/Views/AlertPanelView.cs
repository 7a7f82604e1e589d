/*
 * A modal showing a given alert string, which closes with a sound when confirmed.
 */
using Melsatra;
using UnityEngine;
using UnityEngine.UI;

using TTB.Managers;

namespace TTB.Views
{
	public class AlertPanelView : BasePanelView
	{
		public Text AlertText;
		
		public AlertPanelView() : base()
		{
			
		}
		
		public void Init(string alertText)
		{
			AlertText.text  = alertText;
			UpdateTranslateText();
		}
		
		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close ();
		}
	}
}
