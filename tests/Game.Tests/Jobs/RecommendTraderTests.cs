/*
 * Shortens the visiting trader's cooldown through the boot SQL so that his HUD button appears. It
 * then buys him from his panel, first with no gems and then with exactly his price granted. The
 * check after Quit reads is_owned from the save, showing that the purchase was stored.
 */
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The visiting trader: he walks in with his offer, and buying him with gems makes him owned.
    /// </summary>
    public class RecommendTraderTests
    {
        [Fact]
        public void TheVisitingTraderBoughtWithGemsIsOwnedHisCardShowsAndHisOfferCoolsDown()
        {
            // A cooldown of 1 lets the offer arrive within the wait of 20.
            var viewManager = GameScene.BootPlayed("UPDATE user_recommend_trader SET action_type = 'Cooldown', action_remain_time = 1");
            var userService = viewManager.UserService;
            var offer = userService.GetUserRecommendTrader();
            Assert.True(GameScene.RunUntil(() => viewManager.HUDView.RecommendTraderButton.gameObject.activeSelf, 20));
            var trader = offer.Trader;
            Assert.False(userService.GetUserTraderByTraderId(trader.TraderId).IsOwned);
            int duplicateLearning = 0, duplicateToken = 0;
            userService.HireTrader(TTB.Business.CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken);
            // With no gems, the first buy must open the currency store and leave him unowned.
            userService.SpendGem(userService.UserData.UserGem);

            viewManager.HUDView.OnRecommendTraderButtonClick();
            // The buy button shows his RecommendGem price as plain digits.
            Assert.Equal(trader.RecommendGem.ToString(), viewManager.RecommendTraderPanelView.BuyCurrencyText.text);
            viewManager.RecommendTraderPanelView.OnBuyButtonClick();
            Assert.True(viewManager.CurrencyStorePanelView.gameObject.activeSelf);
            Assert.False(userService.GetUserTraderByTraderId(trader.TraderId).IsOwned);
            userService.EarnGem(trader.RecommendGem);
            var gem = userService.UserData.UserGem;
            viewManager.RecommendTraderPanelView.OnBuyButtonClick();

            Assert.True(userService.GetUserTraderByTraderId(trader.TraderId).IsOwned);
            Assert.Equal(gem - trader.RecommendGem, userService.UserData.UserGem);
            // The offer goes back to Cooldown with time left, and its HUD button hides.
            Assert.Equal("Cooldown", offer.ActionType);
            Assert.True(offer.ActionRemainTime > 0);
            Assert.True(viewManager.EarnTraderPanelView.gameObject.activeSelf);
            Assert.False(viewManager.HUDView.RecommendTraderButton.gameObject.activeSelf);
            GameScene.Quit();
            // The save is read after Quit and must hold 1 in the first row for this trader.
            Assert.Equal("1", GameDatabase.OnSave("SELECT is_owned AS Value FROM user_trader WHERE trader_id = ?", trader.TraderId)[0]);
        }
    }
}
