/*
 * Fills a reward panel from one daily bonus and claims it. Init stores the bonus and the claimable
 * flag, which decides whether the claim button or the close button and countdown are shown.
 * UpdateTranslateText then fills the day, amount, reward name and icon by reward type, with
 * ShowCurrency serving the currency types. OnClaimButtonClick claims through the service, closes
 * and commits, then opens a follow-up panel chosen from the claim result. It relies on the bonus
 * stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// Shows one day's bonus: the next claimable one, which the claim button collects, or the
    /// last claimed one (from the settings), shown with the time left to the next one.
    /// </summary>
    public class DailyBonusPanelView : BasePanelView
    {
        public Text DayText;
        public Image RewardIcon;
        public Text RewardText;
        public Text AmountText;
        public Button ClaimButton;
        public Button CloseButton;
        public GameObject NextBonusContainer;
        public Text NextBonusTimeText;

        private DailyBonus _dailyBonus;
        /// <summary>
        /// Set only when a claim was asked for and a bonus exists, so the claim handler never works
        /// on a null bonus.
        /// </summary>
        private bool _claimable;

        /// <summary>
        /// claimable false shows the bonus without the claim button; a null bonus (nothing
        /// claimed yet) shows an empty reward.
        /// </summary>
        public void Init(DailyBonus dailyBonus, bool claimable)
        {
            _dailyBonus = dailyBonus;
            // A null bonus can never be claimed, so it gets the close button and countdown
            // instead.
            _claimable = claimable && dailyBonus != null;

            ClaimButton.gameObject.SetActive(_claimable);
            CloseButton.gameObject.SetActive(!_claimable);
            NextBonusContainer.SetActive(!_claimable);
            // The countdown text is set once per Init; nothing in this class refreshes it
            // afterwards.
            UpdateNextBonusTime();

            // Runs after the fields are set because it reads the stored bonus.
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // With no bonus the texts are cleared and the switch below is skipped.
            if (_dailyBonus == null)
            {
                DayText.text = string.Empty;
                RewardText.text = string.Empty;
                AmountText.text = string.Empty;
                return;
            }

            DayText.text = _dailyBonus.Day.ToString();
            // Fixed amounts are shown; the MaxCoin amount depends on the max coin at claim time.
            AmountText.text = _dailyBonus.RewardType == DailyBonusRewardType.MaxCoin ? string.Empty : "+" + Converters.ShortenNumberText(_dailyBonus.RewardAmount);
            switch (_dailyBonus.RewardType)
            {
                case DailyBonusRewardType.MaxCoin:
                    // MaxCoin pays in coins, so it borrows the coin name and icon.
                    ShowCurrency(CurrencyType.Coin);
                    break;
                case DailyBonusRewardType.Gem:
                case DailyBonusRewardType.Learning:
                case DailyBonusRewardType.Token:
                    // The reward type is passed as the currency key, so these three types must
                    // match currency keys.
                    ShowCurrency(_dailyBonus.RewardType);
                    break;
                case DailyBonusRewardType.Trader:
                    var trader = UserService.GetTrader(_dailyBonus.RewardId);
                    RewardText.text = trader != null ? UserService.GetTranslatedNewMessage(trader.Name) : string.Empty;
                    RewardIcon.sprite = trader != null ? ViewManager.GetHeadSprite(trader) : null;
                    // Overrides the amount set above, since a trader has no amount to show.
                    AmountText.text = string.Empty;
                    break;
                case DailyBonusRewardType.PlayCustom:
                    // The custom is picked by the player's gender: RewardId for a male player,
                    // RewardIdFemale otherwise.
                    var customId = UserService.UserPlayer.IsMale() ? _dailyBonus.RewardId : _dailyBonus.RewardIdFemale;
                    var playerCustom = UserService.GetPlayerCustom(customId);
                    RewardText.text = playerCustom != null ? UserService.GetTranslatedNewMessage(playerCustom.ItemName) : string.Empty;
                    RewardIcon.sprite = playerCustom != null ? ViewManager.MapAtlas.GetSprite(playerCustom.GetDisplaySpriteName()) : null;
                    AmountText.text = string.Empty;
                    break;
                case DailyBonusRewardType.Skill:
                    // The skill amount is scaled by 100 before it replaces [AMOUNT]; an amount of
                    // 0.25 gives 25.
                    RewardText.text = UserService.GetTranslatedNewMessage("SkillDescription" + _dailyBonus.RewardId).Replace("[AMOUNT]", (UserService.GetDailyBonusSkillAmount(_dailyBonus.RewardId) * 100).ToString());
                    RewardIcon.sprite = ViewManager.IconAtlas.GetSprite(string.Format("skill_{0}", _dailyBonus.RewardId));
                    AmountText.text = string.Empty;
                    break;
            }
        }

        private void ShowCurrency(string currencyType)
        {
            RewardText.text = UserService.GetTranslatedNewMessage(CurrencyType.GetKey(currencyType));
            RewardIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(currencyType));
        }

        private void UpdateNextBonusTime()
        {
            var seconds = UserService.GetDailyBonusRemainingSeconds();
            // A negative remaining time leaves the timer blank.
            NextBonusTimeText.text = seconds >= 0 ? Converters.UnitTimerText(seconds, true, 2) : string.Empty;
        }

        /// <summary>
        /// Claims the bonus, then shows what it gave: the currency (a duplicate trader or custom
        /// comes as currency), the new trader or custom, or the skill buff.
        /// </summary>
        public void OnClaimButtonClick()
        {
            if (!_claimable)
            {
                return;
            }
            // Cleared before claiming so a second tap before the panel closes cannot claim again.
            _claimable = false;
            SoundManager.PlayButtonGem();
            var result = UserService.ClaimDailyBonus(_dailyBonus);
            // The panel closes and the database is committed even when the claim fails.
            Close();
            InvokeCommitDatabase();
            if (!result.Success)
            {
                return;
            }

            // A currency result wins over the reward type; a reward already owned shows with the
            // DuplicatedEventItem earn type.
            if (!string.IsNullOrEmpty(result.CurrencyType))
            {
                // Each follow-up panel is shown first and then initialised.
                ViewManager.EarnCurrencyPanelView.Show(true);
                ViewManager.EarnCurrencyPanelView.Init(result.CurrencyType, result.RewardAmount, result.IsOwned ? EarnType.DuplicatedEventItem : EarnType.Others);
            }
            else if (_dailyBonus.RewardType == DailyBonusRewardType.Trader)
            {
                ViewManager.EarnTraderPanelView.Show(true);
                ViewManager.EarnTraderPanelView.Init(UserService.GetTrader(result.RewardId), false);
                // The trader menu's count is refreshed because a new trader was added.
                ViewManager.TraderMenuPanelView.UpdateTraderCount();
            }
            else if (_dailyBonus.RewardType == DailyBonusRewardType.PlayCustom)
            {
                ViewManager.PlayerCustomDetailPanelView.Show(true);
                ViewManager.PlayerCustomDetailPanelView.Init(UserService.GetPlayerCustom(result.RewardId), false);
            }
            else if (_dailyBonus.RewardType == DailyBonusRewardType.Skill)
            {
                ViewManager.SkillRewardPanelView.Show(true);
                ViewManager.SkillRewardPanelView.Init(result.RewardId);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
