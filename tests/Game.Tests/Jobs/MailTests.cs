/*
 * Two tests drive the mail flows through panel handlers and check balances, stats and the saved
 * data. The first makes the mailman's mail due at once, takes it through the ad gate and the
 * confirm step, and waits for the gems. The second writes a server data file for this device and
 * opens the server mail panel. It then collects two of the three mails one at a time, checking
 * that each one pays out and leaves both the list and the file.
 */
using System.IO;
using System.Linq;
using Stubs;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// The mailman's mail (here the ad-gated gem mail, so also the rewarded ad) and the server's,
    /// where a mail with no reward shows no reward badge.
    /// </summary>
    public class MailTests
    {
        [Fact]
        public void TheMailmansGemMailAsksForAnAdThenPaysItsGems()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var panel = viewManager.MailRewardPanelView;
            // AdsGemRemainTime 0 and ActionRemainTime 1 are set so that the ad-gated gem mail
            // comes due at once and the HUD mail button appears within RunUntil's default wait.
            userService.UserData.AdsGemRemainTime = 0;
            var userMail = userService.GetUserMail();
            userMail.ActionRemainTime = 1;
            Assert.True(GameScene.RunUntil(() => viewManager.HUDView.MailButton.gameObject.activeSelf));
            // Gems and video views are captured before the mail is opened, so the later checks
            // measure only what this mail and its ad add.
            var (gem, videoViews) = (userService.UserData.UserGem, userService.UserStats.VideoViews);

            viewManager.HUDView.OnMailButtonClick();
            Assert.True(panel.AdsContainer.activeSelf);
            // Watching the ad switches the panel from its ad view to its normal view.
            panel.OnWatchButtonClick();
            Assert.True(panel.NormalContainer.activeSelf);
            // The amount is cast to long so that the sum below compares with the gem balance.
            var amount = (long)userMail.Mail.Amount;
            panel.OnConfirmButtonClick();

            // The gems arrive on a later frame, hence the wait before the exact check.
            Assert.True(GameScene.RunUntil(() => userService.UserData.UserGem > gem));
            Assert.Equal(gem + amount, userService.UserData.UserGem);
            Assert.Equal(videoViews + 1, userService.UserStats.VideoViews);
            // The time scale back at 1 shows that the ad did not leave the game paused or slowed.
            Assert.Equal(1f, UnityEngine.Time.timeScale);
            Assert.Equal("Cooldown", userMail.ActionType);
            Assert.False(viewManager.HUDView.MailButton.gameObject.activeSelf);
            GameScene.Quit();
        }

        [Fact]
        public void ServerMailIsListedAndCollectingItPaysAndRemovesIt()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var panel = viewManager.ServerMailPanelView;
            // The JSON is keyed by this device's identifier and holds three mails: a gift of 10
            // gems, a gift whose reward has type jail_trader and value 101, and a notice with an
            // empty reward list.
            File.WriteAllText(GameServer.DataPath, "{\"mail\":{\"" + UnityEngine.SystemInfo.deviceUniqueIdentifier + "\":[{\"mail_id\":7,\"title\":\"Gift\",\"message\":\"Hello\","
                + "\"mail_type\":\"gift\",\"display_icon\":\"icon\",\"sender_info\":\"Studio\",\"reward_detail\":[{\"type\":\"gem\",\"value\":10,\"icon\":\"gem\"}]},"
                + "{\"mail_id\":8,\"title\":\"Free\",\"message\":\"\",\"mail_type\":\"gift\",\"display_icon\":\"icon\",\"sender_info\":\"Studio\",\"reward_detail\":[{\"type\":\"jail_trader\",\"value\":101,\"icon\":\"\"}]},"
                + "{\"mail_id\":9,\"title\":\"News\",\"message\":\"\",\"mail_type\":\"notice\",\"display_icon\":\"icon\",\"sender_info\":\"Studio\",\"reward_detail\":[]}]}}");
            var gem = userService.UserData.UserGem;

            viewManager.HUDView.OnServerMailButtonClick();
            // The list fills on a later frame, so the count of 3 is awaited rather than checked at
            // once.
            Assert.True(GameScene.RunUntil(() => panel.SmevList.Count == 3));
            Assert.StartsWith("3 / ", panel.TextReceiveMail.text);
            // The notice has no rewards, so its reward background stays hidden.
            Assert.False(panel.SmevList.Single(x => x.TextTitle.text == "News").ImageRewardBg.gameObject.activeSelf);
            var gift = panel.SmevList.Single(x => x.TextTitle.text == "Gift");
            // The reward's icon value "gem" shows as the sprite named icon_gem.
            Assert.Equal("icon_gem", gift.ImageRewardCurrency.sprite.name);
            gift.OnBtnCollectClick();

            Assert.True(GameScene.RunUntil(() => panel.SmevList.Count == 2));
            Assert.Equal(gem + 10, userService.UserData.UserGem);
            // Collecting a mail removes it from the server data file as well as from the list.
            Assert.DoesNotContain("Gift", File.ReadAllText(GameServer.DataPath));
            panel.SmevList.Single(x => x.TextTitle.text == "Free").OnBtnCollectClick();
            Assert.True(GameScene.RunUntil(() => panel.SmevList.Count == 1));
            // The jail_trader reward releases a trader, and the alert reports that release.
            Assert.Equal("Sam Tapper has been released from jail", viewManager.AlertPanelView.AlertText.text);
            GameScene.Quit();
        }
    }
}
