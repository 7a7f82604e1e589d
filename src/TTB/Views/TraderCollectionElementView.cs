using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// Card of one trader in the collection: in colour with name and level once owned, a dark
    /// silhouette until then, and a "new" mark until its detail has been opened.
    /// </summary>
    public class TraderCollectionElementView : BaseElementView
    {
        public Image TraderHead;
        public Image TraderBody;
        public Image TraderGradeBg;
        public Image TraderGradeFrame;
        public Text TraderRankText;
        public Text TraderNameText;
        public Text TraderLevelText;
        public GameObject NewMark;

        public UserTrader UserTrader { get; set; }

        public void Init(UserTrader userTrader)
        {
            UpdateScrollRect();
            UserTrader = userTrader;

            TraderHead.sprite = ViewManager.GetHeadSprite(UserTrader.Trader);
            TraderBody.sprite = ViewManager.GetBodySprite(UserTrader.Trader);
            CommonUIFunction.AdjustTraderHeadImage(TraderHead, 0);
            CommonUIFunction.AdjustTraderBodyImage(TraderBody, 0);
            TraderGradeBg.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_bg_normal" : "button_frame_bg_premium");
            TraderGradeFrame.sprite = ViewManager.UIAtlas.GetSprite(UserTrader.Trader.TraderGrade == "Normal" ? "button_frame_silver" : "button_frame_gold");
            TraderRankText.text = UserTrader.Trader.TraderRank.ToString();

            Resubscribe(false);
        }

        /// <summary>
        /// Subscribes again after the panel's Close cleared the subscriptions; with scrollTo the
        /// list is scrolled so this card is in view (the trader just hired).
        /// </summary>
        public void Resubscribe(bool scrollTo)
        {
            ClearDisposables();
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, bool>(UserTrader, () => UserTrader.IsOwned, OnOwnedChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, bool>(UserTrader, () => UserTrader.IsNew, OnNewChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserTrader, int>(UserTrader, () => UserTrader.Level, OnLevelChanged));
            OnOwnedChanged();
            OnNewChanged();

            if (scrollTo)
            {
                ScrollTo();
            }
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            OnOwnedChanged();
        }

        /// <summary>
        /// A trader not owned yet shows as a black silhouette with its name hidden.
        /// </summary>
        public void OnOwnedChanged()
        {
            TraderHead.color = UserTrader.IsOwned ? Color.white : Color.black;
            TraderBody.color = UserTrader.IsOwned ? Color.white : Color.black;
            TraderNameText.text = UserTrader.IsOwned ? UserService.GetTranslatedNewMessage(UserTrader.Trader.Name) : "???";
            OnLevelChanged();
        }

        public void OnNewChanged()
        {
            NewMark.SetActive(UserTrader.IsOwned && UserTrader.IsNew);
        }

        public void OnLevelChanged()
        {
            TraderLevelText.text = UserTrader.IsOwned ? "<color=white>" + UserService.GetTranslatedNewMessage("UI_Common_LV") + "</color> " + UserTrader.Level : string.Empty;
        }

        /// <summary>
        /// Only an owned trader opens its detail; the detail marks it as read.
        /// </summary>
        public void OnTraderButtonClick()
        {
            if (!UserTrader.IsOwned)
            {
                return;
            }
            SoundManager.PlayButtonGeneral();
            ViewManager.TraderDetailPanelView.Show();
            ViewManager.TraderDetailPanelView.Init(UserTrader, TraderDetail.None);
        }

        /// <summary>
        /// Moves the scroll content so this card sits at the top of the viewport.
        /// </summary>
        public void ScrollTo()
        {
            var contentGroup = GetComponentInParent<VerticalLayoutGroup>();
            if (ScrollRect == null || contentGroup == null)
            {
                return;
            }
            // Layout must be rebuilt first, or the positions read below can be stale.
            Canvas.ForceUpdateCanvases();
            ScrollRect.StopMovement();
            var content = contentGroup.GetComponent<RectTransform>();
            var offset = ScrollRect.transform.InverseTransformPoint(content.position).y - ScrollRect.transform.InverseTransformPoint(transform.position).y;
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, offset);
        }
    }
}
