/*
 * Shows the panel announcing a newly gained trader and, when it closes, can open that trader's
 * detail panel. Init fills the texts and the grade background, renders the trader in its idle pose
 * and commits the database. Close then looks up the user's copy of the trader and opens the detail
 * panel if that copy is still marked new and Init allowed it.
 */
using TTB.Business;
using UnityEngine;
using UnityEngine.UI;

namespace TTB.Views
{

    public class EarnTraderPanelView : BasePanelView
    {
        public Text TitleText;
        public Text TraderNameText;
        public Text DescriptionText;
        public Image TraderGradeBg;

        private bool _closeWithDetail;

        public Trader Trader { get; set; }

        public void Init(Trader trader, bool closeWithDetail = true)
        {
            Trader = trader;
            _closeWithDetail = closeWithDetail;

            ViewManager.CharacterListView.ShowRenderTrader(trader.TraderId, trader.Body, "StandIdle");

            // Any grade other than "Normal" gets the premium background, while only "Premium"
            // sends the premium trader event below.
            TraderGradeBg.sprite =
                ViewManager.UIAtlas.GetSprite(trader.TraderGrade == "Normal" ? "gettrader_normal" : "gettrader_premium");
            TraderNameText.text = UserService.GetTranslatedNewMessage(trader.Name);
            DescriptionText.text = UserService.GetTranslatedNewMessage(trader.Description);
            TitleText.text = UserService.GetTranslatedNewMessage("UI_EarnTrader_Got") + " " + Trader.TraderRank;

            InvokeCommitDatabase();
            UpdateTranslateText();

            TapjoyManager.TrackTutorialEventOnce("tutorial_step_027_yougottrader", 1);

            if (trader.TraderGrade == "Premium")
            {
                TapjoyManager.TrackPremiumUniqueTraderEvent();
            }
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            // Close runs first, so its tapx 1 and tapokay 0 events are sent before the tapokay 1
            // and tapx 0 events on the next lines.
            Close();
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_028_tapokay", 1);
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_028_tapx", 0);
        }

        /// <summary>
        /// Trader must already be set by Init; the base panel closes first, and then the detail
        /// panel opens on top.
        /// </summary>
        public override void Close(bool transition = true)
        {
            base.Close(transition);
            var userTrader = UserService.GetUserTraderByTraderId(Trader.TraderId);
            if (userTrader.IsNew && _closeWithDetail)
            {
                ViewManager.TraderDetailPanelView.Show();
                ViewManager.TraderDetailPanelView.Init(userTrader, TraderDetail.None);
            }

            TapjoyManager.TrackTutorialEventOnce("tutorial_step_028_tapx", 1);
            TapjoyManager.TrackTutorialEventOnce("tutorial_step_028_tapokay", 0);
        }
    }
}
