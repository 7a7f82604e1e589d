/*
 * Binds one trader spot to an on-screen character. Init seats it, and Resubscribe hooks
 * property-change callbacks on the spot and on its current trader, so visibility, animation,
 * effects and walking follow the model. OnActionTypeChanged is the central switch: it maps each
 * action string to a seat animation or a path walk, and each walk's completion callback reports
 * arrival back to UserService. Odd spot numbers face right with the front animation tags, and even
 * ones face left with the _BACK tags. Subscriptions are held through AddDisposable and
 * ClearDisposables, and they are rebuilt whenever the spot's trader id changes.
 */
using System.Linq;
using Melsatra;
using TTB.Business;
using TTB.Managers;
using UnityEngine;

namespace TTB.Views
{
	public class TraderView : CharacterView
	{
		private IsoSortingManager _IsoSortingManager;

		public UserTraderSpot     UserTraderSpot;
		public UserTrader         UserTrader;
		public IsoSpot            SeatSpot;
		public GameObject         BuffIcon;
		/// <summary>
		/// True while a bubble text effect from OnTriggerBubbleTextChanged is on screen.
		/// OnActionTypeChanged uses it to hold back buy and sell transitions.
		/// </summary>
		private bool              _hasBubble;
		/// <summary>
		/// Handle returned by EffectManager.BuffEffect for skill 108, or 0 when no such effect is
		/// live. The effect's completion callback and RemoveBuffEffect both reset it.
		/// </summary>
		private int               _motivationalSpeechIndex;
		/// <summary>
		/// Same as _motivationalSpeechIndex, but for the skill 110 buff effect.
		/// </summary>
		private int               _inspirationalLeadershipIndex;

		/// <summary>
		/// Resolved through SC.Resolve on first read and cached. A null result is tried again on
		/// the next read.
		/// </summary>
		public IsoSortingManager IsoSortingManager
		{
			get
			{
				if (_IsoSortingManager == null)
				{
					_IsoSortingManager = SC.Resolve<IsoSortingManager>();
				}

				return _IsoSortingManager;
			}
		}

		/// <summary>
		/// Must be called before the other members, which read UserTraderSpot and SeatSpot without
		/// null checks. It places the character first, then wires all subscriptions.
		/// </summary>
		public void Init(UserTraderSpot userTraderSpot, IsoSpot seatSpot)
		{
			UserTraderSpot = userTraderSpot;
			SeatSpot = seatSpot;

			UpdateSpotPositionAndFace();

			Resubscribe();
		}

		public void UpdateSpotPositionAndFace()
		{
			this.IsoObject.AssignSpot(SeatSpot);
			// The parity of the spot number picks the side: spot 3 gives 3 % 2 == 1 and faces
			// right, while spot 4 faces left. A negative odd spot gives -1 in C# and also faces
			// left.
			if (UserTraderSpot.Spot % 2 == 1)
			{
				AssignFacing(FACE_RIGHT);
			}
			else
			{
				AssignFacing(FACE_LEFT);
			}
		}

		/// <summary>
		/// Rebuilds every subscription for the current spot and trader. It runs again from
		/// OnUserTraderIdChanged whenever the spot's trader id changes.
		/// </summary>
		public void Resubscribe()
		{
			// Clearing first stops repeated calls from stacking duplicate handlers on the same
			// spot or trader.
			ClearDisposables();

			AddDisposable(PropertyWeakSubscription.Subscribe<UserTraderSpot, int>(UserTraderSpot, () => UserTraderSpot.UserTraderId, OnUserTraderIdChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserTraderSpot, bool>(UserTraderSpot, () => UserTraderSpot.Show, OnShowChanged));
			AddDisposable(PropertyWeakSubscription.Subscribe<UserTraderSpot, bool>(UserTraderSpot, () => UserTraderSpot.TriggerBuff, OnTriggerBuffChanged));
			
			// Trader-level subscriptions and animator setup happen only when the spot currently
			// holds a trader.
			UserTrader = UserTraderSpot.UserTrader;
			if (UserTrader != null)
			{
				// Speed Books Usage Effect - Скорость задач
				if ((UserTrader.TraderSkill != null) && (UserTrader.TraderSkill.SkillId == 212))
				{
					// The float cast keeps the percentage fractional: an Amount of 25 gives 1 + 25
					// / 100 = 1.25, so animations run 25% faster.
					this.CharacterAnimator.FPSMultiplier = 1f + ((float)UserTrader.TraderSkill.Amount) / 100.0f;
				}
				else
				{
					// Reset to 1 so that a speed-up from a previous trader on this reused view
					// does not carry over.
					this.CharacterAnimator.FPSMultiplier = 1.0f;
				}
				
				MovementSpeed = UserTrader.Trader.MovementSpeed;

				this.CharacterAnimator.AssignCharacter(UserTrader.TraderId, UserTrader.Trader.Body);

				AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, string>(UserTrader, () => UserTrader.ActionType, OnActionTypeChanged));
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, int>(UserTrader, () => UserTrader.TriggerEarnCoin, OnTriggerEarnCoinChanged));
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, int>(UserTrader, () => UserTrader.TriggerEarnLearning, OnTriggerEarnLearningChanged));
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, int>(UserTrader, () => UserTrader.TriggerPopLearning, OnTriggerPopLearningChanged));
				AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, string>(UserTrader, () => UserTrader.TriggerBubbleText, OnTriggerBubbleTextChanged));

				// Shows buffs that are already active for the new trader at once, instead of
				// waiting for the next TriggerBuff change.
				OnTriggerBuffChanged();
			}

			// Runs even with no trader so that the object gets hidden. With a trader, it also
			// replays the current action.
			OnShowChanged();
		}

		public void OnUserTraderIdChanged()
		{
			UserTrader = UserTraderSpot.UserTrader;

			Resubscribe();

			this.IsoObject.Size = SeatSpot.Size;
			IsoSortingManager.UpdateIsoObjectList();
		}

		public void OnShowChanged()
		{
			// The object is active only when there is a trader and Show is set, but the animator
			// follows Show alone. OnActionTypeChanged returns early whenever the animator is
			// disabled.
			gameObject.SetActive(UserTrader != null && UserTraderSpot.Show);
			this.CharacterAnimator.enabled = UserTraderSpot.Show;

			if (UserTrader != null)
			{
				// Replaying the current action restores the right animation or path once the
				// character is visible again.
				OnActionTypeChanged();
			}

			this.IsoObject.Size = SeatSpot.Size;
			IsoSortingManager.UpdateIsoObjectList();
			IsoSortingManager.TopoSort();
		}

		public void OnTriggerBuffChanged()
		{
			// Buff effects are spawned only while the spot is shown and holds a trader, so hidden
			// or empty spots get none.
			if (UserTraderSpot.Show && UserTrader != null)
			{
				if (UserService.IsUserSkillActive(108))
				{
					// The effect sits at the seat and lasts for the skill's remaining time. Its
					// completion callback zeroes the stored handle, so RemoveBuffEffect later
					// skips an effect that has already ended.
					_motivationalSpeechIndex = EffectManager.BuffEffect(SeatSpot.transform.position, UserService.GetUserSkillActionRemainTime(108), delegate ()
					{
						_motivationalSpeechIndex = 0;
					});
				}

				if (UserService.IsUserSkillActive(110))
				{
					// This call passes the skill id 110 to BuffEffect, unlike the 108 call above.
					_inspirationalLeadershipIndex = EffectManager.BuffEffect(110, SeatSpot.transform.position, UserService.GetUserSkillActionRemainTime(110), delegate ()
					{
						_inspirationalLeadershipIndex = 0;
					});
				}
			}
		}

		public void RemoveBuffEffect()
		{
			// A handle above 0 marks a live effect. Zeroing it after removal makes a second call
			// do nothing.
			if (_motivationalSpeechIndex > 0)
			{
				EffectManager.RemoveBuffEffect(_motivationalSpeechIndex, true);
				_motivationalSpeechIndex = 0;
			}

			if (_inspirationalLeadershipIndex > 0)
			{
				EffectManager.RemoveBuffEffect(_inspirationalLeadershipIndex, true);
				_inspirationalLeadershipIndex = 0;
			}
		}

		public void OnActionTypeChanged()
		{
			// Nothing plays while the animator is disabled or no trader is set. OnShowChanged
			// calls this method again once the spot is shown.
			if (this.CharacterAnimator.enabled == false || UserTrader == null)
			{
				return;
			}

			if (_hasBubble)
			{
				// A buy or sell walk is not started while a bubble is up. Instead the flag is
				// cleared and the method retries after 2 seconds through Unity's Invoke, which
				// looks the method up by this name string, so a rename must update the string too.
				// The retry re-reads ActionType, so a newer action wins.
				if (UserTrader.ActionType == "BuyTransition" || UserTrader.ActionType == "SellTransition")
				{
					_hasBubble = false;
					this.Invoke("OnActionTypeChanged", 2.0f);
					return;
				}
			}

			// Each ActionType string maps to a seat animation or a path walk, and an unlisted
			// string does nothing.
			switch (UserTrader.ActionType)
			{
				case "Idle":
				{
					// Idle seats and faces the character again, which moves it back from wherever
					// a finished path left it.
					this.IsoObject.AssignSpot(SeatSpot);
					if (UserTraderSpot.Spot % 2 == 1)
					{
						AssignFacing(FACE_RIGHT);
						this.CharacterAnimator.Play(TAG_SIT_WORK, true);
					}
					else
					{
						AssignFacing(FACE_LEFT);
						this.CharacterAnimator.Play(TAG_SIT_WORK_BACK, true);
					}
				}
				break;
				case "IdleFrenzy":
				{
					// Unlike Idle, this keeps the current spot and facing and changes only the
					// animation.
					SoundManager.Play("sfx_trader_frenzy");
					
					if (UserTraderSpot.Spot % 2 == 1)
					{
						this.CharacterAnimator.Play(TAG_SIT_SPEED_UP, true);
					}
					else
					{
						this.CharacterAnimator.Play(TAG_SIT_SPEED_UP_BACK, true);
					}
				}
				break;
				case "IdleStop":
				{
					if (UserTraderSpot.Spot % 2 == 1)
					{
						// Random.value lies in [0, 1], so the yawn plays with a chance of about
						// SPEED_MULTIPLIER when that value is in range. For example, 0.3 yawns
						// roughly 3 times in 10.
						if (UnityEngine.Random.value <= SPEED_MULTIPLIER)
						{
							this.CharacterAnimator.Play(TAG_SIT_YAWN, true);
						}
						else
						{
							this.CharacterAnimator.Play(TAG_SIT, true);
						}
					}
					else
					{
						if (UnityEngine.Random.value <= SPEED_MULTIPLIER)
						{
							this.CharacterAnimator.Play(TAG_SIT_YAWN_BACK, true);
						}
						else
						{
							this.CharacterAnimator.Play(TAG_SIT_BACK, true);
						}
					}
				}
				break;
				case "IdleSleep":
				{
					if (UserTraderSpot.Spot % 2 == 1)
					{
						this.CharacterAnimator.Play(TAG_SIT_SLEEP, true);
					}
					else
					{
						this.CharacterAnimator.Play(TAG_SIT_SLEEP_BACK, true);
					}
				}
				break;
				case "IdleAwake":
				{
					if (UserTraderSpot.Spot % 2 == 1)
					{
						this.CharacterAnimator.Play(TAG_SIT_YAWN, true);
					}
					else
					{
						this.CharacterAnimator.Play(TAG_SIT_YAWN_BACK, true);
					}
				}
				break;
				case "Disabled":
				{
					SoundManager.Play("sfx_trader_cry");
					
					if (UserTraderSpot.Spot % 2 == 1)
					{
						this.IsoObject.AssignSpot(SeatSpot);
						AssignFacing(FACE_RIGHT);
						this.CharacterAnimator.Play(TAG_SIT_FAIL, true);
					}
					else
					{
						this.IsoObject.AssignSpot(SeatSpot);
						AssignFacing(FACE_LEFT);
						this.CharacterAnimator.Play(TAG_SIT_FAIL_BACK, true);
					}
				}
				break;
				case "PoliceActive":
				{
					if (UserTraderSpot.Spot % 2 == 1)
					{
						this.IsoObject.AssignSpot(SeatSpot);
						AssignFacing(FACE_RIGHT);
						this.CharacterAnimator.Play(TAG_SIT_AFRAID, true);
					}
					else
					{
						this.IsoObject.AssignSpot(SeatSpot);
						AssignFacing(FACE_LEFT);
						this.CharacterAnimator.Play(TAG_SIT_AFRAID_BACK, true);
					}
				}
				break;
				case "PoliceSuccess":
				{
					SoundManager.Play("sfx_police_success");
					
					if (UserTraderSpot.Spot % 2 == 1)
					{
						this.CharacterAnimator.Play(TAG_SIT, true);
					}
					else
					{
						this.CharacterAnimator.Play(TAG_SIT_BACK, true);
					}
					//Win!!
					EffectManager.BubbleTextEffect(
						this.CharacterAnimator.transform.position,
						UserService.GetTranslatedNewMessage(
							UserService.GetBubbleText("TraderPoliceSuccess", "Trader", UserTrader.TraderId).BubbleTextKey),
						delegate ()
						{
							// Equal Justice
							var popGem = UserTrader.Trader.TraderGrade == "Normal"
								? UserService.GeneralConfig.PoliceSuccessNormalRewardGem
								: UserService.GeneralConfig.PoliceSuccessPremiumRewardGem;

							// The reward is chosen when the bubble finishes, using UserTrader as
							// it is at that moment. Grade Normal takes the normal gem amount and
							// any other grade takes the premium one. Gems are credited only when
							// the pop effect's callback runs.
							EffectManager.PopGemEffect(this.CharacterAnimator.transform.position, popGem, delegate ()
							{
								UserService.EarnGem(popGem);
							});
						});
				}
				break;
				case "BuyTransition":
				{
					// Sorting happens before the walk starts. On arrival, TraderArriveBuy reports
					// the trader to UserService.
					IsoSortingManager.TopoSort();
					UserService.UpdateShouldTopoSort();

					BeginCharacterPath(CharacterPathType.BuyRecommend, delegate ()
					{
						UserService.TraderArriveBuy(UserTrader);
						UserService.UpdateShouldTopoSort();
					});
				}
				break;
				case "BuyRecommend":
				{
					// Snaps straight to the last node of the BuyRecommend path without walking, so
					// that path must hold at least one node or Last throws.
					this.IsoObject.AssignSpot(CharacterPath[CharacterPathType.BuyRecommend].Last().IsoSpot);
					AssignFacing(CharacterPath[CharacterPathType.BuyRecommend].Last().Facing);
					this.CharacterAnimator.Play(CharacterPath[CharacterPathType.BuyRecommend].Last().AnimationName, true);
				}
				break;
				case "SellTransition":
				{
					IsoSortingManager.TopoSort();
					UserService.UpdateShouldTopoSort();

					BeginCharacterPath(CharacterPathType.SellRecommend, delegate ()
					{
						UserService.TraderArriveSell(UserTrader);
						UserService.UpdateShouldTopoSort();
					});
				}
				break;
				case "SellRecommend":
				{
					this.IsoObject.AssignSpot(CharacterPath[CharacterPathType.SellRecommend].Last().IsoSpot);
					AssignFacing(CharacterPath[CharacterPathType.SellRecommend].Last().Facing);
					this.CharacterAnimator.Play(CharacterPath[CharacterPathType.SellRecommend].Last().AnimationName, true);
				}
				break;
				case "BuyReturn":
				case "BuyReturnFail":
				{
					UserService.UpdateShouldTopoSort();

					// Walk tags on the shared path nodes are rewritten in place, so the change
					// persists. A fail return swaps TAG_STAND_WALK to TAG_STAND_WALK_FAIL and the
					// back tag likewise, and a later plain return swaps them back. Other tags are
					// left as they are.
					foreach (var o in CharacterPath[CharacterPathType.BuyReturn])
					{
						if (UserTrader.ActionType == "BuyReturnFail")
						{
							if (o.AnimationName.Equals(TAG_STAND_WALK))
							{
								o.AnimationName = TAG_STAND_WALK_FAIL;
							}
							else if (o.AnimationName.Equals(TAG_STAND_WALK_BACK))
							{
								o.AnimationName = TAG_STAND_WALK_BACK_FAIL;
							}
						}
						else
						{
							if (o.AnimationName.Equals(TAG_STAND_WALK_FAIL))
							{
								o.AnimationName = TAG_STAND_WALK;
							}
							else if (o.AnimationName.Equals(TAG_STAND_WALK_BACK_FAIL))
							{
								o.AnimationName = TAG_STAND_WALK_BACK;
							}
						}
					}

					// On arrival the trader is reported back at its seat and the draw order is
					// sorted again.
					BeginCharacterPath(CharacterPathType.BuyReturn, delegate ()
					{
						UserService.TraderArriveSeat(UserTrader);
						IsoSortingManager.TopoSort();
						UserService.UpdateShouldTopoSort();
					});
				}
				break;
				case "SellReturn":
				case "SellReturnFail":
				{
					UserService.UpdateShouldTopoSort();

					// Mirrors the buy return, but on the SellReturn path.
					foreach (var o in CharacterPath[CharacterPathType.SellReturn])
					{
						if (UserTrader.ActionType == "SellReturnFail")
						{
							if (o.AnimationName.Equals(TAG_STAND_WALK))
							{
								o.AnimationName = TAG_STAND_WALK_FAIL;
							}
							else if (o.AnimationName.Equals(TAG_STAND_WALK_BACK))
							{
								o.AnimationName = TAG_STAND_WALK_BACK_FAIL;
							}
						}
						else
						{
							if (o.AnimationName.Equals(TAG_STAND_WALK_FAIL))
							{
								o.AnimationName = TAG_STAND_WALK;
							}
							else if (o.AnimationName.Equals(TAG_STAND_WALK_BACK_FAIL))
							{
								o.AnimationName = TAG_STAND_WALK_BACK;
							}
						}
					}
					
					BeginCharacterPath(CharacterPathType.SellReturn, delegate ()
					{
						UserService.TraderArriveSeat(UserTrader);
						IsoSortingManager.TopoSort();
						UserService.UpdateShouldTopoSort();
					});
				}
				break;
				case "JailTransition":
				{
					// The character is placed at the first node of the leave path, and the walk
					// along it begins only after the bubble text ends.
					this.IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveTransition].First().IsoSpot);
					AssignFacing(CharacterPath[CharacterPathType.LeaveTransition].First().Facing);
					this.CharacterAnimator.Play(TAG_STAND_STILL_AFRAID, true);

					//Failed.. Go Jail... T.T
					EffectManager.BubbleTextEffect(
						this.CharacterAnimator.transform.position,
						UserService.GetTranslatedNewMessage(
							 UserService.GetBubbleText("TraderPoliceFail", "Trader", UserTrader.TraderId).BubbleTextKey),
						delegate ()
						{
							UserService.UpdateShouldTopoSort();

							BeginCharacterPath(CharacterPathType.LeaveTransition, delegate ()
							{
								// Dismissal runs at the end of the walk and uses UserTrader as it
								// is at that moment.
								UserService.DismissUserTrader(UserTrader, true);

								IsoSortingManager.TopoSort();
								UserService.UpdateShouldTopoSort();
							});
						});
				}
				break;
			}
		}

		/// <summary>
		/// The coin and learning trigger handlers only play an effect at the character and read no
		/// trigger value.
		/// </summary>
		public void OnTriggerEarnCoinChanged()
		{
			EffectManager.EarnCoinEffect(this.CharacterAnimator.transform.position);
		}

		public void OnTriggerEarnLearningChanged()
		{
			EffectManager.EarnLearningEffect(this.CharacterAnimator.transform.position);
		}

		public void OnTriggerPopLearningChanged()
		{
			// The credit uses the TriggerPopLearning value read when the effect starts.
			var popLearning = UserTrader.TriggerPopLearning;
			// Learning is credited only when the pop effect's callback runs.
			EffectManager.PopLearningEffect(this.CharacterAnimator.transform.position, popLearning,
				delegate ()
				{
					UserService.EarnLearning(popLearning);
				});
		}

		public void OnTriggerBubbleTextChanged()
		{
			// The flag stays set for the life of the bubble and is cleared by the bubble's
			// completion callback, which is what lets OnActionTypeChanged defer walks.
			AssignHasBubble(true);
			EffectManager.BubbleTextEffect(this.CharacterAnimator.transform.position, UserTrader.TriggerBubbleText,
				delegate ()
				{
				AssignHasBubble(false);
			});
		}

		public void AssignHasBubble(bool flag)
		{
			_hasBubble = flag;
		}

		/// <summary>
		/// Moves the meeting point for buy and sell. The last node of each recommend path and the
		/// first node of the matching return path get the same spot, so the walk back starts where
		/// the walk out ended. Pushed spots use StandIdle with (0, 180, 0) for buy and (0, 0, 0)
		/// for sell, while normal spots use StandIdleBack with (0, 180, 0) for both.
		/// </summary>
		public void AssignPushedSpot(bool flag)
		{
			if (flag)
			{
				// AssignPushed
				CharacterPath[CharacterPathType.BuyRecommend].Last().Update(ViewManager.CharacterListView.PushedBuySpot, "StandIdle", new Vector3(0, 180, 0));
				CharacterPath[CharacterPathType.BuyReturn].First().IsoSpot = ViewManager.CharacterListView.PushedBuySpot;

				CharacterPath[CharacterPathType.SellRecommend].Last().Update(ViewManager.CharacterListView.PushedSellSpot, "StandIdle", new Vector3(0, 0, 0));
				CharacterPath[CharacterPathType.SellReturn].First().IsoSpot = ViewManager.CharacterListView.PushedSellSpot;
			}
			else
			{
				// Pop
				CharacterPath[CharacterPathType.BuyRecommend].Last().Update(ViewManager.CharacterListView.BuySpot, "StandIdleBack", new Vector3(0, 180, 0));
				CharacterPath[CharacterPathType.BuyReturn].First().IsoSpot = ViewManager.CharacterListView.BuySpot;

				CharacterPath[CharacterPathType.SellRecommend].Last().Update(ViewManager.CharacterListView.SellSpot, "StandIdleBack", new Vector3(0, 180, 0));
				CharacterPath[CharacterPathType.SellReturn].First().IsoSpot = ViewManager.CharacterListView.SellSpot;
			}
		}

		/// <summary>
		/// Only a trader waiting at a buy or sell recommend spot moves. For buy, the result of
		/// GetUserTraderInvestment must also have a RemainTime above 1, so at 1 or below the trader
		/// stays put. These walks start with no arrival callback.
		/// </summary>
		public void TriggerPushedSpot(bool flag)
		{
			if (UserTrader == null)
			{
				return;
			}

			if (UserTrader.ActionType == "BuyRecommend")
			{
				var pendingConstructionFood  = UserService.GetUserTraderInvestment(UserTrader);
				if (pendingConstructionFood.RemainTime > 1)
				{
					if (flag)
					{
						BeginCharacterPath(CharacterPathType.PushedBuy, null);
					}
					else
					{
						BeginCharacterPath(CharacterPathType.PushedBuyReturn, null);
					}
				}
			}
			else if (UserTrader.ActionType == "SellRecommend")
			{
				if (flag)
				{
					BeginCharacterPath(CharacterPathType.PushedSell, null);
				}
				else
				{
					BeginCharacterPath(CharacterPathType.PushedSellReturn, null);
				}
			}
		}
	}
}
