/*
 * Shows one tutorial overlay. When a dialog text is present, Init shows an investor render chosen
 * by name prefix and types out the translated dialog. Init also sets the cheat-only skip button
 * and fills the translated labels. Continue is ignored while text is typing; otherwise it finishes
 * the tutorial, which TutorialListView reacts to, and for some names sends a tracking event or
 * opens a panel. Skip marks most tutorials finished and restarts the game with test values.
 */
using System;
using DG.Tweening;
using TTB.Business;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TTB.Views
{
	/// <summary>
	/// Pairs a label with the translation key whose text Init writes into it.
	/// </summary>
	[Serializable]
	public class TranslateTextObject
	{
		public Text TranslateText;
		public string TextValue;
	}

	public class TutorialView : BaseView
	{
		#region Inspector Variables
		/// <summary>
		/// Holds a translation key, not displayed text; AnimateDialog looks it up before typing it
		/// out.
		/// </summary>
		[TextArea(3, 10)]
		public string DialogMessage;
		public Text DialogText;

		public Button SkipTutorialButton;

		public TranslateTextObject[] TranslateTextList;
		#endregion

		#region Non-Inspector Variables
		private string _tutorialName;
		private string _dialog = string.Empty;
		/// <summary>
		/// Cleared while the typing tween runs and set again when it completes;
		/// OnContinueButtonClick checks it.
		/// </summary>
		private bool _enableContinue = true;
		#endregion

		#region MonoBehaviour
		public void Init(string tutorialName)
		{
			_tutorialName = tutorialName;
			if (DialogText != null) {
				// Names starting with England, Spooky or Japan each pass their own last argument
				// to ShowRenderInvestor, and every other name passes 1.
				if (_tutorialName.StartsWith ("England"))
				{
					ViewManager.CharacterListView.ShowRenderInvestor ("StandIdle", new Vector3 (0, 180, 0), 5);
				}
				else if (_tutorialName.StartsWith ("Spooky"))
				{
					ViewManager.CharacterListView.ShowRenderInvestor ("StandIdle", new Vector3 (0, 180, 0), 4);
				}
				else if (_tutorialName.StartsWith ("Japan"))
				{
					ViewManager.CharacterListView.ShowRenderInvestor ("StandIdle", new Vector3 (0, 180, 0), 2);
				}
				else
				{
					ViewManager.CharacterListView.ShowRenderInvestor ("StandIdle", new Vector3 (0, 180, 0), 1);
				}
				AnimateDialog ();
			}

			// Only enable skip tutorial button when cheats are enabled
			if (SkipTutorialButton != null) {
				SkipTutorialButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
			}

			UpdateTranslateFontSize();

			// Null labels are skipped, and [NEW_LINE] markers in the translations become real line
			// breaks.
			foreach (var item in TranslateTextList) {
				if(item.TranslateText != null)
					item.TranslateText.text = UserService.GetTranslatedNewMessage(item.TextValue).Replace("[NEW_LINE]","\n");
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Animates the dialog.
		/// </summary>
		private void AnimateDialog()
		{
			var dialog = DialogMessage;

			_dialog = UserService.GetTranslatedNewMessage(dialog).Replace("[NEW_LINE]","\n");

			_dialog = _dialog.Replace("[PLAYER_NAME]", UserService.UserData.PlayerName);
			// Placeholders are filled after translation: the player name, and trader 101's
			// BaseAccuracy as a percentage, so 0.75 is passed to FloatText as 75.
			_dialog = _dialog.Replace("[PERCENTAGE]", Converters.FloatText(UserService.GetTrader (101).BaseAccuracy * 100));

			// Typing runs at 40 characters per second, so a 120-character dialog takes 3 s.
			var duration = _dialog.Length / 40f;
			_enableContinue = false;
			DialogText.text = string.Empty;

			DialogText.DOText(_dialog, duration)
				.SetEase(Ease.Linear)
				.OnComplete(() => {
				_enableContinue = true;
			});
		}
		#endregion

		#region Events
		public void OnContinueButtonClick()
		{
			// Only continue when the dialog is ready (not animating)
			if (_enableContinue) {
				SoundManager.PlayButtonGeneral ();
				// Finishing comes first so TutorialListView's subscription sees the Finished
				// state. The switch below only adds tracking or, for the Spooky result dialog,
				// swaps to the index chart panel.
				UserService.CheckFinishTutorial(_tutorialName);

				switch (_tutorialName) {
				case "AskForNameDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_002_tapnext");
					break;

				case "IntroDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_007_tapnext");
					break;

				case "CoinTapDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_009_tapokay");
					break;

				case "PlayerSkillMenuDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_012_tapokay");
					break;

				case "TapEventDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_018_tapokay");
					break;

				case "TraderMenuDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_021_tapokay");
					break;

				case "TraderInvestmentDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_034_tapokay");
					break;

				case "PlayerInvestmentMenuDialog":
					TapjoyManager.TrackTutorialEventOnce ("tutorial_step_042_tapokay");
					break;

				case "FinishDialog":
					// This case uses TrackEvent instead of the once-only tracking call used by the
					// others.
					TapjoyManager.TrackEvent ("tutorial_step_049_tapokay");
					break;

				case "SpookyIndexResultReadyDialog":
					ViewManager.CloseAllPanel ();
					ViewManager.IndexChartPanelView.Show ();
					ViewManager.IndexChartPanelView.Init ();
					break;
				}
			}
		}

		public void OnSkipTutorialButtonClick()
		{
			// Double-check if cheat is enabled or not
			if (TTBApplicationDetails.CurrentDetails.EnableCheat) {
				// Subscriptions are dropped before the mass state change so UpdateTutorial is not
				// triggered per record. Subscribe afterwards hooks only the tutorials left
				// unfinished.
				ViewManager.TutorialListView.ClearDisposables();

				// Set all tutorial == done
				foreach (var tutorialUserTutorialPair in UserService.UserTutorialDictionary) {
					var userTutorial = tutorialUserTutorialPair.Value;
					
					// Hmm, tweaking for WorldMap: It should still appear
					if (tutorialUserTutorialPair.Key == "WorldMapDialog" ||	// World Map should recalled while clicking
					    tutorialUserTutorialPair.Key == "WorldMapButton" ||	// World Map should recalled while clicking
						tutorialUserTutorialPair.Key.StartsWith("England") ||
						tutorialUserTutorialPair.Key.StartsWith("Japan"))
					{
						continue;
					}

					userTutorial.ActionType = UserTutorial.ActionTypes.Finished;

					// Save to disk
					TTB.Models.UserTutorialDao.Save(userTutorial);
				}

				ViewManager.TutorialListView.Subscribe ();

				// Reset remainTime
				UserService.SkipTutorialInvestorRemainTimeReset();
				UserService.InitGame("Tester", 101);
				UserService.UpdateEnableFlags ();
				ViewManager.HUDView.Init ();

				// Destroy tutorial
				Destroy(gameObject);
			}
		}
		#endregion
	}
}
