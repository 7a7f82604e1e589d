using System;
using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// One index company, in the index chart panel (all companies) and in the index menu (those
    /// holding lots). It shows the company's state: locked (unlock price), an offer to buy lots
    /// betting the index goes higher or lower than the target, lots held until the result,
    /// the result to claim, or the cool-down after a claim (which learning can skip).
    /// </summary>
    public class IndexChartElementView : BaseElementView
    {
        public Image CompanyIcon;
        public Text CompanyNameText;
        public GameObject SelectedFrame;

        public GameObject LockedContainer;
        public Text UnlockCostText;
        public Image UnlockCurrencyIcon;

        public GameObject OfferContainer;
        public Text TradingPriceText;
        public Text TargetPriceText;
        public Text HighBonusText;
        public Text LowBonusText;
        public Text OwnedLotText;
        public Text RemainTimeText;
        public Text LotCostText;
        public Image LotCostCurrencyIcon;
        public GameObject BuyHighButton;
        public GameObject BuyLowButton;
        public Image BuyHighBackground;
        public Image BuyLowBackground;

        public GameObject ClaimContainer;

        public GameObject CooldownContainer;
        public Text CooldownText;
        public Text RefreshCostText;

        public UserIndexCompany UserIndexCompany { get; set; }

        /// <summary>
        /// Set by the index chart panel: a tap on the element selects its company there, which
        /// draws the offer's target on the chart.
        /// </summary>
        public Action<UserIndexCompany> OnElementSelected { get; set; }

        private UserWorldMap _userWorldMap;

        public void Init(UserIndexCompany userIndexCompany)
        {
            UpdateScrollRect();
            UserIndexCompany = userIndexCompany;
            CompanyIcon.sprite = ViewManager.IconAtlas.GetSprite(UserIndexCompany.IndexCompany.Icon);
            SetSelected(false);
            Resubscribe();
            UpdateTranslateText();
        }

        /// <summary>
        /// Follows the coin balance, which decides whether a lot can be bought. The panels clear
        /// the subscription on Close and call this again when they reopen.
        /// </summary>
        public void Resubscribe()
        {
            _userWorldMap = UserService.GetUserWorldMap(UserService.GetCurrentWorldMapId());
            if (_userWorldMap != null)
            {
                AddDisposable(PropertyWeakSubscription.Subscribe<UserWorldMap, long>(_userWorldMap, () => _userWorldMap.UserCoin, UpdateButtonBackground));
            }
            UpdateElement();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            CompanyNameText.text = UserService.GetTranslatedNewMessage(UserIndexCompany.IndexCompany.CompanyName);
            UpdateElement();
        }

        /// <summary>
        /// The result is ready once the offer's refreshes have run out and its result price is
        /// fixed.
        /// </summary>
        private bool IsResultReady
        {
            get
            {
                return UserIndexCompany.State == "CanClaim"
                    || (UserIndexCompany.OwnedLots > 0 && UserIndexCompany.RemainRefreshCount <= 0 && UserIndexCompany.ResultIndexPrice > 0);
            }
        }

        private bool InCooldown
        {
            get { return UserIndexCompany.IsUnlocked && !IsResultReady && UserIndexCompany.State == "Cooldown"; }
        }

        /// <summary>
        /// The coins one lot costs: the offer's index price times the company's multiplier.
        /// </summary>
        private long LotCost
        {
            get
            {
                var offer = UserIndexCompany.CurrentIndexRecommendation;
                return offer == null ? 0 : (long)(offer.IndexTradingPrice * UserIndexCompany.IndexCompany.PriceMultiplier);
            }
        }

        /// <summary>
        /// Shows the container of the company's state and fills it.
        /// </summary>
        public void UpdateElement()
        {
            var company = UserIndexCompany.IndexCompany;
            var offer = UserIndexCompany.CurrentIndexRecommendation;
            var locked = !UserIndexCompany.IsUnlocked;
            var resultReady = !locked && IsResultReady;
            var cooldown = InCooldown;
            var hasOffer = !locked && !resultReady && !cooldown && offer != null;

            LockedContainer.SetActive(locked);
            ClaimContainer.SetActive(resultReady);
            CooldownContainer.SetActive(cooldown);
            OfferContainer.SetActive(hasOffer);

            if (locked)
            {
                UnlockCostText.text = Converters.ShortenNumberText(company.UnlockAmount);
                UnlockCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(company.UnlockCurrencyType));
            }
            if (resultReady)
            {
                UserService.CheckStartTutorial("SpookyIndexResultReadyDialog");
            }
            if (hasOffer)
            {
                TradingPriceText.text = offer.IndexTradingPrice.ToString();
                TargetPriceText.text = offer.TargetIndexPrice.ToString();
                HighBonusText.text = BonusText(UserService.GetHighBonus(UserIndexCompany));
                LowBonusText.text = BonusText(UserService.GetLowBonus(UserIndexCompany));
                OwnedLotText.text = string.Format("{0}/{1}", UserIndexCompany.OwnedLots, UserService.GetMaxLot(UserIndexCompany));
                LotCostText.text = Converters.ShortenNumberText(LotCost);
                LotCostCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName());
                // Once lots are held, only the same side can be topped up.
                BuyHighButton.SetActive(UserIndexCompany.OwnedLots == 0 || UserIndexCompany.OwnedLotType == "High");
                BuyLowButton.SetActive(UserIndexCompany.OwnedLots == 0 || UserIndexCompany.OwnedLotType == "Low");
                UpdateRemainTime();
                UpdateButtonBackground();
            }
            UpdateCooldown();
        }

        /// <summary>
        /// A coin bonus is a fraction of the invested coins, shown in percent (0.15 shows 15%);
        /// a bonus in another currency is a flat amount.
        /// </summary>
        private string BonusText(float bonus)
        {
            var offer = UserIndexCompany.CurrentIndexRecommendation;
            return offer.BonusCurrencyType == "Coin"
                ? string.Format("{0}%", (int)(bonus * 100))
                : string.Format("{0} {1}", (int)bonus, UserService.GetTranslatedNewMessage("UI_Common_" + offer.BonusCurrencyType));
        }

        /// <summary>
        /// Time left until the offer's result: the refreshes still to come, the current one
        /// counted by the chart's own timer.
        /// </summary>
        public void UpdateRemainTime()
        {
            if (UserIndexCompany.CurrentIndexRecommendation == null)
            {
                return;
            }
            var chart = UserService.GetUserIndexChart(0);
            var refreshes = Math.Max(0, UserIndexCompany.RemainRefreshCount - 1);
            var seconds = refreshes * UserService.GeneralConfig.IndexChartRefreshInterval + (chart != null ? chart.RemainRefreshTime : 0);
            RemainTimeText.text = Converters.UnitTimerText(seconds, true, 2);
        }

        /// <summary>
        /// Called on each tick of the chart's timer: counts the cool-down down, with the learning
        /// it costs to skip the rest; a company whose cool-down is over shows its new offer.
        /// </summary>
        public void UpdateCooldown()
        {
            var inCooldown = InCooldown;
            if (CooldownContainer.activeSelf != inCooldown)
            {
                UpdateElement();
                return;
            }
            if (inCooldown)
            {
                CooldownText.text = Converters.UnitTimerText(UserIndexCompany.CooldownRemainTime, true, 2);
                RefreshCostText.text = UserService.GetIndexChartRefreshLearningCost(UserIndexCompany.CooldownRemainTime).ToString();
            }
            else if (OfferContainer.activeSelf)
            {
                UpdateRemainTime();
            }
        }

        /// <summary>
        /// A buy button is grey while a lot of that side cannot be bought or paid for.
        /// </summary>
        public void UpdateButtonBackground()
        {
            if (!OfferContainer.activeSelf)
            {
                return;
            }
            var canPay = UserService.CanSpendCurrency("Coin", LotCost);
            BuyHighBackground.sprite = ViewManager.UIAtlas.GetSprite(canPay && UserService.CanBuyLot(UserIndexCompany, "High") ? "button_menu_blue" : "button_menu_grey");
            BuyLowBackground.sprite = ViewManager.UIAtlas.GetSprite(canPay && UserService.CanBuyLot(UserIndexCompany, "Low") ? "button_menu_blue" : "button_menu_grey");
        }

        public void SetSelected(bool selected)
        {
            SelectedFrame.SetActive(selected);
        }

        public void OnElementClick()
        {
            if (OnElementSelected != null && UserIndexCompany.IsUnlocked)
            {
                SoundManager.PlayButtonGeneral();
                OnElementSelected(UserIndexCompany);
            }
        }

        /// <summary>
        /// The unlock price is paid here; the service then draws the company's first offer.
        /// </summary>
        public void OnUnlockButtonClick()
        {
            var company = UserIndexCompany.IndexCompany;
            if (UserIndexCompany.IsUnlocked || !UserService.CanSpendCurrency(company.UnlockCurrencyType, company.UnlockAmount))
            {
                return;
            }
            SoundManager.PlayButtonBuy();
            UserService.SpendCurrency(company.UnlockCurrencyType, company.UnlockAmount);
            UserService.UnlockIndexCompany(UserIndexCompany);
            UpdateElement();
        }

        public void OnBuyHighButtonClick()
        {
            BuyLot("High");
        }

        public void OnBuyLowButtonClick()
        {
            BuyLot("Low");
        }

        /// <summary>
        /// Buys one lot of the side, paid in coins, and selects the company so the chart shows
        /// the target and the side bought.
        /// </summary>
        private void BuyLot(string lotType)
        {
            var cost = LotCost;
            if (!UserService.CanBuyLot(UserIndexCompany, lotType) || !UserService.CanSpendCurrency("Coin", cost))
            {
                return;
            }
            SoundManager.PlayButtonBuy();
            UserService.SpendCurrency("Coin", cost);
            UserService.BuyIndexCompanyOffer(UserIndexCompany, lotType, 1, cost);
            UserService.CheckFinishTutorial("SpookyIndexBuyHighLowButton");
            UpdateElement();
            if (OnElementSelected != null)
            {
                OnElementSelected(UserIndexCompany);
            }
        }

        /// <summary>
        /// The result panel pays the claim out and shows it.
        /// </summary>
        public void OnClaimButtonClick()
        {
            if (!IsResultReady)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            ViewManager.IndexForcastPanelView.Show(true);
            ViewManager.IndexForcastPanelView.Init(UserIndexCompany);
            UserService.CheckStartTutorial("SpookyIndexResultDialog");
            UpdateElement();
        }

        /// <summary>
        /// Skips the rest of the cool-down for learning, a minute's price for each minute begun.
        /// </summary>
        public void OnRefreshCooldownButtonClick()
        {
            var cost = UserService.GetIndexChartRefreshLearningCost(UserIndexCompany.CooldownRemainTime);
            if (UserIndexCompany.State != "Cooldown" || !UserService.CanSpendCurrency("Learning", cost))
            {
                return;
            }
            SoundManager.PlayButtonBuy();
            UserService.SpendCurrency("Learning", cost);
            UserService.RefreshIndexCompanyCooldown(UserIndexCompany);
            UpdateElement();
        }
    }
}
