/*
 * Drives the recommending trader's appearance, speed and position from a UserRecommendTrader
 * record. Init subscribes to TraderId and ActionType and applies both once, appearance first, so a
 * path started by the initial ActionType already uses the trader's own MovementSpeed. Each
 * ActionType either parks the character at a path's first spot or walks a path whose end requests
 * the next state. The states cycle from Cooldown through ComeTransition, Active and
 * LeaveTransition, then back to Cooldown.
 */
namespace TTB.Views
{
    using Melsatra;
    using TTB.Business;
    using UnityEngine;

    public class RecommendTraderView : CharacterView
    {
        public UserRecommendTrader UserRecommendTrader = null;

        /// <summary>
        /// View初期化
        /// </summary>
        /// <param name="userRecommendTrader">userTrader</param>
        public void Init(UserRecommendTrader userRecommendTrader)
        {
            UserRecommendTrader = userRecommendTrader;

            // 購読登録
            AddDisposable(PropertyWeakSubscription.Subscribe(
                    UserRecommendTrader,
                    () => UserRecommendTrader.TraderId,
                    OnTraderIdChanged
                ));

            AddDisposable(PropertyWeakSubscription.Subscribe(
                    UserRecommendTrader,
                    () => UserRecommendTrader.ActionType,
                    OnActionTypeChanged
                ));

            // 初回処理
            OnTraderIdChanged();
            OnActionTypeChanged();
        }

        /// <summary>
        /// TraderID変化通知
        /// </summary>
        public void OnTraderIdChanged()
        {
            // If no Trader is resolved, the previous character, speed and animation rate stay as
            // they were.
            if (UserRecommendTrader.Trader != null)
            {
                CharacterAnimator.AssignCharacter(UserRecommendTrader.Trader.TraderId, UserRecommendTrader.Trader.Body);
                MovementSpeed = UserRecommendTrader.Trader.MovementSpeed;
                var userTrader = UserService.GetUserTraderByTraderId(UserRecommendTrader.TraderId);

                // Skill 212 scales animation playback by its Amount as a percentage, so Amount 25
                // gives an FPSMultiplier of 1.25. Any other skill, or no skill, resets the
                // multiplier to 1, so a newly assigned trader does not keep the previous one's
                // rate.
                if (userTrader.TraderSkill != null && userTrader.TraderSkill.SkillId == 212)
                {
                    CharacterAnimator.FPSMultiplier = 1f + (userTrader.TraderSkill.Amount / 100f);
                }
                else
                {
                    CharacterAnimator.FPSMultiplier = 1f;
                }
            }
        }

        /// <summary>
        /// ActionType変化通知
        /// </summary>
        public void OnActionTypeChanged()
        {
            switch (UserRecommendTrader.ActionType)
            {
                case "Cooldown":
                    {
                        // Stopping coroutines cancels any walk still running, so its completion
                        // callback never fires. The character is then snapped back to the start of
                        // the arrival path.
                        StopAllCoroutines();
                        IsoObject.AssignSpot(CharacterPath[CharacterPathType.ComeTransition][0].IsoSpot);
                        IsoObject.transform.localEulerAngles = new UnityEngine.Vector3(0, 180, 0);
                        CharacterAnimator.Play("StandIdleBack");
                        break;
                    }
                case "ComeTransition":
                    {
                        BeginCharacterPath(CharacterPathType.ComeTransition, () =>
                            {
                                UserService.UpdateRecommendTraderAction("Active");
                            });
                        break;
                    }
                case "Active":
                    {
                        IsoObject.AssignSpot(CharacterPath[CharacterPathType.LeaveTransition][0].IsoSpot);
                        // Active waits at the leave path's start facing forward with the front
                        // idle, while the resting states of the police view face the other way.
                        IsoObject.transform.localEulerAngles = UnityEngine.Vector3.zero;
                        CharacterAnimator.Play("StandIdle");
                        break;
                    }
                case "LeaveTransition":
                    {
                        BeginCharacterPath(CharacterPathType.LeaveTransition, () =>
                            {
                                UserService.UpdateRecommendTraderAction("Cooldown");
                            });
                        break;
                    }
            }

            // TopoSortフラグ更新
            UserService.UpdateShouldTopoSort();
        }
    }
}
