/*
 * Shows one skill row of the skill menu: its icon, level, a description with filled-in values, and
 * an upgrade button whose look follows the lock state, the max level and whether the cost can be
 * paid. Init binds the row to a UserSkill and calls Resubscribe, which registers handlers for
 * Level, Locked and, for skill id 101, the player name, so the row repaints itself on later
 * changes. Locking and translation changes both go through OnLevelChanged, which ends by restyling
 * the button. The owning panel sets the upgrade callback after Init, and the click handler calls
 * it once an upgrade is applied.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TTB.Business;
using Melsatra;

namespace TTB.Views
{
    public class PlayerSkillElementView : BaseElementView
    {
        public Image SkillIcon;
        public Image PlayerBody;
        public Image PlayerHead;
        public Text SkillNameText;
        public Text SkillLevelText;
        public Text SkillDescriptionText;
        public Button UpgradeButton;
        public Image UpgradeBackground;
        public Text UpgradeText;
        public Text UpgradeCostText;
        public Image UpgradeCostIcon;
        public GameObject LockedContainer;
        public Text RequireText;
        public Text LockedText;        
        public Image StepUpgradeTenBackground;
        public Text StepUpgradeTenText;
        public Image StepUpgradeTenIcon;
        public Image StepUpgradeHundredBackground;
        public Text StepUpgradeHundredText;
        public Image StepUpgradeHundredIcon;

        /// <summary>
        /// Set by Init before Resubscribe runs, because Resubscribe reads it without a null check.
        /// </summary>
        public UserSkill UserSkill { get; set; }

        private string _upgradeButtonText;
        /// <summary>
        /// Called after a one-level upgrade succeeds.
        /// </summary>
        private Action<PlayerSkillElementView> _upgradeButtonCB;

        public void Init(UserSkill userSkill)
        {            
            UpdateScrollRect();
            UserSkill = userSkill;
            SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(userSkill.Skill.Icon);

            // Skill id 101 is the row that shows the player's character sprites, named from the
            // character id: id 2 gives player_2_head_front_3 and player_2_stand_body_front_3.
            // Every other row hides both images.
            if (userSkill.SkillId == 101)
            {
                PlayerHead.gameObject.SetActive(true);
                PlayerBody.gameObject.SetActive(true);
                PlayerHead.sprite = ViewManager.MapAtlas.GetSprite("player_" + UserService.UserPlayer.PlayerCharacterId + "_head_front_3");
                PlayerBody.sprite = ViewManager.MapAtlas.GetSprite("player_" + UserService.UserPlayer.PlayerCharacterId + "_stand_body_front_3");                
                CommonUIFunction.AdjustTraderHeadImage(PlayerHead, -8f);
                CommonUIFunction.AdjustTraderBodyImage(PlayerBody, -8f);
            }
            else
            {
                PlayerHead.gameObject.SetActive(false);
                PlayerBody.gameObject.SetActive(false);
            }

            // Cleared so a reused row calls no earlier owner; CreateElementView sets it again
            // right after Init.
            _upgradeButtonCB = null;
            Resubscribe();
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            if (UserSkill != null)
            {                
                UpdateSkillName();
                // OnLevelChanged rebuilds the description and labels, so they are also redrawn in
                // the new language.
                OnLevelChanged();
            }
        }

        void UpdateSkillName()
        {
            if (UserSkill != null && UserService.UserData != null)
            {
                if (UserSkill.SkillId == 101)
                {
                    // Row 101 takes its title from the player name instead of a translated skill
                    // name, and Resubscribe keeps it in step with PlayerName.
                    SkillNameText.text = "CEO " + UserService.UserData.PlayerName;
                }
                else
                {
                    SkillNameText.text = UserService.GetTranslatedNewMessage(UserSkill.Skill.Name);
                }
            }
        }

        public void Resubscribe()
        {            
            // Subscriptions go through AddDisposable so the panel's Close can drop them with
            // ClearDisposables. A reused row must call this again, as
            // PlayerSkillMenuPanelView.Init does.
            AddDisposable(UserSkill.Subscribe(() => UserSkill.Level, OnLevelChanged));
            AddDisposable(UserSkill.Subscribe(() => UserSkill.Locked, OnLockedChanged));
            if (UserSkill.SkillId == 101)
            {
                AddDisposable(UserService.UserData.Subscribe(() => UserService.UserData.PlayerName, UpdateSkillName));
            }            
            // Paints the current state straight away instead of waiting for a change.
            OnLevelChanged();
            OnUserLearningChanged();
        }

        public void OnLevelChanged()
        {            
            SkillIcon.color = !UserSkill.Locked ? Color.white : new Color(0.5f, 0.5f, 0.5f);
            SkillLevelText.text = UserSkill.Level > 0 ? "<color=white>" + UserService.GetTranslatedNewMessage("UI_Common_LV") + "</color> " + UserSkill.Level : string.Empty;
            string text = UserService.GetTranslatedNewMessage(UserSkill.Skill.Description);
            // Placeholders take the current upgrade's values when there is one, and otherwise the
            // next upgrade's. A row with no current upgrade therefore previews what its next level
            // grants: a next-upgrade Amount of 5 puts 5 where [AMOUNT] stood.
            text = UserSkill.CurrentSkillUpgrade != null ? text.Replace("[AMOUNT]", UserSkill.CurrentSkillUpgrade.Amount.ToString()) : text.Replace("[AMOUNT]", UserSkill.NextSkillUpgrade.Amount.ToString());
            text = UserSkill.CurrentSkillUpgrade != null ? text.Replace("[DURATION]", UserSkill.CurrentSkillUpgrade.Duration.ToString()) : text.Replace("[DURATION]", UserSkill.NextSkillUpgrade.Duration.ToString());

            // [LOCATION] is filled from world map 0's location name; if that map is not found, the
            // placeholder stays in the text.
            WorldMap worldMap = UserService.GetWorldMap(0);
            if (worldMap != null)
            {
                text = text.Replace("[LOCATION]", UserService.GetTranslatedNewMessage(worldMap.LocationName));
            }

            SkillDescriptionText.text = text;
            // Locked rows and maxed rows both show the locked container instead of the upgrade
            // button; these two conditions are exact complements.
            LockedContainer.SetActive(UserSkill.NextSkillUpgrade == null || UserSkill.Locked);
            UpgradeButton.gameObject.SetActive(UserSkill.NextSkillUpgrade != null && !UserSkill.Locked);
            if (UserSkill.Locked)
            {
                LockedText.text = UserService.GetTranslatedNewMessage("UI_Btn_Locked");
                Skill skill = UserService.GetSkill(UserSkill.Skill.RequireSkillId);                
                // The requirement line shows only the required level number after the translated
                // prefix.
                RequireText.text = UserService.GetTranslatedNewMessage("UI_Skill_NeedCeoLevel") + " " + UserSkill.Skill.RequireSkillLevel;                
            }
            else
            {
                // Maxed out: the container shows the max-level message in a smaller font, with an
                // empty locked label.
                if (UserSkill.NextSkillUpgrade == null)
                {
                    RequireText.text = UserService.GetTranslatedNewMessage("UI_Skill_ReachMax");
                    RequireText.fontSize = 10;
                    LockedText.text = string.Empty;
                }

                // The cost is shortened for display; the cost text is hidden and the icon sprite
                // is cleared when there is no next upgrade.
                UpgradeCostText.text = UserSkill.NextSkillUpgrade != null ? Converters.ShortenNumberText(UserSkill.NextSkillUpgrade.CurrencyCost) : string.Empty;
                UpgradeCostText.gameObject.SetActive(UserSkill.NextSkillUpgrade != null);
                UpgradeCostIcon.sprite = UserSkill.NextSkillUpgrade != null ? ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserSkill.NextSkillUpgrade.CurrencyType)) : null;
            }

            // The button stays clickable when the cost cannot be paid. Affordability only greys it
            // out, and OnUpgradeButtonClick checks the cost again.
            UpgradeButton.enabled = UserSkill.NextSkillUpgrade != null && !UserSkill.Locked;
            UpdateButtonBackground();
        }

        public void OnLockedChanged()
        {            
            OnLevelChanged();
        }

        public void OnUserLearningChanged()
        {
            UpdateButtonBackground();
        }

        void UpdateButtonBackground()
        {
            // The unlock label is used only for a level 0 skill displayed in the menu; every other
            // case reads as level up.
            _upgradeButtonText = UserSkill.Level == 0 && UserSkill.Skill.DisplayLocation == "Menu" ? UserService.GetTranslatedNewMessage("UI_Common_Unlock") : UserService.GetTranslatedNewMessage("UI_Btn_LevelUp");
            // All three conditions must hold to get the blue sprite and the plain label. Otherwise
            // the label is wrapped in a grey colour tag and the grey sprite is used.
            bool canUpgrade = !UserSkill.Locked && UserSkill.NextSkillUpgrade != null && UserService.CanSpendCurrency(UserSkill.NextSkillUpgrade.CurrencyType, UserSkill.NextSkillUpgrade.CurrencyCost);
            UpgradeText.text = canUpgrade ? _upgradeButtonText : "<color=#666666>" + _upgradeButtonText + "</color>";                        
            UpgradeBackground.sprite = canUpgrade ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");            
        }

        public void OnUpgradeButtonClick()
        {
            // The cost is checked again here because the button stays enabled while greyed out, so
            // an unaffordable click does nothing.
            if (UserService.CanSpendCurrency(UserSkill.NextSkillUpgrade.CurrencyType, UserSkill.NextSkillUpgrade.CurrencyCost))
            {
                SoundManager.PlayButtonBuy();
                UserService.UpgradeUserSkill(UserSkill, 1);
                // On world map 1 the click also completes the PlayerSkillUpgrade tutorial step,
                // which lets UpdateEnableScrollRect turn the panel's scrolling on, and it records
                // the tutorial event once.
                if (UserService.GetCurrentWorldMapId() == 1)
                {
                    UserService.CheckFinishTutorial("PlayerSkillUpgrade");
                    ViewManager.PlayerSkillMenuPanelView.UpdateEnableScrollRect();
                    TapjoyManager.TrackTutorialEventOnce("tutorial_step_015_taplevelup", 1);
                }

                // Runs last, after the upgrade call; the panel uses it to close itself for skill
                // 105.
                if (_upgradeButtonCB != null)
                {
                    _upgradeButtonCB(this);
                }
            }
        }

        public void SetUpgradeCallBack(Action<PlayerSkillElementView> upgradeButtonCB)
        {
            _upgradeButtonCB = upgradeButtonCB;
        }

        public void OnStepUpgradeTenButtonClick()
        {
            // Bulk upgrades pass the step straight to UpgradeUserSkill, with no sound, tutorial
            // tracking or upgrade callback.
            UserService.UpgradeUserSkill(UserSkill, 10);            
        }

        /// <summary>
        /// Same path as the ten-step button, with a step of 100.
        /// </summary>
        public void OnStepUpgradeHundredButtonClick()
        {
            UserService.UpgradeUserSkill(UserSkill, 100);            
        }
    }
}
