/*
 * Shows the server mail list and keeps a pool of row views so rows are reused across openings.
 * Init fetches the mail list asynchronously and moves a pooled or new row into the grid for each
 * mail. Collecting a row asks the mail service to remove that mail, grants its first reward,
 * returns the row to the pool and opens a popup suited to the reward. Close sends every shown row
 * back to the pool. A row is either shown, sitting under the grid and held in SmevList, or idle,
 * sitting under CacheElementObject and held in the queue.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TTB.Views
{
    public class ServerMailPanelView : BasePanelView
    {
        /// <summary>
        /// Used only as the denominator of the counter text; nothing here limits how many rows are
        /// added.
        /// </summary>
        private const int MaxMail = 30;
        /// <summary>
        /// Number of rows instantiated up front, on the first Init only.
        /// </summary>
        private const int PreCacheCount = 5;
        public UnityEngine.UI.Text TextReceiveMail;
        public GameObject ServerMailElementViewPrefab;
        public UnityEngine.UI.LayoutGroup Grid;
        public RectTransform CacheElementObject;

        /// <summary>
        /// Idle rows in first-in, first-out order; the queue is created lazily on first access.
        /// </summary>
        private Queue<ServerMailElementView> _cacheElementViewQueue;
        public Queue<ServerMailElementView> CacheElementViewQueue
        {
            get { 
                if(_cacheElementViewQueue == null)
                {
                    _cacheElementViewQueue = new Queue<ServerMailElementView>();
                }
                return _cacheElementViewQueue;
            }
        }

        /// <summary>
        /// Rows currently shown, in the order they were added; its count drives the counter text.
        /// </summary>
        private List<ServerMailElementView> _smevList;
        public List<ServerMailElementView> SmevList
        {
            get
            {
                if(_smevList == null)
                {
                    _smevList = new List<ServerMailElementView>();
                }
                return _smevList;
            }
        }

        #region Init

        /// <summary>
        /// Keeps a reopened panel from pre-caching another five rows on each Init.
        /// </summary>
        private bool _init;
        public void Init()
        {
            if(!_init)
            {
                PreCacheElement();
                _init = true;
            }

            // Runs before the fetch, so after a Close it shows "0 / 30" until the list arrives.
            UpdateMailCount();
            // The loading screen is hidden only inside the callback below, once the rows are
            // built.
            ShowLoading(true);

            Melsatra.MailService.MailService.Instance.GetMailList(
                    (List<Melsatra.MailService.MailInfo> mailInfoList) =>
                    {
                        // Rows are appended without clearing SmevList, so the list is expected to
                        // be empty here, which is the state Close leaves it in.
                        for(int i = 0; i < mailInfoList.Count; i ++)
                        {
                            ServerMailElementView smev = GetCacheElement();
                            // Moving the row under the grid lets the layout group place it; the
                            // scale is reset afterwards because reparenting can change the local
                            // scale.
                            smev.transform.SetParent(Grid.transform);
                            smev.transform.localScale = Vector3.one;

                            smev.Init(mailInfoList[i]);
                            SmevList.Add(smev);
                        }

                        ShowLoading(false);
                        UpdateMailCount();
                    }, false);

            // Runs straight away, while the mail list may still be loading.
            UpdateTranslateText();
        }

        private void UpdateMailCount()
        {
            // With 3 rows shown this reads "3 / 30".
            TextReceiveMail.text = string.Format("{0} / {1}", SmevList.Count, MaxMail);
        }

        #region ServerMailElementView

        /// <summary>
        /// Each instance gets its collect callback once at creation; a pooled row keeps that
        /// callback whenever it is reused.
        /// </summary>
        private void PreCacheElement()
        {
            for(int i = 0; i < PreCacheCount; i ++)
            {
                GameObject go = Instantiate(ServerMailElementViewPrefab);
                go.transform.localScale = Vector3.one;
                ServerMailElementView smev = go.GetComponent<ServerMailElementView>();
                smev.SetCallback(OnSmevCollectCB);

                CacheElement(smev);
            }
        }

        private void CacheElement(ServerMailElementView smev)
        {
            // Reparenting under the cache object takes the row out of the grid's layout; the row
            // is not deactivated.
            smev.transform.SetParent(CacheElementObject.transform);
            CacheElementViewQueue.Enqueue(smev);
        }

        private ServerMailElementView GetCacheElement()
        {
            // When the pool is empty a new row is created. That row is later cached like any
            // other, so the pool can grow past five.
            if (CacheElementViewQueue.Count > 0)
            {
                ServerMailElementView ret = CacheElementViewQueue.Dequeue();
                // The row is detached to the scene root; the caller then reparents it under the
                // grid.
                ret.transform.SetParent(null);

                return ret;
            }
            else
            {
                GameObject go = Instantiate(ServerMailElementViewPrefab);
                go.transform.localScale = Vector3.one;
                ServerMailElementView smev = go.GetComponent<ServerMailElementView>();
                smev.SetCallback(OnSmevCollectCB);

                return smev;
            }
        }
        #endregion

        private void ShowLoading(bool show)
        {
            ViewManager.AnimatedLoadingScreen.Show(show);
        }
        #endregion

        #region Callbacks

        public void OnSmevCollectCB(ServerMailElementView smev)
        {
            // The loading screen stays up until the service answers, on both the null and the
            // non-null path.
            ShowLoading(true);

            Melsatra.MailService.MailService.Instance.RemoveMail(smev.MailId, (Melsatra.MailService.MailInfo mailInfo) =>
                {
                    // Stays 0 unless a reward is granted and the grant reports duplicate gems.
                    int duplicateGem = 0;

                    // On a null answer the row stays listed, nothing is granted and only the
                    // loading screen is hidden.
                    if (mailInfo != null)
                    {
                        Melsatra.MailService.MailRewardInfo rInfo = null;
                        bool isAlreadyOwned = false;

                        if (mailInfo.RewardList.Count > 0)
                        {
                            rInfo = mailInfo.RewardList[0];

                            // Only the first reward is granted; the out values report whether the
                            // item was already owned and how many gems were given instead.
                            UserService.GainRewardFomrMail(rInfo, out isAlreadyOwned, out duplicateGem);   
                        }

                        // The row is pooled and dropped from the list before the counter is
                        // refreshed, so the count already reflects the removal.
                        CacheElement(smev);
                        SmevList.Remove(smev);

                        UpdateMailCount();

                        if (rInfo != null)
                        {
                            DisplayPopupFeedback(rInfo, isAlreadyOwned, duplicateGem);
                        }
                    }
                    else
                    {
                        Debug.Log("mail info is null maybe server problem");
                    }

                    ShowLoading(false);
                });
        }

        /// <summary>
        /// Picks a popup by reward type. Currency types show the earned amount. For "ps" and
        /// "deco", an item that is already owned shows the duplicate gems instead of its detail
        /// panel. Types not listed here show nothing.
        /// </summary>
        private void DisplayPopupFeedback(Melsatra.MailService.MailRewardInfo rInfo, bool isAlreadyOwned, int duplicateGem)
        {
            if (rInfo == null)
            {
                return;
            }

            if (rInfo.RewardType == "coin")
            {
                ViewManager.EarnCurrencyPanelView.Show(true);
                ViewManager.EarnCurrencyPanelView.Init("Coin", rInfo.RewardValue, EarnType.Others);
            }
            else if ((rInfo.RewardType == "gem") || (rInfo.RewardType == "gem_no_ads"))
            {
                ViewManager.EarnCurrencyPanelView.Show(true);
                ViewManager.EarnCurrencyPanelView.Init("Gem", rInfo.RewardValue, EarnType.Others);
            }
            else if (rInfo.RewardType == "token")
            {
                ViewManager.EarnCurrencyPanelView.Show(true);
                ViewManager.EarnCurrencyPanelView.Init("Token", rInfo.RewardValue, EarnType.Others);
            }
            else if(rInfo.RewardType == "learning")
            {
                ViewManager.EarnCurrencyPanelView.Show(true);
                ViewManager.EarnCurrencyPanelView.Init("Learning", rInfo.RewardValue, EarnType.Others);
            }
            else if(rInfo.RewardType == "key")
            {
                ViewManager.EarnCurrencyPanelView.Show(true);
                ViewManager.EarnCurrencyPanelView.Init("Key", rInfo.RewardValue, EarnType.Others);
            }
            else if (rInfo.RewardType == "ps")
            {
                // RewardValue is cast to int and used as the item id, so a value of 12 looks up
                // item 12; nothing is shown if the lookup returns null.
                TTB.Business.PlayerCustom pc = UserService.GetPlayerCustom((int)rInfo.RewardValue);

                if (pc != null)
                {
                    if(isAlreadyOwned)
                    {
                        ViewManager.EarnCurrencyPanelView.Show(true);
                        ViewManager.EarnCurrencyPanelView.Init("Gem", duplicateGem, EarnType.DuplicatedEventItem);
                    }
                    else
                    {
                        ViewManager.PlayerCustomDetailPanelView.Show(true);
                        ViewManager.PlayerCustomDetailPanelView.Init(pc, false);
                    }
                }
            }
            else if (rInfo.RewardType == "trader")
            {
                TTB.Business.Trader trader = UserService.GetTrader((int)rInfo.RewardValue);

                // Graphic raycasting is switched off before the trader overlay is shown.
                ViewManager.EnableGraphicRaycaster(false);
                ViewManager.EarnTraderOverlayView.Show(true);
                // Duplicate gems are passed only when the trader was already owned; otherwise the
                // overlay gets 0.
                ViewManager.EarnTraderOverlayView.Init(trader, 0, 0, isAlreadyOwned? duplicateGem : 0, false);

                // The trader count in the trader menu is refreshed after the trader reward is
                // shown.
                ViewManager.TraderMenuPanelView.UpdateTraderCount();
            }
            else if (rInfo.RewardType == "deco")
            {
                TTB.Business.Decoration deco = UserService.GetDecoration((int)rInfo.RewardValue);

                if (deco != null)
                {
                    if(isAlreadyOwned)
                    {
                        ViewManager.EarnCurrencyPanelView.Show(true);
                        ViewManager.EarnCurrencyPanelView.Init("Gem", duplicateGem, EarnType.DuplicatedEventItem);
                    }
                    else
                    {
                        ViewManager.DecorationDetailPanelView.Show(true);
                        ViewManager.DecorationDetailPanelView.Init(deco, false);
                    }
                }
            }
            else if (rInfo.RewardType == "jail_trader")
            {
                // RewardValue is the trader id, and the alert appears only when the user holds
                // that trader. The message fills a translated template with the translated trader
                // name.
                TTB.Business.UserTrader userTrader = UserService.GetUserTraderByTraderId((int)rInfo.RewardValue);

                if(userTrader != null)
                {
                    ViewManager.AlertPanelView.Show(true);
                    ViewManager.AlertPanelView.Init(string.Format(UserService.GetTranslatedNewMessage("{0} has been released from jail"), UserService.GetTranslatedNewMessage(userTrader.Trader.Name)));
                }
            }
        }
        #endregion

        #region ButtonCallback

        public void OnCloseBtnClick()
        {
            Close();
        }
        #endregion

        public override void Close(bool transition = true)
        {
            // Each shown row goes back to the pool, so the next Init reuses these rows instead of
            // creating new ones, and the cleared list keeps that Init from adding duplicates.
            for(int i = 0; i < SmevList.Count; i ++)
            {
                CacheElement(SmevList[i]);
            }

            SmevList.Clear();
            
            base.Close(transition);
        }
    }
}
