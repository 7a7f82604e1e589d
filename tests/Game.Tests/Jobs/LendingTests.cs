/*
 * Drives one lend on map 5 through its whole life by calling panel click handlers directly. Each
 * step asserts on the shared UserLendRecord and on the user's coin and gem balances. The steps
 * must run in this order: unlock if needed, accept, confirm the lend, wait for interest, collect
 * it, force a default, then pay the debt collector. Timers and odds on the record are overwritten
 * so that each wait ends within the limit given to GameScene.RunUntil.
 */
using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Lending on map 5: a lender's request is accepted and lent from its panel, its interest
    /// runs, and the end of the lend is settled; a default goes to the debt collector.
    /// </summary>
    public class LendingTests
    {
        [Fact]
        public void ALendIsConfirmedAndLentItsInterestCollectedAndItsDefaultPaidToTheDebtCollector()
        {
            // The two SQL strings mark world map 5 as owned and set it as the user's map, so the
            // lender list that opens below is map 5's.
            var viewManager = GameScene.BootPlayed("UPDATE user_world_map SET is_owned = 1 WHERE world_map_id = 5", "UPDATE user_data SET world_map_id = 5");
            var userService = viewManager.UserService;
            // The large coin grant lets the confirm step take the lend amount out of the coins,
            // which the later assertion checks.
            userService.EarnCoin(100000000);
            viewManager.MenuButtonView.OnPlayerInvestmentButtonClick();
            viewManager.LoanMenuPanelView.OnBtnShowLenderClick();
            var row = viewManager.LoanPanelView.GetComponentsInChildren<LendRecordElementView>().First();
            var lend = row.UserLendRecord;
            // Only a locked first row is unlocked, so the state check below holds whether or not
            // the save starts it locked.
            if (lend.IsLocked)
                row.OnUnlockButtonClick();
            Assert.Equal(UserLendRecord.LendRecordState.WaitForAccept, lend.State);
            Assert.True(row.OfferContainer.activeSelf);
            Assert.DoesNotContain("[", row.LenderDialogText.text);

            // Accepting only opens the confirm panel; the state stays WaitForAccept until the lend
            // button is pressed.
            row.OnAcceptButtonClick();
            Assert.True(viewManager.ConfirmLendPanelView.gameObject.activeSelf);
            Assert.Equal(UserLendRecord.LendRecordState.WaitForAccept, lend.State);
            var coin = userService.GetCurrentCoin();
            viewManager.ConfirmLendPanelView.OnLendButtonClick();
            Assert.Equal(UserLendRecord.LendRecordState.Collecting, lend.State);
            Assert.Equal(coin - lend.LendAmount, userService.GetCurrentCoin());

            // A NextCollectTime of 1 brings the first interest payment within the wait of 10.
            lend.NextCollectTime = 1;
            Assert.True(GameScene.RunUntil(() => lend.CollectAmount > 0, 10));
            var interest = lend.CollectAmount;
            coin = userService.GetCurrentCoin();
            row.OnCollectButtonClick();
            Assert.Equal((coin + interest, 0L), (userService.GetCurrentCoin(), lend.CollectAmount));

            // A CoolDown of 1 ends the lend at once, and a DefaultRate of 1 is set so that the end
            // is a default and the result leads on to the debt collector panel.
            lend.CoolDown = 1;
            lend.DefaultRate = 1;
            Assert.True(GameScene.RunUntil(() => lend.State == UserLendRecord.LendRecordState.Result, 10));
            row.OnResultButtonClick();
            Assert.True(viewManager.LendResultPanelView.gameObject.activeSelf);
            viewManager.LendResultPanelView.OnConfirmButtonClick();
            var debt = viewManager.ConfirmDebtPanelView;
            Assert.True(debt.gameObject.activeSelf);
            Assert.True(debt.PayButton.activeSelf);

            // The fee is read back from the panel's text and granted in gems, so the payment below
            // succeeds whatever the fee is.
            var fee = long.Parse(debt.RecoverCostText.text);
            userService.EarnGem(fee);
            var gem = userService.UserData.UserGem;
            coin = userService.GetCurrentCoin();
            interest = lend.CollectAmount;
            debt.OnPayButtonClick();
            // Paying costs the fee in gems and returns the lent amount plus the uncollected
            // interest, which was read just before the payment.
            Assert.Equal((gem - fee, coin + lend.LendAmount + interest), (userService.UserData.UserGem, userService.GetCurrentCoin()));
            Assert.Equal(UserLendRecord.LendRecordState.WaitForNextLender, lend.State);
            Assert.False(debt.gameObject.activeSelf);
            GameScene.Quit();
        }
    }
}
