/*
 * Drives the bottom menu bar: each button click toggles one bottom panel through ViewManager,
 * advances tutorial steps and sets at most one highlight, while tutorial records decide which
 * buttons are covered by block objects. Init resets the highlight and overlay and calls
 * SubscribeTutorial, which watches the ActionType of each tutorial record that is not yet finished
 * and reruns UpdateTutorialBlock on every change. ToggleHighlight is the shared end point of the
 * click handlers and also tells the HUD and the tap progress bar whether any panel highlight is
 * showing.
 */
using System;
using DG.Tweening;
using TTB.Business;
using UnityEngine;

namespace TTB.Views
{
	public class MenuButtonView : BaseView
	{
		public UserTutorial PlayerSkillMenuButton;
		public UserTutorial TraderMenuButton;
		public UserTutorial PlayerInvestmentMenuButton;
		public UserTutorial FinishDialog;

		public GameObject Content;
		public GameObject PlayerButtonHighlight;
		public GameObject TraderButtonHighlight;
		public GameObject PlayerInvestmentButtonHighlight;
		public GameObject DecorationButtonHighlight;
		public GameObject StoreButtonHighlight;
		public GameObject EventStoreButtonHighlight;
		public GameObject BgOverlay;
		public GameObject PlayerBlock;
		public GameObject TraderBlock;
		public GameObject PlayerInvestmentBlock;
		public GameObject DecorationBlock;
		public GameObject StoreBlock;
		public GameObject EventStoreBlock;
		public PlayerTapProgressBar PlayerTapProgressBar;

		/// <summary>
		/// Guards PlayerTapProgressBar.Init so it runs on the first Init only; the reset and
		/// subscription steps below run on every call.
		/// </summary>
		private bool _init;
		public void Init()
		{
			if (!_init)
			{
				PlayerTapProgressBar.Init();
				_init = true;
			}

			// Passing null switches off all six highlights, which also lets the tap progress bar
			// show unless the JapanBull skin is active.
			ToggleHighlight(null);
			ToggleBgOverlay(false);

			SubscribeTutorial();
		}

		public void UpdateTapMessage()
		{
			PlayerTapProgressBar.UpdateTranslateFontSize();
		}
		public void SubscribeTutorial()
		{
			// The first four records are read without a null check, so UserService must return
			// them; a subscription is made only while ActionType is not Finished.
			PlayerSkillMenuButton = UserService.GetUserTutorial("PlayerSkillMenuButton");
			if (PlayerSkillMenuButton.ActionType != "Finished")
			{
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(PlayerSkillMenuButton, () => PlayerSkillMenuButton.ActionType, UpdateTutorialBlock));
			}
			TraderMenuButton = UserService.GetUserTutorial("TraderMenuButton");
			if (TraderMenuButton.ActionType != "Finished")
			{
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(TraderMenuButton, () => TraderMenuButton.ActionType, UpdateTutorialBlock));
			}
			PlayerInvestmentMenuButton = UserService.GetUserTutorial("PlayerInvestmentMenuButton");
			if (PlayerInvestmentMenuButton.ActionType != "Finished")
			{
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(PlayerInvestmentMenuButton, () => PlayerInvestmentMenuButton.ActionType, UpdateTutorialBlock));
			}
			FinishDialog = UserService.GetUserTutorial("FinishDialog");
			if (FinishDialog.ActionType != "Finished")
			{
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(FinishDialog, () => FinishDialog.ActionType, UpdateTutorialBlock));
			}

			//japan add
			var JapanTap = UserService.GetUserTutorial("JapanTapEvent");
			// These two records may be null and are then skipped.
			if (JapanTap != null && JapanTap.ActionType != "Finished")
			{
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(JapanTap, () => JapanTap.ActionType, UpdateTutorialBlock));
			}
			var JapanFinish = UserService.GetUserTutorial("JapanMargineTradeFinishDialog");
			if (JapanFinish != null && JapanFinish.ActionType != "Finished")
			{
				AddDisposable(Melsatra.PropertyWeakSubscription.Subscribe(JapanFinish, () => JapanFinish.ActionType, UpdateTutorialBlock));
			}
			// Applies the current tutorial state at once instead of waiting for the first
			// ActionType change.
			UpdateTutorialBlock();
		}

		public void UpdateTutorialBlock()
		{
			// While the PlayerSkillMenuButton step is None, Content is scaled to zero so the whole
			// bar is hidden; each of the first three Block objects is active, covering its button,
			// while its step is None.
			Content.transform.localScale = (PlayerSkillMenuButton.ActionType == "None") ? Vector3.zero : Vector3.one;
			PlayerBlock.SetActive(PlayerSkillMenuButton.ActionType == "None");
			TraderBlock.SetActive(TraderMenuButton.ActionType == "None");
			PlayerInvestmentBlock.SetActive(PlayerInvestmentMenuButton.ActionType == "None");
			// The decoration, store and event store blocks stay active for every FinishDialog
			// state except Finished.
			DecorationBlock.SetActive(FinishDialog.ActionType != "Finished");
			StoreBlock.SetActive(FinishDialog.ActionType != "Finished");
			EventStoreBlock.SetActive(FinishDialog.ActionType != "Finished");

			//add for japan tap event && margin trade
			if (UserService.IsTutorialStarted("JapanTapEvent") || UserService.IsTutorialFinished("JapanTapEvent") && !UserService.IsTutorialFinished("JapanMargineTradeFinishDialog")) {
				PlayerBlock.SetActive (true);
				TraderBlock.SetActive (true);
				PlayerInvestmentBlock.SetActive (true);
				DecorationBlock.SetActive (true);
				StoreBlock.SetActive (true);
				EventStoreBlock.SetActive (true);
			}
		}

		public void OnPlayerButtonClick()
		{
			// Sound, panel Init and tutorial steps run only when ToggleShow returns true; the
			// highlight below is applied on both outcomes.
			if (ViewManager.ToggleShow(ViewManager.PlayerSkillMenuPanelView))
			{
				SoundManager.PlayButtonGeneral();
				ViewManager.PlayerSkillMenuPanelView.Init();
				UserService.CheckFinishTutorial("PlayerSkillMenuButton");
				UserService.CheckStartTutorial("PlayerSkillUpgrade");

				TapjoyManager.TrackTutorialEventOnce("tutorial_step_014_tapplayerskillpanel", 1);
			}
			ToggleHighlight(PlayerButtonHighlight);
		}

		public void OnTraderButtonClick()
		{
			// After CloseTraderCollectionPanel is finished and before BuyRecommendButton is, the
			// click is dropped entirely, leaving panel and highlight unchanged.
			if (UserService.IsTutorialFinished("CloseTraderCollectionPanel") && !UserService.IsTutorialFinished("BuyRecommendButton"))
			{
				return;
			}
			if (ViewManager.ToggleShow(ViewManager.TraderMenuPanelView))
			{
				SoundManager.PlayButtonGeneral();
				ViewManager.TraderMenuPanelView.Init();
				UserService.CheckFinishTutorial("TraderMenuButton");
				UserService.CheckStartTutorial("HireTraderButton");
				TapjoyManager.TrackTutorialEventOnce("tutorial_step_023_taptraderpanel", 1);
			}
			ToggleHighlight(TraderButtonHighlight);
		}

		public void OnPlayerInvestmentButtonClick()
		{
			BaseBottomPanelView panelView = null;
			string finishActionString = null;
			string startActionString = null;
			Action initAction = null;

			// The current world map picks the panel and the tutorial steps to finish and start;
			// for example map 5 opens LoanMenuPanelView, finishes EnglandMenuButton and starts
			// EnglandLendButton, and any map other than 3 or 5 uses the player investment panel.
			if (UserService.GetCurrentWorldMapId() == 3)	// spooky town index
			{
				panelView = ViewManager.IndexChartMenuPanelView;
				finishActionString = "SpookyIndexMenuButton";
				startActionString = "SpookyIndexTradeButton";
				initAction = ViewManager.IndexChartMenuPanelView.Init;
			}
			else if (UserService.GetCurrentWorldMapId() == 5)	// lend
			{
				panelView = ViewManager.LoanMenuPanelView;
				finishActionString = "EnglandMenuButton";
				startActionString = "EnglandLendButton";
				initAction = ViewManager.LoanMenuPanelView.Init;
			}
			else
			{
				panelView = ViewManager.PlayerInvestmentMenuPanelView;
				finishActionString = "PlayerInvestmentMenuButton";
				startActionString = "BuyPlayerInvestmentButton";
				initAction = ViewManager.PlayerInvestmentMenuPanelView.Init;
			}

			if (ViewManager.ToggleShow(panelView))
			{
				SoundManager.PlayButtonGeneral();
				if (initAction != null)
				{
					initAction();
				}
				if (!String.IsNullOrEmpty(finishActionString))
				{
					UserService.CheckFinishTutorial(finishActionString);
				}
				if (!String.IsNullOrEmpty(startActionString))
				{
					UserService.CheckStartTutorial(startActionString);
				}
				TapjoyManager.TrackTutorialEventOnce("tutorial_step_044_tapstockpanel", 1);
				// Unlike the other handlers, the highlight changes here only when ToggleShow
				// returns true.
				ToggleHighlight(PlayerInvestmentButtonHighlight);
			}
		}

		public void OnDecorationButtonClick()
		{
			if (ViewManager.ToggleShow(ViewManager.DecorationMenuPanelView))
			{
				SoundManager.PlayButtonGeneral();
				ViewManager.DecorationMenuPanelView.Init();
			}
			ToggleHighlight(DecorationButtonHighlight);
		}

		public void OnStoreButtonClick()
		{
			if (ViewManager.ToggleShow(ViewManager.StorePanelView))
			{
				SoundManager.PlayButtonGeneral();
				ViewManager.StorePanelView.Init();
			}
			ToggleHighlight(StoreButtonHighlight);
		}

		public void OnEventStoreButtonClick()
		{
			if (ViewManager.ToggleShow(ViewManager.EventMenuPanelView))
			{
				SoundManager.PlayButtonGeneral();
				ViewManager.EventMenuPanelView.Init();
			}
			ToggleHighlight(EventStoreButtonHighlight);
		}

		/// <summary>
		/// Each highlight is active only when it is the object passed in, so at most one shows;
		/// null clears them all.
		/// </summary>
		public void ToggleHighlight(GameObject highlight = null)
		{
			PlayerButtonHighlight.SetActive(highlight == PlayerButtonHighlight);
			TraderButtonHighlight.SetActive(highlight == TraderButtonHighlight);
			PlayerInvestmentButtonHighlight.SetActive(highlight == PlayerInvestmentButtonHighlight);
			DecorationButtonHighlight.SetActive(highlight == DecorationButtonHighlight);
			StoreButtonHighlight.SetActive(highlight == StoreButtonHighlight);
			EventStoreButtonHighlight.SetActive(highlight == EventStoreButtonHighlight);

			// The HUD buff text is positioned according to whether any highlight is on.
			ViewManager.HUDView.UpdateBuffTextPosition(highlight != null);
			// The tap progress bar stays hidden under the JapanBull skin; otherwise it shows only
			// while no highlight is active.
			if (Melsatra.ApplicationDetails.CurrentSkin == Melsatra.ApplicationDetails.Skin.JapanBull)
			{
				PlayerTapProgressBar.gameObject.SetActive(false);
			}
			else
			{
				PlayerTapProgressBar.gameObject.SetActive(highlight == null);
			}
		}

		public void ToggleBgOverlay(bool flag)
		{
			BgOverlay.SetActive(flag);
		}
	}
}
