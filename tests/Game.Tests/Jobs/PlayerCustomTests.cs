/*
 * Walks the wardrobe panel through its tabs after spending all gems and adding 20000 coins,
 * calling the tab and tile handlers directly. Select taps an item's tile and returns the panel, so
 * a buy can be chained on the same line; each buy acts on the item selected last. The checks cover
 * the event lock, the gem store opening when gems are short, gem and coin prices, and which item
 * is worn.
 */
using System.Linq;
using TTB.Views;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The wardrobe: an event item is not for sale, items are bought in gems or coins and worn,
    /// and an owned item is worn again by a tap.
    /// </summary>
    public class PlayerCustomTests
    {
        [Fact]
        public void AnEventItemIsNotForSaleTooFewGemsOpenTheGemStoreGemAndCoinItemsAreBoughtAndWornAndAnOwnedItemIsWornAgain()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var panel = viewManager.PlayerCustomPanelView;
            // With every gem spent, the first gem buy must fail and open the currency store.
            userService.SpendGem(userService.UserData.UserGem);
            userService.EarnCoin(20000);
            viewManager.MenuButtonView.OnPlayerButtonClick();
            viewManager.PlayerSkillMenuPanelView.OnPlayerCustomButtonClick();
            // The coin balance is captured after the grant, and the gem balance is read again
            // before the gem buy.
            var (gem, coin) = (userService.UserData.UserGem, userService.GetCurrentCoin());

            panel.OnBtnTapClick(0);
            var tile = panel.List.Single(x => x.GetUserPlayerCustom().PlayerCustomId == 111);
            // Item 111 in tab 0 shows no price, only the event-lock text.
            Assert.Equal((false, userService.GetTranslatedNewMessage("UI_Decoration_LockedByEvent")), (tile.CurrencyInfo.activeSelf, tile.TextOtherInfo.text));
            Select(panel, 111).OnBuyButtonClick();
            // Trying to buy the event item only shows the lock text; it neither sells the item nor
            // opens the gem store.
            Assert.Equal(userService.GetTranslatedNewMessage("UI_Decoration_LockedByEvent"), panel.BuyText.text);
            Assert.False(userService.GetUserPlayerCustom(111).IsOwned());
            Assert.False(viewManager.CurrencyStorePanelView.gameObject.activeSelf);

            Select(panel, 101).OnBuyButtonClick();
            Assert.True(viewManager.CurrencyStorePanelView.gameObject.activeSelf);
            Assert.False(userService.GetUserPlayerCustom(101).IsOwned());
            userService.EarnGem(100);
            gem = userService.UserData.UserGem;
            // With 100 gems granted, the same buy on item 101, which is still selected, succeeds.
            // The test expects a price of 20 gems and that the item is worn at once.
            panel.OnBuyButtonClick();
            Assert.Equal(gem - 20, userService.UserData.UserGem);
            Assert.True(userService.GetUserPlayerCustom(101).Wear);

            panel.OnBtnTapClick(3);
            Select(panel, 107).OnBuyButtonClick();
            // Item 107 in tab 3 costs 5000 coins, and the buy area hides once it is bought.
            Assert.Equal(coin - 5000, userService.GetCurrentCoin());
            Assert.True(userService.GetUserPlayerCustom(107).Wear);
            Assert.False(panel.BuyContainer.activeSelf);

            panel.OnBtnTapClick(1);
            Select(panel, 103).OnBuyButtonClick();
            Assert.True(userService.GetUserPlayerCustom(103).Wear);
            // Tapping owned item 1 in tab 1 wears it again and takes item 103 off, with no buy
            // needed.
            Select(panel, 1);
            Assert.True(userService.GetUserPlayerCustom(1).Wear);
            Assert.False(userService.GetUserPlayerCustom(103).Wear);
            GameScene.Quit();
        }

        /// <summary>Taps the item's tile in the open tab.</summary>
        private static PlayerCustomPanelView Select(PlayerCustomPanelView panel, int playerCustomId)
        {
            // Single throws if the id is not in the open tab's list or appears there twice, so the
            // right tab must be open first.
            panel.List.Single(x => x.GetUserPlayerCustom().PlayerCustomId == playerCustomId).OnBtnClick();
            return panel;
        }
    }
}
