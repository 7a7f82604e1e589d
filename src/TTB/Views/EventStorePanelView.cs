/*
 * Runs the event store panel. Init shows a loading screen, and a coroutine then asks the event
 * service for the active events, picks one, fills its gacha item grid from a pool of reusable
 * elements and lays out its collection bonus reward. The button handlers spend tokens on an event
 * gacha draw or claim the bonus, open a reward or detail panel for the item, and refresh the
 * affected element and the bonus layout. Once the store is open, Update shows a server-time
 * countdown, first to when buying starts and then to when the event ends, and closes the panel at
 * the end. Close stops the tweens, returns elements to the pool and drops the token subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using DG.Tweening;
using Melsatra;
using Melsatra.EventService;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class EventStorePanelView : BasePanelView
    {
        /// <summary>
        /// Seconds in a day. At or above this, the countdown is redrawn only after 60 seconds have
        /// passed; below it, it is redrawn whenever the value changes.
        /// </summary>
        private const int OneDayInSecond = 86400;

        public GameObject EventStoreElementPrefab;
        public GameObject NoWifiPanel;
        public GameObject MainPanel;
        public GameObject Grid;
        public RectTransform CacheElemenetObject;

        public Image ImageCollectionRewardBg;
        public Image ImageCollectionReward;
        public Image ImageCollectionRewardTraderHead;
        public Image ImageCollectionRewardTraderBody;
        public Image ImageCollectionRewardGlow;
        public Sprite BonusNormalBg;
        public Sprite BonusCanRewardBg;
        public Image ImageTap;
        public Text TextCollectionReward;
        public Button BtnCollectionReward;
        public Button BtnCollectionRewardDetail;

        public Image ImageTheme;
        public Text TextThemeName;
        public Text TextExpireCountDown;

        public EventStoreTapAnimationPanel EventStoreTapAnimationPanel;

        public Text TextEventGachaAmount;
        public Text TextLockEventGachaAmount;
        public Text TextExpiresOrPrepare;
        public Button BtnEventGacha;
        public Image ImageLockEventGacha;

        public Text UserTokenText;

        /// <summary>
        /// Set only after the grid and bonus are built, so Update never reads _activeEventData
        /// before it is filled in. Close clears it again.
        /// </summary>
        private bool _openedEventStorePanel;
        private IEventService _eventService;
        private EventData _activeEventData;
        private IDisposable _userTokenSubscription;
        /// <summary>
        /// Zero means any event is accepted; otherwise only the event with this id is picked from
        /// the server list.
        /// </summary>
        private int _targetEventId;

        private Tweener _tapAnimation;
        private Tweener _rewardGlowAnimation;

        private List<EventStoreElementView> _esevList;

        /// <summary>
        /// Pool of element views from earlier openings. They are parked under CacheElemenetObject
        /// by Close and reused by GetCacheElement before any new prefab is instantiated.
        /// </summary>
        private Queue<EventStoreElementView> _cacheElementViewQueue;

        /// <summary>
        /// Last countdown value drawn, in the same units as the server times. Zero forces the next
        /// Update to draw, and Init resets it for that reason.
        /// </summary>
        private long _lastRemainTime;

        public void Init(IEventService eventService, int targetEventId = 0)
        {
            // Hides the main and no-connection panels and shows the loading screen until the
            // server answer arrives in StartGetEvent.
            EventStoreTapAnimationPanel.Init();

            NoWifiPanel.gameObject.SetActive(false);
            MainPanel.gameObject.SetActive(false);

            ViewManager.AnimatedLoadingScreen.Show(isShow: true);
            EventStoreTapAnimationPanel.gameObject.SetActive(false);


            // Both the active and locked gacha buttons show the token cost of one draw from the
            // general config.
            TextEventGachaAmount.text = TextLockEventGachaAmount.text = UserService.GeneralConfig.EventStartGachaRequirement.ToString();

            _eventService = eventService;
            _targetEventId = targetEventId;
            _lastRemainTime = 0;
            // The fetch runs in a coroutine so the panel can first draw its loading state.
            // Resubscribe then fills in the token text straight away.
            StartCoroutine(StartGetEvent());
            Resubscribe();
            TextExpiresOrPrepare.text = UserService.GetTranslatedNewMessage("UI_EventStore_ExpireIn");
        }

        private IEnumerator StartGetEvent()
        {
            // Waits until the end of the current frame before the server call, so the loading
            // screen set up in Init is shown first.
            yield return new WaitForEndOfFrame();
            _eventService.GetActiveEventInfo(delegate (List<ServerEventInfo> eventInfoList)
            {
                ViewManager.AnimatedLoadingScreen.Show(isShow: false);
                // A null list is treated as a failed request and shows the no-connection panel. An
                // empty list means there is no event, so an alert is shown and the panel closes.
                if (eventInfoList == null)
                {
                    NoWifiPanel.gameObject.SetActive(true);
                }
                else if (eventInfoList.Count == 0)
                {
                    ViewManager.AlertPanelView.Show(enabled: true);
                    ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_EventStore_NoEvent"));
                    Close();
                }
                else if (eventInfoList.Count > 0)
                {
                    EventData eventData = null;
                    _activeEventData = null;
                    // Picks the first server event that has local event data and matches
                    // _targetEventId, or the first with local data when the target is 0. The
                    // server's buy-start and end times are written onto that local data, and
                    // Update reads them.
                    for (var i = 0; i < eventInfoList.Count; i++)
                    {
                        eventData = UserService.GetEventData(eventInfoList[i].EventId);
                        if (eventData != null)
                        {
                            if (eventInfoList[i].EventId == _targetEventId || _targetEventId == 0)
                            {
                                _activeEventData = eventData;
                                _activeEventData.EventStartBuyTime = eventInfoList[i].StartBuyTime;
                                _activeEventData.EventEndTime = eventInfoList[i].EndTime;
                                break;
                            }
                        }
                    }

                    // The panel closes with the no-event alert when nothing matched or the chosen
                    // event has no gacha entries.
                    if (_activeEventData == null || _activeEventData.EventGachaList.Count==0)
                    {
                        ViewManager.AlertPanelView.Show(enabled: true);
                        ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_EventStore_NoEvent"));
                        Debug.Log("fuck you no event maybe version not equal");
                        Close();
                    }
                    else
                    {
                        ImageTheme.sprite = ViewManager.UIAtlas.GetSprite(_activeEventData.BannerStr);
                        TextThemeName.text = string.Format("{0} {1}", UserService.GetTranslatedNewMessage(_activeEventData.EventName), UserService.GetTranslatedNewMessage("UI_EventStore_Theme"));
                        // MakeEventGachaList is called before the loop below, which reads
                        // CanGachaList.
                        UserService.MakeEventGachaList(_activeEventData);
                        MainPanel.gameObject.SetActive(true);
                        for (var i = 0; i < _activeEventData.CanGachaList.Count; i++)
                        {
                            // Each element comes from the pool or a new prefab. It is parented to
                            // the grid and its scale reset to one, because reparenting can change
                            // the scale.
                            var esev = GetCacheElement();
                            esev.Init(_activeEventData.CanGachaList[i], DisplayItemDetailsPanel);
                            esev.transform.SetParent(Grid.transform);
                            esev.transform.localScale = Vector3.one;
                            EsevList.Add(esev);
                        }

                        _openedEventStorePanel = true;

                        UpdateBounsItem(_activeEventData);
                    }
                }
            }, false);
        }

        /// <summary>
        /// Passed to each element as its click callback. It opens the plain detail view, not the
        /// earned-item view.
        /// </summary>
        private void DisplayItemDetailsPanel(EventGacha eg)
        {
            DisplayDetailsPanel(eg, false);
        }

        private void OnUserTokenChanged()
        {
            UserTokenText.text = Converters.ShortenNumberText(UserService.UserData.UserToken);
        }

        /// <summary>
        /// Opens the panel that fits the item type. isEarn changes only the trader case, showing
        /// the earn panel instead of the detail panel. An item whose lookup returns null opens
        /// nothing, and any other item type is ignored.
        /// </summary>
        private void DisplayDetailsPanel(EventGacha eg, bool isEarn)
        {
            switch (eg.ItemType)
            {
                case BasicType.PLAYER_CUSTOM:
                    var playerCustom = UserService.GetPlayerCustom(eg.ItemId);
                    if (playerCustom != null)
                    {
                        ViewManager.PlayerCustomDetailPanelView.Show(enabled: true);
                        ViewManager.PlayerCustomDetailPanelView.Init(playerCustom);
                    }
                    break;
                case BasicType.TRADER:
                    var userTrader = UserService.GetUserTraderByTraderId(eg.ItemId);
                    if (userTrader != null)
                    {
                        if (isEarn)
                        {
                            ViewManager.EarnTraderPanelView.Show(enabled: true);
                            ViewManager.EarnTraderPanelView.Init(UserService.GetTrader(eg.ItemId));
                        }
                        else
                        {
                            ViewManager.TraderDetailPanelView.Show(enabled: true);
                            ViewManager.TraderDetailPanelView.Init(userTrader);
                        }
                    }
                    break;
                case BasicType.DECORATION:
                    var decoration = UserService.GetDecoration(eg.ItemId);
                    if (decoration != null)
                    {
                        ViewManager.DecorationDetailPanelView.Show(enabled: true);
                        ViewManager.DecorationDetailPanelView.Init(decoration);
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the bonus item. Decorations and player customs use the single image, and traders
        /// use separate head and body images. The claim state is then refreshed through
        /// UpdateCollectionRewardLayout.
        /// </summary>
        private void UpdateBounsItem(EventData data)
        {
            var itemType = data.BonusItem.ItemType;
            var itemId = data.BonusItem.ItemId;
            if (itemType == BasicType.DECORATION || itemType == BasicType.PLAYER_CUSTOM)
            {
                ImageCollectionReward.gameObject.SetActive(true);
                ImageCollectionRewardTraderHead.gameObject.SetActive(false);
                ImageCollectionRewardTraderBody.gameObject.SetActive(false);
                if (itemType == BasicType.DECORATION)
                {
                    var dec = UserService.GetDecoration(itemId);
                    var decSprite = ViewManager.MapAtlas.GetSprite(dec.GetDisplayImageName());
                    if (decSprite == null)
                    {
                        // When the default display image name has no sprite in the map atlas, the
                        // name built with the true flag is tried as a fallback.
                        decSprite = ViewManager.MapAtlas.GetSprite(dec.GetDisplayImageName(true));
                    }
                    ImageCollectionReward.sprite = decSprite;
                }
                else
                {
                    var playerCustom = UserService.GetPlayerCustom(itemId);
                    ImageCollectionReward.sprite = ViewManager.MapAtlas.GetSprite(playerCustom.GetDisplaySpriteName());
                }

                ImageCollectionReward.SetNativeSize();
                // Scales the image from its native size so its longer side becomes 40. For
                // example, a native size of 80 by 40 gives a ratio of 0.5 and a final size of 40
                // by 20.
                var ratio = ImageCollectionReward.rectTransform.GetWidth() > ImageCollectionReward.rectTransform.GetHeight() ? 40 / ImageCollectionReward.rectTransform.GetWidth() : 40 / ImageCollectionReward.rectTransform.GetHeight();
                ImageCollectionReward.rectTransform.SetWidth(ImageCollectionReward.rectTransform.GetWidth() * ratio);
                ImageCollectionReward.rectTransform.SetHeight(ImageCollectionReward.rectTransform.GetHeight() * ratio);
            }
            else if (itemType == BasicType.TRADER)
            {
                ImageCollectionReward.gameObject.SetActive(false);
                ImageCollectionRewardTraderHead.gameObject.SetActive(true);
                ImageCollectionRewardTraderBody.gameObject.SetActive(true);

                var trader = UserService.GetTrader(itemId);

                if (trader != null)
                {
                    ImageCollectionRewardTraderHead.sprite = ViewManager.GetHeadSprite(trader);
                    ImageCollectionRewardTraderBody.sprite = ViewManager.GetBodySprite(trader);
                    CommonUIFunction.AdjustTraderHeadImage(ImageCollectionRewardTraderHead);
                    CommonUIFunction.AdjustTraderBodyImage(ImageCollectionRewardTraderBody);
                }
            }

            UpdateCollectionRewardLayout(data);
        }

        /// <summary>
        /// Switches between three states: not yet claimable (normal background, no tweens),
        /// claimable (glow and tap pulse, claim button) and already owned (glow kept, detail
        /// button, collected text).
        /// </summary>
        private void UpdateCollectionRewardLayout(EventData data)
        {
            var canGet = UserService.CanGetBonusItem(data);
            BtnCollectionReward.gameObject.SetActive(canGet);
            BtnCollectionRewardDetail.gameObject.SetActive(!canGet);

            ImageTap.gameObject.SetActive(canGet);
            ImageCollectionRewardGlow.gameObject.SetActive(canGet);
            if (canGet == false)
            {
                ImageCollectionRewardBg.sprite  = BonusNormalBg;
                if (_tapAnimation != null)
                {
                    // The tweens are killed and set to null so that a later claimable state starts
                    // them again from a reset rotation and scale.
                    _tapAnimation.Kill(false);
                    _tapAnimation = null;
                }

                if (_rewardGlowAnimation != null)
                {
                    _rewardGlowAnimation.Kill(false);
                    _rewardGlowAnimation = null;
                }
                TextCollectionReward.text = UserService.GetTranslatedNewMessage("UI_EventStore_CollectionReward");
            }
            else
            {
                ImageCollectionRewardBg.sprite = BonusCanRewardBg;
                // The null checks stop a second looping tween from being stacked when this runs
                // after every draw. The glow turns 90 degrees every 2 seconds and keeps adding
                // rotation, so it spins without end.
                if (_rewardGlowAnimation == null)
                {
                    ImageCollectionRewardGlow.rectTransform.localRotation = Quaternion.identity;
                    _rewardGlowAnimation = ImageCollectionRewardGlow.rectTransform.DOLocalRotate(new Vector3(0, 0, 90), 2, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
                }

                // A claimable bonus that is already owned undoes the claim controls set above and
                // shows the collected text and detail button.
                if (UserService.IsOwnedGachaItem(data.BonusItem))
                {
                    ImageTap.gameObject.SetActive(false);
                    BtnCollectionRewardDetail.gameObject.SetActive(true);
                    BtnCollectionReward.gameObject.SetActive(false);
                    TextCollectionReward.text = UserService.GetTranslatedNewMessage("UI_EventStore_Collected");
                }
                else
                {
                    TextCollectionReward.text = UserService.GetTranslatedNewMessage("UI_EventStore_CollectionReward");
                    if (_tapAnimation == null)
                    {
                        ImageTap.rectTransform.localScale = Vector3.one;
                        // The tap hint shrinks to 0.8 over half a second and grows back, looping
                        // without end.
                        _tapAnimation = ImageTap.rectTransform.DOScale(new Vector3(0.8f, 0.8f, 1), 0.5f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
            }
        }

        /// <summary>
        /// Grants the bonus and redraws the layout before the reward panel opens. The check is
        /// repeated here, so a stale button cannot claim twice.
        /// </summary>
        public void OnBtnCollectionRewardClick()
        {
            if (UserService.CanGetBonusItem(_activeEventData))
            {
                UserService.GetBonusItem(_activeEventData);
                UpdateCollectionRewardLayout(_activeEventData);
                if (_activeEventData.BonusItem.ItemType == BasicType.TRADER)
                {
                    ViewManager.EarnTraderOverlayView.Show(enabled: true);
                    ViewManager.EarnTraderOverlayView.Init(UserService.GetTrader(_activeEventData.BonusItem.ItemId), 0, 0, 0, true);
                    // Refreshes the trader menu count because a trader was just added.
                    ViewManager.TraderMenuPanelView.UpdateTraderCount();
                }
                else if (_activeEventData.BonusItem.ItemType == BasicType.DECORATION || _activeEventData.BonusItem.ItemType == BasicType.PLAYER_CUSTOM)
                {
                    DisplayDetailsPanel(_activeEventData.BonusItem, true);
                }

                UserService.UpdateEventAchievement(_activeEventData);
            }
        }

        private List<EventStoreElementView> EsevList
        {
            get
            {
                if (_esevList == null)
                {
                    _esevList = new List<EventStoreElementView>();
                }

                return _esevList;
            }
        }

        private Queue<EventStoreElementView> CacheElementViewQueue
        {
            get
            {
                if (_cacheElementViewQueue == null)
                {
                    _cacheElementViewQueue = new Queue<EventStoreElementView>();
                }

                return _cacheElementViewQueue;
            }
        }

        private void CacheElement(EventStoreElementView smev)
        {
            smev.transform.SetParent(CacheElemenetObject.transform);
            CacheElementViewQueue.Enqueue(smev);
        }

        /// <summary>
        /// Returns a pooled element detached from the cache parent, or a new instance of the
        /// prefab. The caller must parent the element and set its scale.
        /// </summary>
        private EventStoreElementView GetCacheElement()
        {
            if (CacheElementViewQueue.Count > 0)
            {
                var csmev = CacheElementViewQueue.Dequeue();
                csmev.transform.SetParent(null);
                return csmev;
            }

            var newButton = Instantiate(EventStoreElementPrefab);
            newButton.transform.localScale = Vector3.one;
            var smev = newButton.GetComponent<EventStoreElementView>();
            return smev;
        }

        /// <summary>
        /// One paid draw. The event must be loaded and the user must be able to spend the draw
        /// cost; otherwise nothing happens.
        /// </summary>
        public void OnGetChaBtnClick()
        {
            if (_activeEventData != null && UserService.CanSpendToken(UserService.GeneralConfig.EventStartGachaRequirement))
            {
                bool duplicate;
                var eg = UserService.EventDoGacha(_activeEventData, out duplicate);
                // A duplicate draw grants gems from the config in place of the item, so no item
                // panel is opened.
                if (duplicate)
                {
                    ViewManager.EarnCurrencyPanelView.Show(true);
                    ViewManager.EarnCurrencyPanelView.Init("Gem", UserService.GeneralConfig.TokenGachaDuplicateGem, EarnType.DuplicatedEventItem);
                }
                else if (eg.ItemType == BasicType.TRADER)
                {
                    ViewManager.EarnTraderPanelView.Show(enabled: true);
                    ViewManager.EarnTraderPanelView.Init(UserService.GetTrader(eg.ItemId));
                    ViewManager.TraderMenuPanelView.UpdateTraderCount();
                }
                else if (eg.ItemType == BasicType.DECORATION || eg.ItemType == BasicType.PLAYER_CUSTOM)
                {
                    DisplayDetailsPanel(eg, true);
                }

                // Only the first grid element with the drawn gacha id redraws its owned state. The
                // bonus layout is then rechecked, because a draw can make the bonus claimable.
                for (var i = 0; i < EsevList.Count; i++)
                {
                    if (EsevList[i].EventGachaId == eg.EventGachaId)
                    {
                        EsevList[i].UpdateOwnedLayout();
                        break;
                    }
                }

                UpdateCollectionRewardLayout(_activeEventData);
                EventStoreTapAnimationPanel.StartAnimation();

                UserService.UpdateEventAchievement(_activeEventData);
            }
        }

        public void OnBtnCollectionRewardDetailClick()
        {
            if (_activeEventData != null && _activeEventData.BonusItem != null)
            {
                DisplayDetailsPanel(_activeEventData.BonusItem, false);
            }
        }

        /// <summary>
        /// Runs only while the store is open. It compares server time against the event's buy-start
        /// and end times.
        /// </summary>
        public void Update()
        {
            if (_openedEventStorePanel)
            {
                var now = _eventService.GetNowServerTime();
                var remainTime = _activeEventData.EventEndTime - now;
                if (remainTime > 0)
                {
                    if (_activeEventData.EventStartBuyTime > now)
                    {
                        var FreeTypeRemainTime = _activeEventData.EventStartBuyTime - now;
                        // Before buying opens the gacha button is hidden. The start countdown is
                        // redrawn on the first frame, every 60 seconds while at least a day
                        // remains, and on each change below a day. For example, with 90,060 drawn,
                        // 90,000 redraws because the gap is 60, but 90,059 does not.
                        if (FreeTypeRemainTime >= OneDayInSecond && _lastRemainTime - FreeTypeRemainTime >= 60 ||
                            FreeTypeRemainTime < OneDayInSecond && FreeTypeRemainTime != _lastRemainTime ||
                            _lastRemainTime == 0)
                        {
                            if (BtnEventGacha.IsActive())
                            {
                                BtnEventGacha.gameObject.SetActive(false);
                            }

                            TextExpiresOrPrepare.text = UserService.GetTranslatedNewMessage("UI_EventStore_StartIn");
                            _lastRemainTime = FreeTypeRemainTime;
                            TextExpireCountDown.text = Converters.UnitTimerText((int)FreeTypeRemainTime);
                        }
                    }
                    else
                    {
                        // This uses the same throttle as the preview branch, now against the event
                        // end. _lastRemainTime is shared by both branches, so each draw stores
                        // whichever countdown was shown; when buying opens, the end countdown is
                        // above the stored start countdown and redraws at once.
                        if (remainTime >= OneDayInSecond && _lastRemainTime - remainTime >= 60 ||
                            remainTime < OneDayInSecond && remainTime != _lastRemainTime ||
                            _lastRemainTime == 0 || remainTime > _lastRemainTime)

                        {
                            // Buying has opened, so the gacha button is shown again when the end
                            // countdown is redrawn.
                            if (!BtnEventGacha.IsActive())
                            {
                                BtnEventGacha.gameObject.SetActive(true);
                            }


                            TextExpiresOrPrepare.text = UserService.GetTranslatedNewMessage("UI_EventStore_ExpireIn");
                            _lastRemainTime = remainTime;
                            TextExpireCountDown.text = Converters.UnitTimerText((int)remainTime);
                        }
                    }

                    // With fewer tokens than the draw cost the button is hidden. It comes back
                    // only at the next countdown redraw. The lock image shows whenever the button
                    // is hidden.
                    if (BtnEventGacha.IsActive() && UserService.UserData.UserToken < UserService.GeneralConfig.EventStartGachaRequirement)
                    {
                        BtnEventGacha.gameObject.SetActive(false);
                    }

                    ImageLockEventGacha.gameObject.SetActive(!BtnEventGacha.IsActive());
                }
                else
                {
                    // At the end of the event the panel waits for any running draw animation to
                    // finish before closing. Close clears the open flag, so this stops firing.
                    if (!EventStoreTapAnimationPanel.gameObject.activeSelf)
                    {
                        Close();
                    }
                }
            }
        }

        public void OnCloseBtnClick()
        {
            Close();
        }

        /// <summary>
        /// Registers the token subscription with the base panel's disposables and draws the current
        /// token count at once, since the subscription reports only later changes.
        /// </summary>
        public void Resubscribe()
        {
            _userTokenSubscription = PropertyWeakSubscription.Subscribe(UserService.UserData, () => UserService.UserData.UserToken, OnUserTokenChanged);
            AddDisposable(_userTokenSubscription);
            OnUserTokenChanged();
            UpdateTranslateText();
        }

        /// <summary>
        /// The open flag is cleared first so Update stops reading the event data. Grid elements go
        /// back to the pool and the list is emptied, so the next opening rebuilds the grid from
        /// reused views.
        /// </summary>
        public override void Close(bool transition = true)
        {
            _openedEventStorePanel = false;
            if (_tapAnimation != null)
            {
                _tapAnimation.Kill(false);
                _tapAnimation = null;
            }

            if (_rewardGlowAnimation != null)
            {
                _rewardGlowAnimation.Kill(false);
                _rewardGlowAnimation = null;
            }

            for (var i = 0; i < EsevList.Count; i++)
            {
                CacheElement(EsevList[i]);
            }

            EsevList.Clear();

            if (_userTokenSubscription != null)
            {
                RemoveDisposable(_userTokenSubscription);
            }

            base.Close(transition);
        }
    }
}
