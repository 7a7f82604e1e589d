using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// HUD button of a timed player skill: a tap starts the skill when it is idle; while it runs
    /// or cools down the mask and the timer show the time left.
    /// </summary>
    public class HUDSkillButtonView : BaseView
    {
        /// <summary>
        /// The Katching Moment skill, whose first use finishes its tutorial.
        /// </summary>
        private const int KatchingMomentSkillId = 105;

        public Image SkillIcon;
        public Image CooldownMask;
        public Text RemainTimeText;
        public GameObject ActiveEffect;

        public UserSkill UserSkill { get; set; }

        public void Init(UserSkill userSkill)
        {
            UserSkill = userSkill;
            SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(UserSkill.Skill.Icon);

            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserSkill, string>(UserSkill, () => UserSkill.ActionType, OnActionChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserSkill, int>(UserSkill, () => UserSkill.ActionRemainTime, OnActionChanged));
            OnActionChanged();
        }

        /// <summary>
        /// The mask empties as the running time or the cool-down runs out.
        /// </summary>
        public void OnActionChanged()
        {
            var active = UserSkill.ActionType == "Active";
            var idle = UserSkill.ActionType == "Idle";
            ActiveEffect.SetActive(active);
            CooldownMask.gameObject.SetActive(!idle);
            RemainTimeText.gameObject.SetActive(!idle);
            if (idle)
            {
                return;
            }

            var upgrade = UserSkill.CurrentSkillUpgrade;
            var total = upgrade == null ? 0 : active ? upgrade.Duration : upgrade.CooldownTime;
            CooldownMask.fillAmount = total > 0 ? Mathf.Clamp((float)UserSkill.ActionRemainTime / total, 0f, 1f) : 0f;
            RemainTimeText.text = Converters.UnitTimerText(UserSkill.ActionRemainTime, true, 1);
        }

        public void OnSkillButtonClick()
        {
            if (UserSkill.ActionType != "Idle")
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            UserService.ActivePlayerSkill(UserSkill);

            if (UserSkill.SkillId == KatchingMomentSkillId && UserService.IsTutorialStarted("KatchingMomentButton"))
            {
                UserService.CheckFinishTutorial("KatchingMomentButton");
            }
        }
    }
}
