/*
 * Fills a skill reward panel for one skill id with its icon sprite, its translated description
 * with the bonus amount, and a duration line built from the buff hours. The close button plays a
 * sound and closes the panel with a transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
	public class SkillRewardPanelView : BasePanelView 
	{
        private const int OneDayInSecond = 86400;

		public Image SkillIcon;
		public Text SkillText;
		public Text SkillDurationText;

		public void Init(int skillId)
		{
			Debug.Log("Skill: " + skillId);
			SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(string.Format("skill_{0}", skillId));
            // The bonus amount is multiplied by 100 before it replaces [AMOUNT], so an amount of
            // 0.25 appears as 25.
            SkillText.text = UserService.GetTranslatedNewMessage("SkillDescription" + skillId).Replace("[AMOUNT]", (UserService.GetDailyBonusSkillAmount(skillId) * 100).ToString());
            SkillDurationText.text = string.Format(UserService.GetTranslatedNewMessage("UI_SkillReward_ForHours"), UserService.GetDailyBonusSkillBuffHours(skillId));
            UpdateTranslateText();
		}

		public void OnCloseButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			Close(true);
		}
	}
}
