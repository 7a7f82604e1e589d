using System.IO;
using Stubs;
using TTB.Views;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The event store: an event running on the server is listed, its store draws with tokens,
    /// and the bonus item comes once every item is drawn.
    /// </summary>
    public class EventStoreTests
    {
        [Fact]
        public void AnActiveEventIsListedItsStoreDrawsWithTokensAndTheBonusIsClaimedOnceEveryItemIsOwned()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            File.WriteAllText(GameServer.DataPath, "{\"events\":[{\"event_id\":1,\"start_time\":0,\"start_buy_time\":0,\"end_time\":4000000000}]}");
            var menu = viewManager.EventMenuPanelView;
            var store = viewManager.EventStorePanelView;

            viewManager.MenuButtonView.OnEventStoreButtonClick();
            Assert.True(GameScene.RunUntil(() => menu.GetComponentsInChildren<EventMenuElementView>().Length == 1));
            var element = menu.GetComponentInChildren<EventMenuElementView>();
            Assert.Equal(1, element.EventId);
            element.OnBtnSelfClick();
            Assert.True(GameScene.RunUntil(() => store.MainPanel.gameObject.activeSelf));
            Assert.False(viewManager.AnimatedLoadingScreen.gameObject.activeSelf);
            var data = userService.GetEventData(1);
            userService.SpendCurrency("Token", userService.UserData.UserToken);
            store.OnGetChaBtnClick();
            Assert.Equal(0, userService.GetOwnedEventGachaCount(1));
            userService.EarnToken(1000);
            var token = userService.UserData.UserToken;

            store.OnGetChaBtnClick();
            Assert.Equal(token - userService.GeneralConfig.EventStartGachaRequirement, userService.UserData.UserToken);
            Assert.Equal(1, userService.GetOwnedEventGachaCount(1));
            Assert.False(userService.CanGetBonusItem(data));

            for (var draws = 0; draws < 20 && !userService.CanGetBonusItem(data); draws++)
                store.OnGetChaBtnClick();
            Assert.True(userService.CanGetBonusItem(data));
            store.OnBtnCollectionRewardClick();

            Assert.True(userService.IsOwnedGachaItem(data.BonusItem));
            Assert.Equal(userService.GetTranslatedNewMessage("UI_EventStore_Collected"), store.TextCollectionReward.text);
            Assert.True(viewManager.DecorationDetailPanelView.gameObject.activeSelf);
            GameScene.Quit();
        }

        [Fact]
        public void WithNoEventOnTheServerTheMenuSaysSoAndCloses()
        {
            var viewManager = GameScene.BootPlayed();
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
