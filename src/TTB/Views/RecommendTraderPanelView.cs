/*
 * Offers to hire a recommended trader for gems. Init pauses the user's recommend-trader state,
 * fills the trader's rank, skill, coin rate and accuracy, and shows a 3D render. Buying hires the
 * trader through UserService, or opens the gem store when the player lacks gems. Rejecting records
 * a "LeaveTransition" action. Close always unpauses the recommend-trader state.
 */
using UnityEngine.UI;
using TTB.Business;

namespace TTB.Views
{
    public class RecommendTraderPanelView : BasePanelView
    {
        public UserTrader UserTrader { get; set; }

        public Text DialogText;
        public Text TraderNameText;
        public Text TraderRankText;
        public Text EarnCoinText;
        public Text AccuracyText;

        public Image SkillIcon;
        public Text SkillNameText;
        public Text SkillDescriptionText;
        
        public Text BuyText;
        public Image BuyBackground;
        public Text BuyCurrencyText;

        public UnityEngine.GameObject SkillContainer;

        /***********************************************************************/

        public void Init(Trader trader)
        {
            // The pause is lifted only in Close, so every exit from this panel must go through
            // Close.
            UserService.GetUserRecommendTrader().Paused = true;
            UserTrader = UserService.GetUserTraderByTraderId(trader.TraderId);
            ViewManager.CharacterListView.ShowRenderTrader(
                UserTrader.Trader.TraderId,
                UserTrader.Trader.Body, 
                "StandIdle",
                new UnityEngine.Vector3(0, 180, 0));

            TraderNameText.text = UserService.GetTranslatedNewMessage(UserTrader.Trader.Name);
            TraderRankText.text = UserTrader.Trader.TraderRank.ToString();
            
            if (UserTrader.TraderSkill != null)
            {
                SkillContainer.gameObject.SetActive(true);
                SkillIcon.sprite = ViewManager.IconAtlas.GetSprite(UserTrader.TraderSkill.Skill.Icon);
                SkillNameText.text = UserService.GetTranslatedNewMessage("UI_Skill_Skill") + ": " + UserService.GetTranslatedNewMessage(UserTrader.TraderSkill.SkillName);
                var description = UserService.GetTranslatedNewMessage(UserTrader.TraderSkill.Skill.Description);
                // Fills the [AMOUNT], [CLASS] and [RANK] placeholders in the translated skill
                // description.
                description = description.Replace("[AMOUNT]", UserTrader.TraderSkill.GetAmountStr());
                description = description.Replace("[CLASS]", UserTrader.Trader.TraderType);
                description = description.Replace("[RANK]", UserTrader.Trader.TraderRank.ToString());
                SkillDescriptionText.text = description;
            }
            else
            {
                SkillContainer.gameObject.SetActive(false);
            }

            // Converts earnings per period into a per-minute rate: 50 coins over a period of 10
            // give 50 / 10 × 60 = 300 "/min".
            EarnCoinText.text = Converters.ShortenNumberText((long)(UserService.GetTraderEarnCoin(UserTrader, true) / UserTrader.Trader.EarnCoinPeriod * 60f)) + '/' + UserService.GetTranslatedNewMessage("UI_Time_min");
            AccuracyText.text = Converters.FloatText(UserService.GetTraderAccuracy(UserTrader) * 100f) + "%";

            BuyCurrencyText.text = Converters.ShortenNumberText(UserTrader.Trader.RecommendGem);
            DialogText.text = UserService.GetTranslatedNewMessage(trader.RecommendDialog);

            InvokeCommitDatabase();
            UpdateTranslateText();
        }

        /***********************************************************************/

        public void OnRejectButtonClick()
        {
            SoundManager.PlayButtonNegative();
            UserService.UpdateRecommendTraderAction("LeaveTransition");
            Close();
        }

        public void OnBuyButtonClick()
        {
            // Closes first, which unpauses the recommend state, then hires the trader. The count
            // and level outputs are not used here.
            if (UserService.CanSpendCurrency("Gem", UserTrader.Trader.RecommendGem))
            {
                SoundManager.PlayButtonBuy();
                Close();

                int count = 0;
                int level = 0;
                UserService.HireTrader("Gem", UserTrader.Trader.RecommendGem, ref count, ref level, UserTrader.Trader.TraderId);

                ViewManager.EarnTraderPanelView.Show();
                ViewManager.EarnTraderPanelView.Init(UserTrader.Trader, false);
            }
            else
            {
                // refresh currency store and show
                ViewManager.CurrencyStorePanelView.Show();
                ViewManager.CurrencyStorePanelView.Init("Gem", UserTrader.Trader.RecommendGem);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        public override void Close(bool transition = true)
        {
            // Unpauses the recommend-trader state that Init paused, then disposes and closes.
            UserService.GetUserRecommendTrader().Paused = false;
            ClearDisposables();
            base.Close(transition);
        }
    }
}
