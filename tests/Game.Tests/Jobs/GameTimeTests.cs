/*
 * Tests what survives a pause and a restart. The first test boots a new save and earns 777 coins.
 * It checks that pause writes user_data.user_coin to the file, and that after resume a tap raises
 * the coins and the file catches up again. The second hires a trader on a played save, quits, and
 * moves sign_out_time back one hour with direct SQL. It then reboots on the same folder and checks
 * that the offline vault holds from 1 up to its cap and pays that amount into the current coins on
 * click.
 */
using System;
using Player;
using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Boot, pause and resume, and the game time that passes while the game is away.
    /// </summary>
    public class GameTimeTests
    {
        [Fact]
        public void PauseSavesTheGameAndResumeGoesOnFromIt()
        {
            var viewManager = GameScene.Boot();
            var userService = viewManager.UserService;
            userService.EarnCoin(777);

            Runner.Execute("pause");
            // The value is read through a second SQLite connection, so it shows only what the game
            // has written to the file.
            Assert.Equal(userService.UserData.UserCoin.ToString(), GameDatabase.OnSave("SELECT user_coin AS Value FROM user_data")[0]);

            Runner.Execute("resume");
            var coin = userService.GetCurrentCoin();
            viewManager.HUDView.OnTapButtonPointerDown();
            viewManager.HUDView.OnTapButtonPointerUp();
            Assert.True(GameScene.RunUntil(() => GameDatabase.OnSave("SELECT user_coin AS Value FROM user_data")[0] == userService.UserData.UserCoin.ToString()
                && userService.GetCurrentCoin() > coin));
            GameScene.Quit();
        }

        [Fact]
        public void TradersFillTheOfflineVaultWhileTheGameIsClosedAndTheVaultButtonPaysIt()
        {
            var userService = GameScene.BootPlayed().UserService;
            int duplicateLearning = 0, duplicateToken = 0;
            userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken);
            userService.EarnCoin(1000000);
            // The folder is kept before Quit so that the boot below reopens this save rather than
            // a new one.
            var save = UnityEngine.Application.persistentDataPath;
            GameScene.Quit();
            GameDatabase.OnSave("UPDATE user_data SET sign_out_time = ?", DateTime.Now.AddHours(-1));

            var viewManager = GameScene.Boot(save);
            userService = viewManager.UserService;
            var offlineCoin = userService.GetUserWorldMap(0).OfflineCoin;
            // The cap is GetPlayerMaxCoin times OfflineVaultCapPercentage percent, truncated to
            // long. For example, 1000000 at 10 gives 100000; the extra 1 leaves room for float
            // rounding.
            Assert.InRange(offlineCoin, 1, (long)(userService.GetPlayerMaxCoin() * userService.GeneralConfig.OfflineVaultCapPercentage * 0.01f) + 1);
            Assert.True(viewManager.HUDView.OfflineVaultButton.gameObject.activeSelf);
            var coin = userService.GetCurrentCoin();

            viewManager.HUDView.OnOfflineVaultButtonClick();

            Assert.Equal(coin + offlineCoin, userService.GetCurrentCoin());
            Assert.False(viewManager.HUDView.OfflineVaultButton.gameObject.activeSelf);
            GameScene.Quit();
        }
    }
}
