using UnityEngine;
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    /// <summary>
    /// Shows a decoration the player got (event store, quest or mail reward): its picture, name,
    /// slot and what it does.
    /// </summary>
    public class DecorationDetailPanelView : BasePanelView
    {
        public Text TitleText;
        public Text NameText;
        public Text DescriptionText;
        public Image DecorationImage;
        public Image RotateBg;

        public Image ImageRedBg;
        public Image ImageGreyBg;

        public Decoration Decoration { get; set; }

        /// <summary>
        /// isInEventStore chooses the red or grey background, as for player customs.
        /// </summary>
        public void Init(Decoration decoration, bool isInEventStore = true)
        {
            Decoration = decoration;
            DecorationImage.sprite = ViewManager.GetDecorationSprite(decoration);
            ImageRedBg.gameObject.SetActive(isInEventStore);
            ImageGreyBg.gameObject.SetActive(!isInEventStore);
            UpdateTranslateText();
        }

        public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();
            if (Decoration != null)
            {
                NameText.text = UserService.GetTranslatedNewMessage(Decoration.Name);
                TitleText.text = UserService.GetTranslatedNewMessage(Decoration.DecorationTypeKey);
                DescriptionText.text = UserService.GetDecorationDescription(Decoration);
            }
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public void Update()
        {
            // Turns 0.5 degrees per frame, like the other reward panels.
            RotateBg.transform.localEulerAngles = new Vector3(0, 0, RotateBg.transform.localEulerAngles.z + 0.5f);
        }
    }
}
