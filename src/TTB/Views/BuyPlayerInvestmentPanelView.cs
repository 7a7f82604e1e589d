using System.Linq;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// The player's own investments of the current world map, a tab per type (stock, bond,
    /// artifact): trade the unlocked ones of the type in PlayerInvestmentPanelView (which browses
    /// them), or unlock the next one.
    /// </summary>
    public class BuyPlayerInvestmentPanelView : BasePanelView
    {
        private const string Stock = "Stock";
        private const string Bond = "Bond";
        private const string Artifact = "Artifact";

        public GameObject StockTabSelected;
        public GameObject BondTabSelected;
        public GameObject ArtifactTabSelected;

        public GameObject TradeContainer;
        public Image InvestmentIcon;
        public Text NameText;
        public Text PriceText;
        public Image PriceCoinIcon;

        public GameObject UnlockContainer;
        public Text UnlockNameText;
        public Text UnlockCostText;
        public Image UnlockCurrencyIcon;
        public Image UnlockBackground;

        /// <summary>
        /// Shown when the world map has no investment of the type.
        /// </summary>
        public GameObject EmptyContainer;

        private string _investmentType = Stock;
        private UserPlayerInvestment _tradeInvestment;
        private UserPlayerInvestment _unlockInvestment;

        public void Init()
        {
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserCoin, UpdateUnlockButton));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserGem, UpdateUnlockButton));
            ChangeTab(_investmentType);
        }

        /// <summary>
        /// Another world map has other investments: back to the first tab.
        /// </summary>
        public void OnWorldMapChanged()
        {
            _investmentType = Stock;
            if (gameObject.activeSelf)
            {
                ChangeTab(_investmentType);
            }
        }

        public void OnStockButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ChangeTab(Stock);
        }

        public void OnBondButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ChangeTab(Bond);
        }

        public void OnArtifactButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ChangeTab(Artifact);
        }

        /// <summary>
        /// The type's investments are taken by unlock cost, as PlayerInvestmentPanelView browses
        /// them: the cheapest unlocked one is traded, the cheapest locked one is next to unlock.
        /// </summary>
        private void ChangeTab(string investmentType)
        {
            _investmentType = investmentType;
            StockTabSelected.SetActive(investmentType == Stock);
            BondTabSelected.SetActive(investmentType == Bond);
            ArtifactTabSelected.SetActive(investmentType == Artifact);

            var list = UserService.UserPlayerInvestmentList
                .Where(x => x.PlayerInvestment.InvestmentType == investmentType && x.PlayerInvestment.WorldMapId == UserService.GetCurrentWorldMapId())
                .OrderBy(x => x.PlayerInvestment.UnlockCurrencyAmount).ToList();
            _tradeInvestment = list.FirstOrDefault(x => x.Unlocked);
            _unlockInvestment = list.FirstOrDefault(x => !x.Unlocked);

            EmptyContainer.SetActive(list.Count == 0);
            TradeContainer.SetActive(_tradeInvestment != null);
            UnlockContainer.SetActive(_unlockInvestment != null);
            if (_tradeInvestment != null)
            {
                InvestmentIcon.sprite = ViewManager.IconAtlas.GetSprite(_tradeInvestment.PlayerInvestment.Icon);
                PriceCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName());
                // The price of one lot.
                PriceText.text = Converters.ShortenNumberText((long)(_tradeInvestment.CurrentPrice * _tradeInvestment.PlayerInvestment.Lot));
            }
            if (_unlockInvestment != null)
            {
                UnlockCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(_unlockInvestment.PlayerInvestment.UnlockCurrencyType));
                UnlockCostText.text = Converters.ShortenNumberText(_unlockInvestment.PlayerInvestment.UnlockCurrencyAmount);
            }
            UpdateUnlockButton();
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_tradeInvestment != null)
            {
                NameText.text = UserService.GetTranslatedNewMessage(_tradeInvestment.PlayerInvestment.InvestmentName);
            }
            if (_unlockInvestment != null)
            {
                UnlockNameText.text = UserService.GetTranslatedNewMessage(_unlockInvestment.PlayerInvestment.InvestmentName);
            }
        }

        public void UpdateUnlockButton()
        {
            if (_unlockInvestment != null)
            {
                UnlockBackground.sprite = ViewManager.UIAtlas.GetSprite(CanUnlock() ? "button_menu_blue" : "button_menu_grey");
            }
        }

        private bool CanUnlock()
        {
            return UserService.CanSpendCurrency(_unlockInvestment.PlayerInvestment.UnlockCurrencyType, _unlockInvestment.PlayerInvestment.UnlockCurrencyAmount);
        }

        /// <summary>
        /// Opens the detail panel to buy lots; its previous and next buttons go through the other
        /// unlocked investments of the type.
        /// </summary>
        public void OnTradeButtonClick()
        {
            if (_tradeInvestment == null)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            UserService.CheckFinishTutorial("PlayerInvestmentDetail");
            ViewManager.PlayerInvestmentPanelView.Show(true);
            ViewManager.PlayerInvestmentPanelView.Init(_tradeInvestment, PlayerInvestmentPanelView.InvestmentDetail.Buy);
        }

        /// <summary>
        /// Unlocks the next investment of the type; too few gems opens the gem store.
        /// </summary>
        public void OnUnlockButtonClick()
        {
            if (_unlockInvestment == null)
            {
                return;
            }
            if (CanUnlock())
            {
                SoundManager.PlayButtonBuy();
                UserService.UnlockPlayerInvestment(_unlockInvestment);
                InvokeCommitDatabase();
                ChangeTab(_investmentType);
            }
            else if (_unlockInvestment.PlayerInvestment.UnlockCurrencyType == CurrencyType.Gem)
            {
                ViewManager.CurrencyStorePanelView.Show(true);
                ViewManager.CurrencyStorePanelView.Init(CurrencyType.Gem, _unlockInvestment.PlayerInvestment.UnlockCurrencyAmount);
            }
            else
            {
                SoundManager.PlayButtonNegative();
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }
    }
}
