/*
 * Builds and refreshes a collection panel that groups trader element views into five rank grids
 * and offers coin and gem hire buttons. The first Init call creates one element per UserTrader
 * under the grid for its rank and stores it in the matching rank list. Later Init calls walk those
 * stored lists and resubscribe each element instead of rebuilding them. Each Init also subscribes
 * to the trader list so the coin price label refreshes on change, and UpdateTranslateText
 * refreshes the same label. FixedUpdate keeps the coin background tinted by affordability, and the
 * click handlers spend currency, close the panel and pass the hired trader to the overlay view.
 */
using Melsatra;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class TraderCollectionPanelView : BasePanelView
    {        
        // Prefabs
        public LayoutGroup Rank5TraderElementGrid;
        public LayoutGroup Rank4TraderElementGrid;
        public LayoutGroup Rank3TraderElementGrid;
        public LayoutGroup Rank2TraderElementGrid;
        public LayoutGroup Rank1TraderElementGrid;
        public GameObject BuyPlayerInvestmentElementPrefab;

        public Image GetchaCoinBg, GetchaGemBg;
        public Image ImageGetchaCoinIcon;
        public Text GetchaCoinAmountText;
        public Text GetchaGemAmountText;

        /// <summary>
        /// Set on the first Init call and never cleared here, so element views are created only
        /// once per panel instance and every later Init only refreshes them.
        /// </summary>
        private bool _inited = false;

        /// <summary>
        /// Element views per rank, filled once by the first Init; later Init calls reuse these
        /// lists without querying UserTraderList again.
        /// </summary>
        public List<TraderCollectionElementView> Rank5List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank4List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank3List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank2List = new List<TraderCollectionElementView>();
        public List<TraderCollectionElementView> Rank1List = new List<TraderCollectionElementView>();

        /// <summary>
        /// 外部から呼ばれる
        /// </summary>
        /// <param name="scrollTraderId"></param>
        public void Init(int scrollTraderId = 0)
        {
            // 初回
            if (!_inited)
            {
                _inited = true;
                // Each query filters on TraderRank, so a trader whose rank is outside 1–5 gets no
                // view. CreateElementView parents each new view under the grid for its rank. The
                // gem price label is set only on this first pass.
                Rank5List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 5).Select(x => CreateElementView(x)).ToList();
                Rank4List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 4).Select(x => CreateElementView(x)).ToList();
                Rank3List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 3).Select(x => CreateElementView(x)).ToList();
                Rank2List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 2).Select(x => CreateElementView(x)).ToList();
                Rank1List = UserService.UserTraderList.Where(x => x.Trader.TraderRank == 1).Select(x => CreateElementView(x)).ToList();
                GetchaGemAmountText.text = UserService.GeneralConfig.GetchaGemAmount.ToString();
            }
            else
            {
                // もう一回Subscriveして更新する
                for (int i = 5; i >= 1; i--)
                {
                    // The switch maps i = 5 down to 1 onto the rank lists, so ranks are visited
                    // from highest to lowest.
                    List<TraderCollectionElementView> tempTraderList = null;
                    switch (i)
                    {
                        case 5:
                            tempTraderList = Rank5List;
                            break;
                        case 4:
                            tempTraderList = Rank4List;
                            break;
                        case 3:
                            tempTraderList = Rank3List;
                            break;
                        case 2:
                            tempTraderList = Rank2List;
                            break;
                        case 1:
                            tempTraderList = Rank1List;
                            break;
                    }
                    foreach (TraderCollectionElementView v in tempTraderList)
                    {
                        // The flag is true only for the element whose TraderId equals
                        // scrollTraderId. Visibility follows the same rule as CreateElementView:
                        // shown when UnlockWorldMapId >= 0 or the trader is owned, so
                        // UnlockWorldMapId -1 with no ownership hides it.
                        v.Resubscribe(v.UserTrader.TraderId == scrollTraderId);
                        v.gameObject.SetActive(v.UserTrader.Trader.UnlockWorldMapId >= 0 || v.UserTrader.IsOwned);
                    }
                }
            }

            // The gem background stays grey until the FinishDialog tutorial is finished, which
            // matches the guard in OnGetchaGemButtonClick.
            GetchaGemBg.color = UserService.IsTutorialFinished("FinishDialog") ? Color.white : Color.grey;
            ImageGetchaCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName(0));
            // The handler goes through AddDisposable, so clearing the panel's disposables drops
            // it; a new registration is added on every Init call.
            AddDisposable(CollectionWeakSubscription.Subscribe<ObservableCollection<UserTrader>>(UserService.UserTraderList, OnUserTraderListChanged));

            // UpdateTranslateText also calls OnUserTraderListChanged, so the coin price label is
            // filled at once without waiting for a collection change.
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Null event args are fine here because the handler reads neither argument, only the
            // current hire config; this re-translates the price label.
            OnUserTraderListChanged(this, null);
        }

        public TraderCollectionElementView CreateElementView(UserTrader userTrader)
        {
            // Every element uses the same prefab, and only the parent grid differs by rank. A rank
            // outside 1–5 matches no case and leaves the instance unparented.
            GameObject go = Instantiate(BuyPlayerInvestmentElementPrefab);
            switch (userTrader.Trader.TraderRank)
            {
                case 5:
                    go.transform.SetParent(this.Rank5TraderElementGrid.transform);
                    break;
                case 4:
                    go.transform.SetParent(this.Rank4TraderElementGrid.transform);
                    break;
                case 3:
                    go.transform.SetParent(this.Rank3TraderElementGrid.transform);
                    break;
                case 2:
                    go.transform.SetParent(this.Rank2TraderElementGrid.transform);
                    break;
                case 1:
                    go.transform.SetParent(this.Rank1TraderElementGrid.transform);
                    break;
            }
            // Scale is reset to one after reparenting so the element keeps its prefab size inside
            // the grid layout.
            go.transform.localScale = Vector3.one;
            TraderCollectionElementView traderCollectionElementView = go.GetComponent<TraderCollectionElementView>();
            traderCollectionElementView.Init(userTrader);
            traderCollectionElementView.gameObject.SetActive(userTrader.IsOwned || userTrader.Trader.UnlockWorldMapId >= 0);
            return traderCollectionElementView;
        }

        public void FixedUpdate()
        {
            // Runs every physics step, so the coin background turns grey as soon as the current
            // hire cost can't be paid, e.g. cost 500 with 400 coins.
            GetchaCoinBg.color = UserService.CanSpendCurrency("Coin", UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin) ? Color.white : Color.grey;
        }

        /// <summary>
        /// A cost of 0 shows the translated UI_Trader_Free text and any other cost a shortened
        /// number.
        /// </summary>
        public void OnUserTraderListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // 初回登録時と雇用の時に呼ばれる
            GetchaCoinAmountText.text = UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin == 0 ? UserService.GetTranslatedNewMessage("UI_Trader_Free") : Converters.ShortenNumberText(UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin);
        }

        public void OnGetchaCoinButtonClick()
        {
            // The cost is read once, and the same value is both checked and passed to HireTrader.
            // When coins are short the click does nothing: no sound and no panel change.
            long cost = UserService.GetCurrentTraderGetchaConfig().TraderGetchaCoin;

            if (UserService.CanSpendCurrency("Coin", cost))
            {
                SoundManager.PlayButtonBuy();
                Close(true);
                int rank = 0;
                int investmentCoin = 0;
                // HireTrader fills rank and investmentCoin through ref from their starting 0. Both
                // are then passed to the overlay's Init together with the hired trader.
                Trader engageTrader = UserService.HireTrader("Coin", cost, ref rank, ref investmentCoin);
                // Raycasting is turned off before the result overlay is shown.
                ViewManager.EnableGraphicRaycaster(false);

                ViewManager.EarnTraderOverlayView.Show(true);
                ViewManager.EarnTraderOverlayView.Init(engageTrader, rank, investmentCoin);

                // 一応戻る時に更新しに行ってる
                ViewManager.TraderMenuPanelView.UpdateTraderCount();
                UserService.CheckFinishTutorial("GetchaCoinButton");

                TapjoyManager.TrackTutorialEventOnce("tutorial_step_026_tapopendoor", 1);
                TapjoyManager.TrackEvent("get_trader_coin", 1);
            }
        }

        public void OnGetchaGemButtonClick()
        {
            if (UserService.IsTutorialFinished("FinishDialog"))
            {
                // When gems suffice this hires like the coin button. Otherwise it opens the
                // currency store set to Gem and the required amount. Before the FinishDialog
                // tutorial is finished the whole click is ignored.
                if (UserService.CanSpendCurrency("Gem", UserService.GeneralConfig.GetchaGemAmount))
                {
                    SoundManager.PlayButtonGem();
                    Close(true);
                    int rank = 0;
                    int investmentCoin = 0;
                    Trader engageTrader = UserService.HireTrader("Gem", UserService.GeneralConfig.GetchaGemAmount, ref rank, ref investmentCoin);
                    ViewManager.EnableGraphicRaycaster(false);

                    ViewManager.EarnTraderOverlayView.Show(true);
                    ViewManager.EarnTraderOverlayView.Init(engageTrader, rank, investmentCoin);

                    ViewManager.TraderMenuPanelView.UpdateTraderCount();
                    TapjoyManager.TrackEvent("get_trader_gem", 1);
                }
                else
                {
                    SoundManager.PlayButtonGeneral();
                    ViewManager.CurrencyStorePanelView.Show(true);
                    ViewManager.CurrencyStorePanelView.Init("Gem", UserService.GeneralConfig.GetchaGemAmount);
                }
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close(true);
        }

        public override void Close(bool transition = true)
        {
            foreach (var v in Rank5List)
            {
                v.ClearDisposables();
            }
            foreach (var v in Rank4List)
            {
                v.ClearDisposables();
            }
            base.Close(transition);
        }
    }
}
