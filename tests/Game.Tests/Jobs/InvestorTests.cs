/*
 * Drives the investor's tap challenge through the HUD, using save edits that set his state
 * directly. The first test cuts his cooldown to 1 on map 1 and waits for him to become Active. It
 * taps five at a time until he leaves Active, then checks his reward through
 * UserStats.InvestorGems before he returns to Cooldown. The second starts him Active far from his
 * target, gives up, and expects Complete with the fail text, then Cooldown with no gem change and
 * no current investor. The third shows that a first run ended at the name dialog does not bring
 * him.
 */
using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The visiting investor's tap challenge: he walks in, taps earn toward his amount, and he
    /// pays as he leaves; one saved mid-visit comes back after a restart.
    /// </summary>
    public class InvestorTests
    {
        [Fact]
        public void TheInvestorWalksInTapsReachHisAmountAndHePaysGemsAsHeLeaves()
        {
            var viewManager = GameScene.BootPlayed("UPDATE user_investor SET action_type = 'Cooldown', action_remain_time = 1, target_world_map_id = 1");
            var userService = viewManager.UserService;
            var hud = viewManager.HUDView;
            // The wait allows up to 20 seconds for the one-unit cooldown to run out and for him to
            // reach Active.
            Assert.True(GameScene.RunUntil(() => userService.CurrentUserInvestor.UserInvestor != null && userService.CurrentUserInvestor.UserInvestor.ActionType == "Active", 20));
            var investor = userService.CurrentUserInvestor.UserInvestor;
            Assert.True(hud.TapEventActiveContainer.activeSelf);
            Assert.EndsWith(investor.RequireAmount + "!", hud.TapEventCoinText.text);
            var gem = userService.UserData.UserGem;
            var investorGems = userService.UserStats.InvestorGems;

            // Tap always returns true, so each poll taps five times and then checks whether he has
            // left Active.
            Assert.True(GameScene.RunUntil(() => Tap(hud) && investor.ActionType != "Active", 20));

            Assert.Equal(investor.RequireAmount, investor.Amount);
            Assert.True(hud.SuccessText.gameObject.activeSelf);
            // Taps may pay gems of their own (the gem tap bar), so the investor's are told by his stat.
            var reward = userService.GeneralConfig.TapEventRewardGemAmount;
            // A rise of exactly TapEventRewardGemAmount in InvestorGems singles out his payment.
            // For the same reason, the balance check after it is only a lower bound.
            Assert.True(GameScene.RunUntil(() => userService.UserStats.InvestorGems == investorGems + reward, 20));
            Assert.True(userService.UserData.UserGem >= gem + reward);
            Assert.True(GameScene.RunUntil(() => investor.ActionType == "Cooldown", 20));
            Assert.False(hud.TapEventActiveContainer.activeSelf);
            GameScene.Quit();
        }

        [Fact]
        public void AnInvestorSavedMidVisitIsBackAfterARestartAndGivingUpFailsHimWithNoReward()
        {
            // A require_amount of 1000000 against an amount of 5 keeps the challenge unfinished
            // while the test gives up.
            var viewManager = GameScene.BootPlayed("UPDATE user_investor SET action_type = 'Active', action_remain_time = 30, amount = 5, require_amount = 1000000, target_world_map_id = 1 WHERE investor_id = 1");
            var userService = viewManager.UserService;
            var hud = viewManager.HUDView;
            var investor = userService.CurrentUserInvestor.UserInvestor;
            Assert.Equal(1, investor.InvestorId);
            Assert.True(hud.TapEventActiveContainer.activeSelf);
            Assert.Equal((true, false), (hud.TapEventCoinText.text.EndsWith(investor.RequireAmount + "!"), hud.TapEventCompleteContainer.activeSelf));
            var gem = userService.UserData.UserGem;

            hud.OnGiveUpButtonClick();

            Assert.Equal("Complete", investor.ActionType);
            Assert.True(hud.FailText.gameObject.activeSelf);
            Assert.True(GameScene.RunUntil(() => investor.ActionType == "Cooldown", 20));
            Assert.Equal(gem, userService.UserData.UserGem);
            // Once he is back in Cooldown, no investor is current.
            Assert.Null(userService.CurrentUserInvestor.UserInvestor);
            GameScene.Quit();
        }

        [Fact]
        public void NoInvestorComesBeforeTheTutorialBringsHimIn()
        {
            var viewManager = GameScene.Boot();
            var userService = viewManager.UserService;
            // A single continue press reaches the name input here, the same first-run setup
            // BootPlayed does through ContinueTutorial.
            viewManager.TutorialListView.GetComponentInChildren<TTB.Views.TutorialView>().OnContinueButtonClick();
            viewManager.InitGamePanelView.OnNameInputEndEdit("Alice");
            viewManager.InitGamePanelView.OnConfirmButtonClick();
            Assert.True(userService.UserData.Inited);
            var investor = userService.GetUserInvestor(userService.AvailUserInvestorIdList[0]);
            // With his cooldown cut to 1, the timer alone would end it at once. The test expects
            // him still in Cooldown after three seconds.
            investor.ActionRemainTime = 1;

            Assert.False(GameScene.RunUntil(() => investor.ActionType != "Cooldown", 3));
            Assert.Null(userService.CurrentUserInvestor.UserInvestor);
            GameScene.Quit();
        }

        private static bool Tap(TTB.Views.HUDView hud)
        {
            // Each call makes five press-and-release pairs between RunUntil's 0.1-second steps.
            for (var i = 0; i < 5; i++)
            {
                hud.OnTapButtonPointerDown();
                hud.OnTapButtonPointerUp();
            }
            return true;
        }
    }
}
