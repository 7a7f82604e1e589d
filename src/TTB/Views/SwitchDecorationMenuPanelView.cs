/*
 * Lists the decorations that can go into one decoration slot type, one SwitchDecorationElementView
 * per row. Init disposes and destroys the previous rows, filters and sorts
 * UserService.UserDecorationList, builds new rows, and starts a coroutine that refreshes the
 * buy-button backgrounds every 0.2 s. Close releases each row's subscriptions before the base
 * close, and the rows themselves are destroyed on the next Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    public class SwitchDecorationMenuPanelView : BasePanelView
    {
        public Text DecorationTypeText;
        public LayoutGroup SwitchDecorationElementGrid;
        public GameObject SwitchDecorationElementPrefab;
        /// <summary>
        /// Rows currently shown; replaced as a whole on each Init.
        /// </summary>
        public List<SwitchDecorationElementView> List = new List<SwitchDecorationElementView>();
        /// <summary>
        /// Remembered so UpdateTranslateText can rebuild the header after a language change; null
        /// until the first Init.
        /// </summary>
        private UserDecorationType _currYdt;

        public void Init(UserDecorationType targetUserDecorationType)
        {
            _currYdt = targetUserDecorationType;
            // Each old row is disposed before it is destroyed so its property subscriptions end
            // with it.
            foreach (var e in List)
            {
                e.Dispose();
                Destroy(e.gameObject);
            }
            // Logs the id of every entry with no Decoration, before the query below reads
            // x.Decoration.
            foreach (var d in UserService.UserDecorationList)
            {
                if(d.Decoration == null)
                    Debug.Log(d.DecorationId + " is null");
            }
            // Keeps decorations of the target's DecorationType that are owned, or that are
            // NewPlayerOnly and match the current world map; sorts them by Sequence ascending.
            // ToList forces the Select, so every row is created and initialised here.
            List = UserService.UserDecorationList.Where(x => x.Decoration.DecorationType == targetUserDecorationType.DecorationType && (x.Owned || (UserService.IsMatchWorldMap(x.Decoration.WorldMapId) && x.Decoration.NewPlayerOnly))).OrderBy(x => x.Decoration.Sequence).Select(x => CreateElementView(x , targetUserDecorationType)).ToList();
            StartCoroutine(UpdateInfo());
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            var errorNum = List.Count;
            for (var i = 0; i < errorNum; i++)
            {
                var ele = List[i];
                ele.UpdateTranslateText();
            }
            // Header is the translated "UI_Decoration_Switch", a space, then the translated name
            // of the slot's decoration type.
            if (_currYdt != null)
                DecorationTypeText.text = UserService.GetTranslatedNewMessage("UI_Decoration_Switch") + " " + UserService.GetTranslatedNewMessage(DecorationType.GetDecorationTypeKey(_currYdt.DecorationType));
        }

        /// <summary>
        /// Loops until Unity stops the coroutine, which happens when the panel's GameObject is
        /// deactivated or destroyed.
        /// </summary>
        private IEnumerator UpdateInfo()
        {
            while (true)
            {
                UpdateButtonBackground();
                yield return new WaitForSeconds(0.2f);
            }
            // ReSharper disable once IteratorNeverReturns
        }

        public void UpdateButtonBackground()
        {
            foreach (var e in List)
            {
                e.UpdateButtonBackground();
            }
        }

        public SwitchDecorationElementView CreateElementView(UserDecoration userDecoration, UserDecorationType userDecorationType)
        {
            var go = Instantiate(SwitchDecorationElementPrefab);
            // SetParent keeps world scale by default, which can change localScale, so the next
            // line resets it to one.
            go.transform.SetParent(SwitchDecorationElementGrid.transform);
            go.transform.localScale = Vector3.one;
            var switchTraderElementview = go.GetComponent<SwitchDecorationElementView>();
            switchTraderElementview.Init(userDecoration, userDecorationType);
            return switchTraderElementview;
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// Rows stay alive after closing; only their subscriptions are cleared here.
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
