/*
 * Plays through world map progress with view handlers. Earning map 1's key target plus Japan's
 * unlock price raises the key panel. The world map view then unlocks Japan and travels there, and
 * the Desk decoration and the JapanStartDialog tutorial follow. The second test earns a trillion
 * coins, confirms the milestone panel, and checks it does not come back after a reboot. Saved
 * state is read after Quit, either with GameDatabase.OnSave or by booting from the persistent data
 * path.
 */
using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// World maps: a map's coin target pays its key, the key and the price unlock the next map,
    /// and going there redraws the office and starts the map's storyline; a trillion coins show
    /// the milestone once.
    /// </summary>
    public class WorldMapTests
    {
        [Fact]
        public void TheCoinTargetPaysAKeyThatUnlocksJapanAndGoingThereStartsItsDialog()
        {
            // The Japan dialog tutorial row is reset to 'None', so starting it after travel can be
            // observed.
            var viewManager = GameScene.BootPlayed("UPDATE user_data SET world_map_button_active = 1", "UPDATE user_tutorial SET action_type = 'None' WHERE tutorial_name = 'JapanStartDialog'");
            var userService = viewManager.UserService;
            var japan = userService.GetWorldMap(WorldMap.Japan);
            // One deposit covers GetEarnKeyTarget(0) and Japan's unlock price, so the unlock can
            // still be paid after the key target is met.
            userService.EarnCoin(userService.GetEarnKeyTarget(0) + japan.UnlockAmount);

            Assert.True(GameScene.RunUntil(() => viewManager.EarnKeyPanelView.gameObject.activeSelf, 10));
            // Meeting the target pays exactly UnlockWorldKeyAmount keys.
            Assert.Equal(WorldMap.UnlockWorldKeyAmount, userService.UserData.UserKey);
            viewManager.EarnKeyPanelView.OnConfirmButtonClick();
            viewManager.HUDView.OnBtnWorldMapClick();
            var map = viewManager.WorldMapView;
            map.OnWorldButtonClick(WorldMap.Japan);
            Assert.True(map.UnlockContainer.activeSelf);
            var coin = userService.GetCurrentCoin();

            map.OnUnlockButtonClick();
            // Unlocking marks Japan owned, takes all keys back to 0 and deducts exactly
            // UnlockAmount coins.
            Assert.Equal((true, 0, coin - japan.UnlockAmount), (userService.GetUserWorldMap(WorldMap.Japan).IsOwned, userService.UserData.UserKey, userService.GetCurrentCoin()));
            Assert.True(map.GoButton.activeSelf);
            map.OnGoButtonClick();

            Assert.Equal(WorldMap.Japan, userService.GetCurrentWorldMapId());
            Assert.NotNull(userService.GetUserDecorationType("Desk"));
            // The Desk decoration must now belong to the Japan map.
            Assert.Equal(WorldMap.Japan, userService.GetUserDecorationType("Desk").WorldMapId);
            Assert.False(map.gameObject.activeSelf);
            Assert.True(userService.IsTutorialStarted("JapanStartDialog"));
            // The HUD coin text is polled until it matches the shortened balance, for at most 2
            // units.
            Assert.True(GameScene.RunUntil(() => viewManager.HUDView.CoinText.text == Converters.ShortenNumberText(userService.GetCurrentCoin()), 2));
            GameScene.Quit();
            Assert.Equal("2", GameDatabase.OnSave("SELECT world_map_id AS Value FROM user_data")[0]);
        }

        [Fact]
        public void ATrillionCoinsShowTheMilestoneOnce()
        {
            var viewManager = GameScene.BootPlayed("UPDATE user_world_map SET is_key_earned = 1 WHERE world_map_id = 1");
            var userService = viewManager.UserService;
            userService.EarnCoin(1000000000000L);

            Assert.True(GameScene.RunUntil(() => viewManager.TrillionairePanelView.gameObject.activeSelf, 10));
            var panel = viewManager.TrillionairePanelView;
            Assert.True(GameScene.RunUntil(() => panel.ConfirmButton.gameObject.activeSelf, 10));
            panel.OnConfirmButtonClick();
            Assert.True(GameScene.RunUntil(() => !panel.gameObject.activeSelf, 5));
            var save = UnityEngine.Application.persistentDataPath;
            GameScene.Quit();

            viewManager = GameScene.Boot(save);
            // After the reboot the milestone panel reference is expected to be null, meaning it is
            // not shown a second time.
            Assert.True(GameScene.RunUntil(() => viewManager.TrillionairePanelView == null, 2));
            GameScene.Quit();
        }
    }
}
