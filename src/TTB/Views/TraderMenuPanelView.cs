/*
 * Bottom panel that lists the user's trader spots, with one element view per spot, and animates
 * three trader figures on the hire button. Init builds the element views once from UserService's
 * spot list. Later calls re-initialise those same views in place. Init then resets the scroll,
 * starts a polling coroutine that refreshes trader info and button backgrounds, and refreshes
 * translated text. Close clears each element's disposables before handing off to the base panel.
 * The scroll rect stays disabled until the hire-related tutorial steps allow it.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.EventSystems;

using UnityEngine;
using UnityEngine.UI;

using TTB.Business;

namespace TTB.Views
{
	public class TraderMenuPanelView : BaseBottomPanelView
	{
		public LayoutGroup TraderElementGrid;
		public GameObject TraderElementPrefab;

		public Text TraderCountText;
		/// <summary>
		/// Built on the first Init in the same order as UserService's spot list. Later Init calls
		/// match views to spots by position, so the two orders must agree.
		/// </summary>
		public List<TraderElementView> List = new List<TraderElementView> ();

		#region Hire trader button animate
		public RectTransform TraderContainer1;
		public RectTransform TraderContainer2;
		public RectTransform TraderContainer3;
		public Image head1;
		public Image head2;
		public Image head3;
		public Image body1;
		public Image body2;
		public Image body3;

		/// <summary>
		/// Looked up on the first Init, so Init must run before UpdateEnableScrollRect reads it.
		/// </summary>
		private ToggleScrollRect _scrollRect;

		public Image TextSprite;
		public Text TextTitle;
		#endregion

		/// <summary>
		/// Set on the first Init so the element views are instantiated only once per panel
		/// instance.
		/// </summary>
		private bool _inited;

		public void Init()
		{
			if (!_inited) {
				#region Creation
				_inited = true;

				List = UserService.GetUserTraderSpotList ().Select(x => CreateElementView(x)).ToList();
				#endregion

				_scrollRect = GetComponentInChildren<ToggleScrollRect> ();
			} else {
				// Just update instead of re-create
				var uts = UserService.GetUserTraderSpotList ();
				// The re-init path assumes that both List and the service list hold at least
				// MaxTraderSpot entries, paired by index.
				for (var i = 0; i < UserService.GeneralConfig.MaxTraderSpot; i++) {
					List [i].Init (uts [i]);
				}
			}

			UpdateTraderCount ();

			#region Animate Hire trader
			AnimateHireTraderButton ();
			#endregion

			// Always scroll window to top when open
			var layout = GetComponentInChildren<VerticalLayoutGroup>();
			// Setting y to 0 puts the layout back at its top anchor, wherever it was scrolled last
			// time.
			var grid = layout.GetComponent<RectTransform>();
			grid.anchoredPosition = new Vector2 (grid.anchoredPosition.x, 0);

			// Delay a bit before enabling scrollbar (to allow smooth close panel effect)
			Invoke("UpdateEnableScrollRect", 0.2f);

			// The loop never exits on its own, so it ends only when Unity stops this object's
			// coroutines, such as on deactivation.
			StartCoroutine(UpdateInfo());
			UpdateTranslateText();
		}

		public override void UpdateTranslateText()
		{
			base.UpdateTranslateText();

			UpdateTraderCount();

			// Update translate text from the elements
			for (int i = 0, count = List.Count; i < count; i++)
			{
				List[i].UpdateTranslateText();
			}

			UpdateTitle();
		}

		private void UpdateTitle()
		{
			TextTitle.gameObject.SetActive(!UserService.IsEnglish());
			TextSprite.gameObject.SetActive(UserService.IsEnglish());
		}

		/// <summary>
		/// Each cycle refreshes trader info, waits 0.5 s, refreshes button backgrounds, then waits
		/// 0.2 s. Each refresh repeats every 0.7 s, offset from the other.
		/// </summary>
		private IEnumerator<WaitForSeconds> UpdateInfo()
		{
			while (true)
			{
				// Update remaining time for each trader
				foreach (var userTrader in List)
				{
					userTrader.UpdateTraderInfo();
				}

				yield return new WaitForSeconds(0.5f);

				UpdateButtonBackground();

				yield return new WaitForSeconds(0.2f);
			}
		}

		public void UpdateEnableScrollRect()
		{
			// Scrolling is allowed only after HireTraderButton is finished and TraderDetailButton
			// is either finished or never started. While that step is running, the list stays
			// fixed.
			_scrollRect.enabled = UserService.IsTutorialFinished("HireTraderButton") && (UserService.IsTutorialFinished("TraderDetailButton") || !UserService.IsTutorialStarted("TraderDetailButton"));

		}
		/// <summary>
		/// Animates the hire trader button.
		/// </summary>
		private void AnimateHireTraderButton()
		{
			Trader trader1;
			Trader trader2;
			Trader trader3;
			UserService.GetTraderForTraderMenuButton (out trader1, out trader2, out trader3);

			AssignTraderSprite (trader1, head1, body1);
			AssignTraderSprite (trader2, head2, body2);
			AssignTraderSprite (trader3, head3, body3);

			// Each container is first pushed down by 50, and containers 1 and 3 sideways by 6. The
			// tween target is read from the pushed position, so it lands back at the original
			// spot: y 0 becomes -50, then tweens to 0 over 0.2 s. Delays of 0, 0.1 and 0.2 s make
			// containers 2, 1 and 3 rise in that order.
			TraderContainer2.anchoredPosition = new Vector2 (TraderContainer2.anchoredPosition.x, TraderContainer2.anchoredPosition.y - 50);
			TraderContainer2.DOAnchorPos (new Vector2 (TraderContainer2.anchoredPosition.x, TraderContainer2.anchoredPosition.y + 50), 0.2f);

			TraderContainer1.anchoredPosition = new Vector2 (TraderContainer1.anchoredPosition.x + 6, TraderContainer1.anchoredPosition.y - 50);
			TraderContainer1.DOAnchorPos (new Vector2 (TraderContainer1.anchoredPosition.x - 6, TraderContainer1.anchoredPosition.y + 50), 0.2f).SetDelay (0.1f);

			TraderContainer3.anchoredPosition = new Vector2 (TraderContainer3.anchoredPosition.x - 6, TraderContainer3.anchoredPosition.y - 50);
			TraderContainer3.DOAnchorPos (new Vector2 (TraderContainer3.anchoredPosition.x + 6, TraderContainer3.anchoredPosition.y + 50), 0.2f).SetDelay (0.2f);
		}

		/// <summary>
		/// Assigns the head and body sprites of the trader.
		/// </summary>
		/// <param name="trader">Trader.</param>
		/// <param name="head">Head.</param>
		/// <param name="body">Body.</param>
		private void AssignTraderSprite(Trader trader, Image head, Image body)
		{
			head.sprite = ViewManager.GetHeadSprite (trader);
			body.sprite = ViewManager.GetBodySprite (trader);
			
			CommonUIFunction.AdjustTraderHeadImage(head);
			CommonUIFunction.AdjustTraderBodyImage(body);
		}

		public TraderElementView CreateElementView(UserTraderSpot userTraderSpot)
		{
			var obj = Instantiate(TraderElementPrefab);
			obj.transform.SetParent(TraderElementGrid.transform);
			// Scale is reset after reparenting so the element keeps unit size under the grid's
			// transform.
			obj.transform.localScale = Vector3.one;

			var uiTrader = obj.GetComponent<TraderElementView>();
			uiTrader.Init(userTraderSpot);

			return uiTrader;
		}

		public void UpdateButtonBackground()
		{
			foreach (var elementView in List)
			{
				elementView.UpdateButtonBackground();
			}
		}

		public void UpdateTraderCount()
		{
			var text = UserService.GetTranslatedNewMessage("UI_Trader_NumberOfTrader");
			// The translated message serves as the format string, and the owned trader count fills
			// its placeholder.
			TraderCountText.text = string.Format(text, UserService.OwnedTraderCount);
		}

		public void OnHireTraderButtonClick()
		{
			SoundManager.PlayButtonGeneral ();
			ViewManager.TraderCollectionPanelView.Show ();
			ViewManager.TraderCollectionPanelView.Init();	// mode Hire
			// Finishing this step and starting the next changes tutorial state, so scroll access
			// is recomputed right after.
			UserService.CheckFinishTutorial("HireTraderButton");
			UserService.CheckStartTutorial("GetchaCoinButton");
			UpdateEnableScrollRect();
			TapjoyManager.TrackTutorialEventOnce("tutorial_step_024_tapgettraders");
		}

		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral ();
			ViewManager.ToggleClose (this);
			ViewManager.MenuButtonView.ToggleHighlight (null);
		}

		public override void Close (bool transition = true)
		{
			// Releasing element disposables here keeps their subscriptions from outliving the
			// closed panel.
			foreach (var element in List) {
				element.ClearDisposables ();
			}
			base.Close (transition);
		}

		public void ScrollToSwitchTraderSpot()
		{
			// Picks the first spot whose trader can be dismissed, then scrolls to the element view
			// with the same spot id. Nothing happens if no such spot exists.
			var uts = UserService.GetUserTraderSpotList ().FirstOrDefault (x => x.UserTrader != null && x.UserTrader.CanDismiss);

			if (uts != null) {
				var traderElementView = List.FirstOrDefault (x => x.UserTraderSpot.UserTraderSpotId == uts.UserTraderSpotId);
				traderElementView.ScrollTo();
			}
		}
	}
}
