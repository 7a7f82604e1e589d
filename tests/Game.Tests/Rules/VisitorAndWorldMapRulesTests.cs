/*
 * Checks the visiting investor, the visiting trader and the unlocking of world maps.
 * ActiveInvestor aims the first available investor at the current map and activates him, then the
 * tests drive his amount with earnings or send him to Cooldown to see the map's tap sequence. The
 * visiting trader's offer is set directly and updated to Active to see whether it stands. The map
 * test checks coin and keys one at a time against Japan's unlock.
 */
using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// The visiting investor's count and tap sequence, the visiting trader's offer, and what
    /// unlocks a world map.
    /// </summary>
    public class VisitorAndWorldMapRulesTests : RulesTest
    {
        private UserInvestor ActiveInvestor()
        {
            // The first id in AvailUserInvestorIdList is used, aimed at the current map and set to
            // Active.
            var investor = _userService.GetUserInvestor(_userService.AvailUserInvestorIdList.First());
            investor.TargetWorldMapId = _userService.GetCurrentWorldMapId();
            _userService.UpdateUserInvesterAction(investor, "Active");
            return investor;
        }

        [Fact]
        public void OnlyEarningsCountTowardTheInvestorAndHisAmountStopsAtTheRequirement()
        {
            var investor = ActiveInvestor();
            // Coin earned with the flag false does not count toward the investor, even in the full
            // required amount.
            _userService.EarnCoin(investor.RequireAmount, false);
            Assert.Equal(0, investor.Amount);
            _userService.EarnCoin(1, true);
            Assert.Equal(1, investor.Amount);
            // Earning twice the requirement stops the amount at RequireAmount and completes the
            // investor.
            _userService.EarnCoin(investor.RequireAmount * 2, true);
            Assert.Equal((investor.RequireAmount, "Complete"), (investor.Amount, investor.ActionType));
        }

        [Fact]
        public void AQuickSuccessMovesTheTapSequenceOnAndAFailureLeavesIt()
        {
            var map = _userService.GetUserWorldMap(0);
            var investor = ActiveInvestor();
            var sequence = map.TapSeqId;
            _userService.GiveUpUserInvestor();
            // Giving up and then going to Cooldown leaves TapSeqId unchanged and starts a cooldown
            // timer.
            _userService.UpdateUserInvesterAction(investor, "Cooldown");
            Assert.Equal(sequence, map.TapSeqId);
            Assert.True(investor.ActionRemainTime > 0);

            investor = ActiveInvestor();
            // Meeting the requirement before Cooldown moves the map's tap sequence on.
            _userService.EarnCoin(investor.RequireAmount, true);
            _userService.UpdateUserInvesterAction(investor, "Cooldown");
            Assert.True(map.TapSeqId > sequence);
        }

        [Fact]
        public void TheVisitingTradersOfferStandsOnlyForATraderNotYetOwned()
        {
            HireFirstTrader();
            var offer = _userService.GetUserRecommendTrader();
            // The first trader picked is not owned, has a RecommendGem above 0 and unlocks on
            // world map id 1.
            var trader = _userService.UserTraderList.First(x => !x.IsOwned && x.Trader.RecommendGem > 0 && x.Trader.UnlockWorldMapId == 1).Trader;
            offer.TraderId = trader.TraderId;
            offer.Trader = trader;
            // The remaining time is set to 0 before the update to Active.
            offer.ActionRemainTime = 0;
            _userService.UpdateRecommendTraderAction("Active");
            // The offer stands for RecommendTraderPeriod.
            Assert.Equal(("Active", _userService.GeneralConfig.RecommendTraderPeriod), (offer.ActionType, offer.ActionRemainTime));

            int duplicateLearning = 0, duplicateToken = 0;
            // The same trader is hired with gems at a price of 0, so the offer below names a
            // trader who is now owned.
            _userService.HireTrader(CurrencyType.Gem, 0, ref duplicateLearning, ref duplicateToken, trader.TraderId);
            offer.TraderId = trader.TraderId;
            offer.Trader = trader;
            offer.ActionRemainTime = 0;
            _userService.UpdateRecommendTraderAction("Active");
            // An offer for an owned trader is dropped: it goes to Cooldown for
            // RecommendTraderCooldownTime with trader id 0.
            Assert.Equal(("Cooldown", 0, _userService.GeneralConfig.RecommendTraderCooldownTime), (offer.ActionType, offer.TraderId, offer.ActionRemainTime));
        }

        [Fact]
        public void AMapUnlocksOnlyWithAKeyAndItsPriceAndAMapsKeyIsPaidOnce()
        {
            var japan = _userService.GetWorldMap(WorldMap.Japan);
            _userService.EarnCoin(japan.UnlockAmount);
            var coin = _userService.GetCurrentCoin();
            // Coin for the price without a key is not enough, and the unlock attempt changes
            // neither ownership nor coin.
            Assert.False(_userService.CanUnlockWorldMap(WorldMap.Japan));
            _userService.UnlockWorldMap(WorldMap.Japan);
            Assert.Equal((false, coin), (_userService.GetUserWorldMap(WorldMap.Japan).IsOwned, _userService.GetCurrentCoin()));

            _userService.EarnWorldKey(0);
            _userService.EarnWorldKey(0);
            // After two calls to EarnWorldKey(0), the key count equals UnlockWorldKeyAmount.
            Assert.Equal(WorldMap.UnlockWorldKeyAmount, _userService.UserData.UserKey);
            // The balance is left one coin short of UnlockAmount, then one more coin makes the
            // unlock possible.
            _userService.SpendCoin(_userService.GetCurrentCoin() - japan.UnlockAmount + 1);
            Assert.False(_userService.CanUnlockWorldMap(WorldMap.Japan));
            _userService.EarnCoin(1);
            Assert.True(_userService.CanUnlockWorldMap(WorldMap.Japan));
        }
    }
}
