/*
 * Shows a popup for currency the user has just gained, in one of two layouts. The first Init fills
 * a single icon and amount, picks a title by how the currency was earned, and hides the bundle
 * rows. The second Init hides that single layout and turns on one row for each currency found in a
 * store bundle. Update turns the rotating backgrounds every frame, and the confirm button closes
 * the panel.
 */
using DG.Tweening;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class EarnCurrencyPanelView : BasePanelView
    {
        public Text TitleText;
        public GameObject RotateBg;
        public Image CurrencyIcon;
        public Text AmountText;

        public Image BundleCoinCurrencyIcon;
        public Image BundleLearningCurrencyIcon;

        public Text BundleCoinAmountText;
        public Text BundleLearningAmountText;
        public Text BundleGemAmountText;
        public Text BundleTokenAmountText;
        public Text BundleKeyAmountText;
        public GameObject BundleCoin;
        public GameObject BundleLearning;
        public GameObject BundleGem;
        public GameObject BundleToken;
        public GameObject BundleKey;
        public GameObject BundleCoinRotateBg;
        public GameObject BundleLearningRotateBg;
        public GameObject BundleGemRotateBg;
        public GameObject BundleTokenRotateBg;
        public GameObject BundleKeyRotateBg;

        public void Init(string currencyType, long amount, EarnType earnType)
        {
            // The translated currency name fills the {0} slot in each title format below.
            var currencyText = UserService.GetTranslatedNewMessage(CurrencyType.GetKey(currencyType));
            // Only the DuplicatedTrader and IAP titles turn the [NEW_LINE] marker into a line
            // break; an earn type not listed here leaves the title from the panel's previous
            // showing.
            switch (earnType)
            {
                case EarnType.DuplicatedTrader:
                    TitleText.text = string.Format(UserService.GetTranslatedNewMessage("UI_EarnCurrency_TraderGain"), currencyText).Replace("[NEW_LINE]", "\n");
                    break;
                case EarnType.IAP:
                    TitleText.text = string.Format(UserService.GetTranslatedNewMessage("UI_EarnCurrency_PurchaseSuccess"), currencyText).Replace("[NEW_LINE]", "\n");
                    break;
                case EarnType.OfflineVault:
                    TitleText.text = string.Format(UserService.GetTranslatedNewMessage("UI_EarnCurrency_TraderEarn"), currencyText);
                    break;
                case EarnType.Others:
                    TitleText.text = string.Format(UserService.GetTranslatedNewMessage("UI_EarnCurrency_Acquired"), currencyText);
                    break;
                case EarnType.DuplicatedEventItem:
                    TitleText.text = string.Format(UserService.GetTranslatedNewMessage("UI_EarnCurrency_Duplicate"), currencyText);
                    break;
            }

            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(currencyType));
            // The amount is shortened by ShortenNumberText and shown with a leading plus sign.
            AmountText.text = "+" + Converters.ShortenNumberText(amount);
            UpdateTranslateText();

            // Only rewards from a duplicate trader are sent as the get_trader_duplicate event.
            if (earnType == EarnType.DuplicatedTrader)
            {
                TapjoyManager.TrackEvent("get_trader_duplicate", 1);
            }

            // The panel is reused, so rows left on by an earlier bundle showing must be hidden for
            // the single-currency layout.
            BundleCoin.SetActive(false);
            BundleGem.SetActive(false);
            BundleToken.SetActive(false);
            BundleLearning.SetActive(false);
            BundleKey.SetActive(false);
            CurrencyIcon.gameObject.SetActive(true);
            RotateBg.gameObject.SetActive(true);
        }

        /// <summary>
        /// Bundle layout for a store product: the single icon and its rotating background are
        /// hidden, and only rows for the currencies in the bundle are shown.
        /// </summary>
        public void Init(int consumableBundleStoreProductId)
        {
            BundleCoin.SetActive(false);
            BundleGem.SetActive(false);
            BundleToken.SetActive(false);
            BundleLearning.SetActive(false);
            BundleKey.SetActive(false);
            CurrencyIcon.gameObject.SetActive(false);
            RotateBg.gameObject.SetActive(false);
            // An empty string fills the currency slot in the title, because the rows below list
            // the currencies.
            TitleText.text = string.Format(UserService.GetTranslatedNewMessage("UI_EarnCurrency_PurchaseSuccess"), string.Empty).Replace("[NEW_LINE]", "\n");

            var pack = UserService.GetUserStoreProductBundle(consumableBundleStoreProductId);
            var storeProductBundleList = UserService.GetStoreProductBundleList(consumableBundleStoreProductId);
            // Each entry turns on the row for its currency type, and types other than the five
            // listed are skipped. A second entry with the same type overwrites the amount on that
            // row. Only the Coin and Learning rows get their icon set here; the Gem, Token and Key
            // rows keep whatever icon they already have.
            foreach (var storeProductBundle in storeProductBundleList)
            {
                if (storeProductBundle.CurrencyType == "Coin")
                {
                    BundleCoin.gameObject.SetActive(true);
                    BundleCoinAmountText.text = "+" + Converters.ShortenNumberText(storeProductBundle.Amount);
                    BundleCoinCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName());
                }
                else if (storeProductBundle.CurrencyType == "Learning")
                {
                    BundleLearning.gameObject.SetActive(true);
                    BundleLearningAmountText.text = "+" + Converters.ShortenNumberText(storeProductBundle.Amount);
                    BundleLearningCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetLearningIconName());
                }
                else if (storeProductBundle.CurrencyType == "Gem")
                {
                    BundleGem.gameObject.SetActive(true);
                    BundleGemAmountText.text = "+" + Converters.ShortenNumberText(storeProductBundle.Amount);
                }
                else if (storeProductBundle.CurrencyType == "Token")
                {
                    BundleToken.gameObject.SetActive(true);
                    BundleTokenAmountText.text = "+" + Converters.ShortenNumberText(storeProductBundle.Amount);
                }
                else if (storeProductBundle.CurrencyType == "Key")
                {
                    BundleKey.gameObject.SetActive(true);
                    BundleKeyAmountText.text = "+" + Converters.ShortenNumberText(storeProductBundle.Amount);
                }
            }
        }

        /// <summary>
        /// Maps a currency type to an English plural label, or to an empty string for any other
        /// type.
        /// </summary>
        private string GetCurrencyText(string currencyType)
        {
            switch (currencyType)
            {
                case "Coin":
                    return "Coins";
                case "Gem":
                    return "Gems";
                case "Learning":
                    return "Books";
                case "Token":
                    return "Stars";
                case "Key":
                    return "Key";
                default:
                    return string.Empty;
            }
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// Turns RotateBg by 0.5 degrees each frame, so its speed depends on the frame rate: at 60
        /// frames a second that is 30 degrees a second.
        /// </summary>
        public void Update()
        {
            RotateBg.transform.localEulerAngles = new Vector3(0f, 0f, RotateBg.transform.localEulerAngles.z - 0.5f);
            // Each bundle background reads RotateBg's angle after the line above has already moved
            // it, so each one is set to RotateBg's new angle minus 0.5 degrees and turns in step
            // with it.
            BundleCoinRotateBg.transform.localEulerAngles = new Vector3(0f, 0f, RotateBg.transform.localEulerAngles.z - 0.5f);
            BundleLearningRotateBg.transform.localEulerAngles = new Vector3(0f, 0f, RotateBg.transform.localEulerAngles.z - 0.5f);
            BundleGemRotateBg.transform.localEulerAngles = new Vector3(0f, 0f, RotateBg.transform.localEulerAngles.z - 0.5f);
            BundleTokenRotateBg.transform.localEulerAngles = new Vector3(0f, 0f, RotateBg.transform.localEulerAngles.z - 0.5f);
        }
    }
}
