/*
 * Moves the decoration trader character through the cycle stored in
 * UserDecorationTrader.ActionType: Cooldown, ComeTransition, Active, LeaveTransition and back.
 * Each transition walks a registered path, and when the walk ends it writes the next state through
 * UserService, which calls OnActionTypeChanged again through the subscription. The idle states
 * snap the trader to the first node of a path.
 */
using System;
using System.Linq;
using Melsatra;
using TTB.Business;
using UnityEngine;

namespace TTB.Views
{
	public class DecorationTraderView : CharacterView
	{
		public UserDecorationTrader UserDecorationTrader;

		public void Init(UserDecorationTrader userDecorationTrader)
		{
			UserDecorationTrader = userDecorationTrader;

			AddDisposable(UserDecorationTrader.Subscribe(() => UserDecorationTrader.ActionType, OnActionTypeChanged));
			// Called once at once so the view matches the state already stored when Init runs.
			OnActionTypeChanged();
		}

		public void OnActionTypeChanged()
		{
			switch(UserDecorationTrader.ActionType)
			{
				case "Cooldown":
					// In Cooldown the trader waits at the first node of the come path, turned 180°
					// and playing the back idle animation.
					IsoObject.AssignSpot(CharacterPath[CharacterPathType.ComeTransition].First().IsoSpot);
					IsoObject.transform.localEulerAngles = new Vector3(0, 180, 0);
					CharacterAnimator.Play("StandIdleBack", true);
					break;
				case "ComeTransition":
					BeginCharacterPath(CharacterPathType.ComeTransition, delegate() {
						UserService.UpdateDecorationTraderAction("Active");
					});
					break;
				case "Active":
					// In Active the trader waits at the first node of the leave path with no
					// rotation, playing the front idle animation.
					IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveTransition].First().IsoSpot);
					IsoObject.transform.localEulerAngles = new Vector3(0, 0, 0);
					CharacterAnimator.Play("StandIdle", true);
					break;
				case "LeaveTransition":
					BeginCharacterPath(CharacterPathType.LeaveTransition, delegate() {
						UserService.UpdateDecorationTraderAction("Cooldown");
					});
					break;
			}
			// A topological re-sort is requested after every state change, including states the
			// switch does not handle.
			UserService.UpdateShouldTopoSort();
		}
	}
}
