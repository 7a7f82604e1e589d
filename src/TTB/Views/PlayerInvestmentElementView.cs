using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// One owned holding in the player investment menu: shares held, current price, value and
    /// profit since buying. A tap opens the holding to sell; a force touch previews its chart.
    /// </summary>
    public class PlayerInvestmentElementView : BaseElementView
    {
        public Image InvestmentIcon;
        public Image InvestmentTypeBg;
        public Text NameText;
        public Text ShareCountText;
        public Text CurrentPriceText;
        public Text ValueText;
        public Text ProfitText;
        public Text RefreshTimeText;
        public Image ImageCoinIcon;

        public UserPlayerInvestment UserPlayerInvestment { get; set; }

        public void Init(UserPlayerInvestment userPlayerInvestment)
        {
            UpdateScrollRect();
            UserPlayerInvestment = userPlayerInvestment;
            InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(UserPlayerInvestment.PlayerInvestment.Icon);
            InvestmentTypeBg.sprite = ViewManager.UIAtlas.GetSprite("button_frame_bg_" + UserPlayerInvestment.PlayerInvestment.InvestmentType.ToLower());
            ImageCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName(UserPlayerInvestment.PlayerInvestment.WorldMapId));
            Resubscribe();
            UpdateTranslateText();
        }

        /// <summary>
        /// The panel clears the subscriptions on Close and calls this again when it reopens.
        /// </summary>
        public void Resubscribe()
        {
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, float>(UserPlayerInvestment, () => UserPlayerInvestment.CurrentPrice, OnPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, float>(UserPlayerInvestment, () => UserPlayerInvestment.BuyPrice, OnPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment, () => UserPlayerInvestment.LotCount, OnPriceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserPlayerInvestment, int>(UserPlayerInvestment, () => UserPlayerInvestment.RemainRefreshTime, OnRemainRefreshTimeChanged));
            OnPriceChanged();
            OnRemainRefreshTimeChanged();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            NameText.text = UserService.GetTranslatedNewMessage(UserPlayerInvestment.PlayerInvestment.InvestmentName);
            OnPriceChanged();
        }

        /// <summary>
        /// Profit is the change of the current price from the average buy price, in percent:
        /// bought at 10 and now at 12 shows +20%. The menu's total value follows.
        /// </summary>
        public void OnPriceChanged()
        {
            var shares = (long)UserPlayerInvestment.LotCount * UserPlayerInvestment.PlayerInvestment.Lot;
            ShareCountText.text = Converters.ShortenNumberText(shares) + " " + UserService.GetTranslatedNewMessage("UI_PlayerInvestment_Shares");
            CurrentPriceText.text = UserPlayerInvestment.CurrentPrice >= 1000 ? Converters.ShortenNumberText((long)UserPlayerInvestment.CurrentPrice) : Converters.FloatText(UserPlayerInvestment.CurrentPrice);
            ValueText.text = Converters.ShortenNumberText((long)(shares * UserPlayerInvestment.CurrentPrice));

            if (UserPlayerInvestment.BuyPrice > 0)
            {
                var profit = (UserPlayerInvestment.CurrentPrice - UserPlayerInvestment.BuyPrice) / UserPlayerInvestment.BuyPrice * 100f;
                ProfitText.text = profit >= 0
                    ? "<color=lime>+" + Converters.FloatText(profit) + "%</color>"
                    : "<color=red>" + Converters.FloatText(profit) + "%</color>";
            }
            else
            {
                ProfitText.text = "---";
            }
            ViewManager.PlayerInvestmentMenuPanelView.RefreshTotalValue();
        }

        public void OnRemainRefreshTimeChanged()
        {
            RefreshTimeText.text = Converters.UnitTimerText(UserPlayerInvestment.RemainRefreshTime, true);
        }

        /// <summary>
        /// The four last prices and the current one, on the investment's price scale, for the
        /// force-touch chart preview.
        /// </summary>
        public Chart.ChartData GetChartData()
        {
            return new Chart.ChartData
            {
                max = UserPlayerInvestment.PlayerInvestment.MaxPrice,
                min = UserPlayerInvestment.PlayerInvestment.MinPrice,
                unit = UserPlayerInvestment.PlayerInvestment.ChangePriceUnit,
                point1 = UserPlayerInvestment.ChartPrice1,
                point2 = UserPlayerInvestment.ChartPrice2,
                point3 = UserPlayerInvestment.ChartPrice3,
                point4 = UserPlayerInvestment.ChartPrice4,
                point5 = UserPlayerInvestment.CurrentPrice
            };
        }

        /// <summary>
        /// Opens the holding in sell mode, where prev and next walk through the owned holdings.
        /// </summary>
        public void OnInvestmentButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.PlayerInvestmentPanelView.Show(true);
            ViewManager.PlayerInvestmentPanelView.Init(UserPlayerInvestment, PlayerInvestmentPanelView.InvestmentDetail.Sell);
        }
    }
}
