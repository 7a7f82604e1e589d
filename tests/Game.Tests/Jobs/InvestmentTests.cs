/*
 * Covers the player's investments on the first map and the index chart on map 3. The first test
 * funds the player, unlocks the investment if its trade container is hidden, and buys one lot at
 * CurrentPrice × Lot. It sells that lot back for the same coins and checks the menu's total value
 * text in between. The second moves the save to an owned map 3, unlocks the first company and buys
 * High once a recommendation exists. It then shortens the refresh counters so the result arrives,
 * and claims it, expecting the win payout or nothing.
 */
using System.Linq;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The player's own investments (stocks on the first map) and the index chart (the third).
    /// </summary>
    public class InvestmentTests
    {
        [Fact]
        public void AnInvestmentIsUnlockedBoughtByTheLotListedAsOwnedAndSoldBack()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var buyPanel = viewManager.BuyPlayerInvestmentPanelView;
            var panel = viewManager.PlayerInvestmentPanelView;
            userService.EarnCoin(100000000);
            userService.EarnGem(1000);
            viewManager.MenuButtonView.OnPlayerInvestmentButtonClick();
            viewManager.PlayerInvestmentMenuPanelView.OnBuyPlayerInvestmentButtonClick();
            // The unlock step is skipped when the trade container already shows.
            if (!buyPanel.TradeContainer.activeSelf)
                buyPanel.OnUnlockButtonClick();
            buyPanel.OnTradeButtonClick();
            Assert.Empty(userService.OwnedPlayerInvestmentList);
            var coin = userService.GetCurrentCoin();

            panel.OnBuyButtonClick();
            var investment = userService.OwnedPlayerInvestmentList.Single();
            // One lot costs CurrentPrice × Lot, truncated to long. A CurrentPrice of 12.5 and a
            // Lot of 10 cost 125.
            var price = (long)(investment.CurrentPrice * investment.PlayerInvestment.Lot);
            Assert.Equal((1, coin - price), (investment.LotCount, userService.GetCurrentCoin()));
            // Doubling the price changes the total value, so the text is checked against a figure
            // different from the one at purchase. Halving it again before the sale makes the sale
            // return exactly the coins paid.
            investment.CurrentPrice *= 2;
            Assert.Equal(Converters.ShortenNumberText(userService.GetTotalPlayerInvestmentValue()), viewManager.PlayerInvestmentMenuPanelView.TotalValueText.text);
            investment.CurrentPrice /= 2;

            panel.OnSellButtonClick();
            Assert.Equal((0, coin), (investment.LotCount, userService.GetCurrentCoin()));
            GameScene.Quit();
        }

        [Fact]
        public void AnIndexOfferIsBoughtHighAndItsResultIsClaimedAfterTheChartMoves()
        {
            var viewManager = GameScene.BootPlayed("UPDATE user_world_map SET is_owned = 1 WHERE world_map_id = 3", "UPDATE user_data SET world_map_id = 3");
            var userService = viewManager.UserService;
            Assert.Equal(3, userService.GetCurrentWorldMapId());
            userService.EarnCoin(100000000);
            viewManager.MenuButtonView.OnPlayerInvestmentButtonClick();
            viewManager.IndexChartMenuPanelView.OnBuyIndexChartInvestmentClick();
            var element = viewManager.IndexChartPanelView.IndexChartElementList.First();
            var company = element.UserIndexCompany;

            element.OnUnlockButtonClick();
            Assert.True(company.IsUnlocked);
            Assert.True(GameScene.RunUntil(() => company.CurrentIndexRecommendation != null));
            element.OnBuyHighButtonClick();
            Assert.Equal((1, "High", "Bought"), (company.OwnedLots, company.OwnedLotType, company.State));
            Assert.Contains(company, userService.InvestedIndexCompanyList);

            // Setting both the company's remaining refresh count and the chart's refresh time to 1
            // brings the result close, so CanClaim can arrive within the default wait.
            company.RemainRefreshCount = 1;
            userService.GetUserIndexChart(0).RemainRefreshTime = 1;
            Assert.True(GameScene.RunUntil(() => company.State == "CanClaim"));
            var coin = userService.GetCurrentCoin();
            // A lost call pays 0, so coin + claim is the expected balance either way.
            var claim = company.IsWin ? userService.GetTotalClaimCoin(company) : 0;
            element.OnClaimButtonClick();

            Assert.True(viewManager.IndexForcastPanelView.gameObject.activeSelf);
            Assert.Equal((0, "Cooldown"), (company.OwnedLots, company.State));
            Assert.Equal(coin + claim, userService.GetCurrentCoin());
            Assert.DoesNotContain(company, userService.InvestedIndexCompanyList);
            GameScene.Quit();
        }
    }
}
