/*
 * Fills one mail row from a mail record: its title, its message and a reward badge that reflects
 * only the first reward in the list. The row keeps the mail id and passes itself to the registered
 * callback when its collect button is pressed, so the owning panel can tell which mail to remove
 * and where to park the row afterwards.
 */
using UnityEngine;

namespace TTB.Views
{
    public class ServerMailElementView : BaseElementView
    {
        public UnityEngine.UI.Text TextTitle;
        public UnityEngine.UI.Text TextDecription;
        public UnityEngine.UI.Image ImageDisplayIcon;
        public UnityEngine.UI.Image ImageRewardCurrency;
        public UnityEngine.UI.Image ImageRewardBg;
        public UnityEngine.UI.Text TextRewardCurrency;

        private const string IconStr = "icon_{0}";

        private System.Action<ServerMailElementView> _cb;
        /// <summary>
        /// Set by Init and read through MailId by the panel when the row's collect button fires.
        /// </summary>
        private int _mailId;
        #region Init

        public void Init(Melsatra.MailService.MailInfo info)
        {
            _mailId = info.MailId;
            TextTitle.text = info.Title;
            TextDecription.text = info.Message;

            // With an empty reward list the reward badge is hidden and its text cleared, so a
            // reused element does not keep the badge from the mail it showed before.
            if (info.RewardList.Count > 0)
            {
                Melsatra.MailService.MailRewardInfo firstReawrdInfo = info.RewardList[0];

                // Only these six currency-like types show the badge; any other type, such as "ps"
                // or "deco", takes the else branch and hides it. Rewards after the first are never
                // shown on the row.
                if ((firstReawrdInfo.RewardType == "coin")
                    || (firstReawrdInfo.RewardType == "gem")
                    || (firstReawrdInfo.RewardType == "gem_no_ads")
                    || (firstReawrdInfo.RewardType == "learning")
                    || (firstReawrdInfo.RewardType == "token")
                    || (firstReawrdInfo.RewardType == "key")
                    )
                {
                    ImageRewardBg.gameObject.SetActive(true);
                    string iconPrefabName = GetIconString(firstReawrdInfo.RewardType);
                    // The sprite is fetched from the shared UI atlas by the name GetIconString
                    // builds, so "gem_no_ads" shows the same icon as "gem".
                    ImageRewardCurrency.sprite = ViewManager.UIAtlas.GetSprite(iconPrefabName);
                    TextRewardCurrency.text = Converters.ShortenNumberText(firstReawrdInfo.RewardValue);
                }
                else
                {
                    ImageRewardBg.gameObject.SetActive(false);
                    TextRewardCurrency.text = string.Empty;
                }
            }
            else
            {
                ImageRewardBg.gameObject.SetActive(false);
                TextRewardCurrency.text = string.Empty;
            }
        }

        public int MailId
        {
            get { return _mailId; }
        }
        #endregion

        public void SetCallback(System.Action<ServerMailElementView> cb)
        {
            _cb = cb;
        }

        #region ButtonCallback

        public void OnBtnCollectClick()
        {
            // With no callback set, pressing collect does nothing; the panel sets the callback
            // once, when it instantiates the row.
            if (_cb != null)
            {
                _cb(this);
            }
        }
        #endregion

        private string GetIconString(string rewardType)
        {
            string currencyType = string.Empty;

            // Only "gem_no_ads" is remapped; every other type is passed through unchanged, so
            // "coin" asks for the icon name of "coin".
            switch(rewardType)
            {
                case "gem_no_ads":
                    currencyType = "gem";
                    break;

                default:
                    currencyType = rewardType;
                    break;
            }
            return UserService.GetCurrencyIconName(currencyType);
        }
    }
}
