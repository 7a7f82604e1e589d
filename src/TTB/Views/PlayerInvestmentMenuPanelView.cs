/*
 * Shows the player's owned investments on the current world map as a grid of element views, keeps
 * that grid in step with the user's owned-investment collection, and displays their combined
 * value. Init builds the views on its first call. On later calls it drops views whose lot count
 * reached zero or that belong to another map, resubscribes the surviving views, and adds views for
 * newly owned items. It then subscribes to collection changes, so
 * OnOwnedPlayerInvestmentListChanged creates or destroys views and refreshes the total. The panel
 * also serves as the force-touch controller, allowing one held chart at a time.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DG.Tweening;
using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class PlayerInvestmentMenuPanelView : BaseBottomPanelView, IForceTouchController
    {
        public LayoutGroup PlayerInvestmentElementGrid;
        public GameObject PlayerInvestmentElementPrefab;
        public Text       TotalValueText;
        public Image      InvestmentIcon1;
        public Image      InvestmentIcon2;
        public Image      InvestmentIcon3;
        public Image      TextSprite;
        public Text       TextTitle;
        public Chart      Chart;
        public Image      ChartBackgroundImage;
        public Image      ImageCoinIcon;

        private ToggleScrollRect              _scrollRect;
        private bool                          _inited;
        private ForceTouchChartDisplayer      _currentForceTouchTarget;
        /// <summary>
        /// Element views currently in the grid, meant to be one per owned investment on the current
        /// map; Init and the collection-change handler are what add and remove entries.
        /// </summary>
        public List<PlayerInvestmentElementView> List = new List<PlayerInvestmentElementView>();

        /// <summary>
        /// Set to the user's owned-investment collection on the first Init; the collection-change
        /// subscription listens to this reference.
        /// </summary>
        public ObservableCollection<UserPlayerInvestment> OwnedPlayerInvestmentList { get; set; }

        public void Init()
        {
            // The first call builds every view from scratch; later calls reconcile the existing
            // views instead, so open/close cycles do not duplicate them.
            if (!_inited)
            {
                _inited = true;
                OwnedPlayerInvestmentList = UserService.OwnedPlayerInvestmentList;
                List                      = OwnedPlayerInvestmentList
                    .Where(x => x.PlayerInvestment.WorldMapId == UserService.GetCurrentWorldMapId()).Select(x => CreateElementView(x)).ToList();
                _scrollRect = GetComponentInChildren<ToggleScrollRect>();
            }
            else
            {
                //remove element view if not own
                var list = new List<PlayerInvestmentElementView>(List.Where(x => x.UserPlayerInvestment.LotCount == 0 || !(x.UserPlayerInvestment.PlayerInvestment.WorldMapId == UserService.GetCurrentWorldMapId())));

                // The removal candidates were copied into a separate list first, because removing
                // from List while enumerating it would throw.
                foreach (var element in list)
                {
                    List.Remove(element);
                    Destroy(element.gameObject);
                }

                foreach (var element in List)
                {
                    // Close clears each element's subscriptions, so views that survive a reopen
                    // have to listen again here.
                    element.Resubscribe();
                }

                //add element view if just buy
                foreach (var ownedPlayerInvestment in UserService.OwnedPlayerInvestmentList)
                {
                    // Matching on PlayerInvestmentId keeps an investment that already has a view
                    // from getting a second one.
                    if (!List.Any(x => x.UserPlayerInvestment.PlayerInvestment.PlayerInvestmentId == ownedPlayerInvestment.PlayerInvestment.PlayerInvestmentId))
                    {
                        if (ownedPlayerInvestment.PlayerInvestment.WorldMapId == UserService.GetCurrentWorldMapId())
                            List.Add(CreateElementView(ownedPlayerInvestment));
                    }
                }
            }

            ImageCoinIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCoinIconName());
            // The weak subscription is tracked through AddDisposable, so the base panel owns its
            // lifetime.
            AddDisposable(CollectionWeakSubscription.Subscribe(OwnedPlayerInvestmentList, OnOwnedPlayerInvestmentListChanged));
            RefreshTotalValue();
            AnimatedBuyInvestmentButton();
            // Resets the scroll content's y position to 0, so the list reopens scrolled to the
            // top.
            RectTransform content = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0);
            // The string must match the method name exactly. Scrolling stays in its previous state
            // for one second, then is enabled only if the buy-button tutorial step is finished.
            Invoke("UpdateEnableScrollRect", 1f);

            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            UpdateTitle();
            for (int i = 0, n = List.Count; i < n; i++)
            {
                List[i].UpdateTranslateText();
            }
        }

        private void UpdateTitle()
        {
            // Non-English languages use the translated text title; English uses the sprite title
            // instead.
            TextTitle.gameObject.SetActive(!UserService.IsEnglish());
            TextSprite.gameObject.SetActive(UserService.IsEnglish());
        }

        public void UpdateEnableScrollRect()
        {
            _scrollRect.enabled = UserService.IsTutorialFinished("BuyPlayerInvestmentButton");
        }

        /// <summary>
        /// Chooses one random Stock, Artifact and Bond for the current map to show as icons. Each
        /// icon is first moved down by 50 units, and the two outer icons are also moved 6 units
        /// sideways. The tween target is then computed from that moved position with the offsets
        /// reversed, so each icon slides back to where it started over 0.2 s. The delays of 0, 0.1
        /// and 0.2 s make the icons pop up in a staggered order.
        /// </summary>
        private void AnimatedBuyInvestmentButton()
        {
            PlayerInvestment stock    = UserService.GetRandomPlayerInvestment("Stock", UserService.GetCurrentWorldMapId());
            PlayerInvestment artifact = UserService.GetRandomPlayerInvestment("Artifact", UserService.GetCurrentWorldMapId());
            PlayerInvestment bond     = UserService.GetRandomPlayerInvestment("Bond", UserService.GetCurrentWorldMapId());
            InvestmentIcon2.sprite = ViewManager.IconAtlas.GetSprite(stock.Icon);
            InvestmentIcon1.sprite = ViewManager.IconAtlas.GetSprite(artifact.Icon);
            InvestmentIcon3.sprite = ViewManager.IconAtlas.GetSprite(bond.Icon);
            InvestmentIcon2.rectTransform.anchoredPosition = new Vector2(InvestmentIcon2.rectTransform.anchoredPosition.x, InvestmentIcon2.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon2.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon2.rectTransform.anchoredPosition.x, InvestmentIcon2.rectTransform.anchoredPosition.y + 50), 0.2f);
            InvestmentIcon1.rectTransform.anchoredPosition = new Vector2(InvestmentIcon1.rectTransform.anchoredPosition.x + 6, InvestmentIcon1.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon1.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon1.rectTransform.anchoredPosition.x - 6, InvestmentIcon1.rectTransform.anchoredPosition.y + 50), 0.2f).SetDelay(0.1f);
            InvestmentIcon3.rectTransform.anchoredPosition = new Vector2(InvestmentIcon3.rectTransform.anchoredPosition.x - 6, InvestmentIcon3.rectTransform.anchoredPosition.y - 50);
            InvestmentIcon3.rectTransform.DOAnchorPos(new Vector2(InvestmentIcon3.rectTransform.anchoredPosition.x + 6, InvestmentIcon3.rectTransform.anchoredPosition.y + 50), 0.2f).SetDelay(0.2f);
        }

        /// <summary>
        /// Instantiates the prefab under the grid. It resets localScale to 1 because reparenting
        /// can leave the copy scaled by the parent. It then binds the element view and, when the
        /// prefab has one, wires a chart displayer to the shared Chart, with this panel as its
        /// controller.
        /// </summary>
        public PlayerInvestmentElementView CreateElementView(UserPlayerInvestment userPlayerInvestment)
        {
            GameObject newItem = Instantiate(PlayerInvestmentElementPrefab);
            newItem.transform.SetParent(PlayerInvestmentElementGrid.transform);
            newItem.transform.localScale = Vector3.one;
            PlayerInvestmentElementView view = newItem.GetComponent<PlayerInvestmentElementView>();
            view.Init(userPlayerInvestment);
            ForceTouchChartDisplayer forceTouchChartDisplayer = newItem.GetComponent<ForceTouchChartDisplayer>();
            if (forceTouchChartDisplayer != null)
            {
                forceTouchChartDisplayer.Init(Chart, ChartBackgroundImage, view.GetChartData, view.OnInvestmentButtonClick, this);
            }

            return view;
        }

        /// <summary>
        /// Only Add and Remove change views; any other action just refreshes the total value.
        /// </summary>
        public void OnOwnedPlayerInvestmentListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        UserPlayerInvestment userPlayerInvestment = (UserPlayerInvestment) e.NewItems[i];
                        List.Add(CreateElementView(userPlayerInvestment));
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (UserPlayerInvestment userPlayerInvestment in e.OldItems)
                    {
                        // Views are looked up by InvestmentId here. If no view matches, the item
                        // is only logged and nothing is destroyed.
                        PlayerInvestmentElementView element = List.FirstOrDefault(x => x.UserPlayerInvestment.InvestmentId == userPlayerInvestment.InvestmentId);
                        if (element != null)
                        {
                            List.Remove(element);
                            element.Dispose();
                            Destroy(element.gameObject);
                        }
                        else
                        {
                            Debug.Log("investment " + userPlayerInvestment.PlayerInvestment.InvestmentName + " can't be removed in player investments.");
                        }
                    }

                    break;
            }

            RefreshTotalValue();
        }

        public void RefreshTotalValue()
        {
            TotalValueText.text = Converters.ShortenNumberText(UserService.GetTotalPlayerInvestmentValue());
        }

        public void OnBuyPlayerInvestmentButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            
            UserService.CheckFinishTutorial("BuyPlayerInvestmentButton");
            UserService.CheckStartTutorial("PlayerInvestmentDetail");
            ViewManager.BuyPlayerInvestmentPanelView.Show();
            ViewManager.BuyPlayerInvestmentPanelView.Init();
            // Calling this right after the tutorial step finishes enables scrolling at once,
            // instead of waiting for the delayed call from Init.
            UpdateEnableScrollRect();

            TapjoyManager.TrackTutorialEventOnce("tutorial_step_045_tapbuytrade", 1);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight(null);
        }


        /// <summary>
        /// The per-element subscriptions cleared here are restored by Resubscribe on the next Init.
        /// </summary>
        public override void Close(bool transition = true)
        {
            // Stop listening for events
            foreach (var playerInvestmentElementView in List)
            {
                playerInvestmentElementView.ClearDisposables();
            }

            base.Close(transition);
        }

        public void OnForceTouchStarted(ForceTouchChartDisplayer sender)
        {
            // Records which displayer holds the chart; CanStartTorchTouch refuses others until
            // OnForceTouchFinished clears it.
            _currentForceTouchTarget = sender;
        }

        public void OnForceTouchFinished(ForceTouchChartDisplayer sender)
        {
            _currentForceTouchTarget = null;
        }

        public bool CanStartTorchTouch(ForceTouchChartDisplayer sender)
        {
            // True only when no force touch is active, so a second element can't open the chart
            // while one is held.
            return _currentForceTouchTarget == null;
        }
    }
}
