/*
 * Drives the event store against the GameServer stub by writing its event list as JSON to
 * GameServer.DataPath before the menu opens. One test shows that a draw fails with no tokens and
 * otherwise costs EventStartGachaRequirement, and that the bonus item becomes claimable within 20
 * more draws. ServerEvent writes an event whose buy start and end are offsets in seconds from the
 * current Unix time. Tests use it to watch the store switch from its prepare state to the draw
 * button, and to watch an ending event leave the menu. An end_time of 1 must bring the no-event
 * alert.
 */
using System.IO;
using Stubs;
using TTB.Views;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The event store: an event running on the server is listed, its store draws with tokens once
    /// buying opens, and the bonus item comes once every item is drawn; an ended event leaves the
    /// menu.
    /// </summary>
    public class EventStoreTests
    {
        [Fact]
        public void AnActiveEventIsListedItsStoreDrawsWithTokensAndTheBonusIsClaimedOnceEveryItemIsOwned()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            // A start and buy time of 0 with an end far past the current Unix time keep event 1
            // running and buyable for the whole test.
            File.WriteAllText(GameServer.DataPath, "{\"events\":[{\"event_id\":1,\"start_time\":0,\"start_buy_time\":0,\"end_time\":4000000000}]}");
            var menu = viewManager.EventMenuPanelView;
            var store = viewManager.EventStorePanelView;

            viewManager.MenuButtonView.OnEventStoreButtonClick();
            Assert.True(GameScene.RunUntil(() => menu.GetComponentsInChildren<EventMenuElementView>().Length == 1));
            var element = menu.GetComponentInChildren<EventMenuElementView>();
            Assert.Equal(1, element.EventId);
            element.OnBtnSelfClick();
            Assert.True(GameScene.RunUntil(() => store.MainPanel.gameObject.activeSelf));
            // The loading screen must be hidden once the store's main panel shows.
            Assert.False(viewManager.AnimatedLoadingScreen.gameObject.activeSelf);
            var data = userService.GetEventData(1);
            // Zeroing the tokens makes the first draw fail and leaves no item owned.
            userService.SpendCurrency("Token", userService.UserData.UserToken);
            store.OnGetChaBtnClick();
            Assert.Equal(0, userService.GetOwnedEventGachaCount(1));
            userService.EarnToken(1000);
            var token = userService.UserData.UserToken;

            store.OnGetChaBtnClick();
            // Each draw costs GeneralConfig.EventStartGachaRequirement tokens. With 1000 earned
            // and a cost of 100, the balance would drop to 900.
            Assert.Equal(token - userService.GeneralConfig.EventStartGachaRequirement, userService.UserData.UserToken);
            Assert.Equal(1, userService.GetOwnedEventGachaCount(1));
            Assert.False(userService.CanGetBonusItem(data));

            // At most 20 more draws are tried, and the loop stops as soon as the bonus is
            // claimable. If 20 are not enough, the assert below fails.
            for (var draws = 0; draws < 20 && !userService.CanGetBonusItem(data); draws++)
                store.OnGetChaBtnClick();
            Assert.True(userService.CanGetBonusItem(data));
            store.OnBtnCollectionRewardClick();

            Assert.True(userService.IsOwnedGachaItem(data.BonusItem));
            Assert.Equal(userService.GetTranslatedNewMessage("UI_EventStore_Collected"), store.TextCollectionReward.text);
            Assert.True(viewManager.DecorationDetailPanelView.gameObject.activeSelf);
            GameScene.Quit();
        }

        /// <summary>Event 1 on the server, buying from now + startBuy s to its end at now + end s.</summary>
        private static void ServerEvent(long startBuy, long end)
        {
            // This uses Unix seconds, the same scale as the JSON times, so offsets are plain
            // additions. With now = N, ServerEvent(3, 864000) writes start_buy_time N + 3 and
            // end_time N + 864000.
            var now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            File.WriteAllText(GameServer.DataPath, "{\"events\":[{\"event_id\":1,\"start_time\":0,\"start_buy_time\":" + (now + startBuy) + ",\"end_time\":" + (now + end) + "}]}");
        }

        [Fact]
        public void WhenBuyingOpensTheMenuRowAndTheOpenStoreSwitchToTheEndCountdownAndTheDraw()
        {
            var viewManager = GameScene.BootPlayed();
            viewManager.UserService.EarnToken(1000);
            // Buying opens 3 seconds from now and the event lasts ten days, so the row and the
            // store first show their prepare state.
            ServerEvent(3, 10 * 86400);
            var menu = viewManager.EventMenuPanelView;
            var store = viewManager.EventStorePanelView;

            viewManager.MenuButtonView.OnEventStoreButtonClick();
            Assert.True(GameScene.RunUntil(() => menu.GetComponentsInChildren<EventMenuElementView>().Length == 1));
            var element = menu.GetComponentInChildren<EventMenuElementView>();
            Assert.True(element.ImageRightStartInBar.gameObject.activeSelf);
            element.OnBtnSelfClick();
            Assert.True(GameScene.RunUntil(() => store.MainPanel.gameObject.activeSelf));
            Assert.False(store.BtnEventGacha.gameObject.activeSelf);

            // Six seconds cover the 3-second delay that remains after the frames spent opening the
            // menu and the store.
            Assert.True(GameScene.RunUntil(() => store.BtnEventGacha.gameObject.activeSelf, 6));
            Assert.Equal(viewManager.UserService.GetTranslatedNewMessage("UI_EventStore_ExpireIn"), store.TextExpiresOrPrepare.text);
            Assert.True(element.ImageRightStartedBar.gameObject.activeSelf);
            Assert.False(element.ImageRightStartInBar.gameObject.activeSelf);
            GameScene.Quit();
        }

        [Fact]
        public void AnEventThatEndsWhileTheMenuIsOpenLeavesIt()
        {
            var viewManager = GameScene.BootPlayed();
            // The event ends 3 seconds after it is written, so its row must first appear and then
            // vanish within six seconds.
            ServerEvent(0, 3);
            var menu = viewManager.EventMenuPanelView;

            viewManager.MenuButtonView.OnEventStoreButtonClick();
            Assert.True(GameScene.RunUntil(() => menu.GetComponentsInChildren<EventMenuElementView>().Length == 1));
            Assert.True(GameScene.RunUntil(() => menu.GetComponentsInChildren<EventMenuElementView>().Length == 0, 6));
            GameScene.Quit();
        }

        [Fact]
        public void WithNoEventOnTheServerTheMenuSaysSoAndCloses()
        {
            var viewManager = GameScene.BootPlayed();
            // An end_time of 1 lies long before the current Unix time, so no event is running.
            File.WriteAllText(GameServer.DataPath, "{\"events\":[{\"event_id\":1,\"start_time\":0,\"start_buy_time\":0,\"end_time\":1}]}");

            viewManager.MenuButtonView.OnEventStoreButtonClick();

            Assert.True(GameScene.RunUntil(() => viewManager.AlertPanelView.gameObject.activeSelf));
            Assert.Equal(viewManager.UserService.GetTranslatedNewMessage("UI_EventStore_NoEvent"), viewManager.AlertPanelView.AlertText.text);
            Assert.False(viewManager.EventMenuPanelView.gameObject.activeSelf);
            Assert.False(viewManager.AnimatedLoadingScreen.gameObject.activeSelf);
            GameScene.Quit();
        }
    }
}
