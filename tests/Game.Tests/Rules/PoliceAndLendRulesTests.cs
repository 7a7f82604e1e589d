/*
 * Tests police raids and lending through the RulesTest user service. Accuse sets up a raid on a
 * trader; the tests then bribe with Accuracy 1, reject a bribe, and run the standby leave count.
 * They also try to rescue a trader who is not jailed. Lend funds the player, unlocks the first
 * lender class if it is locked, and accepts its lend. It then forces the Result state with
 * CollectAmount 7, which the repay and default test resolves.
 */
using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// Police raids (accusation, bribe, jail term, rescue) and lending (repaid, defaulted,
    /// turned down, too little to lend).
    /// </summary>
    public class PoliceAndLendRulesTests : RulesTest
    {
        /// <summary>
        /// Puts the police in Standby needing one activation, reports one earn for the trader and
        /// activates them. The police is returned so tests can read its bribe cost, term and
        /// target.
        /// </summary>
        private UserPolice Accuse(UserTrader trader)
        {
            var police = _userService.GetUserPolice();
            police.ActionType = "Standby";
            police.RequireActiveCount = 1;
            _userService.UpdatePoliceEarnCount(trader, 1);
            _userService.UpdatePoliceAction("Active");
            return police;
        }

        [Fact]
        public void ASuccessfulBribeFreesTheTraderAndARejectedBribeJailsHimForTheShortTerm()
        {
            var trader = HireFirstTrader();
            _userService.EarnCoin(1000000);
            var police = Accuse(trader);
            // With Accuracy set to 1 the bribe is expected to succeed.
            police.Accuracy = 1;
            var coin = _userService.GetCurrentCoin();
            Assert.True(_userService.BribePolice());
            // A successful bribe costs exactly BribeCoin.
            Assert.Equal(coin - police.BribeCoin, _userService.GetCurrentCoin());
            _userService.ConfirmPolice();
            // Confirming sets the trader to "PoliceSuccess", clears the police's target and starts
            // its exit.
            Assert.Equal(("PoliceSuccess", 0, "LeaveTransition"), (trader.ActionType, police.TraderId, police.ActionType));
            _userService.UpdatePoliceAction("Cooldown");
            // Moving the police to Cooldown leaves the freed trader's action unchanged.
            Assert.Equal("PoliceSuccess", trader.ActionType);

            police = Accuse(trader);
            // The jail term is read as AccusePeriod before the bribe is rejected.
            var term = police.AccusePeriod;
            _userService.RejectBribePolice();
            Assert.Equal("JailTransition", trader.ActionType);
            _userService.UpdatePoliceAction("Cooldown");
            // Only after Cooldown does the trader enter "Jail", with remaining time equal to that
            // term, and the police's target is cleared.
            Assert.Equal(("Jail", term), (trader.ActionType, trader.ActionRemainTime));
            Assert.Equal(0, police.TraderId);
        }

        [Fact]
        public void ThePoliceInStandbyLeavesAfterEnoughLossesAndATraderNotInJailIsNotRescued()
        {
            var trader = HireFirstTrader();
            var police = _userService.GetUserPolice();
            police.ActionType = "Standby";
            // With two rejects required, the first keeps "Standby" and the second starts
            // "StandbyLeaveTransition".
            police.RequireLeaveCount = 2;
            _userService.UpdatePoliceRejectCount();
            Assert.Equal("Standby", police.ActionType);
            _userService.UpdatePoliceRejectCount();
            Assert.Equal("StandbyLeaveTransition", police.ActionType);

            var gem = _userService.UserData.UserGem;
            // The trader is "Idle", not jailed, so the rescue spends no gems and leaves him
            // "Idle".
            _userService.RescueUserTrader(trader, 5);
            Assert.Equal((gem, "Idle"), (_userService.UserData.UserGem, trader.ActionType));
        }

        private UserLendRecord Lend()
        {
            _userService.EarnCoin(100000000);
            var lend = _userService.GetUserLendRecord(_userService.GetAllLenderClass().First());
            if (lend.IsLocked)
                _userService.UnlockLenderClass(lend.LenderClassType);
            _userService.AcceptLendRecord(lend);
            // Accepting moves the lend to Collecting; the helper then forces the Result state with
            // 7 collected.
            Assert.Equal(UserLendRecord.LendRecordState.Collecting, lend.State);
            lend.CollectAmount = 7;
            lend.State = UserLendRecord.LendRecordState.Result;
            return lend;
        }

        [Fact]
        public void ARepaidLendReturnsItsAmountAndInterestAndADefaultStaysADefaultAndLosesTheAmount()
        {
            var lend = Lend();
            // DefaultRate -1 makes DefineLendResult report a repaid lend here, while 1 makes it a
            // default below.
            lend.DefaultRate = -1;
            Assert.True(_userService.DefineLendResult(lend));
            var coin = _userService.GetCurrentCoin();
            var popularity = _userService.UserData.LendPopularity;
            _userService.LendSuccessResult(lend);
            // Repayment returns the lent amount plus the 7 collected, raises popularity by 1,
            // counts one success and moves on to WaitForNextLender.
            Assert.Equal(coin + lend.LendAmount + 7, _userService.GetCurrentCoin());
            Assert.Equal((popularity + 1, 1, UserLendRecord.LendRecordState.WaitForNextLender), (_userService.UserData.LendPopularity, _userService.UserData.LendSuccessCount, lend.State));

            // The same record is reused for a second lend.
            lend.State = UserLendRecord.LendRecordState.WaitForAccept;
            _userService.AcceptLendRecord(lend);
            lend.CollectAmount = 7;
            lend.State = UserLendRecord.LendRecordState.Result;
            lend.DefaultRate = 1;
            Assert.False(_userService.DefineLendResult(lend));
            lend.DefaultRate = -1;
            // Once a default is decided, resetting DefaultRate to -1 still reports a default.
            Assert.False(_userService.DefineLendResult(lend));
            coin = _userService.GetCurrentCoin();
            _userService.LendFailResult(lend);
            // A default pays back only the 7 collected, loses the lent amount and leaves
            // popularity unchanged.
            Assert.Equal(coin + 7, _userService.GetCurrentCoin());
            Assert.Equal(popularity, _userService.UserData.LendPopularity);
        }

        [Fact]
        public void ALenderTurnedDownCostsPopularityAndALendTooBigForThePlayerStaysUnanswered()
        {
            var lend = _userService.GetUserLendRecord(_userService.GetAllLenderClass().First());
            _userService.EarnCoin(100000000);
            if (lend.IsLocked)
                _userService.UnlockLenderClass(lend.LenderClassType);
            _userService.UserData.LendPopularity = 2;
            _userService.RejectLendRecord(lend);
            // Turning the lender down drops popularity from 2 to 1, moves to WaitForNextLender and
            // starts a positive cooldown.
            Assert.Equal((1, UserLendRecord.LendRecordState.WaitForNextLender), (_userService.UserData.LendPopularity, lend.State));
            Assert.True(lend.CoolDown > 0);

            lend.State = UserLendRecord.LendRecordState.WaitForAccept;
            lend.LendCurrency = CurrencyType.Coin;
            // A lend one coin larger than the balance is not accepted: the state stays
            // WaitForAccept and coins are unchanged.
            lend.LendAmount = _userService.GetCurrentCoin() + 1;
            var coin = _userService.GetCurrentCoin();
            _userService.AcceptLendRecord(lend);
            Assert.Equal((UserLendRecord.LendRecordState.WaitForAccept, coin), (lend.State, _userService.GetCurrentCoin()));
        }
    }
}
