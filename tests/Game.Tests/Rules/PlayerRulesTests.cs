/*
 * Tests player rules on the RulesTest user service by moving Melsatra.GameTime.Time forward by
 * hand and calling its update methods. Tick stands in for whole seconds of play. The cases cover
 * learning-gated skill upgrades, the active, cooldown and idle cycle of skill 105, and the holding
 * skill's bursts. They also cover store and mail buffs running out and achievement targets.
 */
using System.Linq;
using TTB.Models;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// Player skills and their timers, buffs running out, and achievements' targets.
    /// </summary>
    public class PlayerRulesTests : RulesTest
    {
        /// <summary>A second of game time, as GameTimeManager runs it.</summary>
        private void Tick(int seconds = 1)
        {
            // Each step adds 1.1 seconds and then runs one update, so n steps give n updates.
            for (var i = 0; i < seconds; i++)
            {
                Melsatra.GameTime.Time += 1.1f;
                _userService.UpdateGameProgress();
            }
        }

        [Fact]
        public void ASkillUpgradeStopsWhenThePlayerCannotPayAndUnlocksTheSkillsThatWaitForItsLevel()
        {
            var coinTap = _userService.GetUserSkill(101);
            var (level2, level3) = (_userService.GetUserSkill(108), _userService.GetUserSkill(110));
            // Skills 108 and 110 start locked and open at later coin tap levels.
            Assert.True(level2.Locked && level3.Locked);
            var price = coinTap.NextSkillUpgrade.CurrencyCost;
            _userService.SpendCurrency("Learning", _userService.UserData.UserLearning);
            // Learning is set to one upgrade's price plus 1, so the 10 requested upgrades stop
            // after one. That leaves level 2 with 1 learning, which unlocks 108 but not 110.
            _userService.EarnLearning(price + 1);

            _userService.UpgradeUserSkill(coinTap, 10);

            Assert.Equal(2, coinTap.Level);
            Assert.Equal(1, _userService.UserData.UserLearning);
            Assert.False(level2.Locked);
            Assert.True(level3.Locked);
        }

        [Fact]
        public void KatchingMomentRunsOutToTheBaseTapThenCoolsDownBeforeItCanStartAgain()
        {
            var skill = _userService.GetUserSkill(105);
            _userService.EarnLearning(100);
            _userService.UpgradeUserSkill(skill, 1);
            // The base tap amount is captured to check the tap falls back to it once the skill
            // ends.
            var tap = (int)_userService.CoinTap.CurrentSkillUpgrade.Amount;

            _userService.ActivePlayerSkill(skill);

            // Ticking through the active time ends it and starts a cooldown of CooldownTime.
            Tick(skill.ActionRemainTime);
            Assert.Equal(("Cooldown", skill.CurrentSkillUpgrade.CooldownTime), (skill.ActionType, skill.ActionRemainTime));
            _userService.ActivePlayerSkill(_userService.CoinTap);
            Assert.Equal(tap, _userService.UserPlayer.PopEarnCoin);
            // Activating during the cooldown leaves the skill in "Cooldown".
            _userService.ActivePlayerSkill(skill);
            Assert.Equal("Cooldown", skill.ActionType);

            // Once the cooldown runs out the skill goes "Idle" and can be activated again.
            Tick(skill.ActionRemainTime);
            Assert.Equal("Idle", skill.ActionType);
            _userService.ActivePlayerSkill(skill);
            Assert.Equal("Active", skill.ActionType);
        }

        [Fact]
        public void TheHoldingSkillOnceActivePaysABurstOfTapsEachHoldIntervalWhileTheFingerIsDown()
        {
            var skill = _userService.GetUserSkill(111);
            // Exactly the gem price of the next upgrade is granted.
            _userService.EarnGem(skill.NextSkillUpgrade.CurrencyCost);
            _userService.UpgradeUserSkill(skill, 1);
            _userService.ActivePlayerSkill(skill);
            Assert.Equal("Active", skill.ActionType);
            var taps = _userService.UserData.CurrentGemTapCount;

            _userService.UpdateFingerDown(true);
            // Ten steps of 0.3 seconds with the finger down, 3 seconds in all, must add exactly 3
            // to CurrentGemTapCount.
            for (var i = 0; i < 10; i++)
            {
                Melsatra.GameTime.Time += 0.3f;
                _userService.UpdateCoinHoldBuffRemainTime();
            }

            Assert.Equal(taps + 3, _userService.UserData.CurrentGemTapCount);
        }

        [Fact]
        public void AStoreBuffAndAMailBuffRunOutAndFreeTheirSlots()
        {
            _userService.AddUserBuff(StoreProductDao.GetAll().First(x => x.ProductType == "CoinHold"));
            _userService.AddUserBuff(_userService.MailList.First(x => x.MailType == "AutomatedTrading"));
            var buffs = _userService.UserBuffList.Where(x => x.BuffType != "None").ToList();
            // The two buffs fill the first two non-"None" slots, in the order added.
            Assert.Equal(new[] { "CoinHold", "AutomatedTrading" }, buffs.Select(x => x.BuffType));
            buffs[0].RemainTime = 2;
            buffs[1].RemainTime = 3;
            // AutomatedTrading pays Amount times the tap amount each second, cut to an int; for
            // example, 2.5 × 40 gives 100.
            var perSecond = (int)(buffs[1].Amount * _userService.CoinTap.CurrentSkillUpgrade.Amount);
            var coin = _userService.GetCurrentCoin();

            // After 2 ticks the 2-second CoinHold is gone, while AutomatedTrading with 3 seconds
            // remains.
            Tick(2);
            Assert.False(_userService.IsUserBuffExist("CoinHold"));
            Assert.True(_userService.IsUserBuffExist("AutomatedTrading"));
            Tick(2);

            Assert.All(buffs, x => Assert.Equal("None", x.BuffType));
            // After 4 ticks both slots are back to "None", and coins grew by exactly three seconds
            // of AutomatedTrading pay.
            Assert.Equal(coin + 3 * perSecond, _userService.GetCurrentCoin());
        }

        [Fact]
        public void CoinsPerSecondKeepTheirBestAndACollectedRewardMovesOnToTheNextTarget()
        {
            var perSecond = _userService.GetUserAchievement("CoinPerSecond");
            // CoinPerSecond keeps its highest value, so 20 after 50 leaves 50.
            _userService.UpdateAchievementAmount("CoinPerSecond", 50);
            _userService.UpdateAchievementAmount("CoinPerSecond", 20);
            Assert.Equal(50, perSecond.Amount);

            var collected = _userService.GetUserAchievement("CollectCoin");
            // CollectCoin adds up: 600 is not enough, but two reports of 600 make 1,200 and meet
            // the target.
            _userService.UpdateAchievementAmount("CollectCoin", 600);
            Assert.False(_userService.CanCollectUserAchievementReward(collected));
            _userService.UpdateAchievementAmount("CollectCoin", 600);
            Assert.True(_userService.CanCollectUserAchievementReward(collected));

            _userService.CollectUserAchievementReward(collected);

            // Collecting sets Rating to 1, keeps the 1,200 total and moves the target to rating 2,
            // which is not yet met.
            Assert.Equal((1, 1200L), (collected.Rating, collected.Amount));
            Assert.Equal(2, collected.Achievement.Rating);
            Assert.False(_userService.CanCollectUserAchievementReward(collected));
        }
    }
}
