/*
 * Three tests cover the police flow using UserService calls and panel handlers. The first hires a
 * trader, sets the police on him and seats him, then follows the raid. The settings tap is refused
 * while the police is active, and a bribe set to fail costs its coins and sends the trader to
 * jail. His rescue first opens the gem store with no gems, then succeeds once the cost is granted.
 * The second test checks that the bribe overlay lowers the music and that Escape puts it back. The
 * third checks that a jailed trader's countdown is saved as it runs and ends in his release.
 */
using System.Linq;
using Player;
using TTB.Business;
using TTB.Views;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Police raids: the police comes for the accused trader, a failed bribe takes him to jail,
    /// and a jailed trader is rescued with gems or set free when his time runs out; the back
    /// button during the bribe dialog puts the music back.
    /// </summary>
    public class PoliceTests
    {
        [Fact]
        public void ThePoliceComesForTheAccusedTraderAFailedBribeJailsHimAndGemsRescueHim()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            int duplicateLearning = 0, duplicateToken = 0;
            // A coin hire at index 0 gives the trader; the two ref counters are required by the
            // call and are not read afterwards.
            var trader = userService.GetUserTraderByTraderId(userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken).TraderId);
            userService.EarnCoin(1000000);
            var police = userService.GetUserPolice();
            // Standby with a RequireActiveCount of 1 lets one earn count set the police on this
            // trader, as the next assertion confirms.
            police.ActionType = "Standby";
            police.RequireActiveCount = 1;
            userService.UpdatePoliceEarnCount(trader, userService.GetTraderInvestmentList(0).First().TraderInvestmentId);
            Assert.Equal(trader.TraderId, police.TraderId);
            // Seating the targeted trader switches him to PoliceActive.
            userService.TraderArriveSeat(trader);
            Assert.Equal("PoliceActive", trader.ActionType);

            // The police button can take up to 20 to appear.
            Assert.True(GameScene.RunUntil(() => viewManager.HUDView.PoliceButton.gameObject.activeSelf, 20));
            Assert.Equal("Active", police.ActionType);
            // While the police is active, the scripted tap on settings is refused and its reply
            // starts with "refused".
            Assert.StartsWith("refused", Runner.Execute("tap ViewManager/HUDView OnSettingButtonClick"));
            Assert.True(viewManager.HUDView.PoliceButton.enabled);
            viewManager.HUDView.OnPoliceButtonClick();
            var panel = viewManager.PolicePanelView;
            Assert.True(panel.gameObject.activeSelf);
            Assert.DoesNotContain("[", panel.TitleText.text);
            // An accuracy of -1 is set so that the bribe fails.
            police.Accuracy = -1;
            var coin = userService.GetCurrentCoin();
            panel.OnBribeButtonClick();

            // The bribe coins are taken even though the bribe fails.
            Assert.Equal(("BribeFail", coin - police.BribeCoin), (police.ActionType, userService.GetCurrentCoin()));
            Assert.True(viewManager.PoliceOverlayView.gameObject.activeSelf);
            Assert.True(GameScene.RunUntil(() => !viewManager.PoliceOverlayView.gameObject.activeSelf, 20));
            panel.OnCloseButtonClick();
            // The trader is jailed only after the overlay and the panel have closed, so the wait
            // follows both.
            Assert.True(GameScene.RunUntil(() => trader.ActionType == "Jail", 20));
            // Jail time is twice the config's JailTime, with up to 2 already counted down. For a
            // JailTime of 30, the remaining time must lie between 58 and 60.
            Assert.InRange(trader.ActionRemainTime, userService.GetCurrentPoliceConfig().JailTime * 2 - 2, userService.GetCurrentPoliceConfig().JailTime * 2);
            Assert.Equal("Cooldown", police.ActionType);
            // The jailed trader no longer holds a seat.
            Assert.Null(userService.GetUserTraderSpot(trader, false));
            // Once the police is on cooldown, the same scripted settings tap goes through.
            Assert.Equal("HUDView.OnSettingButtonClick done", Runner.Execute("tap ViewManager/HUDView OnSettingButtonClick"));
            viewManager.SettingPanelView.OnCloseButtonClick();

            viewManager.MenuButtonView.OnTraderButtonClick();
            // The switch button on the first row with no trader opens the list of traders that can
            // be seated, where the jailed one shows his jail row.
            viewManager.TraderMenuPanelView.GetComponentsInChildren<TraderElementView>().First(x => x.UserTrader == null).OnSwitchButtonClick();
            var row = viewManager.SwitchTraderMenuPanelView.GetComponentsInChildren<SwitchTraderElementView>().Single(x => x.UserTrader == trader);
            Assert.True(row.JailContainer.activeSelf);
            var rescue = int.Parse(row.RescueCostText.text);
            // With no gems, the rescue opens the currency store and leaves him in jail.
            userService.SpendGem(userService.UserData.UserGem);
            row.OnRescueButtonClick();
            Assert.Equal("Jail", trader.ActionType);
            Assert.True(viewManager.CurrencyStorePanelView.gameObject.activeSelf);
            // Granting exactly the rescue cost lets the second tap free him and spend those gems.
            userService.EarnGem(rescue);
            var gem = userService.UserData.UserGem;
            row.OnRescueButtonClick();
            Assert.Equal(("Idle", gem - rescue), (trader.ActionType, userService.UserData.UserGem));
            GameScene.Quit();
        }

        [Fact]
        public void TheBackButtonDuringTheBribeDialogPutsTheMusicBack()
        {
            var viewManager = GameScene.BootPlayed();
            var overlay = viewManager.PoliceOverlayView;
            var volume = overlay.SoundManager.MusicVolume;
            // The music must start above 0.01, or the lowering checked below could not be seen.
            Assert.True(volume > 0.01f);

            overlay.Show();
            overlay.Init(viewManager.UserService.GetNpcText("PoliceBriberyFail"), viewManager.UserService.GetUserPolice().UserPoliceId);
            // Showing and initialising the overlay lowers the music to 0.01.
            Assert.Equal(0.01f, overlay.SoundManager.MusicVolume);
            // The scripted Escape closes the overlay, and closing it restores the volume captured
            // earlier.
            Runner.Execute("key Escape");
            Assert.False(overlay.gameObject.activeSelf);
            Assert.Equal(volume, overlay.SoundManager.MusicVolume);
            GameScene.Quit();
        }

        [Fact]
        public void AJailedTraderOffHisDeskIsReleasedWhenHisTimeRunsOut()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            int duplicateLearning = 0, duplicateToken = 0;
            var trader = userService.GetUserTraderByTraderId(userService.HireTrader(CurrencyType.Coin, 0, ref duplicateLearning, ref duplicateToken).TraderId);
            // The trader is dismissed before jailing, so he has no desk, and is then jailed for 3.
            userService.DismissUserTrader(trader, false);
            userService.JailUserTrader(trader, 3);
            Assert.Equal("Jail", trader.ActionType);

            // The save keeps the countdown as it runs, so a restart goes on from it.
            Assert.True(GameScene.RunUntil(() => GameDatabase.OnSave("SELECT action_remain_time AS Value FROM user_trader WHERE trader_id = ? AND action_type = 'Jail'", trader.TraderId).Any(x => x != "3"), 10));
            // When the countdown ends, he returns to Idle within the wait.
            Assert.True(GameScene.RunUntil(() => trader.ActionType == "Idle", 10));
            GameScene.Quit();
        }
    }
}
