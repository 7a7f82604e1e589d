/*
 * Offers one decoration at the decoration salesman's discount, with the list price, the discounted
 * price and a buy button tinted by whether the player can pay. Init must run before the buttons
 * are used, because every price and purchase reads Decoration. Buying spends the discounted price
 * and closes the panel, rejecting sends the salesman off, and every way out goes through Close,
 * which unpauses him.
 */
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// The decoration salesman's offer at his discount; his stay is paused from Init until Close.
    /// </summary>
    public class BuyDecorationPanelView : BasePanelView
    {
        public Text NameText;
        public Text DialogText;
        public Text DescriptionText;
        public Image DecorationImage;
        public Text OriginalPriceText;
        public Text PriceText;
        public Text DiscountText;
        public Image CurrencyIcon;
        public Image BuyBackground;

        public Decoration Decoration { get; set; }

        /// <summary>
        /// Set by Init and cleared by Close, so a second Close leaves the salesman untouched.
        /// </summary>
        private UserDecorationTrader _userDecorationTrader;

        public void Init(Decoration decoration)
        {
            Decoration = decoration;
            _userDecorationTrader = UserService.GetUserDecorationTrader();
            // With no salesman the panel still shows, but the discount text keeps whatever it held
            // before.
            if (_userDecorationTrader != null)
            {
                // Close must undo the pause, as for the recommended trader.
                _userDecorationTrader.Paused = true;
                // A discount of 0.8 charges 80 % of the price: "-20%".
                DiscountText.text = "-" + Converters.FloatText((1f - _userDecorationTrader.Discount) * 100f) + "%";
            }

            DecorationImage.sprite = ViewManager.GetDecorationSprite(decoration);
            // GetCurrencyIconName matches the currency name in any letter case.
            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(decoration.CurrencyType));
            OriginalPriceText.text = Converters.ShortenNumberText(decoration.CurrencyAmount);
            PriceText.text = Converters.ShortenNumberText(Price);
            // The button colour is set only here, so it reflects the balance at the time of Init.
            BuyBackground.sprite = ViewManager.UIAtlas.GetSprite(UserService.CanSpendCurrency(decoration.CurrencyType, Price) ? "button_menu_blue" : "button_menu_grey");

            // Runs after Decoration is set, so the name, dialog and description are filled.
            UpdateTranslateText();
        }

        /// <summary>
        /// The salesman's price: the list price times his discount.
        /// </summary>
        private long Price
        {
            get { return UserService.GetDecorationDiscountPrice(Decoration); }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Before any Init, for example on a language change, only the shared texts and font
            // sizes are updated.
            if (Decoration != null)
            {
                NameText.text = UserService.GetTranslatedNewMessage(Decoration.Name);
                DialogText.text = UserService.GetTranslatedNewMessage(Decoration.SellDialog);
                DescriptionText.text = UserService.GetDecorationDescription(Decoration);
            }
        }

        /// <summary>
        /// Buying sends the salesman away; too few gems opens the gem store for the price.
        /// </summary>
        public void OnBuyButtonClick()
        {
            // Price is fetched from the service again on each read rather than stored.
            if (UserService.CanSpendCurrency(Decoration.CurrencyType, Price))
            {
                SoundManager.PlayButtonBuy();
                UserService.BuyDecoration(Decoration, true);
                TapjoyManager.LogGetDecoration(Decoration);
                // Close also unpauses the salesman after the purchase.
                Close();
            }
            else if (Decoration.CurrencyType == CurrencyType.Gem)
            {
                // Only a gem shortfall opens the store, preset to the missing currency and this
                // price; a shortfall in any other currency only plays the negative sound.
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init(Decoration.CurrencyType, Price);
            }
            else
            {
                SoundManager.PlayButtonNegative();
            }
        }

        public void OnRejectButtonClick()
        {
            SoundManager.PlayButtonNegative();
            UserService.UpdateDecorationTraderAction("LeaveTransition");
            Close();
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            // This runs before base.Close, which disposes the subscriptions, removes the panel
            // from ViewManager's stack and hides it.
            if (_userDecorationTrader != null)
            {
                _userDecorationTrader.Paused = false;
                _userDecorationTrader = null;
            }
            base.Close(transition);
        }
    }
}
