/*
 * Checks the core user service rules: earning and spending coin, hiring a trader into a spot with
 * a payout for a duplicate, a trader investment bought and then sold, and timers and payouts
 * advanced by game time. Each test changes state through the service and compares the coin, levels
 * or timers it reads before and after. The progress test moves the static GameTime.Time forward
 * and calls UpdateGameProgress, which counts down in whole seconds.
 */
using System.Linq;
using TTB.Business;
using TTB.Models;
using TTB.Services;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// Coin, hiring, trader investments and the game's progress over time.
    /// </summary>
    public class UserServiceRulesTests : RulesTest
    {
        [Fact]
        public void EarningRaisesThePlayersAndTheMapsCoinAndSpendingMoreThanHeldChangesNothing()
        {
            var coin = _userService.GetCurrentCoin();
            _userService.EarnCoin(500);
            Assert.Equal(coin + 500, _userService.GetCurrentCoin());
            // Earning raises the current coin, UserData.UserCoin and the map's PlayerMaxCoin by
            // the same amount.
            Assert.Equal(coin + 500, _userService.UserData.UserCoin);
            Assert.Equal(coin + 500, _userService.GetUserWorldMap(0).PlayerMaxCoin);
            _userService.CommitUnitOfWork();
            // After CommitUnitOfWork, the stored world map row for the current map holds the new
            // coin.
            Assert.Equal(coin + 500, UserWorldMapDao.GetAll().Single(x => x.WorldMapId == _userService.GetCurrentWorldMapId()).UserCoin);

            var userTrader = HireFirstTrader();
            var level = userTrader.Level;
            // All coin is spent, so not even 1 coin can be spent afterwards.
            _userService.SpendCoin(_userService.GetCurrentCoin());
            Assert.False(_userService.CanSpendCurrency(CurrencyType.Coin, 1));
            _userService.UpgradeUserTrader(userTrader);
            // An upgrade the player cannot pay for leaves the level and the coin balance
            // unchanged.
            Assert.Equal(level, userTrader.Level);
            Assert.Equal(0, _userService.GetCurrentCoin());
        }

        [Fact]
        public void HiringTakesThePriceAndSeatsTheTraderAndADuplicatePaysOut()
        {
            _userService.EarnCoin(10000);
            var coin = _userService.GetCurrentCoin();
            var price = _userService.GetCurrentTraderGetchaConfig().TraderGetchaCoin;

            var userTrader = HireFirstTrader();

            Assert.True(userTrader.IsOwned);
            // The hire takes exactly the price read before it.
            Assert.Equal(coin - price, _userService.GetCurrentCoin());
            // The new trader takes the lowest-numbered spot on the current map.
            Assert.Equal(userTrader.UserTraderId, UserTraderSpotDao.GetAll().OrderBy(x => x.Spot).First(x => x.WorldMapId == _userService.GetCurrentWorldMapId()).UserTraderId);
            var gem = _userService.UserData.UserGem;
            // Gaining a trader who is already owned returns true and pays TokenGachaDuplicateGem
            // gems.
            Assert.True(_userService.GainTraderById(userTrader.TraderId));
            Assert.Equal(gem + _userService.GeneralConfig.TokenGachaDuplicateGem, _userService.UserData.UserGem);
        }

        [Fact]
        public void TraderInvestmentIsBoughtThenSold()
        {
            var userTrader = HireFirstTrader();
            _userService.EarnCoin(1000000);
            var traderInvestment = _userService.GetTraderInvestmentList(0).First(x => x.CurrencyType == CurrencyType.Coin);
            var userTraderInvestment = _userService.RecommendBuyTraderInvestment(traderInvestment, userTrader);
            var coin = _userService.GetCurrentCoin();

            _userService.BuyTraderInvestment(userTraderInvestment);
            Assert.Equal("Holding", userTraderInvestment.ActionType);
            // Buying charges TotalBuyPrice and puts the investment into Holding.
            Assert.Equal(coin - userTraderInvestment.TotalBuyPrice, _userService.GetCurrentCoin());

            // RemainTime is set to 0 before the sell recommendation is made.
            userTraderInvestment.RemainTime = 0;
            _userService.RecommendSellTraderInvestment(userTraderInvestment);
            // The sell price is read before selling, so the balance can be checked against it.
            var sellPrice = userTraderInvestment.TotalSellPrice;
            coin = _userService.GetCurrentCoin();
            _userService.SellTraderInvestment(userTraderInvestment);
            Assert.Equal(coin + sellPrice, _userService.GetCurrentCoin());
        }

        [Fact]
        public void ProgressOverTimePaysTradersAndCountsDownTimers()
        {
            var userTrader = HireFirstTrader();
            userTrader.ActionType = UserTrader.IDLE;
            userTrader.ActionRemainTime = 100;
            // With 1 second left on the earn timer, the 1.5-second step pays once, and the timer
            // restarts at EarnCoinPeriod.
            userTrader.EarnCoinRemainTime = 1;
            var newsRemainTime = _userService.UserData.NewsRemainTime = 50;
            var coin = _userService.GetCurrentCoin();

            Melsatra.GameTime.Time += 1.5f;
            _userService.UpdateGameProgress();

            Assert.Equal(coin + (long)_userService.GetTraderEarnCoin(userTrader), _userService.GetCurrentCoin());
            Assert.Equal(userTrader.Trader.EarnCoinPeriod, userTrader.EarnCoinRemainTime);
            // The 1.5-second step counts down one whole second: the action timer goes from 100 to
            // 99 and the news timer from 50 to 49.
            Assert.Equal(99, userTrader.ActionRemainTime);
            Assert.Equal(newsRemainTime - 1, _userService.UserData.NewsRemainTime);

            // Three seconds in steps of 0.75 are three seconds of progress.
            for (var i = 0; i < 4; i++)
            {
                Melsatra.GameTime.Time += 0.75f;
                _userService.UpdateGameProgress();
            }
            // Three more whole seconds take the action timer from 99 to 96.
            Assert.Equal(96, userTrader.ActionRemainTime);
        }
    }
}
