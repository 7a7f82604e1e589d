/*
 * Exercises the trader investment flow from hire to sale through panel and HUD handlers. Each boot
 * seeds buy_recommend_remain_time to 1. The flow hires a trader with Hire and waits for a coin
 * offer with Offer. It then buys from the panel, and Sale zeroes the holding's time, waits for the
 * sell prompt and opens it. Offer must run before Sale, which asserts that the investment offered
 * for sale is the same object that was bought. The loss cases set
 * InitialTraderInvestmentProfitCount to -1 and MaxTradeChance to 0 before the offer. The last test
 * reboots from the persistent data path to check the margin skill survives.
 */
using TTB.Business;
using TTB.Views;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Trader investments: a seated trader walks up with an offer at its real price, the player
    /// buys it, and the trader comes back to sell; on a later map trader 112 trades on margin.
    /// </summary>
    public class TraderInvestmentTests
    {
        [Fact]
        public void ATradersOfferIsBoughtAtItsPriceAndSoldAtAProfit()
        {
            var viewManager = GameScene.BootPlayed("UPDATE user_data SET buy_recommend_remain_time = 1");
            var userService = viewManager.UserService;
            var hud = viewManager.HUDView;
            var panel = viewManager.TraderInvestmentPanelView;
            // Trader id 0 takes the default coin hire; the million coins cover any coin offer's
            // buy price in this test.
            Hire(userService, 0);
            userService.EarnCoin(1000000);

            var offer = Offer(viewManager);
            // The offer must promise a target above its buy price and cost something, or the
            // profit checks after the sale would prove nothing.
            Assert.True(offer.TotalTargetPrice > offer.TotalBuyPrice);
            Assert.True(offer.TotalBuyPrice > 0);
            // The button shows the offer total through the same ShortenNumberText formatting, so
            // the strings must match exactly.
            Assert.Equal(Converters.ShortenNumberText(offer.TotalBuyPrice), panel.BuyButtonText.text);
            Assert.DoesNotContain("[", panel.TraderDialogText.text);
            var coin = userService.GetCurrentCoin();
            panel.OnBuyButtonClick();
            // Buying moves the investment to "Holding" and deducts exactly TotalBuyPrice; the
            // tuple checks both at once.
            Assert.Equal(("Holding", coin - offer.TotalBuyPrice), (offer.ActionType, userService.GetCurrentCoin()));

            Sale(viewManager, offer);
            // After a profitable holding the recover button stays hidden; it shows only after a
            // loss, as the next test checks.
            Assert.False(panel.RecoverButton.gameObject.activeSelf);
            Assert.DoesNotContain("[", panel.TraderDialogText.text);
            var sale = offer.TotalSellPrice;
            Assert.True(sale > offer.TotalBuyPrice);
            coin = userService.GetCurrentCoin();
            panel.OnSellButtonClick();
            // Selling credits exactly TotalSellPrice and clears the sell recommendation.
            Assert.Equal(coin + sale, userService.GetCurrentCoin());
            Assert.Null(userService.UserData.SellRecommendInvestment);
            GameScene.Quit();
        }

        [Fact]
        public void PastTheFirstProfitableTradesAMissedTradeIsSoldAtALossAndTheTraderComesBackDisabled()
        {
            var viewManager = GameScene.BootPlayed("UPDATE user_data SET buy_recommend_remain_time = 1");
            var userService = viewManager.UserService;
            var panel = viewManager.TraderInvestmentPanelView;
            var trader = Hire(userService, 0);
            userService.EarnCoin(1000000);
            // These two settings are what this test relies on to get a losing sale instead of a
            // profitable one.
            userService.InitialConfig.InitialTraderInvestmentProfitCount = -1;
            userService.GeneralConfig.MaxTradeChance = 0;
            var offer = Offer(viewManager);
            panel.OnBuyButtonClick();

            Sale(viewManager, offer);
            // The loss price equals the buy price minus SellChangePriceUnitMultiplier times
            // ChangePriceUnit, within 3 decimal places. For example, a buy price of 10.0, a
            // multiplier of 2 and a unit of 0.5 give 9.0.
            Assert.Equal(offer.BuyPrice - offer.TraderInvestmentConfig.SellChangePriceUnitMultiplier * offer.TraderInvestment.ChangePriceUnit, offer.SellPrice, 3);
            Assert.True(panel.RecoverButton.gameObject.activeSelf);
            var sale = offer.TotalSellPrice;
            Assert.True(sale < offer.TotalBuyPrice);
            var coin = userService.GetCurrentCoin();
            panel.OnSellButtonClick();
            Assert.Equal(coin + sale, userService.GetCurrentCoin());
            // After selling at a loss, the trader's action must reach "Disabled" within 20 units
            // of RunUntil.
            Assert.True(GameScene.RunUntil(() => trader.ActionType == "Disabled", 20));
            GameScene.Quit();
        }

        [Fact]
        public void OnALaterMapTrader112TradesOnMarginAtRealPricesAndALosingMarginTradeIsRecovered()
        {
            // The boot owns map 2, moves the player there and zeroes the marginal trader cooldown
            // before the margin trader is hired.
            var viewManager = GameScene.BootPlayed("UPDATE user_world_map SET is_owned = 1 WHERE world_map_id = 2", "UPDATE user_data SET world_map_id = 2, buy_recommend_remain_time = 1, marginal_trader_cool_down_remain_time = 0");
            var userService = viewManager.UserService;
            var panel = viewManager.TraderInvestmentMarginalPanelView;
            userService.DismissUserTrader(Hire(userService, 0), false);
            var trader = Hire(userService, 112);
            // Trader 112 is expected to carry skill 228, the same id the restart test checks after
            // reloading.
            Assert.Equal(228, trader.TraderSkill.SkillId);
            // Neither gems nor coins enough for a lot: no offer comes, as on map 1.
            userService.SpendGem(userService.UserData.UserGem);
            // Leaves exactly one coin and no gems, so a lot is affordable in neither currency.
            userService.SpendCoin(userService.GetCurrentCoin() - 1);
            // The test waits until BuyRecommendRemainTime reads 5 and expects that no offer was
            // made meanwhile, so the investment is still "None".
            Assert.True(GameScene.RunUntil(() => userService.UserData.BuyRecommendRemainTime == 5));
            Assert.Equal("None", userService.GetUserTraderInvestment(trader).ActionType);
            userService.EarnCoin(1000000);
            // Refunds coins and re-arms the timer to 1 before waiting for a real offer.
            userService.UserData.BuyRecommendRemainTime = 1;

            var offer = Offer(viewManager);
            // A margin offer is expected to have investment type 1 and to belong to world map 2.
            Assert.Equal((1, 2), (offer.InvestmentType, offer.WorldMapId));
            Assert.Equal(offer.TraderInvestment.Lot.ToString(), panel.ShareOfferText.text);
            // The shown target profit is the target minus the buy price minus the debit, shortened
            // and followed by a space. For example, a target of 5,000, a buy price of 2,000 and a
            // debit of 1,000 show 1,000 first.
            Assert.StartsWith(Converters.ShortenNumberText(offer.TotalTargetPrice - offer.TotalBuyPrice - (long)offer.Debit) + " ", panel.TargetProfitText.text);
            Assert.True(panel.gameObject.activeSelf);
            Assert.True(offer.TotalBuyPrice > 0 && offer.Debit > 0);
            // The target must exceed the buy price plus the debit; otherwise a hit trade would not
            // clear the loan.
            Assert.True(offer.TotalTargetPrice > offer.TotalBuyPrice + (long)offer.Debit);
            Assert.Equal(Converters.ShortenNumberText(offer.TotalBuyPrice), panel.BuyButtonText.text);
            Assert.Equal(Converters.ShortenNumberText((long)offer.Debit), panel.BorrowDebitCurrencyText.text);
            var coin = userService.GetCurrentCoin();
            panel.OnMarginalBuyClick();
            // The first margin buy raises an alert. Ticking "don't show again" before OK is why
            // the second margin buy below skips it.
            Assert.True(panel.PanelAlert.activeSelf);
            panel.ToggleDontShowAgain.isOn = true;
            panel.OnAlertOkClick();
            // Only TotalBuyPrice leaves the balance; the debit is not charged at purchase.
            Assert.Equal(("Holding", coin - offer.TotalBuyPrice), (offer.ActionType, userService.GetCurrentCoin()));

            Sale(viewManager, offer);
            // The sale credits TotalSellPrice less the debit. For example, a 3,500 sale on a 1,000
            // debit credits 2,500, which must exceed the 2,000 paid.
            var earned = offer.TotalSellPrice - (long)offer.Debit;
            Assert.True(earned > offer.TotalBuyPrice);
            coin = userService.GetCurrentCoin();
            panel.OnSellButtonClick();
            Assert.Equal(coin + earned, userService.GetCurrentCoin());

            // Past the first profitable trades, a trade that misses sells below its stake.
            userService.InitialConfig.InitialTraderInvestmentProfitCount = -1;
            userService.GeneralConfig.MaxTradeChance = 0;
            // The cooldown is zeroed and the buy timer re-armed so a second margin offer can
            // follow the first.
            userService.UserData.MarginalTraderCoolDownRemainTime = 0;
            userService.UserData.BuyRecommendRemainTime = 1;
            offer = Offer(viewManager);
            panel.OnMarginalBuyClick();
            // No alert shows this time because of the flag set on the first buy.
            Assert.Equal((false, "Holding"), (panel.PanelAlert.activeSelf, offer.ActionType));
            // The stake is kept because recovery is expected to refund exactly this amount in
            // coins.
            var paid = offer.TotalBuyPrice;
            Sale(viewManager, offer);
            Assert.True(offer.SellPrice < offer.BuyPrice + offer.Debit);
            // The dialog must be trader 112's SellLoss line, looked up through the same dialog key
            // and translation.
            Assert.Equal(userService.GetTranslatedNewMessage(TraderDialogType.GetDialogKey(112, TraderDialogType.SellLoss)), panel.TraderDialogText.text);
            // The debit line shows a loss inside a red color tag with a minus sign.
            Assert.StartsWith("<color=red>-", panel.SellDebitCurrencyText.text);
            Assert.True(panel.RecoverButton.gameObject.activeSelf);
            // The recover cost is read back from the panel text and granted, so the player has at
            // least that many gems.
            var recoverGem = int.Parse(panel.RecoverGemText.text);
            userService.EarnGem(recoverGem);
            var gem = userService.UserData.UserGem;
            coin = userService.GetCurrentCoin();
            panel.OnRecoverButtonClick();
            // Recovering spends exactly those gems, refunds the full stake and resets the
            // investment to "None".
            Assert.Equal((gem - recoverGem, coin + paid), (userService.UserData.UserGem, userService.GetCurrentCoin()));
            Assert.Equal("None", offer.ActionType);
            GameScene.Quit();
        }

        [Fact]
        public void Trader112KeepsHisMarginSkillAfterARestart()
        {
            var userService = GameScene.BootPlayed("UPDATE user_world_map SET is_owned = 1 WHERE world_map_id = 2", "UPDATE user_data SET world_map_id = 2").UserService;
            userService.DismissUserTrader(Hire(userService, 0), false);
            Hire(userService, 112);
            // The persistent data path is captured before Quit so the next Boot loads the same
            // save.
            var save = UnityEngine.Application.persistentDataPath;
            GameScene.Quit();

            userService = GameScene.Boot(save).UserService;
            Assert.Equal(228, userService.GetUserTraderByTraderId(112).TraderSkill.SkillId);
            GameScene.Quit();
        }

        /// <summary>
        /// Hires a trader by coin (the first hire is the first trader), or the trader given.
        /// </summary>
        private static UserTrader Hire(TTB.Services.UserService userService, int traderId)
        {
            int duplicateLearning = 0, duplicateToken = 0;
            // HireTrader's result is used only for its TraderId. The duplicate counters are
            // required ref arguments and are ignored here.
            var trader = userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken, traderId);
            return userService.GetUserTraderByTraderId(trader.TraderId);
        }

        /// <summary>
        /// Waits for a trader to come with a coin offer and opens it from the HUD; a gem offer is
        /// rejected and the next one waited for.
        /// </summary>
        private static UserTraderInvestment Offer(TTB.Managers.ViewManager viewManager)
        {
            // Up to five offers are tried, and each gem-priced one is rejected with the timer
            // re-armed to 1. If none of the five is paid in coins, the test fails with "no coin
            // offer".
            for (var i = 0; i < 5; i++)
            {
                Assert.True(GameScene.RunUntil(() => viewManager.HUDView.TraderBuyButton.gameObject.activeSelf, 30));
                // The offer is read from UserData before the HUD click opens it.
                var offer = viewManager.UserService.UserData.BuyRecommendInvestment;
                viewManager.HUDView.OnTraderBuyRecommendButtonClick();
                if (offer.TraderInvestment.CurrencyType == CurrencyType.Coin)
                    return offer;
                viewManager.TraderInvestmentPanelView.OnRejectButtonClick();
                viewManager.UserService.UserData.BuyRecommendRemainTime = 1;
            }
            throw new Xunit.Sdk.XunitException("no coin offer");
        }

        /// <summary>
        /// Ends the holding's time, waits for the trader to come to sell and opens the sale.
        /// </summary>
        private static void Sale(TTB.Managers.ViewManager viewManager, UserTraderInvestment holding)
        {
            holding.RemainTime = 0;
            // Zeroing RemainTime ends the holding, and setting SellRecommendRemainTime to 1 lets
            // the sell prompt come.
            viewManager.UserService.UserData.SellRecommendRemainTime = 1;
            Assert.True(GameScene.RunUntil(() => viewManager.HUDView.TraderSellButton.gameObject.activeSelf, 30));
            // Assert.Same checks reference identity, so the sale must be the very holding that was
            // bought.
            Assert.Same(holding, viewManager.UserService.UserData.SellRecommendInvestment);
            viewManager.HUDView.OnTraderSellRecommendButtonClick();
        }
    }
}
