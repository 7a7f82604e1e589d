using Melsatra;
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{
    /// <summary>
    /// One decoration slot of the office (desk, chair, …): the decoration placed in it, or none,
    /// and the time to its next passive reward. A tap opens the switch list of the slot.
    /// </summary>
    public class DecorationElementView : BaseElementView
    {
        private const float ImageSize = 40;

        public Text DecorationTypeText;
        public Text DecorationNameText;
        public Image DecorationImage;
        public Text EarnRemainTimeText;
        public Image EarnCurrencyIcon;

        private UserDecorationType UserDecorationType { get; set; }

        public void Init(UserDecorationType userDecorationType)
        {
            UpdateScrollRect();
            UserDecorationType = userDecorationType;
            Resubscribe();
            UpdateTranslateText();
        }

        /// <summary>
        /// Subscriptions are cleared by the panel on Close; the panel's Init calls this again.
        /// </summary>
        public void Resubscribe()
        {
            AddDisposable(PropertyWeakSubscription.Subscribe<UserDecorationType, int>(UserDecorationType, () => UserDecorationType.DecorationId, OnDecorationChanged));
            AddDisposable(PropertyWeakSubscription.Subscribe<UserDecorationType, int>(UserDecorationType, () => UserDecorationType.EarnCurrencyRemainTime, OnEarnCurrencyRemainTimeChanged));
            OnDecorationChanged();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            DecorationTypeText.text = UserService.GetTranslatedNewMessage(DecorationType.GetDecorationTypeKey(UserDecorationType.DecorationType));
            OnDecorationChanged();
        }

        /// <summary>
        /// An empty slot hides the image and the reward timer.
        /// </summary>
        public void OnDecorationChanged()
        {
            var decoration = UserDecorationType.Decoration;
            DecorationImage.gameObject.SetActive(decoration != null);
            if (decoration != null)
            {
                DecorationImage.sprite = ViewManager.GetDecorationSprite(decoration);
                if (DecorationImage.sprite != null)
                {
                    DecorationImage.GetComponent<RectTransform>().SetSize(Converters.GetSpriteResize(DecorationImage.sprite, ImageSize, ImageSize));
                }
                DecorationNameText.text = UserService.GetTranslatedNewMessage(decoration.Name);
            }
            else
            {
                DecorationNameText.text = string.Empty;
            }
            OnEarnCurrencyRemainTimeChanged();
        }

        /// <summary>
        /// Shown only for a decoration that earns a currency every so often.
        /// </summary>
        public void OnEarnCurrencyRemainTimeChanged()
        {
            var decoration = UserDecorationType.Decoration;
            var earns = decoration != null && !string.IsNullOrEmpty(decoration.EarnCurrencyType) && decoration.EarnCurrencyAmount > 0;
            EarnRemainTimeText.gameObject.SetActive(earns);
            EarnCurrencyIcon.gameObject.SetActive(earns);
            if (earns)
            {
                EarnCurrencyIcon.sprite = ViewManager.UIAtlas.GetSprite(UserService.GetCurrencyIconName(decoration.EarnCurrencyType));
                EarnRemainTimeText.text = Converters.UnitTimerText(UserDecorationType.EarnCurrencyRemainTime, true, 2);
            }
        }

        public void OnDecorationButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ViewManager.SwitchDecorationMenuPanelView.Show();
            ViewManager.SwitchDecorationMenuPanelView.Init(UserDecorationType);
        }
    }
}
