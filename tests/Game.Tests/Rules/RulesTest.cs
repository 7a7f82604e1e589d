using System;
using TTB.Business;
using TTB.Services;

namespace Game.Tests.Rules
{
    /// <summary>
    /// A new save booted the way ProjectRoot boots it, without the scene: the rules the jobs rest
    /// on are tested on it.
    /// </summary>
    public abstract class RulesTest : IDisposable
    {
        protected readonly Melsatra.Data.TTBSQLiteDatabaseService _database = GameDatabase.Open();
        protected readonly UserService _userService;

        protected RulesTest()
        {
            bool firstLaunch;
            _userService = GameUserService.Boot(_database, out firstLaunch);
        }

        public void Dispose()
        {
            _database.Disconnect();
        }

        protected UserTrader HireFirstTrader()
        {
            int duplicateLearning = 0, duplicateToken = 0;
            var price = _userService.GetCurrentTraderGetchaConfig().TraderGetchaCoin;
            var trader = _userService.HireTrader(CurrencyType.Coin, price, ref duplicateLearning, ref duplicateToken);
            return _userService.GetUserTraderByTraderId(trader.TraderId);
        }
    }
}
