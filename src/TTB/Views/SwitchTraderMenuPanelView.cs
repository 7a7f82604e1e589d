/*
 * Lists owned traders as rows so one can be moved into a target trader spot. Init walks the
 * traders by descending TraderRank, reuses a row already matched by UserTraderId (re-initialising
 * it for the new spot) and creates rows only for traders that have none. Rows whose trader is on
 * the current world map are hidden, so only traders on other maps stay visible. A coroutine
 * refreshes each row's earnings and accuracy every 0.5 s, and Close releases row subscriptions but
 * keeps the rows for the next Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class SwitchTraderMenuPanelView : BasePanelView
    {
        public LayoutGroup SwitchTraderElementGrid;
        public GameObject SwitchTraderElementPrefab;
        /// <summary>
        /// Kept across Inits; rows are added by Init and taken out only by RemoveElementView.
        /// </summary>
        public List<SwitchTraderElementView> List = new List<SwitchTraderElementView>();

        public void Init(UserTraderSpot targetUserTraderSpot)
        {
            foreach (var userTrader in UserService.OwnedUserTraderList.OrderByDescending(x => x.Trader.TraderRank))
            {
                var ele = List.FirstOrDefault(x => x.UserTrader.UserTraderId == userTrader.UserTraderId);
                if (ele == null)
                {
                    ele = CreateElementView(userTrader, targetUserTraderSpot);
                    List.Add(ele);
                }
                else
                {
                    ele.Init(userTrader, targetUserTraderSpot);
                }
                // Visible only when the trader's world map differs from the current one.
                ele.gameObject.SetActive(UserService.GetWordlMapIdByUserTrader(userTrader) != UserService.GetCurrentWorldMapId());
            }
            StartCoroutine(UpdateInfo());
            UpdateTranslateText();
        }

        /// <summary>
        /// Loops until Unity stops the coroutine when the panel's GameObject is deactivated or
        /// destroyed.
        /// </summary>
        private IEnumerator UpdateInfo()
        {
            while (true)
            {
                foreach (var userTrader in List)
                {
                    userTrader.UpdateTraderInfo();
                }
                yield return new WaitForSeconds(0.5f);
            }
            // ReSharper disable once IteratorNeverReturns
        }

        public SwitchTraderElementView CreateElementView(UserTrader userTrader, UserTraderSpot targetUserTraderSpot)
        {
            var go = Instantiate(SwitchTraderElementPrefab);
            // SetParent keeps world scale by default, so the next line resets localScale to one.
            go.transform.SetParent(SwitchTraderElementGrid.transform);
            go.transform.localScale = Vector3.one;
            var switchTraderElementview = go.GetComponent<SwitchTraderElementView>();
            switchTraderElementview.Init(userTrader, targetUserTraderSpot);
            return switchTraderElementview;
        }

        public void RemoveElementView(UserTrader userTrader)
        {
            // Called from a row's switch click before the row destroys itself; matches by
            // TraderId, and with no match Remove gets null and removes nothing.
            List.Remove(List.FirstOrDefault(x => x.UserTrader.TraderId == userTrader.TraderId));
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// Rows are kept for reuse; only their subscriptions are released.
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
