/*
 * Lists active events as EventMenuElementView rows and keeps their countdowns ticking. Init binds
 * the token label and starts one load. After a frame the load asks the event service for active
 * events, copies server start and end times onto the matching local event data, and fills the grid
 * with rows. Update feeds every row the same server time once per frame and moves rows whose
 * events have ended into a hidden pool, and Close does the same for all rows. GetElement takes
 * pooled rows before creating new ones, and when no row can be shown the panel raises an alert and
 * closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Melsatra;
using Melsatra.EventService;
using TTB.Business;

namespace TTB.Views
{
    public class EventMenuPanelView : BaseBottomPanelView
    {
        public Text TextUserToken;

        public LayoutGroup EventMenuElementGrid;
        public GameObject EventMenuElementPrefab;

        private List<EventMenuElementView> _list;
        /// <summary>
        /// Created on first access, so it is never null; holds the rows currently shown in the
        /// grid.
        /// </summary>
        private List<EventMenuElementView> List
        {
            get { if (_list == null) _list = new List<EventMenuElementView>(); return _list; }
        }

        private Queue<EventMenuElementView> _cacheElementQueue;
        /// <summary>
        /// Hidden rows waiting for reuse by GetElement, filled by Update and Close.
        /// </summary>
        private Queue<EventMenuElementView> CacheElementQueue
        {
            get { if (_cacheElementQueue == null) _cacheElementQueue = new Queue<EventMenuElementView>(); return _cacheElementQueue; }
        }

        /// <summary>
        /// True from the start of a load until its callback runs, so repeated Init calls neither
        /// send a second request nor show the loading screen again.
        /// </summary>
        private bool _loading;
        private bool _init;

        public void Init()
        {
            // Keeps the token label in step with the user data; the panel owns the subscription
            // through AddDisposable.
            AddDisposable(PropertyWeakSubscription.Subscribe<UserData, long>(UserService.UserData, () => UserService.UserData.UserToken, OnUserTokenChanged));
            OnUserTokenChanged();

            if (!_loading)
            {
                _loading = true;
                ViewManager.AnimatedLoadingScreen.Show(true);
                StartCoroutine(StartGetEvent());
            }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            for (int i = 0; i < List.Count; i++)
                List[i].UpdateTranslateText();
        }

        private void OnUserTokenChanged()
        {
            TextUserToken.text = Converters.ShortenNumberText(UserService.UserData.UserToken);
        }

        private IEnumerator StartGetEvent()
        {
            // The request goes out only after the frame ends, once the loading screen has been
            // shown.
            yield return new WaitForEndOfFrame();
            EventService.Instance.GetActiveEventInfo((eventInfoList) =>
            {
                ViewManager.AnimatedLoadingScreen.Show(false);
                _loading = false;

                if (eventInfoList != null && eventInfoList.Count > 0)
                {
                    for (int i = 0; i < eventInfoList.Count; i++)
                    {
                        var eventData = UserService.GetEventData(eventInfoList[i].EventId);

                        // Events with no local data or no banner sprite in the atlas are skipped,
                        // so a row never has a missing banner.
                        if (eventData != null && ViewManager.UIAtlas.GetSprite(eventData.SmallBannerStr) != null)
                        {
                            // Writes the server times into the shared event data object, which
                            // UpdateText then reads.
                            eventData.EventStartBuyTime = eventInfoList[i].StartBuyTime;
                            eventData.EventEndTime = eventInfoList[i].EndTime;
                            var eme = GetElement();
                            // Passing false keeps the row's local layout rather than its world
                            // position when it moves into the grid.
                            eme.transform.SetParent(EventMenuElementGrid.transform, false);
                            eme.gameObject.SetActive(true);
                            eme.Init(eventData, EventElementClickedCB, eventData.EventId == UserService.GeneralConfig.NewEvent);
                            List.Add(eme);
                        }
                    }
                }

                // Also reached when the service returns null or an empty list.
                if (List.Count == 0)
                {
                    ViewManager.AlertPanelView.Show(true);
                    ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_EventStore_NoEvent"));
                    OnCloseButtonClick();
                }
            }, false);
        }

        private List<EventMenuElementView> _eventEndList;
        private List<EventMenuElementView> EventEndList
        {
            get { if (_eventEndList == null) _eventEndList = new List<EventMenuElementView>(); return _eventEndList; }
        }
        
        void Update()
        {
            if (List.Count > 0)
            {
                long serverTime = EventService.Instance.GetNowServerTime();

                for (int i = 0; i < List.Count; i++)
                {
                    // Ended rows are collected first and removed after the loop, so removing them
                    // does not shift the indexes still being walked.
                    if (!List[i].UpdateText(serverTime))
                    {
                        EventEndList.Add(List[i]);
                    }
                }

                if (EventEndList.Count > 0)
                {
                    for (int i = 0; i < EventEndList.Count; ++i)
                    {
                        List.Remove(EventEndList[i]);
                        // Subscriptions are cleared and the element is moved under the panel so
                        // that GetElement can reuse it cleanly. It stays hidden until it is reused.
                        EventEndList[i].ClearDisposables();
                        EventEndList[i].transform.SetParent(transform, false);
                        EventEndList[i].gameObject.SetActive(false);
                        CacheElementQueue.Enqueue(EventEndList[i]);
                    }
                    EventEndList.Clear();
                }
            }
        }

        private EventMenuElementView GetElement()
        {
            if (CacheElementQueue.Count > 0)
                return CacheElementQueue.Dequeue();
            else
            {
                // Reached only when the pool is empty.
                var go = Instantiate(EventMenuElementPrefab);
                return go.GetComponent<EventMenuElementView>();
            }
        }

        private void EventElementClickedCB(EventMenuElementView emev)
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.EventStorePanelView.Show(true);
            // The store opens for the clicked row's event id.
            ViewManager.EventStorePanelView.Init(EventService.Instance, emev.EventId);
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight(null);
        }

        public override void Close(bool transition = true)
        {
            // Every row goes back to the pool before the base close runs, which leaves List empty
            // for the next Init.
            foreach (var i in List)
            {
                i.ClearDisposables();
                i.transform.SetParent(transform, false);
                i.gameObject.SetActive(false);
                CacheElementQueue.Enqueue(i);
            }
            List.Clear();

            base.Close(transition);
        }
    }
}
