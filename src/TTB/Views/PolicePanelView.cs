/*
 * Shows a police encounter for a trader, loaded from UserService.GetUserPolice. Init fills the
 * fixed texts and sprites once, then calls Refresh. Refresh shows containers and buttons by
 * UserPolice.ActionType ("Active", "BribeSuccess", "BribeFail") and AdsWatched. While the state is
 * "Active", a coroutine updates the bribe button every 0.2 seconds according to whether the player
 * can pay. Button handlers change the state through UserService, then either refresh or close, and
 * Close confirms the encounter once it is no longer Active.
 */
using System.Collections;
using Melsatra;
using TTB.Business;
using TTB.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class PolicePanelView : BasePanelView
    {
        /// <summary>
        /// Resolved in Init; it can stay null, so OnAdsButtonClick checks it before use.
        /// </summary>
        private AdColonyService _AdcolonyService;
        public Text PoliceDialogText;

        public GameObject ActiveContainer;
        public GameObject SuccessContainer;
        public GameObject FailContainer;
        public GameObject AdsWatchedContainer;
        
        public Text TitleText;
        public Text TraderAccuseText;
        public UnityEngine.UI.Image TraderGradeFrame;
        public UnityEngine.UI.Image TraderGradeBg;
        public UnityEngine.UI.Image TraderHead;
        public UnityEngine.UI.Image TraderBody;
        public Text TraderRankText;
        public Text AccusePeriodText;
        public Text AccuracyText;

        public Text SuccessText;
        public Text FailRemainTimeText;
        public Text FailDoubleRemainTimeText;
        public Text AdsWatchedRemainTimeText;

        public Button AdsButton;
        public Text AdsText;       
        public Button RejectButton;
        public Button BribeButton;
        public Image BribeBackground;
        public Text BribeButtonText;
        public Text BribeCostText;

        public Text TextSuccessGem;
        public Button ConfirmButton;
        public GameObject PoliceContainer;

        /// <summary>
        /// Rewritten on every UpdateButtonBackground tick.
        /// </summary>
        private bool _canSpendBuy;

        /// <summary>
        /// Translation keys used as format strings, with the translated trader name filled in.
        /// </summary>
        private const string IsCaught = "UI_Police_Caught"; // Tid
        private const string IsProved = "UI_Police_Proven"; // Tid

        /************************************************************************/

        public UserPolice UserPolice { get; set; }

        /************************************************************************/

        public void Init()
        {
            // UserPolice is set here, so Init must run before Refresh, Close or any handler reads
            // it.
            Melsatra.SC.TryResolve(out _AdcolonyService);
            UserPolice = UserService.GetUserPolice();

            ViewManager.CharacterListView.ShowRenderPolice();

            TraderRankText.text = UserPolice.Trader.TraderRank.ToString();


            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(UserPolice.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");

            TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(UserPolice.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");

            TraderHead.sprite  = ViewManager.GetHeadSprite(UserPolice.Trader);

            TraderBody.sprite  = ViewManager.GetBodySprite(UserPolice.Trader);

            if (TraderHead.sprite != null)
            {
                TraderHead.SetNativeSize();
                // Offsets the image so the sprite's pivot lines up with the rect centre. For
                // example, width 100 and pivot.x 30 give x = 20. The body below uses the same
                // offset plus 12 units lower.
                TraderHead.rectTransform.anchoredPosition = new Vector2(TraderHead.sprite.textureRect.width / 2f - TraderHead.sprite.pivot.x, TraderHead.sprite.textureRect.height / 2f - TraderHead.sprite.pivot.y);
            }

            if (TraderBody.sprite != null)
            {
                TraderBody.SetNativeSize();
                TraderBody.rectTransform.anchoredPosition = new Vector2(TraderBody.sprite.textureRect.width / 2f - TraderBody.sprite.pivot.x, TraderBody.sprite.textureRect.height / 2f - TraderBody.sprite.pivot.y - 12);
            }
            PoliceDialogText.text = UserPolice.PoliceIntroText;

            TitleText.text = string.Format(UserService.GetTranslatedNewMessage(IsCaught), UserService.GetTranslatedNewMessage(UserPolice.Trader.Name));
            var text = UserPolice.TraderAccuseText;
            var answer = UserService.GetTranslatedNewMessage("UI_Police_Investment");
            var userIndexInvestment = UserService.GetTraderInvestment(UserPolice.TraderInvestmentId);
            if (userIndexInvestment != null)
            {
                answer = UserService.GetTranslatedNewMessage(userIndexInvestment.Tid);
            }
            // Replaces the [TRADER_INVESTMENT] placeholder with the investment's name, or with a
            // generic word when no investment is found.
            text = text.Replace("[TRADER_INVESTMENT]", answer);
            TraderAccuseText.text = text;

            var buffJailTimeReduce = UserService.GetBuffJailTimeReduce(UserPolice.TraderId);
            // The jail period is scaled by the trader's buff multiplier. For example, 3600 × 0.8 =
            // 2880 seconds, so the fail text shows 2880 and the doubled text 5760.
            var accuseTime = UserPolice.AccusePeriod * buffJailTimeReduce;

            AccusePeriodText.text = Converters.UnitTimerText((int)accuseTime, true, 2);

            SuccessText.text = string.Format(UserService.GetTranslatedNewMessage(IsProved), UserService.GetTranslatedNewMessage(UserPolice.Trader.Name));

            FailRemainTimeText.text = Converters.UnitTimerText((int)(accuseTime), true, 2);
            FailDoubleRemainTimeText.text = Converters.UnitTimerText((int)(accuseTime * 2), true, 2);

            var addedTime = "-";

            // A multiplier below 1 means the time was reduced, so the reduced values are wrapped
            // in green.
            if (buffJailTimeReduce < 1)
            {
                AccusePeriodText.text = "<color=green>" + AccusePeriodText.text + "</color>";
                FailRemainTimeText.text = "<color=green>" + FailRemainTimeText.text + "</color>";
                addedTime = "<color=green>" + addedTime + "</color>";
            }

            // The ads-watched text uses the unscaled AccusePeriod. The ads button text is "-"
            // followed by the reduced fail time.
            AdsWatchedRemainTimeText.text = Converters.UnitTimerText(UserPolice.AccusePeriod, true, 2);
            AdsText.text = addedTime + FailRemainTimeText.text;

            var buffPoliceBribeChanceRatio = UserService.GetBuffPoliceBribeChanceRatio(UserPolice.TraderId);
            // Adds the buff ratio to the base accuracy as fractions, then scales to percent; for
            // example 0.25 + 0.25 shows "50%", in green because the buff is positive.
            AccuracyText.text = ((UserPolice.Accuracy + buffPoliceBribeChanceRatio) * 100f) + "%";
            if (buffPoliceBribeChanceRatio > 0)
            {
                AccuracyText.text = "<color=green>" + AccuracyText.text + "</color>";
            }

            BribeCostText.text = Converters.ShortenNumberText(UserPolice.BribeCoin);

            Refresh(); 
            UpdateTranslateText();
        }

        public void Refresh()
        {
            // Stops the previous button loop so that only one runs after a state change.
            StopAllCoroutines();

            // The grade frame sits at y -23 in the Active layout and at -16 in the others.
            TraderGradeFrame.GetComponent<RectTransform>().anchoredPosition = new Vector2(2f, UserPolice.ActionType == "Active" ? -23f : -16f);
            
            ActiveContainer.gameObject.SetActive(UserPolice.ActionType == "Active");
            SuccessContainer.gameObject.SetActive(UserPolice.ActionType == "BribeSuccess");
            // A BribeFail state shows the fail container until an ad is watched, then the
            // ads-watched container.
            FailContainer.gameObject.SetActive(UserPolice.ActionType == "BribeFail" && !UserPolice.AdsWatched);
            AdsWatchedContainer.gameObject.SetActive(UserPolice.ActionType == "BribeFail" && UserPolice.AdsWatched);

            // The ad button needs BribeFail, no ad watched yet, and UserService.AbsEnabled.
            AdsButton.gameObject.SetActive(UserPolice.ActionType == "BribeFail" && !UserPolice.AdsWatched && UserService.AbsEnabled);
            RejectButton.gameObject.SetActive(UserPolice.ActionType == "Active");
            BribeButton.gameObject.SetActive(UserPolice.ActionType == "Active");
            ConfirmButton.gameObject.SetActive(UserPolice.ActionType != "Active");

            PoliceContainer.gameObject.SetActive(UserPolice.ActionType == "Active");

            if (UserPolice.ActionType == "Active")
            {
                StartCoroutine(UpdateInfo());
            }
        }

        /************************************************************************/

        private IEnumerator UpdateInfo()
        {
            // Runs until StopAllCoroutines is called from Refresh.
            while (true)
            {
                UpdateButtonBackground();
                yield return new WaitForSeconds(0.2f);
            }
        }

        /************************************************************************/
        /*							 LOCAL FUNCTIONS							*/
        /************************************************************************/

        public void UpdateButtonBackground()
        {
            // A player who cannot pay sees grey text and a grey background instead of the bribe
            // label.
            _canSpendBuy = UserService.CanSpendCurrency("Coin", UserPolice.BribeCoin);

            BribeButtonText.text = _canSpendBuy ? UserService.GetTranslatedNewMessage("UI_Police_BribePolice") : "<color=#666666>" + UserService.GetTranslatedNewMessage("UI_Btn_SmallBuy") + "</color>";
            BribeBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_normal_blue") : ViewManager.UIAtlas.GetSprite("button_normal_grey");
        }

        /************************************************************************/
        /*						H A N D L E R   F U N C T I O N S				*/
        /************************************************************************/

        public void OnAdsButtonClick()
        {
            // Plays an ad when the service exists, records the watch through UserService, then
            // Refresh switches to the ads-watched view.
            SoundManager.PlayButtonGeneral();
            if (_AdcolonyService != null)
            {
                _AdcolonyService.PlayV4VCAd();
            }
            UserService.WatchAdsUserPolice();
            Refresh();
        }

        public void OnRejectButtonClick()
        {
            // The reject is sent only in the Active state, but the panel closes in every case.
            if (UserPolice.ActionType == "Active")
            {
                SoundManager.PlayButtonNegative();
                UserService.RejectBribePolice();
            }
            else
            {
                Debug.Log("reject bribe - something went wrong!");
            }
            Close();
        }

        public void OnBribeButtonClick()
        {
            // Does nothing when the coins are short; the button is shown grey in that case.
            // BribePolice returns whether the bribe worked, and Refresh runs right after so the
            // containers match the new state.
            if (UserPolice.ActionType == "Active")
            {
                if (UserService.CanSpendCurrency("Coin", UserPolice.BribeCoin))
                {
                    SoundManager.PlayButtonBuy();

                    var result = UserService.BribePolice();
                    Refresh();

                    if (result && UserPolice != null && UserPolice.Trader != null)
                    {
                        // The gem reward shown depends on the trader's grade: one config value for
                        // Normal traders and another for every other grade.
                        var count = UserPolice.Trader.TraderGrade == "Normal" ?
                                UserService.GeneralConfig.PoliceSuccessNormalRewardGem :
                                UserService.GeneralConfig.PoliceSuccessPremiumRewardGem;

                        TextSuccessGem.text = count.ToString();
                    }

                    ViewManager.PoliceOverlayView.Show();
                    if (result)
                        ViewManager.PoliceOverlayView.Init(UserService.GetNpcText("PoliceBriberySuccess"), UserPolice.UserPoliceId);
                    else
                        ViewManager.PoliceOverlayView.Init(UserService.GetNpcText("PoliceBriberyFail"), UserPolice.UserPoliceId);
                }
            }
            else
            {
                Debug.Log("bribe - something went wrong!");
            } 
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            // Once a bribe outcome exists, closing confirms it. Closing while still Active leaves
            // the encounter pending.
            if (UserPolice.ActionType != "Active")
            {
                UserService.ConfirmPolice();
            }

            ClearDisposables();
            base.Close(transition);
        }
    }
}
