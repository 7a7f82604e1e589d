/*
 * Shows one decoration as a row in the decoration-switch list and places its buy, use, remove,
 * in-use and lock controls from ownership and from whether it is the decoration the target slot
 * holds. Init fills texts, picks the sprite and sets the cost, then Resubscribe watches Owned on
 * the decoration and DecorationId on the target type so OnOwnedChanged and OnDecorationIdChanged
 * rerun when either changes. A control is shown by moving it to x 75 and hidden by parking it at x
 * 200; its active state is never changed. Clicks hand the decoration and target type to
 * UserService.
 */
using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class SwitchDecorationElementView : BaseElementView
    {
        public Image DecorationImage;
        public Text DecorationDescriptionText;
        public Text DecorationNameText;
        public GameObject InUseContainer;
        public Button UseButton;
        public Text UseText;
        public Button BuyButton;
        public Image BuyBackground;
        public Text BuyText;
        public Text BuyCostText;
        public Image BuyCostIcon;
        public Button RemoveButton;
        public Text RemoveText;
        public Image ImageLocked;
        public Text LockedText;

        /// <summary>
        /// The decoration this row shows; every handler reads it, so Init must set it before
        /// Resubscribe runs them.
        /// </summary>
        public UserDecoration UserDecoration { get; set; }
        /// <summary>
        /// The slot type this row offers the decoration to; its DecorationId names the decoration
        /// currently in use there.
        /// </summary>
        public UserDecorationType TargetUserDecorationType { get; set; }

        public void Init(UserDecoration userDecoration , UserDecorationType targetUserDecorationType)
        {
            UpdateScrollRect();
            UserDecoration = userDecoration;
            TargetUserDecorationType = targetUserDecorationType;
            UseText.text = UserService.GetTranslatedNewMessage("UI_Decoration_Use");
            BuyText.text = UserService.GetTranslatedNewMessage("UI_Btn_SmallBuy");
            RemoveText.text = UserService.GetTranslatedNewMessage("UI_Decoration_Remove");
            LockedText.text = UserService.GetTranslatedNewMessage("UI_Btn_Locked");

            // Picks the atlas key by type: Desk, Computer and Chair use the "_front" variant
            // (Image "x" becomes "x_front"), Boss Spot tries the plain name and falls back to
            // "x_chair", and any other type uses the plain name.
            switch (UserDecoration.Decoration.DecorationType)
            {
                case "Desk":
                case "Computer":
                case "Chair":
                    DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image + "_front");
                    break;
                case "Boss Spot":
                    var s = ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image);
                    DecorationImage.sprite = s != null ? s : ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image + "_chair");
                    break;
                default:
                    DecorationImage.sprite = ViewManager.MapAtlas.GetSprite(UserDecoration.Decoration.Image);
                    break;
            }

            // Sizes the image from the chosen sprite with a 24 by 24 target.
            DecorationImage.GetComponent<RectTransform>().SetSize(DecorationImage.sprite.GetSpriteResize(24, 24));
            DecorationNameText.text = UserService.GetTranslatedNewMessage(UserDecoration.Decoration.Name);
            BuyCostText.text = Converters.ShortenNumberText(UserDecoration.Decoration.CurrencyAmount);
            BuyCostIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(UserDecoration.Decoration.CurrencyType));

            // Runs only after both properties are set because the handlers it calls read them;
            // UpdateTranslateText then refreshes the description last.
            Resubscribe();
            UpdateTranslateText();
        }

        /// <summary>
        /// The description is rebuilt here too because its text depends on ownership and on the
        /// current language.
        /// </summary>
        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateDescriptionText();
        }

        /// <summary>
        /// Registers both watchers through AddDisposable so the base ClearDisposables can release
        /// them, then calls the handlers once so the layout matches the current state without
        /// waiting for a change.
        /// </summary>
        public void Resubscribe()
        {
            AddDisposable(PropertyWeakSubscription
                .Subscribe<UserDecoration, bool>(UserDecoration, () => UserDecoration.Owned, OnOwnedChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserDecorationType, int>(TargetUserDecorationType , () => TargetUserDecorationType.DecorationId , OnDecorationIdChanged));
            OnOwnedChanged();
            UpdateButtonBackground();
        }

        /// <summary>
        /// Checks in order: an unowned trader-only item shows the salesman text, an unowned event
        /// item shows the event-lock text, and anything else shows its real description; an unowned
        /// item that is both trader-only and an event item gets the salesman text.
        /// </summary>
        private void UpdateDescriptionText()
        {
            if (!UserDecoration.Owned && UserDecoration.Decoration.TraderOnly)
            {
                DecorationDescriptionText.text = UserService.GetTranslatedNewMessage("UI_Decoration_FromSalesman");
            }
            else if (UserService.IsEventItem("Decoration",UserDecoration.DecorationId) && !UserDecoration.Owned)
            {
                DecorationDescriptionText.text = UserService.GetTranslatedNewMessage("UI_Decoration_LockedByEvent");
            }
            else
            {
                DecorationDescriptionText.text = UserService.GetDecorationDescription(UserDecoration.Decoration);
            }
        }

        public void OnOwnedChanged()
        {
            UpdateDescriptionText();
            // The buy button is shown only for an unowned decoration that is not trader-only;
            // in-use controls are then recomputed because they also depend on ownership.
            if (!UserDecoration.Owned && !UserDecoration.Decoration.TraderOnly)
            {
                BuyButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(75 , -1);
            }
            else
            {
                BuyButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 , -1);
            }
            OnDecorationIdChanged();
        }

        public void OnDecorationIdChanged()
        {
            // In use means the target slot's DecorationId equals this decoration's.
            var isInUse = UserDecoration.DecorationId == TargetUserDecorationType.DecorationId;
            // For an owned row exactly one of these three lands at 75: the in-use marker when in
            // use and not removable, the remove button when in use and removable, the use button
            // when not in use; an unowned row parks all three at 200.
            if (isInUse && !TargetUserDecorationType.CanRemove && UserDecoration.Owned)
            {
                InUseContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(75 , -1);
            }
            else
            {
                InUseContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 , -1);
            }
            if (isInUse && TargetUserDecorationType.CanRemove && UserDecoration.Owned)
            {
                RemoveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(75 , -1);
            }
            else
            {
                RemoveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 , -1);
            }
            if (!isInUse && UserDecoration.Owned)
            {
                UseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(75 , -1);
            }
            else
            {
                UseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -1);
            }
            // Unowned event items show the lock image; OnBuyButtonClick ignores presses for event
            // items.
            if(UserService.IsEventItem("Decoration",UserDecoration.DecorationId) && !UserDecoration.Owned)
            {
                ImageLocked.GetComponent<RectTransform>().anchoredPosition = new Vector2(75 , -1);
            }
            else
            {
                ImageLocked.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -1);
            }
        }

        /// <summary>
        /// Only Coin-priced decorations are recoloured, blue when affordable and grey otherwise;
        /// other currencies keep their current sprite. The panel calls this every 0.2 s.
        /// </summary>
        public void UpdateButtonBackground()
        {
            if (UserDecoration.Decoration.CurrencyType == "Coin")
                BuyBackground.sprite =
                    UserService.CanSpendCoin(UserDecoration.Decoration.CurrencyAmount)
                        ? ViewManager.UIAtlas.GetSprite("button_menu_blue")
                        : ViewManager.UIAtlas.GetSprite("button_menu_grey");
        }

        public void OnBuyButtonClick()
        {
            // Event items can't be bought from this row.
            if(UserService.IsEventItem("Decoration", UserDecoration.DecorationId))
                return;
            if (UserService.CanSpendCurrency(UserDecoration.Decoration.CurrencyType,
                UserDecoration.Decoration.CurrencyAmount))
            {
                SoundManager.PlayButtonBuy();
                UserService.BuyDecoration(UserDecoration.Decoration);
                TapjoyManager.LogGetDecoration(UserDecoration.Decoration);
            }
            else if (UserDecoration.Decoration.CurrencyType == "Gem")
            {
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init(UserDecoration.Decoration.CurrencyType , UserDecoration.Decoration.CurrencyAmount);
            }
        }

        public void OnSwitchButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Puts this decoration into the target slot type.
            UserService.AssignUserDecoration(UserDecoration , TargetUserDecorationType);
        }

        public void OnRemoveButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Assigning null empties the slot.
            UserService.AssignUserDecoration(null, TargetUserDecorationType);
        }
    }
}
