/*
 * Gives each tutorial a string constant whose value equals its own name, 48 in all, so code can
 * name a tutorial by a constant rather than typing the text. The class has no state and no
 * methods. The declaration order follows the storylines, but nothing here makes one tutorial wait
 * for another, so that chain lives in the code that reads these names.
 */
namespace TTB.Business
{
    /// <summary>
    /// The game's tutorials by name, in the order the player meets them; each storyline (the
    /// first office, Japan, Spooky, England) is a chain in which a tutorial waits for the one
    /// before it. A prefab at Views/UI/Tutorial/{name} shows each.
    /// </summary>
    public static class Tutorial
    {
        /// <summary>
        /// A value must match its prefab name under Views/UI/Tutorial character for character, so
        /// changing a value means renaming its prefab too. These are const, so every assembly that
        /// uses them compiles in a copy of the text, and a changed value needs those assemblies
        /// rebuilt as well.
        /// </summary>
        public const string AskForNameDialog = "AskForNameDialog";
        public const string IntroDialog = "IntroDialog";
        public const string CoinTapDialog = "CoinTapDialog";
        public const string CoinTapHint = "CoinTapHint";
        public const string PlayerSkillMenuDialog = "PlayerSkillMenuDialog";
        public const string PlayerSkillMenuButton = "PlayerSkillMenuButton";
        public const string PlayerSkillUpgrade = "PlayerSkillUpgrade";
        public const string KatchingMomentButton = "KatchingMomentButton";
        public const string TapEventDialog = "TapEventDialog";
        public const string TapEventHint = "TapEventHint";
        public const string TraderMenuDialog = "TraderMenuDialog";
        public const string TraderMenuButton = "TraderMenuButton";
        public const string HireTraderButton = "HireTraderButton";
        public const string GetchaCoinButton = "GetchaCoinButton";
        public const string CloseTraderCollectionPanel = "CloseTraderCollectionPanel";
        public const string TraderDetailButton = "TraderDetailButton";
        public const string SwitchTraderButton = "SwitchTraderButton";
        public const string NinethTraderDialog = "NinethTraderDialog";
        public const string TraderInvestmentDialog = "TraderInvestmentDialog";
        public const string TraderInvestmentBuyButton = "TraderInvestmentBuyButton";
        public const string BuyRecommendButton = "BuyRecommendButton";
        public const string SellRecommendButton = "SellRecommendButton";
        public const string PlayerInvestmentMenuDialog = "PlayerInvestmentMenuDialog";
        public const string PlayerInvestmentMenuButton = "PlayerInvestmentMenuButton";
        public const string PlayerInvestmentDetail = "PlayerInvestmentDetail";
        public const string BuyPlayerInvestmentButton = "BuyPlayerInvestmentButton";
        public const string QuestButton = "QuestButton";
        /// <summary>
        /// These are the last names before the Japan start, closing the first office's run.
        /// </summary>
        public const string FinishDialog = "FinishDialog";
        public const string WorldMapDialog = "WorldMapDialog";
        public const string WorldMapButton = "WorldMapButton";
        /// <summary>
        /// Constants from here on belong to the Japan storyline, and the ones above belong to the
        /// first office.
        /// </summary>
        public const string JapanStartDialog = "JapanStartDialog";
        public const string JapanTraderIntroDialog = "JapanTraderIntroDialog";
        public const string JapanTapEvent = "JapanTapEvent";
        public const string JapanMargineTradeDialog = "JapanMargineTradeDialog";
        public const string JapanMargineTradeAcceptButton = "JapanMargineTradeAcceptButton";
        public const string JapanMargineTradeAreYouSureButton = "JapanMargineTradeAreYouSureButton";
        public const string JapanMargineBuyButton = "JapanMargineBuyButton";
        public const string JapanMargineTradeFinishDialog = "JapanMargineTradeFinishDialog";
        /// <summary>
        /// The Spooky storyline: seven names, from its start dialog to its result-ready dialog.
        /// </summary>
        public const string SpookyStartDialog = "SpookyStartDialog";
        public const string SpookyIndexTraderForcastDialog = "SpookyIndexTraderForcastDialog";
        public const string SpookyIndexBuyHighLowDialog = "SpookyIndexBuyHighLowDialog";
        public const string SpookyIndexBuyHighLowButton = "SpookyIndexBuyHighLowButton";
        public const string SpookyIndexTradeButton = "SpookyIndexTradeButton";
        public const string SpookyIndexResultDialog = "SpookyIndexResultDialog";
        public const string SpookyIndexResultReadyDialog = "SpookyIndexResultReadyDialog";
        /// <summary>
        /// The England storyline: the last three constants.
        /// </summary>
        public const string EnglandStartDialog = "EnglandStartDialog";
        public const string EnglandLendDialog = "EnglandLendDialog";
        public const string EnglandLendButton = "EnglandLendButton";
    }
}
