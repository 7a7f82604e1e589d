/*
 * Shows one gacha item in the event store. The background and rare title follow the item's rarity,
 * and the item type picks either a single item image or a trader head and body. Ownership comes
 * from the user's records and drives the not-owned overlay. UpdateOwnedLayout can refresh that
 * overlay later through a single ownership check. A click hands the item's data to the callback
 * given to Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using TTB.Business;

namespace TTB.Views
{
    public class EventStoreElementView : BaseElementView
    {
        public Sprite SpriteRareBg;
        public Sprite SpriteNormalBg;

        public Image ImageBg;
        public Image ImageRareTitle;
        public Image ImageItem;
        public Image ImageTraderHead;
        public Image ImageTraderBody;
        public Image ImageNotOwned;
        
        private EventGacha _egc;
        /// <summary>
        /// Zero when Init has not run yet.
        /// </summary>
        public int EventGachaId { get { return _egc == null ? 0 : _egc.EventGachaId; } }

        private System.Action<EventGacha> _cb;

        public void Init(EventGacha egc, System.Action<EventGacha> cb)
        {
            _egc = egc;
            _cb = cb;

            // Only the exact string "Rare" counts as rare; any other value gets the normal
            // background.
            if (egc.ItemRareType == "Rare")
            {
                ImageBg.sprite = SpriteRareBg;
                ImageRareTitle.gameObject.SetActive(true);
            }
            else
            {
                ImageBg.sprite = SpriteNormalBg;
                ImageRareTitle.gameObject.SetActive(false);
            }
            
            // Item types other than the three handled here leave the item images and the overlay
            // as they were.
            if (egc.ItemType == "Decoration")
            {
                ImageTraderHead.gameObject.SetActive(false);
                ImageTraderBody.gameObject.SetActive(false);
                ImageItem.gameObject.SetActive(true);

                var ud = UserService.GetUserDecoration(egc.ItemId);
                // The overlay shows when the user has no record for the item or the record is not
                // owned.
                ImageNotOwned.gameObject.SetActive(ud == null || !ud.Owned);

                if (ud != null)
                {
                    var d = ud.Decoration;

                    // Here and in the other two branches, sprites are set only when both the user
                    // record and its item are found; otherwise the previous sprites stay.
                    if (d != null)
                    {
                        ImageItem.sprite = ViewManager.GetDecorationSprite(d);

                        UpdateImageItemSize();
                    }
                }
            }
            else if (egc.ItemType == "Trader")
            {
                ImageTraderHead.gameObject.SetActive(true);
                ImageTraderBody.gameObject.SetActive(true);
                ImageItem.gameObject.SetActive(false);

                var ut = UserService.GetUserTraderByTraderId(egc.ItemId);
                ImageNotOwned.gameObject.SetActive(ut == null || !ut.IsOwned);

                if (ut != null)
                {
                    var t = ut.Trader;

                    if (t != null)
                    {
                        ImageTraderHead.sprite = ViewManager.GetHeadSprite(t);
                        ImageTraderBody.sprite = ViewManager.GetBodySprite(t);

                        CommonUIFunction.AdjustTraderHeadImage(ImageTraderHead, 0);
                        CommonUIFunction.AdjustTraderBodyImage(ImageTraderBody, 0);
                    }
                }
            }
            else if (egc.ItemType == "PlayerCustom")
            {
                ImageTraderHead.gameObject.SetActive(false);
                ImageTraderBody.gameObject.SetActive(false);
                ImageItem.gameObject.SetActive(true);

                var upc = UserService.GetUserPlayerCustom(egc.ItemId);
                ImageNotOwned.gameObject.SetActive(upc == null || !upc.IsOwned());

                if (upc != null)
                {
                    var pc = upc.PlayerCustom;

                    if (pc != null)
                    {
                        ImageItem.sprite = ViewManager.MapAtlas.GetSprite(pc.GetDisplaySpriteName());

                        UpdateImageItemSize();
                    }
                }
            }
        }

        public void UpdateOwnedLayout()
        {
            ImageNotOwned.gameObject.SetActive(!UserService.IsOwnedGachaItem(_egc));
        }

        /// <summary>
        /// Starts from the sprite's native size, then scales both sides by one ratio so the longer
        /// side becomes 30 and the shape is kept. Example: 60 by 40 gives a ratio of 0.5, so 30 by
        /// 20. With equal sides the height is used, so 50 by 50 becomes 30 by 30.
        /// </summary>
        private void UpdateImageItemSize()
        {
            ImageItem.SetNativeSize();

            float serachSize = 30;

            float ratio = ImageItem.rectTransform.GetWidth() > ImageItem.rectTransform.GetHeight() ? serachSize / ImageItem.rectTransform.GetWidth() : serachSize / ImageItem.rectTransform.GetHeight();

            ImageItem.rectTransform.SetWidth(ImageItem.rectTransform.GetWidth() * ratio);
            ImageItem.rectTransform.SetHeight(ImageItem.rectTransform.GetHeight() * ratio);
        }

        public void OnButtonClicked()
        {
            // With no callback set, a click does nothing.
            if (_cb != null)
                _cb(_egc);
        }
    }
}
