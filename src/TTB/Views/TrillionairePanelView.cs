/*
 * Celebration panel. Init resets the glow, button and scales, then a tween sequence pops the
 * container up and scales the sprite in. The sequence's final callback fades the glow in and
 * schedules the character animators and the confirm button. Update spins the glow every frame, and
 * confirming closes the panel.
 */
using DG.Tweening;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
	public class TrillionairePanelView : BasePanelView
	{
		public GameObject Container;
		public GameObject TrillionSprite;
		public ImageAnimator MaleAnimator;
		public ImageAnimator FemaleAnimator;
		public Image Glow;
		public Button ConfirmButton;

		public void Init()
		{
			// Alpha starts near zero so the later CrossFadeAlpha can fade it up to full.
			Glow.canvasRenderer.SetAlpha (0.01f);
			ConfirmButton.gameObject.SetActive (false);
			Container.transform.localScale = Vector3.one * 0.05f;
			TrillionSprite.transform.localScale = Vector3.one * 0.8f;

			// The timeline runs a 0.1 s wait, two 0.3 s container scales, a 0.2 s wait and a 0.3 s
			// sprite scale, so the callback fires at 1.2 s. The animators then start at 2.5 s and
			// the button appears at 4.5 s.
			var seq = DOTween.Sequence();
			seq.AppendInterval (0.1f);
			seq.Append(Container.transform.DOScale(0.8f, 0.3f).SetEase(Ease.OutBack, 5));
			seq.Append(Container.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 2));
			seq.AppendInterval(0.2f);
			seq.Append(TrillionSprite.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 12));
			seq.AppendCallback (() => {
				Glow.CrossFadeAlpha(1, 0.6f, true);
				Invoke("EnableAnimator", 1.3f);
				Invoke("ShowConfirmButton", 3.3f);
			});
			seq.Play ();

			UpdateTranslateText ();
		}

		public void EnableAnimator()
		{
			MaleAnimator.enabled = true;
			FemaleAnimator.enabled = true;
		}

		public void ShowConfirmButton()
		{
			ConfirmButton.gameObject.SetActive (true);
		}

		public void Update()
		{
			// Rotates 1 degree per frame, so the spin speed follows the frame rate.
			Glow.transform.localEulerAngles = new Vector3 (0,0, Glow.transform.localEulerAngles.z -1);
		}

		#region Events
		public void OnConfirmButtonClick()
		{
			SoundManager.PlayButtonGeneral ();

			Close (true);
		}
		#endregion
	}
}
