/*
 * Shows the detail of one user investment, including its icon, prices, chart, shares owned,
 * refresh countdown and news, along with buy, sell and prev/next controls. Init binds the panel to
 * an investment in several steps. It fills the static visuals, sets the navigation arrows by mode,
 * subscribes to five property changes, and calls each handler once to fill the initial values. It
 * then starts a coroutine that refreshes the button looks every 0.2 s. Prev/next stop that
 * coroutine and clear the subscriptions before calling Init on the neighbouring investment, so
 * only the shown investment stays attached. In Buy mode the arrows step through unlocked
 * investments of the same type, and in Sell mode through owned investments.
 */
using System.Collections;
using System.Linq;
using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TTB.Views
{
    public class PlayerInvestmentPanelView : BasePanelView
    {
        public Text  NameText;
        public Text  DescriptionText;
        public Text  RefreshPeriodText;
        public Image InvestmentTypeBar;
        public Image InvestmentTypeBg;
        public Image InvestmentIcon;

        public Text  BuyPriceText;
        public Text  ShareCountText;
        public Text  CurrentPriceText;
        public Text  SharePerLotText;
        public Text  RefreshTimeText;
        public Chart Chart;
        public Button BuyButton;
        public Text  BuyText;
        public Text  BuyShareText;
        public Text  BuyCostText;
        public Image BuyBackground;
        public GameObject MaxLotBlock;

        public Button SellButton;
        public Text   SellText;
        public Text   SellShareText;
        public Text   SellCostText;
        public Image  SellBackground;

        public Button PrevButton;
        public Button NextButton;

        public Text NewsTitleText;
        public Text NewsText;

        public RectTransform InvestmentContainer;
        public GameObject    NewsContainer;
        public GameObject    OpenNewsButton;

        private InvestmentDetail _investmentDetail;
        /// <summary>
        /// Result of the latest UpdateButtonBackground. It is true when the coin balance covers one
        /// lot at the current price and the lot count is below the maximum.
        /// </summary>
        private bool             _canSpendBuy;
        public Image ImageDescCoinIcon;
        public Image ImageBuyCoinIcon;
        public Image ImageSellCoinIcon;

        private UserPlayerInvestment UserPlayerInvestment { get; set; }

        /// <summary>
        /// openNews lets the caller open the panel with the news section already visible; prev/next
        /// leave it at false, which closes the news section.
        /// </summary>
        public void Init(UserPlayerInvestment userPlayerInvestment, InvestmentDetail investmentDetail = InvestmentDetail.Buy, bool openNews = false)
        {
            _investmentDetail    = investmentDetail;
            UserPlayerInvestment = userPlayerInvestment;
            
            InvestmentIcon.sprite   = ViewManager.IconAtlas.GetSprite(UserPlayerInvestment.PlayerInvestment.Icon);
            InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
            InvestmentTypeBar.sprite = ViewManager.UIAtlas.GetSprite("panel_banner_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());

            ImageDescCoinIcon.sprite = ImageSellCoinIcon.sprite = ImageBuyCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName());
            
            SharePerLotText.text     = UserPlayerInvestment.PlayerInvestment.Lot.ToString();
            RefreshTimeText.text     = Converters.UnitTimerText(UserPlayerInvestment.PlayerInvestment.InvestmentRefreshTime);
            // Shifts the left edge of the investment container by 10 units when news exists, to
            // make room for the open-news button.
            InvestmentContainer.offsetMin = new Vector2(UserPlayerInvestment.News != null ? 10f : 0f, 0f);
            OpenNewsButton.gameObject.SetActive(UserPlayerInvestment.News != null);
            NewsText.text = UserPlayerInvestment.News != null ? UserService.GetTranslatedNewMessage(UserPlayerInvestment.News.Description) : string.Empty;
            ToggleNewsContainer(openNews);

            if (_investmentDetail == InvestmentDetail.Buy)
            {
                // More than one unlocked investment of this type means there is something to step
                // to; for example, with a single unlocked Stock, both arrows are hidden.
                bool showNavigate = UserService.UserPlayerInvestmentList.Count(x => x.Unlocked && x.PlayerInvestment.InvestmentType == UserPlayerInvestment.PlayerInvestment.InvestmentType) > 1;
                PrevButton.gameObject.SetActive(showNavigate);
                NextButton.gameObject.SetActive(showNavigate);
            }
            else if (_investmentDetail == InvestmentDetail.Sell)
            {
                // In Sell mode, the arrows appear only when at least two investments are owned.
                PrevButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
                NextButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
            }
            else
            {
                PrevButton.gameObject.SetActive(false);
                NextButton.gameObject.SetActive(false);
            }

            // These subscriptions are cleared by ClearDisposables when navigating, so handlers
            // never target a previously shown investment.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerInvestment, () => UserPlayerInvestment.RemainRefreshTime, OnRemainRefreshTimeChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerInvestment, () => UserPlayerInvestment.CurrentPrice, OnCurrentPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerInvestment, () => UserPlayerInvestment.BuyPrice, OnBuyPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerInvestment, () => UserPlayerInvestment.LotCount, OnLotCountChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserPlayerInvestment, () => UserPlayerInvestment.NewsId, OnNewsIdChanged));

            // Each handler runs once to show the current values. The price handler gets false
            // here, so opening the panel stays silent, while later price changes use the overload
            // that plays the refresh sound.
            OnRemainRefreshTimeChanged();
            OnCurrentPriceChanged(false);
            OnBuyPriceChanged();
            OnLotCountChanged();
            OnNewsIdChanged();

            InvokeCommitDatabase();
            // UpdateInfo loops forever, so it runs until StopAllCoroutines is called or the object
            // is disabled; prev/next stop it before Init starts a new one.
            StartCoroutine(UpdateInfo());
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // The guard lets the panel be retranslated before any investment has been bound.
            if (UserPlayerInvestment != null && UserPlayerInvestment.PlayerInvestment != null)
            {
                NameText.text = UserService.GetTranslatedNewMessage(UserPlayerInvestment.PlayerInvestment.InvestmentName);
                DescriptionText.text = UserService.GetTranslatedNewMessage(UserPlayerInvestment.PlayerInvestment.InvestmentDescription);
                RefreshPeriodText.text = UserService.GetTranslatedNewMessage("UI_PlayerInvestment_RefreshEvery") + " " + Converters.UnitTimerText(UserPlayerInvestment.PlayerInvestment.InvestmentRefreshTime, true);
                string translatedShares = UserService.GetTranslatedNewMessage("UI_PlayerInvestment_Shares");
                BuyShareText.text = Converters.ShortenNumberText(UserPlayerInvestment.PlayerInvestment.Lot) + " " + translatedShares;
                SellShareText.text = Converters.ShortenNumberText(UserPlayerInvestment.PlayerInvestment.Lot) + " " + translatedShares;
            }

            // The news title and the Buy/Sell labels hold translated text, so they are rebuilt in
            // the new language as well.
            OnNewsIdChanged();
            UpdateButtonBackground();
            // For languages other than English, the news body is translated again after the title
            // is refreshed.
            if (!UserService.IsEnglish())
            {
                NewsText.text = UserPlayerInvestment != null && UserPlayerInvestment.News != null ? UserService.GetTranslatedNewMessage(UserPlayerInvestment.News.Description) : string.Empty;
            }
        }

        /// <summary>
        /// Buy affordability depends on the coin balance, which this panel does not subscribe to,
        /// so the buttons are polled every 0.2 s.
        /// </summary>
        private IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateButtonBackground();
                yield return new WaitForSeconds(0.2f);
            }
        }

        public void OnRemainRefreshTimeChanged()
        {
            RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.RemainRefreshTime, true);
        }

        public void OnCurrentPriceChanged()
        {
            OnCurrentPriceChanged(true);
        }

        public void OnCurrentPriceChanged(bool playSound)
        {
            if (playSound)
            {
                SoundManager.Play("sfx_stock_refresh");
            }

            // Prices of 1000 or more are cast to int and shortened, which drops the fraction;
            // lower prices keep their decimals. For example, 1234.7 is shortened from 1234, while
            // 12.5 is shown as a float.
            CurrentPriceText.text = UserPlayerInvestment.CurrentPrice >= 1000 ? Converters.ShortenNumberText((int) UserPlayerInvestment.CurrentPrice) : Converters.FloatText(UserPlayerInvestment.CurrentPrice);
            // One lot costs Lot times CurrentPrice, truncated to long; for example, 10 shares at
            // 12.5 show 125. The buy and sell buttons show the same figure.
            SellCostText.text     = BuyCostText.text = Converters.ShortenNumberText((long)(UserPlayerInvestment.PlayerInvestment.Lot * UserPlayerInvestment.CurrentPrice));
            // The chart is given the price bounds and step of the investment, the four stored
            // history prices, and the current price.
            Chart.RefreshChart(UserPlayerInvestment.PlayerInvestment.MaxPrice, UserPlayerInvestment.PlayerInvestment.MinPrice, UserPlayerInvestment.PlayerInvestment.ChangePriceUnit, UserPlayerInvestment.ChartPrice1, UserPlayerInvestment.ChartPrice2, UserPlayerInvestment.ChartPrice3, UserPlayerInvestment.ChartPrice4, UserPlayerInvestment.CurrentPrice);
            UpdateButtonBackground();
        }

        public void OnBuyPriceChanged()
        {
            UpdateBuyPriceText();
        }

        public void OnLotCountChanged()
        {
            // Shares owned equal lots times shares per lot; for example, 3 lots of 10 show 30.
            ShareCountText.text = Converters.ShortenNumberText(UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot);
            // The max-lot marker appears only when the lot count equals the maximum exactly.
            MaxLotBlock.SetActive(UserPlayerInvestment.LotCount == UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment));
            UpdateButtonBackground();
            // The buy price display depends on LotCount, so it is refreshed here as well as on
            // BuyPrice changes.
            UpdateBuyPriceText();
        }

        public void OnNewsIdChanged()
        {
            string translatedMessage = UserService.GetTranslatedNewMessage("UI_PlayerInvestment_LatestNews");
            // Adds the translated "expired" suffix when an investment is bound but has no news.
            // With nothing bound, only the plain title is shown.
            if (UserPlayerInvestment != null && UserPlayerInvestment.News == null)
            {
                string translatedExpired = UserService.GetTranslatedNewMessage("UI_PlayerInvestment_Expired");
                NewsTitleText.text = string.Format("{0} ({1})", translatedMessage, translatedExpired);
            }
            else
            {
                NewsTitleText.text = translatedMessage;
            }
        }

        private void UpdateBuyPriceText()
        {
            // Shows "---" when no lots are owned, since there is no buy price to report.
            BuyPriceText.text = UserPlayerInvestment.LotCount == 0 ? "---" : UserPlayerInvestment.BuyPrice >= 1000 ? Converters.ShortenNumberText((int) UserPlayerInvestment.BuyPrice) : Converters.FloatText(UserPlayerInvestment.BuyPrice);
        }

        public void UpdateButtonBackground()
        {
            if (UserPlayerInvestment != null)
            {
                // The sell button looks active only while lots are owned; otherwise it gets a grey
                // sprite and grey rich-text label.
                SellBackground.sprite = UserPlayerInvestment.LotCount > 0 ? ViewManager.UIAtlas.GetSprite("button_menu_orange") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
                string translatedSell = UserService.GetTranslatedNewMessage("UI_Btn_SmallSell");
                SellText.text = UserPlayerInvestment.LotCount > 0 ? translatedSell : "<color=#666666>" + translatedSell + "</color>";

                // This is the same condition that OnBuyButtonClick checks before buying.
                _canSpendBuy = UserService.CanSpendCurrency("Coin", (long) (UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot)) && UserPlayerInvestment.LotCount < UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment);
                BuyBackground.sprite = _canSpendBuy ? ViewManager.UIAtlas.GetSprite("button_menu_blue") : ViewManager.UIAtlas.GetSprite("button_menu_grey");
                string translatedBuy = UserService.GetTranslatedNewMessage("UI_Btn_SmallBuy");
                BuyText.text = _canSpendBuy ? translatedBuy : "<color=#666666>" + translatedBuy + "</color>";
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Close();

            // Closing records the tap-x tutorial step with 1 and the tap-buy step with 0; buying
            // records the opposite pair.
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_047_tapx", 1);
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_047_tapbuy", 0);
        }

        public void OnPrevButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // The old coroutine and subscriptions must go before Init runs again, or the previous
            // investment's handlers would keep writing into the panel. In None mode, neither
            // branch rebinds the panel.
            StopAllCoroutines();
            ClearDisposables();
            if (_investmentDetail == InvestmentDetail.Buy)
            {
                Init(UserService.GetPrevUserPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
            else if (_investmentDetail == InvestmentDetail.Sell)
            {
                Init(UserService.GetPrevOwnedPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
        }

        public void OnNextButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            StopAllCoroutines();
            ClearDisposables();
            if (_investmentDetail == InvestmentDetail.Buy)
            {
                Init(UserService.GetNextUserPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
            else if (_investmentDetail == InvestmentDetail.Sell)
            {
                Init(UserService.GetNextOwnedPlayerInvestment(UserPlayerInvestment), _investmentDetail);
            }
        }

        public void OnBuyButtonClick()
        {
            // The condition is checked again here rather than read from _canSpendBuy, which can be
            // up to 0.2 s old.
            if (UserService.CanSpendCurrency("Coin", (long) (UserPlayerInvestment.CurrentPrice * UserPlayerInvestment.PlayerInvestment.Lot)) && UserPlayerInvestment.LotCount < UserService.GetMaxLot(UserPlayerInvestment.PlayerInvestment))
            {
                SoundManager.PlayButtonBuy();
                UserService.BuyPlayerInvestment(UserPlayerInvestment);
                // After a purchase in Sell mode, the arrows are refreshed from the new owned
                // count.
                if (UserPlayerInvestment.LotCount > 0)
                {
                    if (_investmentDetail == InvestmentDetail.Sell)
                    {
                        PrevButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
                        NextButton.gameObject.SetActive(UserService.OwnedPlayerInvestmentList.Count > 1);
                    }
                }

                TapjoyManager.TrackTutorialEventOnce("tutorial_step_047_tapbuy", 1);
                TapjoyManager.TrackTutorialEventOnce("tutorial_step_047_tapx", 0);
            }
        }

        public void OnSellButtonClick()
        {
            if (UserPlayerInvestment.LotCount > 0)
            {
                SoundManager.PlayButtonSell();
                UserService.SellPlayerInvestment(UserPlayerInvestment);
                // Selling the last lot in Sell mode hides the arrows, because this investment is
                // no longer owned.
                if (UserPlayerInvestment.LotCount == 0)
                {
                    if (_investmentDetail == InvestmentDetail.Sell)
                    {
                        PrevButton.gameObject.SetActive(false);
                        NextButton.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void OnOpenNewsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ToggleNewsContainer(true);
        }

        public void OnCloseNewsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ToggleNewsContainer(false);
        }

        public void ToggleNewsContainer(bool show)
        {
            NewsContainer.gameObject.SetActive(show);
        }

        /// <summary>
        /// Chooses the list that prev/next step through: owned investments for Sell, unlocked ones
        /// of the same type for Buy, and no navigation for None.
        /// </summary>
        public enum InvestmentDetail
        {
            Sell,
            Buy,
            None
        }
    }
}
