using System;
using System.Linq;
using Melsatra.MailService;
using TTB.Business;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// The offline vault, the tap bars, the daily bonus cycle and the mail rewards.
    /// </summary>
    public class TimeAndRewardRulesTests : RulesTest
    {
        [Fact]
        public void TheOfflineVaultFillsOnlyAfterFiveMinutesAwayAndStopsAtItsCap()
        {
            HireFirstTrader();
            _userService.EarnCoin(1000);
            Melsatra.GameTime.TimeScale = 1;
            var map = _userService.GetUserWorldMap(0);
            var cap = map.PlayerMaxCoin * _userService.GeneralConfig.OfflineVaultCapPercentage * 0.01f * _userService.GetTraderOfflineBuff(map.WorldMapId);
            var perSecond = _userService.GetTotalTraderEarnCoinPerSecond(false);
            var now = DateTime.Now;

            _userService.ResumeUpdateGameTime(now.AddSeconds(-299), now, true);
            Assert.Equal(0, map.OfflineCoin);
            _userService.ResumeUpdateGameTime(now.AddSeconds(-300), now, true);
            Assert.Equal((long)Math.Min(cap, perSecond * 300), map.OfflineCoin);
            _userService.ResumeUpdateGameTime(now.AddHours(-10), now, true);
            Assert.Equal((long)cap, map.OfflineCoin);
            _userService.CollectOfflineVaultCoin();
            Assert.Equal(0, map.OfflineCoin);
        }

        [Fact]
        public void ATapBarPaysItsSequencesRewardAtItsTargetAndTheLastSequenceRepeats()
        {
            var userData = _userService.UserData;
            var sequences = TTB.Models.TapSequenceDao.GetAll().OrderBy(x => x.Sequence).ToList();
            userData.RewardGemSeq = sequences[0].Sequence;
            for (var round = 0; round <= sequences.Count; round++)
            {
                var sequence = sequences[Math.Min(round, sequences.Count - 1)];
                _userService.ResetGemTapCount();
                Assert.InRange(userData.RewardGemTapCount, sequence.GemMinTapCount, sequence.GemMaxTapCount);
                _userService.UserPlayer.TriggerPopGem = 0;
                while (userData.CurrentGemTapCount < userData.RewardGemTapCount - 1)
                    _userService.UpdateGemTapCount();
                Assert.Equal(0, _userService.UserPlayer.TriggerPopGem);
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
            foreach (var row in rows.Concat(rows.Take(1)))
            {
                _userService.InitDailyBonusTimestamp(day);
                var bonus = _userService.GetNextClaimableDailyBonus();
                Assert.Equal((row.GroupId, row.Day), (bonus.GroupId, bonus.Day));
                var (gem, coin, learning, token) = (userData.UserGem, _userService.GetCurrentCoin(), userData.UserLearning, userData.UserToken);
                var maxCoin = Math.Min(_userService.GetPlayerMaxCoin() / 100, _userService.GeneralConfig.MailCoinCap);

                var result = _userService.ClaimDailyBonus(bonus);

                Assert.True(result.Success);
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
            Assert.Equal(_userService.GeneralConfig.MailCoinMinValue, _userService.GetMailCoinReward(coinDrop));
            _userService.EarnCoin(100000000000);
            Assert.Equal(_userService.GeneralConfig.MailCoinCap, _userService.GetMailCoinReward(coinDrop));

            var userData = _userService.UserData;
            bool owned;
            int duplicateGem;
            var before = (userData.UserGem, userData.UserToken, userData.UserLearning, _userService.UserStats.Paid);
            foreach (var type in new[] { "gem", "token", "learning", "gem_no_ads" })
                _userService.GainRewardFomrMail(new MailRewardInfo { RewardType = type, RewardValue = 3 }, out owned, out duplicateGem);
            Assert.Equal((before.UserGem + 6, before.UserToken + 3, before.UserLearning + 3, true), (userData.UserGem, userData.UserToken, userData.UserLearning, _userService.UserStats.Paid));

            var trader = new MailRewardInfo { RewardType = "trader", RewardValue = 105 };
            _userService.GainRewardFomrMail(trader, out owned, out duplicateGem);
            Assert.Equal((false, 0), (owned, duplicateGem));
            Assert.True(_userService.GetUserTraderByTraderId(105).IsOwned);
            _userService.GainRewardFomrMail(trader, out owned, out duplicateGem);
            Assert.Equal((true, _userService.GeneralConfig.TokenGachaDuplicateGem), (owned, duplicateGem));
        }
    }
}
