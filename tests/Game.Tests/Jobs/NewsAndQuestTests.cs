/*
 * Plays a save past the first-run setup through its views: the news ticker and news menu, then the
 * first quest from its tasks to its reward. Each test boots through GameScene.BootPlayed and ends
 * with GameScene.Quit.
 */
using System.Linq;
using TTB.Business;
using Xunit;

namespace Game.Tests.Jobs
{
    public class NewsAndQuestTests
    {
        [Fact]
        public void TheTickerShowsTheNextNewsAndTheNewsMenuListsTheMapsNewsNewestFirst()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var userData = userService.UserData;
            userService.ClearCurrentNewsRecord();
            viewManager.HUDView.HeadlineText.text = "";
            // With no current record, a blank headline and one unit of remaining time, a new
            // record appears within a few frames.
            userData.NewsRemainTime = 1;

            Assert.True(GameScene.RunUntil(() => userData.CurrentNewsRecord != null));
            Assert.NotEqual("", viewManager.HUDView.HeadlineText.text);

            viewManager.HUDView.OnNewsButtonClick();
            var shown = viewManager.NewsMenuPanelView.List.Select(x => x.UserNewsRecord).ToList();
            Assert.Contains(userData.CurrentNewsRecord, shown);
            // The menu shows the user's records whose news belongs to the current world map,
            // newest PublishGameTime first.
            Assert.Equal(userService.UserNewsRecordList.Where(x => x.News != null && userService.IsCorrectWorldMapNew(x.News)).OrderByDescending(x => x.PublishGameTime), shown);

            // An index forecast reads green when it sees the index at or above its price then, else red.
            userService.PushNews("IndexTrading", true);
            // The pushed forecast becomes the current record and stores the chart's current index
            // as CurrentIndexPrice.
            var forecast = userData.CurrentNewsRecord;
            Assert.Equal(userService.GetUserIndexChart().ChartIndexCurrent, forecast.CurrentIndexPrice);
            // One below the current price, so the headline must read red.
            forecast.IndexPrice = forecast.CurrentIndexPrice - 1;
            // Clearing and then forcing the same record back rebuilds the headline from the
            // changed IndexPrice.
            userService.ClearCurrentNewsRecord();
            userService.ForceAssignCurrentNewsRecord(forecast);
            Assert.StartsWith("<color=#f63f2b>", viewManager.HUDView.HeadlineText.text);
            forecast.IndexPrice = forecast.CurrentIndexPrice;
            userService.ClearCurrentNewsRecord();
            userService.ForceAssignCurrentNewsRecord(forecast);
            Assert.StartsWith("<color=lime>", viewManager.HUDView.HeadlineText.text);
            GameScene.Quit();
        }

        [Fact]
        public void TheQuestPanelShowsTheTasksAndAFinishedQuestPaysItsRewardThenTheNextStarts()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var panel = viewManager.QuestPanelView;
            // Enough coin for the trader hire and the gacha press below.
            userService.EarnCoin(1000000);

            viewManager.HUDView.OnBtnQuestClick();
            var quest = userService.GetCurrentQuest(false);
            Assert.Equal(1, quest.QuestId);
            // Quest 1 shows its two tasks.
            Assert.Equal(2, panel.TevList.Count);
            Assert.Equal(QuestState.Started, quest.QuestState);

            // Hiring a trader through the menus and pressing the gacha coin button meet the first
            // task.
            viewManager.MenuButtonView.OnTraderButtonClick();
            viewManager.TraderMenuPanelView.OnHireTraderButtonClick();
            viewManager.TraderCollectionPanelView.OnGetchaCoinButtonClick();
            // The visiting investor's challenge, a job of its own, reports its win so.
            userService.TaskFullfill(TaskId.GetInvestor, 1);
            Assert.Equal(QuestState.Finished, quest.QuestState);

            viewManager.HUDView.OnBtnQuestClick();
            var coin = userService.GetCurrentCoin();
            panel.OnBtnCollectClick();
            // Collecting pays 1000 coin, marks the quest Rewarded and makes quest 2 the current
            // one.
            Assert.Equal(coin + 1000, userService.GetCurrentCoin());
            Assert.Equal(QuestState.Rewarded, quest.QuestState);
            Assert.Equal(2, userService.GetCurrentQuest().QuestId);
            GameScene.Quit();
        }
    }
}
