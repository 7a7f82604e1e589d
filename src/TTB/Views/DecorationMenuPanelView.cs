/*
 * Builds and keeps the bottom panel that lists the user's decoration types and shows when the
 * decoration trader next arrives. Init creates one element view per decoration type on its first
 * call, sorted by a fixed type order. On later calls it only resubscribes the views it already
 * has. Each call also subscribes to the trader's remaining time so the label updates when it
 * changes. Close clears the element subscriptions and the trader subscription but keeps the views,
 * while OnWorldMapChanged destroys the views so the next Init builds them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class DecorationMenuPanelView : BaseBottomPanelView
    {
        public LayoutGroup DecorationElementGrid;
        public GameObject DecorationElementPrefab;
        public Text DecorationTraderRemainTimeText;

        /// <summary>
        /// Element views in display order; Init fills this and OnWorldMapChanged empties it.
        /// </summary>
        public List<DecorationElementView> List = new List<DecorationElementView>();

        /// <summary>
        /// True once the element views have been built; OnWorldMapChanged resets it so the next
        /// Init builds them again.
        /// </summary>
        private bool _inited;
        private UserDecorationTrader _udt;
        private IDisposable _disUdt;

        /// <summary>
        /// Maps a decoration type name to its display rank, 1 to 13; any other name, including
        /// null, gets 0 and so sorts ahead of every known type.
        /// </summary>
        private int GetDecorationTypeOrder(string decorationType)
        {
            switch (decorationType)
            {
                case "Computer":
                    return 1;
                case "Desk":
                    return 2;
                case "Chair":
                    return 3;
                case "Boss Spot":
                    return 4;
                case "Boss Fail Spot":
                    return 5;
                case "Fortune Spot":
                    return 6;
                case "Entertainment":
                    return 7;
                case "Decoration Piece":
                    return 8;
                case "Wall Piece":
                    return 9;
                case "Office Piece":
                    return 10;
                case "Office Companion":
                    return 11;
                case "Mat":
                    return 12;
                case "Background":
                    return 13;
            }
            return 0;
        }

        public void Init()
        {
            if (!_inited)
            {
                _inited = true;
                // OrderBy is a stable sort, so types with the same rank, such as two unknown types
                // at 0, keep the order the service returned them in.
                List = UserService.GetUserDecorationTypeList()
                    .OrderBy(x => GetDecorationTypeOrder(x.DecorationType))
                    .Select(x => CreateElementView(x)).ToList();
            }
            else
            {
                // The views from an earlier Init still exist, but Close cleared their
                // subscriptions, so they only need to subscribe again.
                foreach (var decorationElementView in List)
                {
                    decorationElementView.Resubscribe();
                }
            }

            _udt = UserService.GetUserDecorationTrader();
            // Updates the remaining time label whenever the trader's ActionRemainTime changes;
            // AddDisposable registers it so Close can remove it.
            _disUdt = PropertyWeakSubscription.Subscribe(_udt, () => _udt.ActionRemainTime, OnActionRemainTimeChanged);
            AddDisposable(_disUdt);
            // Sets the label right away instead of waiting for the first change.
            OnActionRemainTimeChanged();

            // Sets the y position of the first vertical layout group in the children to 0, so the
            // list opens at its starting vertical position each time.
            var vlg = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();

            vlg.anchoredPosition = new Vector2(vlg.anchoredPosition.x, 0);
            UpdateTranslateText();
        }

        public void OnWorldMapChanged()
        {
            if (List == null) return;

            for (int i = 0; i < List.Count; i++)
            {
                List[i].ClearDisposables();
                // Destroy only takes effect at the end of the frame, so the view is detached first
                // to take it out of the grid at once.
                List[i].gameObject.transform.SetParent(null);
                Destroy(List[i].gameObject);
            }

            List.Clear();
            // Lets the next Init build a new list for the new map.
            _inited = false;
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            // Reads the translated trader label again so it follows a language change.
            OnActionRemainTimeChanged();

            var listCount = List.Count;
            for (var i = 0; i < listCount; i++)
            {
                List[i].UpdateTranslateText();
            }
        }

        public DecorationElementView CreateElementView(UserDecorationType userDecorationType)
        {
            var go = Instantiate(DecorationElementPrefab);
            go.transform.SetParent(DecorationElementGrid.transform);
            go.transform.localScale = Vector3.one;

            var view = go.GetComponent<DecorationElementView>();
            view.Init(userDecorationType);

            return view;
        }

        public void OnActionRemainTimeChanged()
        {
            // Does nothing until Init has fetched the trader, which matters because
            // UpdateTranslateText can call this first.
            if (_udt != null)
            {
                var userTrader = _udt;
                // Shows the "arrive in" text with the formatted remaining time only while the
                // action type is "Cooldown" and time is left; at zero time or with any other
                // action type it shows the arrived text.
                DecorationTraderRemainTimeText.text = userTrader.ActionRemainTime > 0 &&
                                                      userTrader.ActionType == "Cooldown"
                    ? UserService.GetTranslatedNewMessage("UI_DecorationSalesman_ArriveIn") + " " +
                      Converters.UnitTimerText(userTrader.ActionRemainTime, true, 2)
                    : UserService.GetTranslatedNewMessage("UI_DecorationSalesman_Arrived");
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.ToggleClose(this);
            ViewManager.MenuButtonView.ToggleHighlight(null);
        }

        /// <summary>
        /// Drops the element and trader subscriptions but keeps the element views, so the next Init
        /// can resubscribe them instead of building them again.
        /// </summary>
        public override void Close(bool transition = true)
        {
            foreach (var decorationElementView in List)
            {
                decorationElementView.ClearDisposables();
            }

            RemoveDisposable(_disUdt);

            base.Close(transition);
        }
    }
}
