/*
 * Checks rules driven by time and rewards: how game time resumes from a saved value, the offline
 * vault's threshold and cap, gem rewards on the tap bar across the tap sequences, the daily bonus
 * cycle, mail rewards and the mailman's actions, and the news queue. Each test sets GameTime
 * statics or user data fields directly to reach a state, calls the service, and compares values
 * from before and after. GameTime is static, so the tests that use it set TimeScale themselves.
 */
using System;
using System.Linq;
using Melsatra.MailService;
using TTB.Business;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// The offline vault, the tap bars, the daily bonus cycle, mail and news.
    /// </summary>
    public class TimeAndRewardRulesTests : RulesTest
    {
        [Fact]
        public void GameTimeGoesOnFromTheSavedTimeAndTheTimeAwayButNeverBack()
        {
            var now = DateTime.Now;
            Melsatra.GameTime.TimeScale = 1;
            // TimeScale 1 makes one second of Time equal one second of game time.
            Melsatra.GameTime.Time = 7;
            // Calculate is given a saved game time of 100 and a leave time 60 seconds before now,
            // so game time resumes at 160.
            Melsatra.GameTime.Calculate(100, now.AddSeconds(-60), now);
            Assert.Equal(160, Melsatra.GameTime.CurrentGameTime, 1);
            // Time moving from 7 to 12 adds 5 seconds on top of the resumed value, giving 165.
            Melsatra.GameTime.Time = 12;
            Assert.Equal(165, Melsatra.GameTime.CurrentGameTime, 1);
            // A leave time 60 seconds after now is a negative time away. It must not take game
            // time back, so game time stays at the saved 100.
            Melsatra.GameTime.Calculate(100, now.AddSeconds(60), now);
            Assert.Equal(100, Melsatra.GameTime.CurrentGameTime, 1);
        }

        [Fact]
        public void TheOfflineVaultFillsOnlyAfterFiveMinutesAwayAndStopsAtItsCap()
        {
            HireFirstTrader();
            _userService.EarnCoin(1000);
            Melsatra.GameTime.TimeScale = 1;
            var map = _userService.GetUserWorldMap(0);
            // The cap is PlayerMaxCoin times the cap percentage over 100 times the trader offline
            // buff. For example, 10000 × 20 × 0.01 × 1 gives 2000.
            var cap = map.PlayerMaxCoin * _userService.GeneralConfig.OfflineVaultCapPercentage * 0.01f * _userService.GetTraderOfflineBuff(map.WorldMapId);
            var perSecond = _userService.GetTotalTraderEarnCoinPerSecond(false);
            var now = DateTime.Now;

            // 299 seconds away, one short of five minutes, puts nothing in the vault.
            _userService.ResumeUpdateGameTime(now.AddSeconds(-299), now, true);
            Assert.Equal(0, map.OfflineCoin);
            // At 300 seconds, the vault holds the earnings for 300 seconds, limited by the cap.
            // The 299-second call before it added nothing to this amount.
            _userService.ResumeUpdateGameTime(now.AddSeconds(-300), now, true);
            Assert.Equal((long)Math.Min(cap, perSecond * 300), map.OfflineCoin);
            // Ten hours away must reach the cap exactly.
            _userService.ResumeUpdateGameTime(now.AddHours(-10), now, true);
            Assert.Equal((long)cap, map.OfflineCoin);
            // Collecting the vault empties it.
            _userService.CollectOfflineVaultCoin();
            Assert.Equal(0, map.OfflineCoin);
        }

        [Fact]
        public void ATapBarPaysItsSequencesRewardAtItsTargetAndTheLastSequenceRepeats()
        {
            var userData = _userService.UserData;
            var sequences = TTB.Models.TapSequenceDao.GetAll().OrderBy(x => x.Sequence).ToList();
            // RewardGemSeq is reset to 0 so the rounds start at the first sequence.
            userData.RewardGemSeq = 0; // as a new save starts
            // There are Count + 1 rounds, so the last round runs past the final sequence, and that
            // sequence must be used again.
            for (var round = 0; round <= sequences.Count; round++)
            {
                var sequence = sequences[Math.Min(round, sequences.Count - 1)];
                // Resetting draws a new tap target within the current sequence's minimum and
                // maximum.
                _userService.ResetGemTapCount();
                Assert.InRange(userData.RewardGemTapCount, sequence.GemMinTapCount, sequence.GemMaxTapCount);
                _userService.UserPlayer.TriggerPopGem = 0;
                // Tapping up to one short of the target must not pop a gem.
                while (userData.CurrentGemTapCount < userData.RewardGemTapCount - 1)
                    _userService.UpdateGemTapCount();
                Assert.Equal(0, _userService.UserPlayer.TriggerPopGem);
                // The tap that reaches the target pays the sequence's GemRewardAmount and sets the
                // tap count back to 0.
                _userService.UpdateGemTapCount();
                Assert.Equal(sequence.GemRewardAmount, _userService.UserPlayer.TriggerPopGem);
                Assert.Equal(0, userData.CurrentGemTapCount);
            }
        }

        [Fact]
        public void TheDailyBonusRunsThroughEachGroupDayByDayThenStartsOver()
        {
            var day = new DateTimeOffset(2026, 12, 14, 12, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds();
            var rows = TTB.Models.DailyBonusDao.GetAll().OrderBy(x => x.GroupId).ThenBy(x => x.Day).ToList();
            _userService.EarnCoin(1000000);
            var userData = _userService.UserData;
            // Every row is walked in group and day order, then the first row again, to show the
            // cycle starts over after the last day of the last group.
            foreach (var row in rows.Concat(rows.Take(1)))
            {
                // Setting the timestamp to the new day makes the next bonus claimable.
                _userService.InitDailyBonusTimestamp(day);
                var bonus = _userService.GetNextClaimableDailyBonus();
                Assert.Equal((row.GroupId, row.Day), (bonus.GroupId, bonus.Day));
                var (gem, coin, learning, token) = (userData.UserGem, _userService.GetCurrentCoin(), userData.UserLearning, userData.UserToken);
                // A MaxCoin reward is one percent of the player's max coin, limited by
                // MailCoinCap. For example, a max coin of 500000 gives 5000 unless the cap is
                // lower.
                var maxCoin = Math.Min(_userService.GetPlayerMaxCoin() / 100, _userService.GeneralConfig.MailCoinCap);

                var result = _userService.ClaimDailyBonus(bonus);

                Assert.True(result.Success);
                // Once a bonus is claimed, nothing more can be claimed on the same day.
                Assert.Null(_userService.GetNextClaimableDailyBonus());
                switch (bonus.RewardType)
                {
                    case "Gem":
                        Assert.Equal(gem + bonus.RewardAmount, userData.UserGem);
                        break;
                    case "MaxCoin":
                        Assert.Equal(coin + maxCoin, _userService.GetCurrentCoin());
                        break;
                    case "Learning":
                        Assert.Equal(learning + bonus.RewardAmount, userData.UserLearning);
                        break;
                    case "Token":
                        Assert.Equal(token + bonus.RewardAmount, userData.UserToken);
                        break;
                    case "Trader":
                        Assert.True(_userService.GetUserTraderByTraderId(bonus.RewardId).IsOwned);
                        break;
                    case "PlayCustom":
                        // For PlayCustom, the owned item is looked up by the result's RewardId,
                        // not the bonus's.
                        Assert.True(_userService.GetUserPlayerCustom(result.RewardId).IsOwned());
                        break;
                }
                day += 24 * 3600;
            }
        }

        [Fact]
        public void MailCoinIsClampedAndEachServerRewardIsPaidInItsCurrency()
        {
            var coinDrop = _userService.MailList.First(x => x.MailType == "CoinDrop");
            // A save with little coin is raised to the minimum mail coin value; after earning
            // 100000000000 coin, the reward is limited to the cap.
            Assert.Equal(_userService.GeneralConfig.MailCoinMinValue, _userService.GetMailCoinReward(coinDrop));
            _userService.EarnCoin(100000000000);
            Assert.Equal(_userService.GeneralConfig.MailCoinCap, _userService.GetMailCoinReward(coinDrop));

            var userData = _userService.UserData;
            bool owned;
            int duplicateGem;
            var before = (userData.UserGem, userData.UserToken, userData.UserLearning, _userService.UserStats.Paid);
            // Each reward is worth 3. Both gem and gem_no_ads add gems, for 6 in all, and
            // gem_no_ads also sets the Paid stat.
            foreach (var type in new[] { "gem", "token", "learning", "gem_no_ads" })
                _userService.GainRewardFomrMail(new MailRewardInfo { RewardType = type, RewardValue = 3 }, out owned, out duplicateGem);
            Assert.Equal((before.UserGem + 6, before.UserToken + 3, before.UserLearning + 3, true), (userData.UserGem, userData.UserToken, userData.UserLearning, _userService.UserStats.Paid));

            var trader = new MailRewardInfo { RewardType = "trader", RewardValue = 105 };
            _userService.GainRewardFomrMail(trader, out owned, out duplicateGem);
            // The first trader mail grants trader 105 with no duplicate payout.
            Assert.Equal((false, 0), (owned, duplicateGem));
            Assert.True(_userService.GetUserTraderByTraderId(105).IsOwned);
            _userService.GainRewardFomrMail(trader, out owned, out duplicateGem);
            // A second mail for the same trader reports it as owned and pays
            // TokenGachaDuplicateGem instead.
            Assert.Equal((true, _userService.GeneralConfig.TokenGachaDuplicateGem), (owned, duplicateGem));
        }

        [Fact]
        public void TheMailmanBringsTheAdGemMailFirstNoAdMailWithAdsOffAndABuffMailGivesABuff()
        {
            var userMail = _userService.GetUserMail();
            _userService.UpdateAdsEnabled(true);
            _userService.UserData.AdsGemRemainTime = 0;
            // With ads on and the ad gem timer at 0, the next presented mail is one that asks to
            // watch an ad, and the ad timer restarts at its cooldown.
            _userService.UpdateMailAction("Present");
            Assert.True(userMail.Mail.WatchAds);
            Assert.Equal(_userService.GeneralConfig.AdsGemCooldownTime, _userService.UserData.AdsGemRemainTime);

            _userService.UpdateAdsEnabled(false);
            // With ads off, twenty reject-and-present cycles never bring a mail that asks to watch
            // an ad.
            for (var i = 0; i < 20; i++)
            {
                _userService.RejectUserMail();
                // A rejected mail goes to Cooldown for MailCooldownTime, with its mail id cleared
                // to 0.
                Assert.Equal(("Cooldown", _userService.GeneralConfig.MailCooldownTime, 0), (userMail.ActionType, userMail.ActionRemainTime, userMail.MailId));
                _userService.UpdateMailAction("Present");
                Assert.Equal("Present", userMail.ActionType);
                Assert.False(userMail.Mail.WatchAds);
            }

            var buffMail = _userService.MailList.First(x => x.Duration > 0);
            (userMail.Mail, userMail.MailId) = (buffMail, buffMail.MailId);
            _userService.ActiveUserMail();
            // Activating it adds a buff under the mail's MailType and puts the mailman into
            // Cooldown.
            Assert.True(_userService.IsUserBuffExist(buffMail.MailType));
            Assert.Equal("Cooldown", userMail.ActionType);
        }

        [Fact]
        public void NewsIsQueuedOnceInARowShownInTurnAndAForcedNewsShowsAtOnce()
        {
            var userData = _userService.UserData;
            _userService.ClearCurrentNewsRecord();
            // Both the current record and the queue are emptied, so the counts below start from
            // nothing.
            _userService.NewsRecordQueue.Clear();
            _userService.PushNews("NoEffect");
            _userService.PushNews("NoEffect");
            _userService.PushNews("EarnNormalTrader");
            // Pushing the same type twice in a row queues it once, so the three pushes leave two
            // entries.
            Assert.Equal(2, _userService.NewsRecordQueue.Count);

            _userService.AssignCurrentNewsRecord();
            // The first call shows NoEffect and starts the news cooldown. The second call, made
            // during the cooldown, changes nothing.
            _userService.AssignCurrentNewsRecord();
            Assert.Equal("NoEffect", userData.CurrentNewsRecord.News.NewsType);
            Assert.Equal(_userService.GeneralConfig.NewsCooldownTime, userData.NewsRemainTime);
            // The timer is set to 0 so the check below can show that the forced news restarts it.
            userData.NewsRemainTime = 0;
            // Forced news replaces the current record at once, without going through the queue.
            _userService.PushNews("StartGame", true);
            Assert.Equal("StartGame", userData.CurrentNewsRecord.News.NewsType);
            Assert.Equal(_userService.GeneralConfig.NewsCooldownTime, userData.NewsRemainTime);

            _userService.ClearCurrentNewsRecord();
            _userService.AssignCurrentNewsRecord();
            // The item left in the queue is still shown in turn after the forced news.
            Assert.Equal("EarnNormalTrader", userData.CurrentNewsRecord.News.NewsType);
        }
    }
}
