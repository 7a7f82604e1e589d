using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// A trader's offer turned down.
    /// </summary>
    public class TraderInvestmentRulesTests : RulesTest
    {
        private UserTraderInvestment Offer(UserTrader userTrader)
        {
            _userService.EarnCoin(1000000);
            var traderInvestment = _userService.GetTraderInvestmentList(0).First(x => x.CurrencyType == CurrencyType.Coin);
            return _userService.RecommendBuyTraderInvestment(traderInvestment, userTrader);
        }

        [Fact]
        public void AnOfferTurnedDownCostsNothingAndSendsTheTraderBack()
        {
            var userTrader = HireFirstTrader();
            var offer = Offer(userTrader);
            var coin = _userService.GetCurrentCoin();
            _userService.RejectBuyTraderInvestment(offer);
            Assert.Equal(("None", 0, coin), (offer.ActionType, offer.TraderInvestmentId, _userService.GetCurrentCoin()));
            Assert.Equal("BuyReturn", userTrader.ActionType);
            Assert.True(_userService.UserData.BuyRecommendRemainTime > 0);
        }
    }
}
