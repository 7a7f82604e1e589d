using System.Linq;
using TTB.Models;
using Xunit;

namespace Game.Tests.Rules
{
    public class BootSequenceTests
    {
        [Fact]
        public void FirstLaunchCreatesTheSaveAndASecondLaunchKeepsIt()
        {
            var database = GameDatabase.Open();
            bool firstLaunch;
            var userService = GameUserService.Boot(database, out firstLaunch);
            Assert.True(firstLaunch);
            Assert.NotEmpty(UserWorldMapDao.GetAll());
            Assert.NotEmpty(UserTraderDao.GetAll());
            Assert.NotEmpty(UserTutorialDao.GetAll());
            var coin = userService.GetCurrentCoin();
            var traders = UserTraderDao.GetAll().Count();
            database.Disconnect();
            database.Connect();

            userService = GameUserService.Boot(database, out firstLaunch);

            Assert.False(firstLaunch);
            Assert.Equal(coin, userService.GetCurrentCoin());
            Assert.Equal(traders, UserTraderDao.GetAll().Count());
            database.Disconnect();
        }
    }
}
