using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Rules
{
    /// <summary>
    /// Hiring prices, investments' lot limits and results, quests and tutorials.
    /// </summary>
    public class ProgressRulesTests : RulesTest
    {
        [Fact]
        public void TheCoinHirePriceRisesWithEachNewTraderButNotWithADuplicate()
        {
            var prices = TTB.Models.TraderGetchaConfigDao.GetAll().Where(x => x.WorldMapId == _userService.GetCurrentWorldMapId()).OrderBy(x => x.CoinGetchaCount).Select(x => x.TraderGetchaCoin).ToList();
            _userService.EarnCoin(prices.Sum() * 3);
            var counted = 0;
            for (var i = 0; i < 6; i++)
            {
                Assert.Equal(prices[System.Math.Min(counted, prices.Count - 1)], _userService.GetCurrentTraderGetchaConfig().TraderGetchaCoin);
                var owned = _userService.OwnedTraderCount;
                HireFirstTrader();
                counted += _userService.OwnedTraderCount - owned;
            }
        }

        [Fact]
        public void APlayerInvestmentStopsAtItsMaxLotAndAveragesItsBuyPrice()
        {
            _userService.EarnCoin(100000000);
            var investment = _userService.UserPlayerInvestmentList.First(x => x.Unlocked && x.PlayerInvestment.WorldMapId == _userService.GetCurrentWorldMapId());
            var max = _userService.GetMaxLot(investment.PlayerInvestment);
            var first = investment.CurrentPrice;
            _userService.BuyPlayerInvestment(investment);
            investment.CurrentPrice = first + 2;
            _userService.BuyPlayerInvestment(investment);
            Assert.Equal(first + 1, investment.BuyPrice, 3);

            var coin = _userService.GetCurrentCoin();
            _userService.BuyPlayerInvestment(investment, max);
            Assert.Equal(max, investment.LotCount);
            Assert.Equal(coin - (long)(investment.CurrentPrice * investment.PlayerInvestment.Lot * (max - 2)), _userService.GetCurrentCoin());
        }

        [Fact]
        public void AnIndexOfferTakesLotsOfOneSideUpToItsMaxAndALostResultPaysNothing()
        {
            _userService.EarnCoin(100000000);
            var company = _userService.UserIndexCompanyList.OrderBy(x => x.IndexCompany.Sequence).First();
            _userService.UnlockIndexCompany(company);
            Assert.True(_userService.CanBuyLot(company, "High"));
            for (var lots = 0; lots < _userService.GetMaxLot(company); lots++)
            {
                Assert.True(_userService.CanBuyLot(company, "High"));
                Assert.False(lots > 0 && _userService.CanBuyLot(company, "Low"));
                _userService.BuyIndexCompanyOffer(company, "High", 1, 100);
            }
            Assert.False(_userService.CanBuyLot(company, "High"));

            company.ResultIndexPrice = company.CurrentIndexRecommendation.TargetIndexPrice - 1;
            var coin = _userService.GetCurrentCoin();
            _userService.ClaimIndexCompanyOfferResult(company);
            Assert.Equal(coin, _userService.GetCurrentCoin());
            Assert.Equal((0, "Cooldown"), (company.OwnedLots, company.State));
            Assert.False(_userService.CanBuyLot(company, "High"));
        }

        [Fact]
        public void OnlyTheCurrentFinishedQuestPaysOnceAndAnotherQuestFollows()
        {
            var quest = _userService.GetCurrentQuest();
            bool owned;
            int duplicateGem;
            Assert.False(_userService.GetQuestReward(quest.QuestId, out owned, out duplicateGem));
            foreach (var task in quest.AllUserTask.ToList())
                _userService.TaskFullfill((TaskId)task.TaskId, task.TypeId1, task.FinalReachAmount);
            Assert.Equal(QuestState.Finished, quest.QuestState);
            var coin = _userService.GetCurrentCoin();

            Assert.True(_userService.GetQuestReward(quest.QuestId, out owned, out duplicateGem));
            Assert.False(_userService.GetQuestReward(quest.QuestId, out owned, out duplicateGem));
            Assert.Equal(coin + (long)quest.Quest.RewardAmount, _userService.GetCurrentCoin());
            Assert.NotEqual(quest.QuestId, _userService.GetCurrentQuest().QuestId);
        }

        [Fact]
        public void ATutorialStartsOnlyAfterTheOneItRequiresAndItsFinishStartsTheNext()
        {
            Assert.False(_userService.CheckStartTutorial("CoinTapDialog"));
            _userService.CheckFinishTutorial("IntroDialog");
            Assert.False(_userService.IsTutorialFinished("IntroDialog"));

            Assert.True(_userService.CheckStartTutorial("IntroDialog"));
            Assert.False(_userService.CheckStartTutorial("IntroDialog"));
            _userService.CheckFinishTutorial("IntroDialog");
            Assert.True(_userService.IsTutorialFinished("IntroDialog"));
            Assert.True(_userService.IsTutorialStarted("CoinTapDialog"));
            Assert.True(_userService.IsAnyTutorialActive());
        }
    }
}
