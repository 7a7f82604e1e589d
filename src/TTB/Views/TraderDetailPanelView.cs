/*
 * Shows one trader's detail panel: grade artwork, head and body sprites, name, level, rank, skill
 * text, earnings, accuracy, and lock notes for traders not yet owned. Init fills every widget and
 * subscribes to the trader's ActionType to keep the dismiss controls current. It also marks the
 * trader as read and starts a coroutine that refreshes earnings and accuracy each second. The
 * TraderDetail mode passed to Init decides whether prev and next browse active traders, owned
 * traders without a spot, or nothing, and whether dismiss controls can appear. Close clears
 * subscriptions and, unless reached through the dismiss button, finishes or starts tutorial steps.
 */
using System.Collections;
using Melsatra;
using System.Linq;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class TraderDetailPanelView : BasePanelView
    {
        // Trader
        public Image TraderGradeBar;
        public Image TraderGradeFrame;
        public Image TraderGradeBg;
        public Image TraderHead;
        public Image TraderBody;
        public Text TraderNameText;
        public Text TraderDescriptionText;
        public Text TraderLevelText;
        public Text TraderRankText;

        // Stats
        public RectTransform StatsContainer;
        public Text EarnCoinText;
        public Text AccuracyText;

        // Skill
        public RectTransform SkillContainer;
        public Image SkillIcon;
        public Text SkillNameText;
        public Text SkillDescriptionText;

        // Action button
        public Button PrevButton;
        public Button NextButton;
        public Text DismissText;
        public Button DismissButton;
        public GameObject DismissBlock;

        /// <summary>
        /// The mode from the last Init call. OnActionTypeChanged, the prev and next handlers and
        /// the button visibility all read it.
        /// </summary>
        private TraderDetail _traderDetail;

        // World lock
        public Image WorldLockBg;
        public Text WorldLockText;
        public Image WorldLockFlagIcon;

        // Event lock
        public Image EventLockIcon;
        public Text EventLockText;

        public Image ImageCoinIcon;

        /// <summary>
        /// Set by OnDismissButtonClick before it calls Close, so Close skips its tutorial handling;
        /// Close resets it to false at its end.
        /// </summary>
        private bool _dismissButtonClick;

        public UserTrader UserTrader { get; set; }

        public TraderSkill TraderSkill { get; set; }

        /// <summary>
        /// Prev and next call this again on the same panel after ClearDisposables, and each call
        /// rebinds every widget to userTrader.
        /// </summary>
        public void Init(UserTrader userTrader, TraderDetail traderDetail = TraderDetail.Active)
        {
            this.UserTrader = userTrader;
            this._traderDetail = traderDetail;

            // Any grade other than exactly "Normal" gets the premium banner, frame and background.
            TraderGradeBar.sprite = ViewManager.UIAtlas.GetSprite(userTrader.Trader.TraderGrade == "Normal" ? "panel_banner_normal" : "panel_banner_premium");
            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(userTrader.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");
            TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(userTrader.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");

            TraderHead.sprite = ViewManager.GetHeadSprite(userTrader.Trader);
            TraderBody.sprite = ViewManager.GetBodySprite(userTrader.Trader);
            if (TraderHead.sprite != null)
            {
                TraderHead.SetNativeSize();
                // The offset places the sprite's pivot, not its rect center, on the anchor: width
                // 100 with pivot x 30 gives an x offset of 100 / 2 − 30 = 20.
                TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2f - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2f - TraderHead.sprite.pivot.y);
            }
            if (TraderBody.sprite != null)
            {
                TraderBody.SetNativeSize();
                // The body uses the same pivot offset, moved a further 12 units down.
                TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2f - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2f - TraderBody.sprite.pivot.y - 12);
            }

            TraderNameText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
            TraderDescriptionText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Description);
            string lv = UserService.GetTranslatedNewMessage("UI_Common_LV");
            TraderLevelText.text = "<color=white>" + lv + "</color> " + UserTrader.Level; //量が狂わないように
            TraderRankText.text = UserTrader.Trader.TraderRank.ToString();

            TraderSkill = UserTrader.TraderSkill;
            if (TraderSkill != null)
            {
                SkillContainer.gameObject.SetActive(true);
                // With a skill the stats sit at y 0. Without one the skill container is hidden and
                // the stats move to y 58 to take its place.
                StatsContainer.anchoredPosition = new Vector2(0f, 0f);
                // skill icon
                SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(TraderSkill.Skill.Icon);
                UpdateSkillNameDescription();
            }
            else
            {
                SkillContainer.gameObject.SetActive(false);
                StatsContainer.anchoredPosition = new Vector2(0f, 58f);
            }

            this.ImageCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName(0));

            // The subscription is held through AddDisposable and dropped by ClearDisposables in
            // prev, next and Close. The direct call sets the dismiss controls for the current
            // state at once.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, string>(UserTrader, () => UserTrader.ActionType, OnActionTypeChanged));
            OnActionTypeChanged();

            if (_traderDetail == TraderDetail.Active)
            {
                // Browsing is offered only when there is more than one trader to cycle through; in
                // Active mode that is the active trader count.
                PrevButton.gameObject.SetActive(UserService.GetCurrentActiveUserTraderCount() > 1);
                NextButton.gameObject.SetActive(UserService.GetCurrentActiveUserTraderCount() > 1);
            }
            else if (_traderDetail == TraderDetail.Disable)
            {
                // Disable mode counts owned traders for which GetUserTraderSpot finds no spot.
                int count = UserService.UserTraderList.Count(x => UserService.GetUserTraderSpot(x, false) == null && x.IsOwned);
                PrevButton.gameObject.SetActive(count > 1);
                NextButton.gameObject.SetActive(count > 1);
            }
            else
            {
                PrevButton.gameObject.SetActive(false);
                NextButton.gameObject.SetActive(false);
            }


            // Lock notes apply only to traders not yet owned, and the checks run in this order:
            // world map, event, daily bonus, easter egg, with the first match winning. A
            // worldMapId of 0 or less, or one equal to the current world map, falls through to the
            // later checks.
            int worldMapId = UserTrader.Trader.UnlockWorldMapId;
            if (!UserTrader.IsOwned)
            {
                // 大航海の場合
                if (worldMapId > 0 && worldMapId != UserService.GetCurrentWorldMapId())
                {
                    WorldLockBg.gameObject.SetActive(true);
                    WorldLockFlagIcon.gameObject.SetActive(true);
                    WorldLockText.gameObject.SetActive(true);
                    var worldMap = UserService.GetWorldMap(worldMapId);
                    // The [LOCATION] token in the translated text is replaced with the translated
                    // location name of that world map.
                    WorldLockText.text = UserService.GetTranslatedNewMessage("UI_Trader_HiredIn").Replace("[LOCATION]", UserService.GetTranslatedNewMessage(worldMap.LocationName));
                    EventLockIcon.gameObject.SetActive(false);
                    EventLockText.gameObject.SetActive(false);
                    WorldLockFlagIcon.sprite = ViewManager.UIAtlas.GetSprite(WorldMap.GetFlagSpriteName(worldMapId));
                }
                else if (UserService.IsEventItem("Trader", UserTrader.Trader.TraderId) == true)
                {
                    WorldLockBg.gameObject.SetActive(true);
                    WorldLockFlagIcon.gameObject.SetActive(false);
                    WorldLockText.gameObject.SetActive(false);
                    EventLockIcon.gameObject.SetActive(true);
                    EventLockText.gameObject.SetActive(true);
                    EventLockText.text = UserService.GetTranslatedNewMessage("UI_Trader_EventOnly");
                }
                else if (UserService.IsDailyBonusTrader(UserTrader.Trader.TraderId) == true)
                {
                    WorldLockBg.gameObject.SetActive(true);
                    WorldLockFlagIcon.gameObject.SetActive(false);
                    WorldLockText.gameObject.SetActive(false);
                    EventLockIcon.gameObject.SetActive(true);
                    EventLockText.gameObject.SetActive(true);
                    EventLockText.text = UserService.GetTranslatedNewMessage("UI_Trader_DailyReward");
                }
                else if (UserService.IsEasterEggTrader(UserTrader.Trader.TraderId) == true)
                {
                    WorldLockBg.gameObject.SetActive(true);
                    WorldLockFlagIcon.gameObject.SetActive(false);
                    WorldLockText.gameObject.SetActive(false);
                    EventLockIcon.gameObject.SetActive(true);
                    EventLockText.gameObject.SetActive(true);
                    EventLockText.text = UserService.GetEasterEggTraderLockText(UserTrader.Trader.TraderId);
                }
                else
                {
                    WorldLockBg.gameObject.SetActive(false);
                }
            }
            else
            {
                WorldLockBg.gameObject.SetActive(false);
            }

            // The trader is marked as read before the commit. A new UpdateTraderInfo coroutine is
            // started on every Init call.
            UserService.ReadUserTrader(userTrader);
            InvokeCommitDatabase();
            StartCoroutine(UpdateTraderInfo());

            // Refreshes the skill text, earnings, accuracy and dismiss text together.
            UpdateTranslateText();

            TapjoyManager.TrackTutorialEventOnce("tutorial_step_029_traderdetails", 1);
        }

        private void UpdateSkillNameDescription()
        {
            if (TraderSkill != null)
            {
                SkillNameText.text = UserService.GetTranslatedNewMessage("UI_Skill_Skill") + ": " + UserService.GetTranslatedNewMessage(TraderSkill.SkillName);
                var description = UserService.GetTranslatedNewMessage(TraderSkill.Skill.Description);
                // The [AMOUNT], [CLASS] and [RANK] placeholders in the translated description are
                // filled from the skill and trader, e.g. a rank of 3 turns [RANK] into 3.
                description = description.Replace("[AMOUNT]", TraderSkill.GetAmountStr());
                description = description.Replace("[CLASS]", UserTrader.Trader.TraderType);
                description = description.Replace("[RANK]", UserTrader.Trader.TraderRank.ToString());
                SkillDescriptionText.text = description;
            }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateSkillNameDescription();
            UpdateEarnCoinAndAccuracyText();
            OnActionTypeChanged();
        }

        private IEnumerator UpdateTraderInfo()
        {
            // The loop has no exit and refreshes once per second until Unity stops the coroutine.
            while (true)
            {
                UpdateEarnCoinAndAccuracyText();

                yield return new WaitForSeconds(1f);
            }
        }

        private void UpdateEarnCoinAndAccuracyText()
        {
            // Converts earnings per EarnCoinPeriod into a per-minute rate: 30 coins with a period
            // of 10 gives 30 / 10 * 60 = 180, shortened and followed by the translated minute
            // label. The text turns green whenever the earn buff is above 0.
            EarnCoinText.text = Converters.ShortenNumberText((long)((UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod) * 60f)) + "/" + UserService.GetTranslatedNewMessage("UI_Time_min");
            if (UserService.TraderEarnCoinBuff(UserTrader) > 0)
            {
                EarnCoinText.text = "<color=#00ff00>" + EarnCoinText.text + "</color>";
            }
            // Accuracy is a fraction shown as a percent, e.g. 0.85 becomes 85 followed by %, and
            // it turns green when the accuracy buff is above 0.
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100f) + "%";
            if (UserService.TraderAccuracyBuff(UserTrader) > 0)
            {
                AccuracyText.text = "<color=#00ff00>" + AccuracyText.text + "</color>";
            }
        }

        public void OnActionTypeChanged()
        {
            // Both need ownership and Active mode and differ only by CanDismiss, so at most one of
            // button and block shows; in any other mode both are hidden.
            DismissButton.gameObject.SetActive(this.UserTrader.IsOwned && this.UserTrader.CanDismiss && this._traderDetail == TraderDetail.Active);
            DismissBlock.gameObject.SetActive(this.UserTrader.IsOwned && !this.UserTrader.CanDismiss && this._traderDetail == TraderDetail.Active);
            // Only an ActionType of "Disabled" picks the disable text; every other value gets the
            // not-a-desk text.
            DismissText.text = UserTrader.ActionType == "Disabled" ? UserService.GetTranslatedNewMessage("UI_Trader_Disable") : UserService.GetTranslatedNewMessage("UI_Trader_NotADesk");
        }

        public void OnPrevButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Dropping the old trader's subscription first keeps OnActionTypeChanged from reacting
            // to the previous trader. In modes other than Active and Disable the subscriptions are
            // cleared but Init is not called.
            ClearDisposables();
            if (_traderDetail == TraderDetail.Active)
            {
                Init(UserService.GetPrevActiveUserTrader(UserTrader), TraderDetail.Active);
            }
            else if (_traderDetail == TraderDetail.Disable)
            {
                Init(UserService.GetPrevDismissUserTrader(UserTrader), TraderDetail.Disable);
            }
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Same flow as OnPrevButtonClick, using the next-trader lookups.
            ClearDisposables();
            if (_traderDetail == TraderDetail.Active)
            {
                Init(UserService.GetNextActiveUserTrader(UserTrader), TraderDetail.Active);
            }
            else if (_traderDetail == TraderDetail.Disable)
            {
                Init(UserService.GetNextDismissUserTrader(UserTrader), TraderDetail.Disable);
            }
        }

        public void OnDismissButtonClick()
        {
            // Set before Close runs so Close skips its tutorial handling for this path.
            this._dismissButtonClick = true;
            SoundManager.PlayButtonGeneral();
            Close(true);

            // The spot is read before DismissUserTrader runs, so the switch menu opens for the
            // spot the trader held. It is null for a trader without a spot.
            UserTraderSpot userTraderSpot = UserService.GetUserTraderSpot(this.UserTrader, false);

            // 解雇しに行くのは先
            UserService.DismissUserTrader(this.UserTrader, true);

            // The SwitchTraderButton tutorial is completed only if it has already started.
            if (UserService.IsTutorialStarted("SwitchTraderButton"))
            {
                UserService.CheckFinishTutorial("SwitchTraderButton");
            }
            ViewManager.SwitchTraderMenuPanelView.Show(true);
            ViewManager.SwitchTraderMenuPanelView.Init(userTraderSpot);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close(true);
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_030_tapx", 1);
        }
        public override void Close(bool transition = true)
        {
            // Subscriptions are cleared first. The tutorial handling below runs only for closes
            // not started by the dismiss button.
            ClearDisposables();
            base.Close(transition);
            if (!this._dismissButtonClick)
            {
                UserService.CheckFinishTutorial("CloseTraderCollectionPanel");
                if (!UserService.IsTutorialFinished("BuyRecommendButton"))
                {
                    // Until BuyRecommendButton is finished, closing this panel also closes every
                    // other panel.
                    ViewManager.CloseAllPanel();
                }
                // 9人雇って無い時にしか出さず、かつすでに出してる時には出さない（二回出してしまうことを防ぐため）
                if (!UserService.IsTutorialFinished("NinethTraderDialog") && !UserService.IsTutorialStarted("NinethTraderDialog") && UserService.OwnedTraderCount >= 9)
                {
                    // 空きがあるか判定
                    if (UserService.GetUserTraderSpotList(0).Any(x => x.UserTrader == null))
                    {
                        // A free spot in the list for 0 marks this dialog as finished, together
                        // with the detail and switch tutorials, without showing it.
                        UserService.CheckFinishTutorial("NinethTraderDialog");
                        UserService.CheckFinishTutorial("TraderDetailButton");
                        UserService.CheckFinishTutorial("SwitchTraderButton");
                    }
                    else
                    {
                        // With every spot filled, all panels close and the dialog tutorial starts.
                        ViewManager.CloseAllPanel();
                        UserService.CheckStartTutorial("NinethTraderDialog");
                    }
                }
            }
            // Reset so the next Close, from any path, runs the tutorial handling again.
            _dismissButtonClick = false;
        }
    }
}
