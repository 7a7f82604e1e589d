/*
 * Drives tutorial display from UserService's tutorial records. Subscribe watches the ActionType of
 * each unfinished tutorial and shows any that have already started, and every later change calls
 * UpdateTutorial. A started tutorial loads its prefab from Resources under this view and may open
 * a related panel. A finished one destroys all child overlays and, for certain dialog names, opens
 * the panel that follows.
 */
using System;
using UnityEngine;

using TTB.Business;
using TTB.Models;
using Melsatra;

namespace TTB.Views
{
	public class TutorialListView : BaseView
	{
		public void Init()
		{
			Subscribe ();
		}

		public void Subscribe()
		{
			// Subscriptions become disposables, so calling ClearDisposables and then Subscribe
			// rebuilds the set. Finished tutorials get no handler.
			foreach (var tutorialPair in UserService.UserTutorialDictionary) {
				var tutorial = tutorialPair.Value;

				// No need listen if the tutorial had already finished.
				if (tutorial.ActionType != UserTutorial.ActionTypes.Finished) {
					// The tutorial is passed as the state object, which OnActionTypeChanged casts
					// back to a UserTutorial.
					AddDisposable (PropertyWeakSubscription.Subscribe(tutorial, () => tutorial.ActionType, OnActionTypeChanged, tutorial));
					if (tutorial.ActionType == UserTutorial.ActionTypes.Started) {
						UpdateTutorial (tutorial);
					}
				}
			}
		}

		public void OnActionTypeChanged(object userTutorial)
		{
			UpdateTutorial (userTutorial as UserTutorial);
		}

		public void UpdateTutorial(UserTutorial userTutorial)
		{
			if (userTutorial.ActionType == UserTutorial.ActionTypes.Finished)
			{
				// Every child is destroyed, not just this tutorial's overlay, so any other overlay
				// under this view is removed too.
				foreach (Transform child in transform) {
					Destroy(child.gameObject);
				}
				switch (userTutorial.TutorialName) {
				case "AskForNameDialog":
					ViewManager.InitGamePanelView.Show ();
					ViewManager.InitGamePanelView.Init ();
					break;
				case "CoinTapDialog":
					ViewManager.HUDView.Init ();
					break;
				case "TraderInvestmentDialog":
					ViewManager.TraderInvestmentPanelView.Show();
					ViewManager.TraderInvestmentPanelView.Init(UserService.UserData.BuyRecommendInvestment);
					break;
				case "JapanMargineTradeDialog":
					ViewManager.TraderInvestmentMarginalPanelView.Show();
					ViewManager.TraderInvestmentMarginalPanelView.Init(UserService.UserData.BuyRecommendInvestment);
					UserService.CheckStartTutorial("JapanMargineTradeAcceptButton");
					break;
				}
			}
			else if (userTutorial.ActionType == UserTutorial.ActionTypes.Started)
			{
				Debug.Log("start tutorial " + userTutorial.TutorialName);
				// The prefab path is the tutorial name under Views/UI/Tutorial. A missing prefab
				// only logs a warning, and the panel switch below still runs.
				var resourcePath = Resources.Load("Views/UI/Tutorial/" + userTutorial.TutorialName) as GameObject;
				if (resourcePath != null) {
					var obj = Instantiate(resourcePath);
					Debug.Log("load prefab for tutorial " + userTutorial.TutorialName);
					var rt = obj.GetComponent<RectTransform>();
					rt.SetParent(transform);
					rt.anchoredPosition = Vector2.zero;
					// Zero offsets make the overlay's edges coincide with its anchors inside this
					// view.
					rt.offsetMax = Vector2.zero;
					rt.offsetMin = Vector2.zero;
					obj.transform.localScale = Vector3.one;
					obj.GetComponent<TutorialView>().Init(userTutorial.TutorialName);
				} else
					Debug.LogWarning("no prefab found for tutorial " + userTutorial.TutorialName);
				switch (userTutorial.TutorialName) {
				case "PlayerSkillUpgrade":
					// ToggleShow's result gates Init and highlighting, so the panel is initialised
					// only when the toggle shows it.
					if(ViewManager.ToggleShow(ViewManager.PlayerSkillMenuPanelView))
					{	
						ViewManager.PlayerSkillMenuPanelView.Init();
						ViewManager.MenuButtonView.ToggleHighlight(ViewManager.MenuButtonView.PlayerButtonHighlight);
					}
					break;
				case "TraderDetailButton":
					if(ViewManager.ToggleShow(ViewManager.TraderMenuPanelView))
					{	
						ViewManager.TraderMenuPanelView.Init();
						ViewManager.TraderMenuPanelView.ScrollToSwitchTraderSpot();
						ViewManager.MenuButtonView.ToggleHighlight(ViewManager.MenuButtonView.TraderButtonHighlight);
					}
					break;
				}
			}
		}
	}
}
