/*
 * Moves a character's IsoObject along stored lists of path nodes and plays each node's animation
 * when the character reaches it. Paths are registered once per CharacterPathType with
 * AssignCharacterPath. BeginCharacterPath then runs MovePath as a coroutine, which either
 * teleports to each node or interpolates towards it over fixed-update ticks, and calls the
 * optional callback after the last node. Facing is a local Euler rotation applied to the IsoObject
 * and, when present, to the animator's background sprite, so both turn together.
 */
using System;
using UnityEngine;
using Melsatra;
using System.Collections.Generic;
using System.Collections;
using TTB.Managers;

namespace TTB.Views
{
	public class CharacterView : BaseView
	{
		/// <summary>
		/// Scales MovementSpeed into world units per second in MovePath's step formula.
		/// </summary>
		protected const float SPEED_MULTIPLIER = 0.25f;

		// Animation names of the characters' animators. A "Back" animation shows the character
		// from behind; "Sit" ones are played at a desk, "Stand" ones on foot.
		public const string TAG_SIT = "Sit";
		public const string TAG_SIT_BACK = "SitBack";
		public const string TAG_SIT_WORK = "SitWork";
		public const string TAG_SIT_WORK_BACK = "SitWorkBack";
		public const string TAG_SIT_SPEED_UP = "SitSpeedUp";
		public const string TAG_SIT_SPEED_UP_BACK = "SitSpeedUpBack";
		public const string TAG_SIT_YAWN = "SitYawn";
		public const string TAG_SIT_YAWN_BACK = "SitYawnBack";
		public const string TAG_SIT_SLEEP = "SitSleep";
		public const string TAG_SIT_SLEEP_BACK = "SitSleepBack";
		public const string TAG_SIT_FAIL = "SitFail";
		public const string TAG_SIT_FAIL_BACK = "SitFailBack";
		public const string TAG_SIT_AFRAID = "SitAfraid";
		public const string TAG_SIT_AFRAID_BACK = "SitAfraidBack";
		public const string TAG_STAND_WALK = "StandWalk";
		public const string TAG_STAND_WALK_BACK = "StandWalkBack";
		public const string TAG_STAND_WALK_FAIL = "StandWalkFail";
		public const string TAG_STAND_WALK_BACK_FAIL = "StandWalkBackFail";
		public const string TAG_STAND_STILL_AFRAID = "StandStillAfraid";
		public const string AnimationStandIdleStr = "StandIdle";
		public const string AnimationStandIdleBackStr = "StandIdleBack";

		public CharacterAnimator CharacterAnimator;
		public IsoObject IsoObject;
		public Dictionary<CharacterPathType, List<CharacterPathObject>> CharacterPath = new Dictionary<CharacterPathType, List<CharacterPathObject>>();

		protected Vector3 FACE_LEFT = Vector3.zero;
		/// <summary>
		/// Facing right is a 180° turn about Y, which mirrors the sprites; facing left is no
		/// rotation.
		/// </summary>
		protected Vector3 FACE_RIGHT = new Vector3(0, 180, 0);
		public float MovementSpeed = 100;
		protected Vector3 _currentFacing = Vector3.zero;

		public virtual void AssignFacing(Vector3 facing)
		{
			IsoObject.transform.localEulerAngles = facing;
			if(CharacterAnimator.BgSprite != null) CharacterAnimator.BgSprite.transform.localEulerAngles = facing;
			_currentFacing = facing;
		}

		public virtual void AssignAnimation(CharacterPathObject characterPathObject)
		{
			IsoObject.Size = characterPathObject.IsoSpot.Size;
			AssignFacing(characterPathObject.Facing);
			CharacterAnimator.Play(characterPathObject.AnimationName, true);
		}

		public void AssignCharacterPath(CharacterPathType characterPathType, List<CharacterPathObject> CharacterPathObjectList)
		{
			// Dictionary.Add throws if this path type already has a list, so each type can be
			// registered only once.
			CharacterPath.Add(characterPathType, CharacterPathObjectList);
		}

		public void BeginCharacterPath(CharacterPathType characterPathType, Callback callback = null)
		{
			// The indexer throws KeyNotFoundException when no path was registered for this type.
			List<CharacterPathObject> path = CharacterPath[characterPathType];
			// Stops any path already running, along with every other coroutine on this behaviour,
			// so the earlier path's callback never fires.
			StopAllCoroutines();
			StartCoroutine(MovePath(path, callback));
		}

		public virtual IEnumerator MovePath(List<CharacterPathObject> pathList, Callback callback)
		{
			int index = 0;
			Vector3 prevPosition = IsoObject.Position;
			// The first node is read before the loop, so an empty list throws here instead of
			// finishing.
			CharacterPathObject node = pathList[index];
			while (index < pathList.Count)
			{
				if(node.Teleport)
				{
					IsoObject.Position = node.IsoSpot.Position;
					AssignAnimation(node);
					index++;
					if(index < pathList.Count)
					{
						prevPosition = node.IsoSpot.Position;
						node = pathList[index];

						// After a teleport the coroutine waits one fixed tick before it handles
						// the next node.
						yield return new WaitForFixedUpdate();
					}
					else
					{
						if(callback != null) callback();
						yield break;
					}
				}
				else
				{
					// The step is the fraction of the segment covered per fixed tick. For example,
					// speed 100 × 0.25 = 25 units/s, a 5-unit segment and a 0.02 s tick give 25 /
					// 5 × 0.02 = 0.1, so the move takes about ten ticks.
					float step = MovementSpeed * SPEED_MULTIPLIER / (node.IsoSpot.Position - prevPosition).magnitude * Time.fixedDeltaTime;
					float t = 0;
					// The loop ends once t passes 1. Vector3.Lerp clamps t, so the last position
					// lands exactly on the node.
					while(t <= 1.0f)
					{
						t += step;
						IsoObject.Position = Vector3.Lerp(prevPosition, node.IsoSpot.Position, t);
						yield return new WaitForFixedUpdate();
					}
					// The node's animation is set only on arrival, so the previous node's
					// animation keeps playing while the character travels.
					AssignAnimation(node);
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
		}

		public delegate void Callback ();
	}
}
