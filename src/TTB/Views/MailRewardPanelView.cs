/*
 * Shows the reward of the user mail at index 0, which is either a currency drop of coins or gems
 * or a timed skill buff. It switches between an ad-watching layout and a normal layout depending
 * on whether the mail needs an ad, whether the ad was watched and whether the user has paid. Init
 * draws the mail, commits the database and updates the translations. The buttons then close the
 * panel, reject the mail, watch an ad and redraw, or activate the mail. For tracked mail types,
 * each action sends an event named from the mail's prefix plus a suffix for that action.
 */
using UnityEngine;
using TTB.Business;
using UnityEngine.UI;
using TTB.Services;

namespace TTB.Views
{
    public class MailRewardPanelView : BasePanelView
    {
        private AdColonyService _AdcolonyService;
        public GameObject AdsContainer;

        public GameObject NormalContainer;
        public GameObject CurrencyContainer;
        public GameObject SkillContainer;

        public Image CurrencyIcon;
        public Text AmountText;

        public Image SkillIcon;
        public Text SkillText;
        public Text SkillDurationText;
        private Mail _mail;

        public void Init(bool isFirstEntry = true)
        {
            // Resolved again on every Init. It can stay null, which OnWatchButtonClick checks.
            Melsatra.SC.TryResolve(out _AdcolonyService);
            var um = UserService.GetUserMail(0);
            var mail = um.Mail;
            _mail = mail;

            // A mail type containing "Gem" uses the gem icon, and any other type uses the coin
            // icon.
            var icon = mail.MailType.Contains("Gem") ? UserService.GetGemIconName(0) : UserService.GetCoinIconName(0);

            // The two containers are exact opposites. The ads layout appears only when the mail
            // needs an ad, the ad has not been watched and the user has not paid.
            AdsContainer.SetActive(mail.WatchAds && !um.AdsWatched && !UserService.UserStats.Paid);
            NormalContainer.SetActive(!mail.WatchAds || um.AdsWatched || UserService.UserStats.Paid);

            if (mail.MailType == "CoinDrop" || mail.MailType == "GemDrop")
            {
                CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(icon);
                if (mail.MailType == "CoinDrop")
                {
                    // A coin drop's reward is calculated by the service from the mail, while a gem
                    // drop shows the raw Amount cast to long.
                    var reward = UserService.GetMailCoinReward(mail);
                    AmountText.text = "+" + Converters.ShortenNumberText(reward);
                }
                else
                {
                    AmountText.text = "+" + Converters.ShortenNumberText((long)mail.Amount);
                }

                CurrencyContainer.SetActive(true);
                SkillContainer.SetActive(false);
            }
            else
            {
                switch (mail.MailType)
                {
                    case "AutomatedTrading":
                        var skill = UserService.GetSkill(106);
                        SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(skill.Icon);
                        // Example: an Amount of 60 and an upgrade amount of 1.5 give 90. The
                        // product is truncated to int and replaces [AMOUNT] in the translated
                        // description.
                        var offlineCoin = (int)(mail.Amount * UserService.CoinTap.CurrentSkillUpgrade.Amount);
                        var str = UserService.GetTranslatedNewMessage(mail.MailBuffDescription);
                        str = str.Replace("[AMOUNT]", offlineCoin.ToString());
                        SkillText.text = str;

                        // The mail's duration is placed into the translated format string.
                        SkillDurationText.text = string.Format(UserService.GetTranslatedNewMessage("UI_MailReward_ForSecond"), mail.Duration);
                        break;

                    case "MajorTrade":
                        var tuSkill = UserService.GetSkill(107);
                        SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(tuSkill.Icon);
                        var amount = mail.Amount * 100;
                        SkillText.text = UserService.GetTranslatedNewMessage(mail.MailBuffDescription);
                        SkillDurationText.text = string.Format(UserService.GetTranslatedNewMessage("UI_MailReward_ForSecond"), mail.Duration);
                        break;
                }

                CurrencyContainer.SetActive(false);
                SkillContainer.SetActive(true);
            }

            InvokeCommitDatabase();
            UpdateTranslateText();

            // isFirstEntry is false when the panel is redrawn after an ad, so the "show" event is
            // sent only once per opening.
            if (isFirstEntry && TapjoyManager.TrackMailType(_mail))
            {
                TapjoyManager.TrackEvent($"{TapjoyManager.GetMailEventPrefix(_mail)}show", 1);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            base.Close();
            if (TapjoyManager.TrackMailType(_mail))
            {
                TapjoyManager.TrackEvent($"{TapjoyManager.GetMailEventPrefix(_mail)}tapx", 1);
            }
        }

        public void OnRejectButtonClick()
        {
            SoundManager.PlayButtonNegative();
            UserService.RejectUserMail(0);
            Close();
            if (TapjoyManager.TrackMailType(_mail))
            {
                TapjoyManager.TrackEvent($"{TapjoyManager.GetMailEventPrefix(_mail)}tapnothanks", 1);
            }
        }

        public void OnWatchButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The ad plays only if the service was resolved, but the mail is marked as watched in
            // either case. Init(false) then recomputes the layout from the updated mail without
            // repeating the show event.
            if (_AdcolonyService != null)
            {
                _AdcolonyService.PlayV4VCAd();
            }
            UserService.WatchAdsUserMail();

            Init(false);

            if (TapjoyManager.TrackMailType(_mail))
            {
                TapjoyManager.TrackEvent($"{TapjoyManager.GetMailEventPrefix(_mail)}tapclaim", 1);
            }
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonBuy();
            // Reads the mail again here rather than using _mail. A coin drop plays the massive
            // coin effect before the mail is activated.
            var um = UserService.GetUserMail(0);

            var mail = um.Mail;

            if (mail.MailType == "CoinDrop")
            {
                EffectManager.MassiveCoinEffect();
            }

            UserService.ActiveUserMail();
            base.Close();

            // The tracking check uses the _mail that Init captured.
            if (TapjoyManager.TrackMailType(_mail))
            {
                TapjoyManager.TrackEvent($"{TapjoyManager.GetMailEventPrefix(_mail)}tap", 1);
            }
        }
    }
}
