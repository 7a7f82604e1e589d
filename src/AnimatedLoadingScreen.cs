/*
 * Shows a loading label whose text cycles through one, two and three trailing dots while the
 * screen is shown. Show resets the dot frame and starts RunLoadingAnimation. The coroutine's
 * _isRunningCoroutine flag keeps a second loop from starting, and the loop stops once _isShowing
 * turns false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TTB.Views;
using TTB.Services;

public class AnimatedLoadingScreen : BaseView
{
	public Text LoadText;
	public Image HeadImage;
	
	
	private bool _isShowing;
	private bool _isRunningCoroutine;
	private int _loadAnimationFrame;
	public float LoadAnimationRefreshTime = 0.5f;
	
	private string _message = string.Empty;
	public void Show(bool isShow)
	{
		HeadImage.gameObject.SetActive(false);
		UpdateTranslateFontSize();
		
		if (isShow) {
			_message 			= UserService.GetTranslatedNewMessage("UI_Loading_Loading");
			
			_isShowing 			= true;
			_loadAnimationFrame	= 0;
            gameObject.SetActive(true);
            LoadText.text		= _message;
			StartCoroutine(RunLoadingAnimation());
	    } else {
			_isShowing 			= false;	
            gameObject.SetActive(false);
		}
	}
	
	public IEnumerator RunLoadingAnimation()
	{
		if (!_isRunningCoroutine) {
			_isRunningCoroutine 		= true;
			while(_isShowing) {
				// The wait comes before the first update, so the bare message shows for one full
				// interval before any dots appear.
				yield return new WaitForSeconds(LoadAnimationRefreshTime);
							
				switch(_loadAnimationFrame) {
				case 0:
					LoadText.text 		= _message + ".";
					break;
				case 1:
					LoadText.text   	= _message + "..";
					break;
				case 2:
					LoadText.text 		= _message + "...";
					break;
				}
							
				// The frame cycles 0, 1, 2, 0, so the label shows one, two, three, then one dot
				// again.
				_loadAnimationFrame		= (_loadAnimationFrame + 1) % 3;
			}
					
			_isRunningCoroutine 		= false;
		}
		yield break;
		
	}
}
