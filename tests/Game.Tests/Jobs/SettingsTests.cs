/*
 * The first test goes through the settings panel in one session. It checks the default volumes
 * with no stored preference, turns sound off, switches to Simplified Chinese, and reads the follow
 * and mail links from console output. It then uploads a cloud save, makes changes, and restores,
 * expecting the uploaded state back. The second test presses Escape repeatedly and checks that it
 * closes panels from the top down to the daily bonus, then opens and closes the quit panel, and
 * that Yes ends the run.
 */
using System;
using System.IO;
using Melsatra;
using Player;
using TTB.Managers;
using TTB.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs
{
    /// <summary>
    /// Settings: the volumes, the language, the links, the cloud backup and restore, and the Back
    /// key down to the quit panel.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void SettingsKeepTheSoundOnAtFirstSwitchTheLanguageOpenLinksAndRestoreTheCloudBackup()
        {
            var viewManager = GameScene.BootPlayed();
            var userService = viewManager.UserService;
            var panel = viewManager.SettingPanelView;
            // The SoundManager comes from the SC container and is resolved again after the
            // restore.
            var sound = SC.Resolve<SoundManager>();
            // With no stored sound_volume key, both volumes must be at their default of 1.
            Assert.False(PlayerPrefs.HasKey("sound_volume"));

            viewManager.HUDView.OnSettingButtonClick();
            Assert.Equal((1f, 1f), (sound.MusicVolume, sound.SoundVolume));
            panel.OnSoundButtonClick();
            Assert.Equal(0f, sound.SoundVolume);
            Assert.True(panel.SoundOff.activeSelf);

            // The English label is kept so the language switch can be seen as a change in text.
            var english = panel.SoundText.text;
            panel.OnLanguageButtonClick();
            panel.OnBtnChineseCNClick();
            Assert.NotEqual(english, panel.SoundText.text);
            Assert.Equal(userService.GetTranslatedNewMessage("UI_Setting_Sound") + ": " + userService.GetTranslatedNewMessage("UI_Setting_off"), panel.SoundText.text);
            Assert.False(panel.SoundText.text.StartsWith("Sound"));

            var log = new StringWriter();
            var stdout = Console.Out;
            // Console output is redirected around the two link buttons and restored right after,
            // so the addresses they open can be read from the log.
            Console.SetOut(log);
            panel.OnFollowUsButtonClick();
            panel.OnMailButtonClick();
            Console.SetOut(stdout);
            Assert.Contains("Application.OpenURL: https://", log.ToString());
            Assert.Contains("Application.OpenURL: mailto:", log.ToString());

            var coin = userService.GetCurrentCoin();
            panel.OnCloudSaveButtonClick();
            // The upload comes before the coin grant and the switch back to English, so a working
            // restore must bring back the earlier coins and Chinese.
            panel.OnBtnCloudUploadClick();
            Assert.True(viewManager.AlertPanelView.gameObject.activeSelf);
            userService.EarnCoin(5000);
            panel.OnLanguageButtonClick();
            panel.OnBtnEnglishClick();
            // An hour into the game: the restored game's clock starts afresh all the same.
            GameTime.Calculate(3600, DateTime.Now, DateTime.Now);

            panel.OnCloudBackupButtonClick();

            UserService restored = null;
            // The restore brings in a new UserService. The wait ends once the container gives an
            // instance other than the old one whose UI has finished loading, within 10.
            Assert.True(GameScene.RunUntil(() => SC.TryResolve(out restored) && restored != userService && restored.UserData.LoadUIFinish, 10f));
            Assert.Equal(coin, restored.GetCurrentCoin());
            var news = restored.UserData.NewsRemainTime;
            // The news timer moving shows that the restored game's clock is running.
            Assert.True(GameScene.RunUntil(() => restored.UserData.NewsRemainTime != news, 3));
            Assert.Equal(TTB.Business.Translation.Language.zhcn, restored.GetLang());
            sound = SC.Resolve<SoundManager>();
            // The sound turned off before the upload stays off, and the music stays at 1.
            Assert.Equal((1f, 0f), (sound.MusicVolume, sound.SoundVolume));
            GameScene.Quit();
        }

        [Fact]
        public void BackClosesTheTopmostPanelFirstThenOpensAndClosesTheQuitPanelWhoseYesQuits()
        {
            var viewManager = GameScene.BootPlayed();
            var settings = viewManager.SettingPanelView;
            var quit = viewManager.QuitGamePanelView;
            var dailyBonus = viewManager.DailyBonusPanelView;
            // The daily bonus panel is open at boot and sits at the bottom of the panel stack.
            Assert.True(dailyBonus.gameObject.activeSelf);
            viewManager.HUDView.OnSettingButtonClick();
            viewManager.HUDView.OnAchievementButtonClick();

            // The achievement panel, opened last, is the first to close.
            Runner.Execute("key Escape");
            Assert.False(viewManager.AchievementMenuPanelView.gameObject.activeSelf);
            Assert.True(settings.gameObject.activeSelf);
            Runner.Execute("key Escape");
            Assert.False(settings.gameObject.activeSelf);
            Assert.True(dailyBonus.gameObject.activeSelf);
            Runner.Execute("key Escape");
            Assert.False(dailyBonus.gameObject.activeSelf);
            // The third Escape closes the daily bonus without opening the quit panel yet.
            Assert.False(quit.gameObject.activeSelf);

            Runner.Execute("key Escape");
            Assert.True(quit.gameObject.activeSelf);
            Runner.Execute("key Escape");
            Assert.False(quit.gameObject.activeSelf);

            // Escape opens the quit panel once more; Yes ends the run, which is seen after running
            // for 0.1.
            Runner.Execute("key Escape");
            quit.OnYesButtonClick();
            Runner.RunFor(0.1f);
            Assert.True(Runner.Quitted);
        }
    }
}
