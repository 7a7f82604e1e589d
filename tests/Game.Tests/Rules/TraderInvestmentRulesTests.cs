/*
 * Checks trader investment offers: an offer turned down on the first map, and, after moving to the
 * Japan map with trader 112 hired, the borrowed share on coin offers and the whole-gem price of
 * gem offers. Offer earns coin and builds a coin offer for a hired trader. JapanMarginTrader
 * unlocks Japan, switches to it and hires traders there, so the offers that follow are made on
 * that map.
 */
using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// A trader's offer turned down, what a margin trader borrows on a later map, and a later-map
    /// gem offer's whole gems within the gem cap.
    /// </summary>
    public class TraderInvestmentRulesTests : RulesTest
    {
        private UserTraderInvestment Offer(UserTrader userTrader)
        {
            // Coin is earned before the offer is built; the coin investment is the first with
            // CurrencyType Coin in list 0.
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
            // Rejecting costs no coin and resets the offer to None with investment id 0.
            Assert.Equal(("None", 0, coin), (offer.ActionType, offer.TraderInvestmentId, _userService.GetCurrentCoin()));
            Assert.Equal("BuyReturn", userTrader.ActionType);
            // The trader is sent back with BuyReturn, and a wait starts before the next buy
            // recommendation.
            Assert.True(_userService.UserData.BuyRecommendRemainTime > 0);
        }

        /// <summary>On Japan, the first trader and the margin trader 112; returns 112.</summary>
        private UserTrader JapanMarginTrader()
        {
            var japan = _userService.GetWorldMap(WorldMap.Japan);
            // The coin for Japan's unlock price and EarnWorldKey(0) are provided before
            // UnlockWorldMap, and the switch makes Japan the current map.
            _userService.EarnCoin(japan.UnlockAmount);
            _userService.EarnWorldKey(0);
            _userService.UnlockWorldMap(WorldMap.Japan);
            _userService.SwitchWorldMap(WorldMap.Japan);
            HireFirstTrader();
            int duplicateLearning = 0, duplicateToken = 0;
            // Trader 112 is hired by id at a price of 0, after the first trader hired by
            // HireFirstTrader.
            _userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken, 112);
            return _userService.GetUserTraderByTraderId(112);
        }

        [Fact]
        public void OnALaterMapAMarginTraderBorrowsHisShareOfACoinStakeAndNoneOfAGemStake()
        {
            var trader = JapanMarginTrader();
            _userService.EarnCoin(100000);
            _userService.EarnGem(100);

            var offer = _userService.RecommendBuyTraderInvestmentNew(_userService.GetTraderInvestmentList(0).First(x => x.CurrencyType == CurrencyType.Coin), trader);
            // The stake is the buy price plus the debit, so the debit is the trader's skill share
            // of the whole stake. For a stake of 1000 and Amount 0.3, the debit is 300 and
            // BuyPrice is 700.
            var stake = offer.BuyPrice + offer.Debit;
            Assert.Equal(1, offer.InvestmentType);
            Assert.Equal(stake * trader.TraderSkill.Amount, offer.Debit, 1);
            // The target is the whole stake times CoinPortionBuyMultiplier, compared to one
            // decimal place.
            Assert.Equal(stake * offer.TraderInvestmentConfig.CoinPortionBuyMultiplier, offer.TargetPrice, 1);
            _userService.RejectBuyTraderInvestment(offer, false);

            offer = _userService.RecommendBuyTraderInvestmentNew(_userService.GetTraderInvestmentList(0).First(x => x.CurrencyType == CurrencyType.Gem), trader);
            // A gem offer has InvestmentType 0 and borrows nothing, but still asks a positive
            // price.
            Assert.Equal((0, 0f), (offer.InvestmentType, offer.Debit));
            Assert.True(offer.TotalBuyPrice > 0);
        }

        [Fact]
        public void OnALaterMapAGemOfferAsksWholeGemsFromOneToTheGemCap()
        {
            var trader = JapanMarginTrader();
            // The gem balance is cut to 3 before the offer is built.
            _userService.SpendGem(_userService.UserData.UserGem - 3);
            var gemInvestment = _userService.GetTraderInvestmentList(0).First(x => x.CurrencyType == CurrencyType.Gem);

            var offer = _userService.RecommendBuyTraderInvestmentNew(gemInvestment, trader);

            // With 3 gems held, the offer asks exactly one whole gem, and its target is that one
            // gem times the multiplier.
            Assert.Equal((1f, 1L), (offer.BuyPrice, offer.TotalBuyPrice));
            Assert.Equal(offer.BuyPrice * offer.TraderInvestmentConfig.CoinPortionBuyMultiplier, offer.TargetPrice, 3);
            _userService.RejectBuyTraderInvestment(offer, false);

            _userService.EarnGem(1000);
            offer = _userService.RecommendBuyTraderInvestmentNew(gemInvestment, trader);
            var japan = _userService.GetWorldMap(WorldMap.Japan);
            // With 1003 gems held, the total asked falls within Japan's minimum and maximum gem
            // investment caps.
            Assert.InRange(offer.TotalBuyPrice, japan.MinGemInvestmentCap, japan.MaxGemInvestmentCap);
        }
    }
}
