/*
 * Drives the police character's position, facing and animation from the ActionType string of a
 * UserPolice record. Init subscribes to ActionType changes and then applies the current value
 * once. OnActionTypeChanged either parks the character at the first spot of the path it will take
 * next, or starts a path whose completion callback asks UserService for the next action. MovePath
 * overrides the base walk to step through path nodes on fixed updates. When it reaches TriggerSpot
 * during ComeTransition, it rejects any pending buy recommendation.
 */
namespace TTB.Views
{
    using System.Collections;
    using System.Collections.Generic;
    using Melsatra;
    using TTB.Business;
    using UnityEngine;


    public class PoliceView : CharacterView
    {
        public UserPolice UserPolice = null;
        /// <summary>
        /// MovePath compares this spot's position with each walked node it reaches, to decide when
        /// to reject the pending buy recommendation.
        /// </summary>
        public IsoSpot TriggerSpot = null;

        /// <summary>
        /// View初期化
        /// </summary>
        /// <param name="userPolice">"UserPolice"情報</param>
        /// <param name="triggerSpot">トリガー地点</param>
        public void Init(UserPolice userPolice, IsoSpot triggerSpot)
        {
            UserPolice = userPolice;
            TriggerSpot = triggerSpot;
            // The body argument is empty here, whereas RecommendTraderView passes the trader's
            // Body value.
            CharacterAnimator.AssignCharacter(userPolice.UserPoliceId, string.Empty);

            // 購読登録
            AddDisposable(PropertyWeakSubscription.Subscribe(
                    UserPolice,
                    () => UserPolice.ActionType,
                    OnActionTypeChanged
                ));

            // 初回処理
            OnActionTypeChanged();
        }

        /// <summary>
        /// ActionType変化通知
        /// </summary>
        public void OnActionTypeChanged()
        {
            // Resting states snap to the first spot of the path their next transition starts from,
            // so the later walk begins where the character already stands. Transition states start
            // that path and, when it ends, request the next state: StandbyComeTransition leads to
            // Standby, ComeTransition to Active, and the leave transitions to Cooldown. Any other
            // value changes nothing here except the sort flag below.
            switch (UserPolice.ActionType)
            {
                case "Cooldown":
                    {
                        IsoObject.AssignSpot(CharacterPath[CharacterPathType.StandbyComeTransition][0].IsoSpot);
                        // A Y rotation of 180 degrees pairs with the back-facing idle animation
                        // used in every resting state.
                        IsoObject.transform.localEulerAngles = new UnityEngine.Vector3(0, 180, 0);
                        CharacterAnimator.Play("StandIdleBack");
                        break;
                    }
                case "StandbyComeTransition":
                    {
                        BeginCharacterPath(CharacterPathType.StandbyComeTransition, () =>
                            {
                                UserService.UpdatePoliceAction("Standby");
                            });
                        break;
                    }
                case "Standby":
                    {
                        IsoObject.AssignSpot(CharacterPath[CharacterPathType.StandbyLeaveTransition][0].IsoSpot);
                        IsoObject.transform.localEulerAngles = new UnityEngine.Vector3(0, 180, 0);
                        CharacterAnimator.Play("StandIdleBack");
                        break;
                    }
                case "StandbyLeaveTransition":
                    {
                        BeginCharacterPath(CharacterPathType.StandbyLeaveTransition, () =>
                            {
                                UserService.UpdatePoliceAction("Cooldown");
                            });
                        break;
                    }
                case "ComeTransition":
                    {
                        BeginCharacterPath(CharacterPathType.ComeTransition, () =>
                            {
                                UserService.UpdatePoliceAction("Active");
                            });
                        break;
                    }
                case "Active":
                case "BribeSuccess":
                case "BribeFail":
                    {
                        IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveTransition][0].IsoSpot);
                        IsoObject.transform.localEulerAngles = new UnityEngine.Vector3(0, 180, 0);
                        CharacterAnimator.Play("StandIdleBack");
                        break;
                    }
                case "LeaveTransition":
                    {
                        // With a trader attached, the police waits at the start of the with-trader
                        // path facing that node's direction. Invoke then calls LeaveWithTrader by
                        // its string name after 2 seconds, so renaming that method silently breaks
                        // this step.
                        if (UserPolice.TraderId > 0)
                        {
                            IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveWithTraderTransition][0].IsoSpot);
                            AssignFacing(CharacterPath[CharacterPathType.LeaveWithTraderTransition][0].Facing);
                            CharacterAnimator.Play("StandIdle");
                            Invoke("LeaveWithTrader", 2.0f);
                        }
                        else
                        {
                            BeginCharacterPath(CharacterPathType.LeaveTransition, () =>
                                {
                                    UserService.UpdatePoliceAction("Cooldown");
                                });
                        }

                        break;
                    }
            }

            // TopoSortフラグ更新
            UserService.UpdateShouldTopoSort();
        }

        /// <summary>
        /// 居なくなる処理
        /// </summary>
        public void LeaveWithTrader()
        {
            // Runs only as the delayed follow-up from the LeaveTransition case, and ends in
            // Cooldown just like the path without a trader.
            BeginCharacterPath(CharacterPathType.LeaveWithTraderTransition, () =>
                {
                    UserService.UpdatePoliceAction("Cooldown");
                });
        }

        /// <summary>
        /// Expects at least one node, because pathList[0] is read before the loop. Teleport nodes
        /// snap into place and then wait one fixed update, while other nodes are walked by
        /// interpolation. The callback runs only after the last node is handled.
        /// </summary>
        public override IEnumerator MovePath(List<CharacterPathObject> pathList, Callback callback = null)
        {
            int index = 0;

            // 現在Objectの位置取得
            Vector3 prevPosition = IsoObject.Position;

            CharacterPathObject node = pathList[index];

            while (index < pathList.Count)
            {
                if (node.Teleport)
                {
                    IsoObject.Position = node.IsoSpot.Position;
                    AssignAnimation(node);
                    index++;

                    if (index < pathList.Count)
                    {
                        prevPosition = node.IsoSpot.Position;
                        node = pathList[index];
                        yield return new WaitForFixedUpdate();
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                        yield break;
                    }
                    continue;
                }

                // Step is the fraction of the segment covered per fixed tick, so speed stays
                // constant whatever the segment length. With speed times multiplier of 2, a 4-unit
                // segment and a 0.02 s tick, step is 0.01 and the walk takes about 100 ticks. A
                // zero-length segment with positive speed gives an infinite step and finishes in
                // one tick.
                float step = MovementSpeed * SPEED_MULTIPLIER / (node.IsoSpot.Position - prevPosition).magnitude * Time.fixedDeltaTime;
                float t = 0f;

                // t overshoots 1 on the last tick, but Vector3.Lerp clamps t, so the object ends
                // exactly on the node.
                while (t <= 1f)
                {
                    t += step;
                    IsoObject.Position = Vector3.Lerp(prevPosition, node.IsoSpot.Position, t);
                    yield return new WaitForFixedUpdate();
                }

                // トリガー地点到着時に購入提案を却下
                if (node.IsoSpot.Position == TriggerSpot.Position
                    && UserService.UserData.BuyRecommendInvestment != null
                    && UserPolice.ActionType == "ComeTransition")
                {
                    // This check uses Unity's approximate Vector3 equality. It runs only for
                    // walked nodes, never for teleport nodes, and only while ActionType is still
                    // ComeTransition.
                    UserService.RejectBuyTraderInvestment(UserService.UserData.BuyRecommendInvestment, false);
                }

                // A walked node's animation is applied only once the character has arrived at it.
                AssignAnimation(node);

                index++;

                if (index < pathList.Count)
                {
                    prevPosition = node.IsoSpot.Position;
                    node = pathList[index];
                }
                else
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    yield break;
                }
            }
        }
    }

}
