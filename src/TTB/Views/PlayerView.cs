/*
 * Renders the player character from a shared UserPlayer model. Init subscribes a handler to each
 * of fourteen model properties, then applies equipment, action type and buff once. Handlers do one
 * of four things: reskin animation layers from worn custom items, set animation speed from the tap
 * rate, walk the character along paths, or start effects whose completion callbacks credit coins,
 * learning, gems or tokens through UserService. The disable cycle runs DisableTransition,
 * Disabled, DisableReturn, then Idle, and each path's completion callback writes the next action
 * type back. Disabled lifts every child sprite to the ForeOverlay layer and fades in a tagged fail
 * background; DisableReturn undoes both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Melsatra;
using DG.Tweening;

using TTB.Views;
using TTB.Business;
using TTB.Managers;

namespace TTB.Views 
{
	public class PlayerView : CharacterView
	{	
		#region Constant
		private const string AnimationSitWorkStr = "SitWork";
		private const string AnimationKneeFailStr = "KneeFail";
		private const string AnimationStandWalkBackStr = "StandWalkBack";
		private const string AnimationStandWalkStr = "StandWalk";
		#endregion

		public UserPlayer UserPlayer;
		public SpriteRenderer FailBackground;
		public PlayerAnimator PlayerAnimator;

		/// <summary>
		/// Head sprite's local position from Init, restored on DisableReturn after Disabled zeroes
		/// it.
		/// </summary>
		private Vector3 _headOrgPosition;
		/// <summary>
		/// Buff effect handle from EffectManager.BuffEffect; 0 means none is tracked.
		/// </summary>
		private int _majorTraderEffectIndex;

		#region Flow
		/// <summary>
		/// Requires a scene object tagged FailBackground that has a SpriteRenderer; if there is
		/// none, FindGameObjectWithTag returns null and the GetComponent call throws.
		/// </summary>
		public void Init(UserPlayer userPlayer)
		{
			UserPlayer = userPlayer;
            FailBackground = GameObject.FindGameObjectWithTag("FailBackground").GetComponent<SpriteRenderer>();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.PlayerCharacterId, OnPlayerCharacterIdChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, string>(UserPlayer, () => UserPlayer.ActionType, OnActionTypeChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.TapCountPerSecond, OnTapCountPerSecondChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.PopEarnCoin, OnPopEarnCoinChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.TriggerMassiveCoin, OnTriggerMassiveCoinChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.TriggerEarnLearning, OnTriggerEarnLearningChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.TriggerPopLearning, OnTriggerPopLearningChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.TriggerPopGem, OnTriggerPopGemChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.TriggerPopToken, OnTriggerPopTokenChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, string>(UserPlayer, () => UserPlayer.TriggerBubbleText, OnTriggerBubbleTextChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, bool>(UserPlayer, () => UserPlayer.WalkUpFlag, OnWalkUpFlagChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, bool>(UserPlayer, () => UserPlayer.TriggerBuff, OnTriggerBuffChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, int>(UserPlayer, () => UserPlayer.ActiveSkillId, OnActiveSkillIdChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayer, bool>(UserPlayer, () => UserPlayer.TriggerEquip, OnEquipChanged));

			// Captured before any handler runs, so it holds the head position from before Disabled
			// can zero it.
			_headOrgPosition = PlayerAnimator.HeadSprite.transform.localPosition;
			OnEquipChanged();
			OnActionTypeChanged();
			OnTriggerBuffChanged();
		}
		#endregion

		#region Events
		public void OnEquipChanged()
		{
			UpdatePlayerWear();
		}

		public override void AssignFacing(Vector3 facing)
		{
			// BgSprite is rotated with the character so both face the same way; _currentFacing
			// records the last facing applied.
			IsoObject.transform.localEulerAngles = facing;
			if(PlayerAnimator.BgSprite != null) PlayerAnimator.BgSprite.transform.localEulerAngles = facing;
			_currentFacing = facing;
		}

		public override void AssignAnimation(CharacterPathObject characterPathObject)
		{
			// Plays on PlayerAnimator rather than the base animator, after taking the iso size
			// from the node's spot and applying its facing.
			IsoObject.Size = characterPathObject.IsoSpot.Size;

			AssignFacing(characterPathObject.Facing);
			PlayerAnimator.Play(characterPathObject.AnimationName);
		}

		/// <summary>
		/// Rebuilds the layer sprites of the SitWork, KneeFail, StandWalkBack and StandWalk
		/// animations from the worn accessory, head, body and fire items, then calls UpdateSprite
		/// so the animator uses them. Walk-back sprites are requested with false as the last
		/// argument and all others with true.
		/// </summary>
		private void UpdatePlayerWear()
		{
			// Sit & KneeFail have same layer order for head, body and accessory.
			var sitAnimInfo = PlayerAnimator.GetAnimationInfo(AnimationSitWorkStr);
			var kneeFailAnimInfo = PlayerAnimator.GetAnimationInfo(AnimationKneeFailStr);
			var standWalkBackAnimInfo = PlayerAnimator.GetAnimationInfo(AnimationStandWalkBackStr);
			var standWalkAnimInfo = PlayerAnimator.GetAnimationInfo(AnimationStandWalkStr);

			var animInfoArr = new [] {sitAnimInfo, kneeFailAnimInfo, standWalkBackAnimInfo, standWalkAnimInfo};

			var accessoryPlayerCustomId = UserService.GetWearedPlayerCustomIdByType(PlayerCustomType.Accessory);
			var headPlayerCustomId = UserService.GetWearedPlayerCustomIdByType(PlayerCustomType.Head);
			var bodyPlayerCustomId = UserService.GetWearedPlayerCustomIdByType(PlayerCustomType.Body);
			var firePlayerCustomId = UserService.GetWearedPlayerCustomIdByType(PlayerCustomType.Fire);

			// Accessory
            sitAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Accessory, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryPlayerCustomId, AnimationInfo.Sit, true)));
            standWalkBackAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Accessory, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryPlayerCustomId, AnimationInfo.Walk, false)));
            standWalkAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Accessory, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryPlayerCustomId, AnimationInfo.Walk, true)));

			// Background
			foreach(var animInfo in animInfoArr)
			{
				if(animInfo != kneeFailAnimInfo) // State Silence don't need background.
				{
                    animInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Background, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(firePlayerCustomId, AnimationInfo.Idle, true)));
				}
			}

			// Head
			sitAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Head, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headPlayerCustomId, AnimationInfo.Sit, true)));
            standWalkBackAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Head, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headPlayerCustomId, AnimationInfo.Walk, false)));
            standWalkAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Head, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headPlayerCustomId, AnimationInfo.Walk, true)));

			// Body
            sitAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Body, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyPlayerCustomId, AnimationInfo.Sit, true)));
			standWalkBackAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Body, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyPlayerCustomId, AnimationInfo.Walk, false)));
			standWalkAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Body, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyPlayerCustomId, AnimationInfo.Walk, true)));
		
			// KneeFail
			kneeFailAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Accessory, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(accessoryPlayerCustomId, AnimationInfo.KneeFail, true)));
			// KneeFail takes its body layer from the body custom id and its head layer from the
			// head custom id, the same pairing as the other animations.
			kneeFailAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Body, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(bodyPlayerCustomId, AnimationInfo.KneeFail, true)));
            kneeFailAnimInfo.AssignSprite(AnimationPartType.Body, AnimationLayerType.Head, GetSpriteArr(UserService.GetPlayerCustomAnimationSpriteName(headPlayerCustomId, AnimationInfo.KneeFail, true)));

			PlayerAnimator.UpdateSprite();
		}

		/// <summary>
		/// Maps each sprite name to a sprite from ViewManager.MapAtlas, index for index; a null
		/// name array yields null.
		/// </summary>
		private Sprite[] GetSpriteArr(string[] spriteStrArr)
		{
			if(spriteStrArr == null) return null;

			var spriteArr = new Sprite[spriteStrArr.Length];
			for(int i = 0; i < spriteStrArr.Length; i++)
			{
				spriteArr[i] = ViewManager.MapAtlas.GetSprite(spriteStrArr[i]);
			}

			return spriteArr;
		}

		public void OnPlayerCharacterIdChanged()
		{
			UpdatePlayerWear();
		}

		/// <summary>
		/// Calls OnTapCountPerSecondChanged first so DisableAnimation reflects the new action type.
		/// It then forces FPSMultiplier back to 1, replacing the tap-based value that call set
		/// until the tap rate next changes.
		/// </summary>
		public void OnActionTypeChanged()
		{
			OnTapCountPerSecondChanged();

			PlayerAnimator.FPSMultiplier = 1;

			switch(UserPlayer.ActionType)
			{
			case UserPlayerActionType.Idle:
				IsoObject.AssignSpot(ViewManager.CharacterListView.PlayerSpot);
				IsoObject.transform.localEulerAngles = Vector3.zero;
				PlayerAnimator.Play(AnimationSitWorkStr);
				break;
			case UserPlayerActionType.DisableTransition:
				BeginCharacterPath(CharacterPathType.DisableTransition, () => {
					UserService.UpdatePlayerAction(UserPlayerActionType.Disabled);
				});
				break;
			case UserPlayerActionType.Disabled:
				IsoObject.AssignSpot(ViewManager.CharacterListView.PlayerDisabledSpot);
				IsoObject.transform.localEulerAngles = Vector3.zero;
				PlayerAnimator.Play(AnimationKneeFailStr);
				PlayerAnimator.BgSprite.gameObject.SetActive(true);

				// Always on top when disabled
				PlayerAnimator.HeadSprite.transform.localPosition = Vector3.zero;
				// Passing true includes inactive children, so sprites enabled later also draw on
				// ForeOverlay.
				foreach(var spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
				{
					spriteRenderer.sortingLayerName = "ForeOverlay";
				}

				SoundManager.Play("sfx_player_silent_moment");
				StartCoroutine("FailBackgroundFade", true);
				break;
			case UserPlayerActionType.DisableReturn:
                SoundManager.PlayMusic("background_music");

            	// Undoes the Disabled changes before walking back: hides BgSprite, restores the
            	// head position and returns all child renderers to Default. The model returns to
            	// Idle only when the walk completes.
            	PlayerAnimator.BgSprite.gameObject.SetActive(false);

            	// Back To normal
                PlayerAnimator.HeadSprite.transform.localPosition = _headOrgPosition;
				foreach(var spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
				{
					spriteRenderer.sortingLayerName = "Default";
				}

				BeginCharacterPath(CharacterPathType.DisableReturn, () => {
					UserService.UpdatePlayerAction(UserPlayerActionType.Idle);
				});
				StartCoroutine("FailBackgroundFade", false);
				break;
			}
		}
		/// <summary>
		/// Maps taps per second to animation speed. At 10 or more, BgSprite is shown and
		/// FPSMultiplier is 24 from 24 taps, 16 from 16 to 23, and 8 from 10 to 15. Below 10,
		/// BgSprite is hidden and the multiplier is 4 from 6 to 9, 2 from 3 to 5, and 1 otherwise.
		/// For example, 12 taps gives 8 with the background on.
		/// </summary>
		public void OnTapCountPerSecondChanged()
		{
			// Animation freezes only with zero taps while Idle; any other action keeps it running
			// at zero taps.
			PlayerAnimator.DisableAnimation = UserPlayer.TapCountPerSecond == 0 && UserPlayer.ActionType == UserPlayerActionType.Idle;

			if(UserPlayer.TapCountPerSecond >= 10)
			{
				if(!PlayerAnimator.BgSprite.gameObject.activeSelf) PlayerAnimator.BgSprite.gameObject.SetActive(true);
				PlayerAnimator.FPSMultiplier = UserPlayer.TapCountPerSecond >= 24 ? 24 :
										 UserPlayer.TapCountPerSecond >= 16 ? 16 : 8;
			}
			else
			{
				if(PlayerAnimator.BgSprite.gameObject.activeSelf) PlayerAnimator.BgSprite.gameObject.SetActive(false);
				PlayerAnimator.FPSMultiplier = UserPlayer.TapCountPerSecond >= 6 ? 4 :
										 UserPlayer.TapCountPerSecond >= 3 ? 2 : 1;
			}
		}
		public void OnPopEarnCoinChanged()
		{
			// The amount is captured now, so the coin credited when the pop effect completes
			// equals the amount shown.
			long amount = UserService.UserPlayer.PopEarnCoin;
			EffectManager.PopCoinEffect(GetCharacterPosition(), amount, () => {
					
				// Earn Coin
          		UserService.EarnCoin(amount, true); // Not update user stats for pop effect
        	});
		}
		public void OnTriggerMassiveCoinChanged()
		{
			EffectManager.MassiveCoinEffect();
		}
		public void OnTriggerEarnLearningChanged()
		{
			EffectManager.EarnLearningEffect(GetCharacterPosition());
		}
		public void OnTriggerPopLearningChanged()
		{
			// Zero or negative values start no effect and credit nothing.
			if(UserService.UserPlayer.TriggerPopLearning > 0)
			{
				var gainLearningAmount = UserService.UserPlayer.TriggerPopLearning;
				EffectManager.PopLearningEffect(GetCharacterPosition(), gainLearningAmount, () => UserService.EarnLearning(gainLearningAmount));
			}
		}
		public void OnTriggerPopGemChanged()
		{
			// The captured amount is credited through EarnGem when the pop effect completes.
			var gainGemAmount = UserService.UserPlayer.TriggerPopGem;
			EffectManager.PopGemEffect(GetCharacterPosition(), gainGemAmount, () => UserService.EarnGem(gainGemAmount));
		}
		public void OnTriggerPopTokenChanged()
		{
			// Same pattern as gems: the amount read now is credited through EarnToken when the
			// effect completes.
			var gainTokenAmount = UserService.UserPlayer.TriggerPopToken;
			EffectManager.PopTokenEffect(GetCharacterPosition(), gainTokenAmount, () => UserService.EarnToken(gainTokenAmount));
		}
		public void OnTriggerBubbleTextChanged()
		{
			EffectManager.BubbleTextEffect(GetCharacterPosition(), UserPlayer.TriggerBubbleText);
		}
		public void OnWalkUpFlagChanged()
		{
			// The wake-up bubble shows only when the flag is true and traders are not set to never
			// sleep.
			if(!UserService.TraderNeverSleep && UserPlayer.WalkUpFlag)
			{
				EffectManager.BubbleTextEffect(GetCharacterPosition(), UserService.GetTranslatedNewMessage("UI_Player_WakeUp"));
			}
		}
		public void OnTriggerBuffChanged()
		{
			// A buff effect starts at the player spot only while the MaxBuffAmount skill is
			// active, lasting the skill's remaining time. Its end callback resets the stored
			// handle to 0.
			if(UserService.IsUserSkillActive((int)SkillNameType.MaxBuffAmount))
			{
				_majorTraderEffectIndex = EffectManager.BuffEffect(ViewManager.CharacterListView.PlayerSpot.transform.position, UserService.GetUserSkillActionRemainTime((int)SkillNameType.MaxBuffAmount), 
                                    () => _majorTraderEffectIndex = 0);
			}
		}
		/// <summary>
		/// Removes any tracked buff effect, then re-creates it at the current PlayerSpot position
		/// if the skill is still active.
		/// </summary>
		public void OnChangeMap()
		{
			if(_majorTraderEffectIndex > 0)
			{
				EffectManager.RemoveBuffEffect(_majorTraderEffectIndex, true);
				_majorTraderEffectIndex = 0;
			}
			OnTriggerBuffChanged();
		}
		public void OnActiveSkillIdChanged()
		{
			// Shows the skill's bubble text and its effect at the player, both keyed by
			// ActiveSkillId.
			var text = SkillBubbleText.GetSkillBubbleText(UserPlayer.ActiveSkillId);
			EffectManager.SkillBubbleEffect(GetCharacterPosition(), UserPlayer.ActiveSkillId, text);
			EffectManager.SkillEffect(GetCharacterPosition(), UserPlayer.ActiveSkillId);
		}
		#endregion

		private Vector3 GetCharacterPosition()
		{
			return PlayerAnimator.transform.position;
		}
		/// <summary>
		/// The break makes the loop run once: three 0.02-second fades half a second apart, ending
		/// at alpha 0.75 when fading in and 0 when fading out.
		/// </summary>
		private IEnumerator FailBackgroundFade(bool fadeIn)
		{
			while(true)
			{
				FailBackground.DOFade(fadeIn ? SPEED_MULTIPLIER : 0.5f, 0.02f);
				yield return new WaitForSeconds(0.5f);

				FailBackground.DOFade(fadeIn ? 0.5f : SPEED_MULTIPLIER, 0.02f);
				yield return new WaitForSeconds(0.5f);

				FailBackground.DOFade(fadeIn ? 0.75f : 0f, 0.02f);
				
				break;
			}
		}

		/// <summary>
		/// Unity calls this with false on resume; unless the player is Disabled, all child
		/// renderers return to Default and the fail background fades to transparent.
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			if(!pause && UserPlayer.ActionType != UserPlayerActionType.Disabled)
			{
				foreach(var spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
				{
					spriteRenderer.sortingLayerName = "Default";
				}

				FailBackground.DOFade(0, 0.01f);
			}
		}
	}
}
