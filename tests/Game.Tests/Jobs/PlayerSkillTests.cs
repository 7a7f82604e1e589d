/*
 * Buys skill 105 with learning points, uses its HUD button, and compares the coins of one tap
 * before and after. It then buys skill 111 with gems. Tap presses and releases the HUD tap button
 * and waits until the coins rise. It returns the coins of that tap only if nothing else pays in
 * between.
 */
using System.Linq;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Player skills: bought in the skill menu (the unique Power of Holding too), their HUD
    /// button, and Katching Moment's taps.
    /// </summary>
    public class PlayerSkillTests
    {
        [Fact]
        public void KatchingMomentBoughtShowsItsHudButtonAtOnceAndPaysMorePerTapWhileActive()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var hud = viewManager.HUDView;
            // The 1000 learning points cover the first level of the skill.
            userService.EarnLearning(1000);
            viewManager.MenuButtonView.OnPlayerButtonClick();
            var element = viewManager.PlayerSkillMenuPanelView.List.Single(x => x.UserSkill != null && x.UserSkill.SkillId == 105);
            var skill = element.UserSkill;
            // Before the purchase, no active HUD button exists for this skill.
            Assert.DoesNotContain(hud.List, x => x.UserSkill == skill && x.gameObject.activeSelf);
            var learning = userService.UserData.UserLearning;

            element.OnUpgradeButtonClick();

            Assert.Equal(1, skill.Level);
            Assert.Equal(learning - skill.CurrentSkillUpgrade.CurrencyCost, userService.UserData.UserLearning);
            // After the buy, the cost text shows the next level's cost in the form given by
            // Converters.ShortenNumberText.
            Assert.Equal(Converters.ShortenNumberText(skill.NextSkillUpgrade.CurrencyCost), element.UpgradeCostText.text);
            var button = hud.List.Single(x => x.UserSkill == skill);
            Assert.True(button.gameObject.activeSelf);
            var idleTap = Tap(viewManager);

            button.OnSkillButtonClick();

            Assert.Equal("Active", skill.ActionType);
            Assert.True(button.ActiveEffect.activeSelf);
            // While the skill is active, a tap pays the idle tap times one plus Amount percent,
            // truncated to long. For example, an idle tap of 200 with Amount 50 gives 200 × 1.5 =
            // 300.
            Assert.Equal((long)(idleTap * (1 + skill.CurrentSkillUpgrade.Amount * 0.01f)), Tap(viewManager));

            var holding = viewManager.PlayerSkillMenuPanelView.List.Single(x => x.UserSkill != null && x.UserSkill.SkillId == 111);
            var gem = userService.UserData.UserGem;
            Assert.True(holding.UpgradeButton.gameObject.activeSelf);
            holding.OnUpgradeButtonClick();
            // Skill 111 is paid in gems, so the gem balance drops by its level 1 cost.
            Assert.Equal((1, gem - holding.UserSkill.CurrentSkillUpgrade.CurrencyCost), (holding.UserSkill.Level, userService.UserData.UserGem));
            GameScene.Quit();
        }

        /// <summary>A tap on the boss; returns the coins it paid.</summary>
        private static long Tap(TTB.Managers.ViewManager viewManager)
        {
            var userService = viewManager.UserService;
            var coin = userService.GetCurrentCoin();
            viewManager.HUDView.OnTapButtonPointerDown();
            viewManager.HUDView.OnTapButtonPointerUp();
            // The coins land on a later frame; if the tap pays nothing, the wait fails the test.
            Assert.True(GameScene.RunUntil(() => userService.GetCurrentCoin() > coin));
            return userService.GetCurrentCoin() - coin;
        }
    }
}
