/*
 * Drives the investor character's walk-in, wait and walk-out from the action type held on a shared
 * CurrentUserInvestor. Init subscribes to changes of the investor and of its action-type marker.
 * Each change reruns the action-type switch, which places the character, plays sounds, or starts a
 * path walk. The completion callback of each walk writes the next action type back through
 * UserService, cycling ComeTransition, Active, LeaveTransition and Cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melsatra;
using DG.Tweening;

using TTB.Views;
using TTB.Business;
using TTB.Managers;

namespace TTB.Views 
{
	public class InvestorView : CharacterView
	{
		public CurrentUserInvestor CurrentUserInvestor;
		public IsoSpot TriggerSpot;

		#region Flow
		/// <summary>
		/// The final OnInvestorChange call applies the current model state once, so the view
		/// matches the model without waiting for a change.
		/// </summary>
		public void Init(CurrentUserInvestor currentUserInvestor, IsoSpot triggerSpot)
		{
			CurrentUserInvestor = currentUserInvestor;
			TriggerSpot = triggerSpot;

			AddDisposable(PropertyWeakSubscription.Subscribe<CurrentUserInvestor, UserInvestor>(CurrentUserInvestor, () => CurrentUserInvestor.UserInvestor, OnInvestorChange));
			AddDisposable(PropertyWeakSubscription.Subscribe<CurrentUserInvestor, string>(CurrentUserInvestor, () => CurrentUserInvestor.InvestorActionTypeChange, OnActionTypeChanged));

			OnInvestorChange();
		}
		#endregion

		#region Events
		public void OnInvestorChange()
		{
			// Stops any coroutines running on this view and its animator, such as an unfinished
			// path walk, so that walk's completion callback never fires for the new investor.
			CharacterAnimator.StopAllCoroutines();
			StopAllCoroutines();

			if(CurrentUserInvestor.UserInvestor != null)
			{
				CharacterAnimator.AssignCharacter(CurrentUserInvestor.UserInvestor.InvestorId);
			}

			OnActionTypeChanged();
		}
		private void ResetStartPosition()
		{
			IsoObject.AssignSpot(CharacterPath[CharacterPathType.ComeTransition].First().IsoSpot); // Walk Up Position
			IsoObject.transform.localEulerAngles = new Vector3(0, 180, 0);
			CharacterAnimator.Play(AnimationStandIdleBackStr);
		}
		/// <summary>
		/// With no investor, or in Cooldown, the character waits at the first spot of the arrival
		/// path. The null case returns early and skips UpdateShouldTopoSort, which every other
		/// action type, listed or not, reaches.
		/// </summary>
		public void OnActionTypeChanged()
		{
			var userInvestor = CurrentUserInvestor.UserInvestor;
			if(userInvestor == null)
			{
				ResetStartPosition();
				return;
			}

			switch(userInvestor.ActionType)
			{
			case "Cooldown":
				ResetStartPosition();
				break;
			case "ComeTransition":
				SoundManager.Play("sfx_investor_arrive");
				SoundManager.StopMusic();

				// The model is set to Active only after the arrival walk completes.
				BeginCharacterPath(CharacterPathType.ComeTransition, () => {
					UserService.UpdateUserInvesterAction(userInvestor, UserInvestorActionType.Active);
				});
				break;
			case "Active":
                SoundManager.PlayMusic("background_music_tap_event");

                IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveTransition].First().IsoSpot); // Prepare Leave Transition Position
				IsoObject.transform.localEulerAngles = new Vector3(0, 180, 0);
				CharacterAnimator.Play(AnimationStandIdleBackStr);
				break;
			case "LeaveTransition":
				SoundManager.StopMusic();

				// Meeting the requirement exactly counts as success: Amount 100 with RequireAmount
				// 100 succeeds, 99 fails.
				var isSuccess = userInvestor.Amount >= userInvestor.RequireAmount;
				if(isSuccess) SoundManager.PlayMusic("background_music");

				var bubbleText = isSuccess ? UserService.GetBubbleText(BubbleTextType.TapEventSuccess, BubbleTextActorType.Investor) :
								 UserService.GetBubbleText(BubbleTextType.TapEventFail, BubbleTextActorType.Investor);
			
				var newBubbleText = UserService.GetTranslatedNewMessage(bubbleText.BubbleTextKey);
				// Rewards, stats and the leave walk all wait until the bubble effect finishes,
				// using the captured userInvestor and isSuccess.
				EffectManager.BubbleTextEffect(CharacterAnimator.transform.position, newBubbleText, () => {

					// Earn Learning
					UserService.UserInvestorEarnLearning(0);

					if(isSuccess)
					{
						// Earn Token, Gem
						UserService.UpdateStatsAction(StatsActionType.InvestorSuccessCount, 1);

						// Any currency type other than "Token" falls through to the gem reward,
						// credited only when its pop effect completes.
						switch(userInvestor.Investor.CurrencyType)
						{
						case "Token":
							EffectManager.PopTokenEffect(CharacterAnimator.transform.position, UserService.GeneralConfig.TapEventRewardTokenAmount, () => {
								UserService.EarnToken(UserService.GeneralConfig.TapEventRewardTokenAmount);
								UserService.UpdateStatsAction(StatsActionType.InvestorTokens, UserService.GeneralConfig.TapEventRewardTokenAmount);
							});
							break;
						case "Gem":
						default:
							EffectManager.PopGemEffect(CharacterAnimator.transform.position, UserService.GeneralConfig.TapEventRewardGemAmount, () => {
								UserService.EarnGem(UserService.GeneralConfig.TapEventRewardGemAmount);
								UserService.UpdateStatsAction(StatsActionType.InvestorGems, UserService.GeneralConfig.TapEventRewardGemAmount);
							});
							break;
						}
					}
					else
					{
						UserService.UpdateStatsAction(StatsActionType.InvestorFailCount, 1);
					}

					// Update State
					BeginCharacterPath(CharacterPathType.LeaveTransition, () => {
						UserService.UpdateUserInvesterAction(userInvestor, UserInvestorActionType.Cooldown);
					});
				});

				// These tracking calls run right away, before the bubble callback; each tutorial
				// event receives 1 for the outcome that happened and 0 for the other.
				TapjoyManager.TrackTutorialEventOnce("tutorial_step_019_fail", isSuccess ? 0 : 1);
				TapjoyManager.TrackTutorialEventOnce("tutorial_step_019_success", isSuccess ? 1 : 0);
				TapjoyManager.TrackEvent(isSuccess ? "investor_success" : "investor_fail", 1);
				break;
			}

			UserService.UpdateShouldTopoSort();
		}

		/// <summary>
		/// Walks pathList in order and invokes callback once after the last node. The list must
		/// hold at least one node, because the first node is read before the loop.
		/// </summary>
		public override IEnumerator MovePath(List<CharacterPathObject> pathList, Callback callback)
		{
			int index = 0;
			var prevPosition = IsoObject.Position;
			var node = pathList[index];
		
			while(index < pathList.Count)
			{
				// Teleport To Path
				if(node.Teleport)
				{
					IsoObject.Position = node.IsoSpot.Position;

					AssignAnimation(node);

					index++;	
					if(index < pathList.Count)
					{
						prevPosition = node.IsoSpot.Position;
						node = pathList[index];
						yield return new WaitForFixedUpdate(); // Waiting for next frame to update IsoObject sorting
						continue;
					}
					
					if(callback != null) callback();
					yield break;
				}

				// Moving To Path
				var step = (MovementSpeed * SPEED_MULTIPLIER) / (node.IsoSpot.Position - prevPosition).magnitude * Time.fixedDeltaTime;
				float t = 0;
				// t ends slightly above 1, but Vector3.Lerp clamps it, so the object stops exactly
				// on the node.
				while(t <= 1)
				{
					t += step;
					IsoObject.Position = Vector3.Lerp(prevPosition, node.IsoSpot.Position, t);
					yield return new WaitForFixedUpdate();
				}

				var ui = CurrentUserInvestor.UserInvestor;
				if(node.IsoSpot.Position == TriggerSpot.Position)
				{
					foreach(var traderView in ViewManager.CharacterListView.TraderViewList)
					{
						// Traders are pushed aside while the investor arrives and released on any
						// other pass through the trigger spot.
						traderView.AssignPushedSpot(ui != null && ui.ActionType == UserInvestorActionType.ComeTransition);
						traderView.TriggerPushedSpot(ui != null && ui.ActionType == UserInvestorActionType.ComeTransition);
					}

					// A leave that fell short of RequireAmount sends the player into
					// DisableTransition once the investor reaches the trigger spot.
					if(ui != null && ui.ActionType == UserInvestorActionType.LeaveTransition && ui.Amount < ui.RequireAmount)
					{
						UserService.UpdatePlayerAction(UserPlayerActionType.DisableTransition);
					}
				}


				// Arriving Path	
				AssignAnimation(node);

				// Check If Should Keep Moving
				index++;
				if(index < pathList.Count)
				{
					prevPosition = node.IsoSpot.Position;
					node = pathList[index];
				}
				else
				{
					if(callback != null) callback();
					yield break;
				}
			}
		}
		#endregion
	}
}
