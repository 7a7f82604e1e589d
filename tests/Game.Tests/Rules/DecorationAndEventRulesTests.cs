/*
 * Checks decoration and event gacha rules directly on the RulesTest user service, without views.
 * Decorations 13, 15 and 19 fill three slots, and one update is run after game time is moved
 * forward by hand. The event tests use event 1's data for the bonus item, a duplicate draw, and a
 * 2,000-draw frequency check.
 */
using System.Linq;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// Decorations that earn while placed, and the event gacha's bonus item, duplicates and draw
    /// weights.
    /// </summary>
    public class DecorationAndEventRulesTests : RulesTest
    {
        [Fact]
        public void PlacedDecorationsPayCoinAndLearningAtOnceAndTheFortuneSpotsTokenThroughItsTrigger()
        {
            foreach (var id in new[] { 13, 15, 19 })
            {
                var decoration = _userService.GetUserDecoration(id);
                _userService.GainDecorationById(id);
                // Each decoration is gained, then assigned to the slot found from its own
                // DecorationType.
                _userService.AssignUserDecoration(decoration, _userService.GetUserDecorationType(decoration.Decoration.DecorationType));
            }
            var slots = new[] { "Entertainment", "Wall Piece", "Fortune Spot" }.Select(x => _userService.GetUserDecorationType(x)).ToList();
            Assert.Equal(new[] { 13, 15, 19 }, slots.Select(x => x.DecorationId));
            // Placing starts each slot's timer at its full EarnCooldownTime.
            Assert.All(slots, x => Assert.Equal(x.Decoration.EarnCooldownTime, x.EarnCurrencyRemainTime));
            // Timers are set to 1 so that one update after 1.1 seconds pays all three slots.
            slots.ForEach(x => x.EarnCurrencyRemainTime = 1);
            var (coin, learning, token) = (_userService.GetCurrentCoin(), _userService.UserData.UserLearning, _userService.UserData.UserToken);

            Melsatra.GameTime.Time += 1.1f;
            _userService.UpdateGameProgress();

            // Entertainment pays coins and Wall Piece pays learning at once. Fortune Spot leaves
            // tokens unchanged and sets TriggerPopToken instead, and every timer restarts at its
            // cooldown.
            Assert.Equal(coin + slots[0].Decoration.EarnCurrencyAmount, _userService.GetCurrentCoin());
            Assert.Equal(learning + slots[1].Decoration.EarnCurrencyAmount, _userService.UserData.UserLearning);
            Assert.Equal(token, _userService.UserData.UserToken);
            Assert.Equal(slots[2].Decoration.EarnCurrencyAmount, slots[2].TriggerPopToken);
            Assert.All(slots, x => Assert.Equal(x.Decoration.EarnCooldownTime, x.EarnCurrencyRemainTime));
        }

        [Fact]
        public void AMalePlayerGetsTheBonusOnceHeOwnsWhatHeCanDrawAndADrawOfAnOwnedItemPaysGems()
        {
            Assert.True(_userService.UserPlayer.IsMale());
            // The player must be male, and custom 112 is made female, so it is expected to be left
            // out of what he can draw.
            _userService.GetPlayerCustom(112).Gender = "Female";
            var data = _userService.GetEventData(1);
            _userService.GainTraderById(151);
            _userService.GainDecorationById(25);
            // Owning trader 151 and decoration 25 is not enough; the bonus is allowed only once
            // player custom 111 is owned as well.
            Assert.False(_userService.CanGetBonusItem(data));
            _userService.GetUserPlayerCustom(111).SetOwned();
            Assert.True(_userService.CanGetBonusItem(data));

            _userService.GetBonusItem(data);
            Assert.True(_userService.GetUserDecoration(30).Owned);

            _userService.EarnToken(_userService.GeneralConfig.EventStartGachaRequirement);
            var (gem, token) = (_userService.UserData.UserGem, _userService.UserData.UserToken);
            _userService.GetBonusItem(data);
            bool duplicate;
            // With the drawable items owned, the draw is a duplicate and must not return item 112.
            // It adds TokenGachaDuplicateGem gems and costs EventStartGachaRequirement tokens.
            var item = _userService.EventDoGacha(data, out duplicate);
            Assert.True(duplicate);
            Assert.NotEqual(112, item.ItemId);
            Assert.Equal(gem + _userService.GeneralConfig.TokenGachaDuplicateGem, _userService.UserData.UserGem);
            Assert.Equal(token - _userService.GeneralConfig.EventStartGachaRequirement, _userService.UserData.UserToken);
        }

        [Fact]
        public void TheEventGachaDrawsEachItemInProportionToItsChance()
        {
            var data = _userService.GetEventData(1);
            _userService.MakeEventGachaList(data);
            var rare = data.CanGachaList.Single(x => x.ItemRareType == TTB.Business.EventGachaItemRareType.Rare);

            var draws = Enumerable.Range(0, 2000).Count(_ => data.GetRandomEventGacha() == rare);

            // Expected draws are 2000 × Chance / TotalChance, and anything within 50% either side
            // passes. For example, a chance of 5 in 100 expects 100 draws, so 50 to 150 pass.
            Assert.InRange(draws, 2000 * rare.Chance / data.TotalChance * 0.5f, 2000 * rare.Chance / data.TotalChance * 1.5f);
        }
    }
}
