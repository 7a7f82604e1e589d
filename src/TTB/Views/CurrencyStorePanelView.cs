using System.Collections.Generic;
using System.Linq;
using Melsatra;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// Opened when the player lacks a currency: says how much is missing and offers the store
    /// products that give that currency, as rows of the store panel.
    /// </summary>
    public class CurrencyStorePanelView : BasePanelView
    {
        public Text TitleText;
        public Image CurrencyIcon;
        public Text NeedAmountText;
        public Text CurrentAmountText;
        public LayoutGroup StoreElementGrid;
        public GameObject StoreElementPrefab;

        public List<StoreElementView> List = new List<StoreElementView>();

        private string _currencyType;
        private long _amount;

        /// <summary>
        /// amount is what the action costs; the rows are rebuilt for the currency on each call.
        /// </summary>
        public void Init(string currencyType, long amount)
        {
            _currencyType = currencyType;
            _amount = amount;

            foreach (var e in List)
            {
                e.Dispose();
                Destroy(e.gameObject);
            }
            List = UserService.StoreProductList
                .Where(x => x.ProductType == currencyType && x.IsEnabled)
                .OrderBy(x => x.Sequence)
                .Select(x => CreateElementView(x)).ToList();

            CurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(currencyType));
            // The balance is followed, so a purchase made from here updates what is missing.
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserGem, OnBalanceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserToken, OnBalanceChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserCoin, OnBalanceChanged));
            OnBalanceChanged();

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (_currencyType != null)
            {
                TitleText.text = UserService.GetTranslatedNewMessage(CurrencyType.GetKey(_currencyType));
            }
            foreach (var e in List)
            {
                e.UpdateTranslateText();
            }
        }

        public void OnBalanceChanged()
        {
            var current = GetBalance();
            CurrentAmountText.text = Converters.ShortenNumberText(current);
            NeedAmountText.text = Converters.ShortenNumberText(current < _amount ? _amount - current : 0);
        }

        private long GetBalance()
        {
            switch (_currencyType)
            {
                case CurrencyType.Coin:
                    return UserService.GetCurrentCoin();
                case CurrencyType.Learning:
                    return UserService.GetCurrentLearning();
                case CurrencyType.Gem:
                    return UserService.UserData.UserGem;
                case CurrencyType.Token:
                    return UserService.UserData.UserToken;
                case CurrencyType.Key:
                    return UserService.UserData.UserKey;
            }
            return 0;
        }

        public StoreElementView CreateElementView(StoreProduct storeProduct)
        {
            var go = Instantiate(StoreElementPrefab);
            go.transform.SetParent(StoreElementGrid.transform);
            go.transform.localScale = Vector3.one;
            var elementView = go.GetComponent<StoreElementView>();
            elementView.Init(storeProduct);
            return elementView;
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// The rows stop following their products while the panel is closed; the next Init
        /// replaces them.
        /// </summary>
        public override void Close(bool transition = true)
        {
            foreach (var e in List)
            {
                e.ClearDisposables();
            }
            base.Close(transition);
        }
    }
}
