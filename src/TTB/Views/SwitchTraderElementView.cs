/*
 * Shows one trader as a row in the trader-switch list: portrait, grade frame, rank, level,
 * earnings per minute, accuracy and, while jailed, a countdown and a gem rescue cost. Init sets
 * the fixed visuals, then Resubscribe clears old subscriptions, watches ActionType and
 * ActionRemainTime, and runs both handlers and the translation once. OnActionTypeChanged chooses
 * which of the normal, jail or other-world containers is active, and OnActionRemainTimeChanged
 * recomputes _rescueGem, which OnRescueButtonClick spends. A switch click closes the menu panel,
 * drops this row from the panel's list, assigns the trader to the target spot and destroys the
 * row.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;
using Melsatra;


namespace TTB.Views
{
    public class SwitchTraderElementView : BaseElementView
    {
        public GameObject NormalContainer;
        public GameObject JailContainer;
        public GameObject NotInSameWorldContainer;
        public Image TraderHead;
        public Image TraderBody;
        public Image TraderGradeBg;
        public Image TraderTypeBar;
        public Image TraderGradeFrame;
        public Image TraderJailFrame;
        public Image ImageWorldIcon;
        public Image ImageEarnCoinIconImage;
        public Text TraderRankText;
        public Text TraderLevelText;
        public Text TraderNameText;
        public Text AccuracyText;
        public Text EarnCoinText;
        public Text RemainTimeText;
        public Text RescueCostText;
        public Text TextNotInSameWorld;

        /// <summary>
        /// The trader this row shows; read by every handler.
        /// </summary>
        public UserTrader UserTrader { get; set; }
        /// <summary>
        /// The spot the trader is moved into on a switch click.
        /// </summary>
        public UserTraderSpot TargetUserTraderSpot { get; set; }
        /// <summary>
        /// Gem cost of bail; recomputed only while ActionType is "Jail", so at any other time it
        /// keeps its last value, zero at first.
        /// </summary>
        private int _rescueGem;

        public void Init(UserTrader userTrader, UserTraderSpot targetUserTraderSpot)
        {
            UpdateScrollRect();
            UserTrader = userTrader;
            TargetUserTraderSpot = targetUserTraderSpot;
            // A grade of "Normal" gets the silver frame; any other grade gets gold.
            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");
            TraderRankText.text = UserTrader.Trader.TraderRank.ToString();
            // The world and coin icons come from world map 0 whatever map the trader is on; if
            // that map isn't found the icons stay as they were.
            var wm = UserService.GetWorldMap(0);
            if (wm != null)
            {
                ImageWorldIcon.sprite = ViewManager.UIAtlas.GetSprite(wm.WorldIconSpriteName);
                ImageEarnCoinIconImage.sprite = ViewManager.UIAtlas.GetSprite(wm.CoinIconSpriteName);
            }
            UpdateTraderInfo();
            Resubscribe();
        }

        public void Resubscribe()
        {
            // Clearing first keeps subscriptions from piling up when the panel calls Init again on
            // a reused row.
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, string>(UserTrader , () => UserTrader.ActionType , OnActionTypeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, int>(UserTrader , () => UserTrader.ActionRemainTime , OnActionRemainTimeChanged));
            OnActionTypeChanged();
            OnActionRemainTimeChanged();
            UpdateTranslateText();
        }

        public void OnActionTypeChanged()
        {
            // All three containers are hidden, then one is shown: jail for "Jail" or
            // "JailTransition", else other-world when the trader's map differs from the current
            // one, else normal.
            JailContainer.gameObject.SetActive(false);
            NormalContainer.gameObject.SetActive(false);
            NotInSameWorldContainer.gameObject.SetActive(false);
            if (UserTrader.ActionType == "JailTransition" || UserTrader.ActionType == "Jail")
            {
                TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite("jail_bg");
                TraderJailFrame.gameObject.SetActive(true);
                TraderJailFrame.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "jail_button_frame_silver" : "jail_button_frame_gold");
                TraderHead.sprite = ViewManager.GetFailHeadSprite(UserTrader.Trader);
                TraderBody.sprite = ViewManager.GetFailBodySprite(UserTrader.Trader);
                JailContainer.gameObject.SetActive(true);
            }
            else
            {
                TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");
                TraderJailFrame.gameObject.SetActive(false);
                TraderHead.sprite = ViewManager.GetHeadSprite(UserTrader.Trader);
                TraderBody.sprite = ViewManager.GetBodySprite(UserTrader.Trader);

                if (UserTrader.CurrentWorldMapId != UserService.GetCurrentWorldMapId())
                {
                    var wm = UserService.GetWorldMap(UserTrader.CurrentWorldMapId);
                    // If the map isn't found the other-world container still shows, keeping its
                    // previous text.
                    if (wm != null)
                    {
                        var str = UserService.GetTranslatedNewMessage("UI_Trader_WorkingIn");
                        // The [LOCATION] token is replaced by the translated location name.
                        TextNotInSameWorld.text = str.Replace("[LOCATION]", UserService.GetTranslatedNewMessage(wm.LocationName));
                    }
                    NotInSameWorldContainer.gameObject.SetActive(true);
                }
                else
                {
                    NormalContainer.gameObject.SetActive(true);    
                }
            }

            // After native sizing the image is moved by half its texture size minus the sprite
            // pivot, so a 100-pixel-wide head with pivot x 30 goes to x 20; the body gets the same
            // offset and is lowered by a further 12.
            if (TraderHead.sprite != null)
            {
                TraderHead.SetNativeSize();
                TraderHead.rectTransform.anchoredPosition = new Vector2(
                    TraderHead.sprite.textureRect.width / 2 - TraderHead.sprite.pivot.x,
                    TraderHead.sprite.textureRect.height / 2 - TraderHead.sprite.pivot.y);
            }
            if (TraderBody.sprite != null)
            {
                TraderBody.SetNativeSize();
                TraderBody.rectTransform.anchoredPosition = new Vector2(
                    TraderBody.sprite.textureRect.width / 2 - TraderBody.sprite.pivot.x,
                    TraderBody.sprite.textureRect.height / 2 - TraderBody.sprite.pivot.y - 12);
            }
        }
        public void OnActionRemainTimeChanged()
        {

            // Only "Jail" updates the timer and cost, not "JailTransition".
            if (UserTrader.ActionType == "Jail")
            {
                RemainTimeText.text = Converters.UnitTimerText(UserTrader.ActionRemainTime);
                // Cost is the remaining time times the grade's bail multiplier, rounded up: 91
                // remaining at 0.5 gives 45.5, which becomes 46.
                _rescueGem = (int)Math.Ceiling(UserTrader.ActionRemainTime *
                    (UserTrader.Trader.TraderGrade == "Normal"
                        ? UserService.GeneralConfig.BailNormalRequireGemMultiplier
                        : UserService.GeneralConfig.BailPremiumRequireGemMultiplier));
                // With the "Overpowered" buff the cost reads 0, though _rescueGem still holds the
                // computed amount.
                if (UserService.IsUserBuffExist("Overpowered"))
                {
                    RescueCostText.text = "0";
                }
                else
                {
                    RescueCostText.text = _rescueGem.ToString();
                }
            }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Stats are refreshed with the translated labels.
            UpdateTraderInfo();
            TraderNameText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
            var level = UserService.GetTranslatedNewMessage("UI_Common_LV");
            // On the current map the level is the trader's own Level; elsewhere it is the trader's
            // level for the current map.
            if (UserTrader.CurrentWorldMapId == UserService.GetCurrentWorldMapId())
            {
                TraderLevelText.text = "<color=white>" + level + "</color> " + UserTrader.Level;
            }
            else
            {
                TraderLevelText.text = "<color=white>" + level + "</color> " + UserTrader.GetLevelByWorld(UserService.GetCurrentWorldMapId());    
            }
        }

        public void UpdateTraderInfo()
        {
            // Earnings per minute are the earn value divided by EarnCoinPeriod times 60, truncated
            // to a whole number (60 coins per 30 gives 120) and shortened; they turn green when
            // the earn buff is positive.
            EarnCoinText.text = Converters.ShortenNumberText((long)(UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod * 60)) + "/" + UserService.GetTranslatedNewMessage("UI_Time_min");
            if (UserService.TraderEarnCoinBuff(UserTrader) > 0)
            {
                EarnCoinText.text = "<color=#00ff00>" + EarnCoinText.text + "</color>";
            }
            // Accuracy is a fraction shown as a percentage, so 0.85 reads 85%; green when the
            // accuracy buff is positive.
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100) + "%";
            if (UserService.TraderAccuracyBuff(UserTrader) > 0)
            {
                AccuracyText.text = "<color=#00ff00>" + AccuracyText.text + "</color>";
            }
        }

        public void OnTraderButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.TraderDetailPanelView.Show();
            // Opens the trader's details with TraderDetail.Disable.
            ViewManager.TraderDetailPanelView.Init(UserTrader, TraderDetail.Disable);
        }

        public void OnSwitchButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The row is removed from the panel's list before being destroyed, so the panel's
            // refresh loop stops reaching it.
            ViewManager.SwitchTraderMenuPanelView.Close();
            ViewManager.SwitchTraderMenuPanelView.RemoveElementView(UserTrader);
            UserService.AssignUserTrader(UserTrader, TargetUserTraderSpot);
            Destroy(gameObject);
        }

        public void OnRescueButtonClick()
        {
            // The "Overpowered" buff frees the trader for 0 gems; otherwise the cached cost is
            // spent if affordable, and a shortfall opens the store asking for that many gems.
            if (UserService.IsUserBuffExist("Overpowered"))
            {
                UserService.RescueUserTrader(UserTrader, 0);
            }
            else if (UserService.CanSpendGem(_rescueGem))
            {
                UserService.RescueUserTrader(UserTrader, _rescueGem);
            }
            else
            {
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init("Gem" , _rescueGem);
            }
        }
    }
}
