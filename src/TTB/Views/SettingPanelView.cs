/*
 * Drives the settings panel: audio and notification toggles, language choice, cloud save and
 * restore, social links, support mail, and a set of cheat and debug buttons. Init must run before
 * the panel is used, since it loads the saved volumes and notification flag into private fields
 * and sets which buttons are visible. Every toggle changes a field, writes it to PlayerPrefs and
 * then refreshes its label through the matching Update method. Most game actions go through
 * UserService, data-access objects and ViewManager, while the store, social, cloud and database
 * services are resolved on first use and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Melsatra;
using Melsatra.Data;
using Melsatra.FacebookService;
using Melsatra.iCloudService;
using TTB.Business;
using TTB.Models;
using TTB.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RectTransform = UnityEngine.RectTransform;
using TTBSQLiteDatabaseService = Melsatra.Data.TTBSQLiteDatabaseService;

namespace TTB.Views
{
	/// <summary>
	/// Music and sound each step through four levels (0, 0.35, 0.7, 1); notifications are a
	/// two-state flag stored as the float 1 or 0.
	/// </summary>
	public class SettingPanelView : BasePanelView
	{
        public Text MusicText;
        public Text SoundText;
        public Text NotificationText;

        public GameObject MusicOff;
        public GameObject SoundOff;
        public GameObject NotificationOff;

        public Button LeaderboardButton;
        public Button CloudSaveButton;
        public Button RestoreButton;

        public Button ShowDailyBonusButton;
        
        public GameObject ContentLanguage;
        public Button BtnEnglish;
        public Button BtnChineseTW;
        public Button BtnChineseCN;
        public Button BtnJapan;
        public Image ImageBtnJp;

        public GameObject ContentCloudSave;
        public GameObject UploadContainer;
        public GameObject FailContainer;
        public Text TextCloudDescription;
        
        public GameObject ContentOtherGame;
        public Button OtherGamesButton;

        public Button UnlockAllButton;
        public Button EarnCurrencyButton;
		public Button ResetCurrencyButton;
		public Button ResetButton;
        public Button ResetFacebookShareButton;
        public Button FacebookAppInviteButton;
        public Button ResetMarginalTradeFlagButton;
	    public Button TestTutorialButton;
	    public Button TestWhatsNewButton;
	    public Button InvestorNowButton;
	    public Button GetNextDailyBonusButton;
        public Text ResetText;
        public Button RemoveBuffButton;
        public Button ClearAllPlayerPrefButton;
        public Button UnlockAllExceptEventButton;
        public Button CheatBuyStarterPackOneButton;
        public Button CheatBuyStarterPackTwoButton;
        public Button SimulateIndexChartButton;

	    public Button CheatPoliceButton;
        public Button CheatAdColonyConfig;
        public Button CheatAdColonyRequest;
        public Button CheatAdColonyPlay;
        public Button ResetQuest;
        public Button FinishQuest;

        /// <summary>
        /// Current music level, one of 0, 0.35, 0.7 or 1 when set by this panel; it is mirrored to
        /// PlayerPrefs and SoundManager by UpdateMusicVolume.
        /// </summary>
        private float _musicVolume;
        private float _soundVolume;
        private bool _notificationEnabled;
        /// <summary>
        /// Counts reset clicks: 0 means the next click only asks for confirmation, and any higher
        /// value means the next click resets the game.
        /// </summary>
        private int _resetCount;
        private TTB.Services.SocialService _socialService;
		private FacebookService _FacebookService;
        private TTBSQLiteDatabaseService _dbService;
        /// <summary>
        /// Position in the reflected field list of TTB.Business.Tutorial that the next test click
        /// will try; it wraps back to 0.
        /// </summary>
        private int _testTutorialIndex;

        /// <summary>
        /// Language that is currently selected, which is also the one whose button is hidden in the
        /// language popup.
        /// </summary>
        private TTB.Business.Translation.Language _prevLang;

        public void Init()
        {
            // Closes the cloud-save popup and both of its inner containers, so the panel always
            // opens without it.
            OnBtnCloudFailClick();

            _resetCount = 0;

            // On a first run music and sound start at SoundManager's default, full volume 1;
            // notifications start off, as GetFloat returns 0 for the missing key.
            _musicVolume = PlayerPrefs.GetFloat("music_volume", 1f);
            _soundVolume = PlayerPrefs.GetFloat("sound_volume", 1f);
            _notificationEnabled = PlayerPrefs.GetFloat("notification_enabled") == 1;

            // Each Update call both applies the loaded value and draws its label, so the label,
            // the off icon and SoundManager all agree with the stored settings.
            UpdateNotification();
            UpdateMusicVolume();
            UpdateSoundVolume();
            UpdateSocial();
            InvokeCommitDatabase();

            // Every debug button here is shown only when the current application details enable
            // cheats.
            UnlockAllButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            EarnCurrencyButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            ResetCurrencyButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            ResetButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            ResetFacebookShareButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            FacebookAppInviteButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            ResetMarginalTradeFlagButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            TestTutorialButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            TestWhatsNewButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            InvestorNowButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            GetNextDailyBonusButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            RemoveBuffButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            ClearAllPlayerPrefButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            UnlockAllExceptEventButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            CheatBuyStarterPackOneButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            CheatBuyStarterPackTwoButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            CheatAdColonyConfig.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            CheatAdColonyRequest.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            CheatAdColonyPlay.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            // The chart simulation button is hidden whether or not cheats are on.
            SimulateIndexChartButton.gameObject.SetActive(false);
		    CheatPoliceButton.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            
            LeaderboardButton.gameObject.SetActive(true);

            ResetQuest.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);
            FinishQuest.gameObject.SetActive(TTBApplicationDetails.CurrentDetails.EnableCheat);

            // Closes the language and other-games popups in case they were left open the last time
            // the panel was shown.
            ContentLanguage.SetActive(false);
            ContentOtherGame.SetActive(false);
            UpdateTranslateText();
            
            // Cloud save and restore buttons are hidden every time, after any other setup has run.
            CloudSaveButton.gameObject.SetActive(false);
            RestoreButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resolved via SC.Resolve on first access and cached in _socialService, so later calls
        /// reuse the same instance.
        /// </summary>
        private SocialService SocialService
        {
            get
            {
                if (_socialService == null)
                {
                    _socialService = Melsatra.SC.Resolve<SocialService>();
                }
                return _socialService;
            }
        }

		/// <summary>
		/// Same lazy pattern as SocialService: resolved on the first get and cached in
		/// _FacebookService.
		/// </summary>
		protected FacebookService FacebookService
		{
			get
			{
				if (_FacebookService == null)
				{
					_FacebookService = Melsatra.SC.Resolve<FacebookService>();
				}
				return _FacebookService;
			}
		}

		/// <summary>
		/// Re-reads every translated label after the language changes. ResetText goes back to the
		/// normal reset label, but _resetCount is kept, so a reset armed before the switch still
		/// fires on the next click.
		/// </summary>
		public override void UpdateTranslateText()
        {
            base.UpdateTranslateText();

            ResetText.text = UserService.GetTranslatedNewMessage("UI_Setting_ResetGame");
            UpdateNotification();
            UpdateMusicText();
            UpdateSoundText();
        }

        public void UpdateNotification()
        {
            NotificationOff.SetActive(!_notificationEnabled);
            // Produces "Notification:On" or "Notification:Off" in the current language, with no
            // space after the colon, unlike the music and sound labels.
            NotificationText.text = string.Format("{0}:{1}", UserService.GetTranslatedNewMessage("UI_Setting_Notification"), _notificationEnabled ? UserService.GetTranslatedNewMessage("UI_Setting_on") : UserService.GetTranslatedNewMessage("UI_Setting_off"));
        }

        public void UpdateMusicVolume()
        {
            // Writes the level to PlayerPrefs, so the value survives a restart and Init reads it
            // back on the next launch.
            PlayerPrefs.SetFloat("music_volume", _musicVolume);
            SoundManager.MusicVolume = _musicVolume;
            // The off icon shows only at level 0; the three other levels keep it hidden.
            MusicOff.SetActive(_musicVolume == 0);
            UpdateMusicText();
        }

        /// <summary>
        /// Maps the four known levels to the translated words off, low, medium or high. Any other
        /// stored value leaves the previous text in place.
        /// </summary>
        private void UpdateMusicText()
        {
            var title = UserService.GetTranslatedNewMessage("UI_Setting_Music");
            if (_musicVolume == 0)
            {
                MusicText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_off"));
            }
            else if (_musicVolume == 0.35f)
            {
                MusicText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_low"));
            }
            else if (_musicVolume == 0.7f)
            {
                MusicText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_medium"));
            }
            else if (_musicVolume == 1f)
            {
                MusicText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_high"));
            }
        }

        public void UpdateSoundVolume()
        {
            // Same flow as UpdateMusicVolume: persist, apply to SoundManager, toggle the off icon,
            // then refresh the label.
            PlayerPrefs.SetFloat("sound_volume", _soundVolume);
            SoundManager.SoundVolume = _soundVolume;
            SoundOff.SetActive(_soundVolume == 0);
            UpdateSoundText();
        }

        /// <summary>
        /// Same mapping as UpdateMusicText, but for the sound effects level.
        /// </summary>
        public void UpdateSoundText()
        {
            var title = UserService.GetTranslatedNewMessage("UI_Setting_Sound");
            if (_soundVolume == 0)
            {
                SoundText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_off"));
            }
            else if (_soundVolume == 0.35f)
            {
                SoundText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_low"));
            }
            else if (_soundVolume == 0.7f)
            {
                SoundText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_medium"));
            }
            else if (_soundVolume == 1f)
            {
                SoundText.text = string.Format("{0}: {1}", title, UserService.GetTranslatedNewMessage("UI_Setting_high"));
            }
        }

        /// <summary>
        /// Advances music one step in a cycle: 0 → 0.35 → 0.7 → 1 → 0. For example, from 0.7 one
        /// click gives 1, and the next click mutes it. The new value is applied and saved by
        /// UpdateMusicVolume.
        /// </summary>
        public void OnMusicButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (_musicVolume == 0)
            {
                _musicVolume = 0.35f;
            }
            else if (_musicVolume == 0.35f)
            {
                _musicVolume = 0.7f;
            }
            else if (_musicVolume == 0.7f)
            {
                _musicVolume = 1f;
            }
            else if (_musicVolume == 1f)
            {
                _musicVolume = 0;
            }
            UpdateMusicVolume();
        }

        /// <summary>
        /// Cycles the sound level exactly as OnMusicButtonClick cycles music, then applies and
        /// saves it.
        /// </summary>
        public void OnSoundButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            if (_soundVolume == 0)
            {
                _soundVolume = 0.35f;
            }
            else if (_soundVolume == 0.35f)
            {
                _soundVolume = 0.7f;
            }
            else if (_soundVolume == 0.7f)
            {
                _soundVolume = 1f;
            }
            else if (_soundVolume == 1f)
            {
                _soundVolume = 0;
            }
            UpdateSoundVolume();
        }

        public void OnNotificationButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            _notificationEnabled = !_notificationEnabled;
            // Stored as a float so that the GetFloat(...) == 1 check in Init reads it back as a
            // boolean.
            PlayerPrefs.SetFloat("notification_enabled", _notificationEnabled ? 1 : 0);
            UpdateNotification();
        }

        public void OnRateUsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Application.OpenURL("market://details?id=YOUR_APP_ID");
        }

        private void UpdateSocial()
        {
        }

        /// <summary>
        /// Acts as a sign-in/sign-out toggle: if the social service is already initialised it signs
        /// out, and if not it starts initialisation. The view is refreshed in either case, whatever
        /// the success flag says.
        /// </summary>
        public void OnSocialButtonClick()
        {
            if (SocialService.Inited)
            {
                SocialService.SignOut();
                UpdateSocial();
            }
            else
            {
                SocialService.Init(success =>
                {
                    UpdateSocial();
                });
            }

        }

        public void OnLeaderboardButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Init is called on every click, whatever the current state. Only after a successful
            // sign-in is the score submitted and the leaderboard opened, and the submit comes
            // first so the board can include the latest score.
            SocialService.Init(success =>
            {
                if (success)
                {
                    UserService.SubmitToLeaderboard();
                    SocialService.ShowLeaderBoard();
                    UpdateSocial();
                }
                else
                {
                    // If sign-in fails, the alert panel tells the player to sign in before the
                    // leaderboard can be used.
                    ViewManager.AlertPanelView.Show();
                    ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_Setting_SignLeaderboard"));
                }
            });

        }

        public void OnFollowUsButtonClick()
        {
            Application.OpenURL("https://www.facebook.com/examplegamepage/");
        }

        public void OnMelsatraButtonClick()
        {
            Application.OpenURL("http://www.studio.example");
        }

        public void OnCreditsButtonClick()
        {
            SoundManager.PlayButtonGeneral();
        }

        /// <summary>
        /// Opens the mail app with a prefilled support message. The header holds diagnostic data
        /// that lets a reply be matched to a device and build.
        /// </summary>
        public void OnMailButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            var email = "support@studio.example";
            // The subject is already percent-encoded by hand, so it is not passed through
            // EscapeURL.
            var subject = "Support%20For%20Tap%20Tap%20Trillionaire";
            // Placeholder {6} is Environment.NewLine, which puts each diagnostic field on its own
            // line between two marker lines. The fields are UTC time, skin name, version, device
            // identifier, device model and OS.
            var head = string.Format("--------DO NOT DELETE!--------{6} UTC Time:{0}{6} Game:{1}{6} Version:{2}{6} Reference ID:{3}{6}{4} OS:{5}{6}--------DO NOT DELETE!--------{6}",
            DateTime.UtcNow.ToUniversalTime(),ApplicationDetails.CurrentDetails.SkinName, ApplicationDetails.CurrentDetails.ApplicationVersion, SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceModel, SystemInfo.operatingSystem, Environment.NewLine);
            // Only the body goes through EscapeURL, because it holds spaces, colons and newlines
            // that a mailto URL cannot carry raw.
            var body = EscapeURL(head + "Dear Melsatra, " + Environment.NewLine);

            Debug.Log("mailto:" + email + "?subject=" + subject + "&body=" + body);
            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        }

        string EscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        /// <summary>
        /// Opens the language popup with every language button visible except the one for the
        /// current language, so only the other languages can be chosen.
        /// </summary>
        public void OnLanguageButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            _prevLang = UserService.GetLang();

            // All buttons are turned on first, so a button hidden by an earlier session of the
            // popup does not stay hidden.
            EnableAllLangBtn();
            SwitchOnOffLangBtn(false, _prevLang);

            // The Japanese button image is shown only when the current skin is ZYTTBMobile.
            ImageBtnJp.gameObject.SetActive(Melsatra.ApplicationDetails.CurrentSkin == Melsatra.ApplicationDetails.Skin.ZYTTBMobile);

            ContentLanguage.SetActive(true);
        }

        public void OnFAQButtonClick()
        {
            Application.OpenURL("https://www.reddit.com/r/examplegame/comments/000000/faq/");

        }

        /// <summary>
        /// If the first starter pack is already owned, the success alert is shown at once and the
        /// store restore call is skipped.
        /// </summary>
        public void OnRestoreButtonClick()
        {
            if (UserService.HasBoughtStarterPack(0))
            {
                ViewManager.AlertPanelView.Show();
                ViewManager.AlertPanelView.Init("Restore success");
                return;
            }
            // Otherwise the store is asked to restore purchases, and the same success alert is
            // shown when it calls back.
            SC.Resolve<Services.IAPService>().Restore(restoreSuccess =>
            {
                ViewManager.AlertPanelView.Show();
                ViewManager.AlertPanelView.Init("Restore success");
            });
        }

        /// <summary>
        /// Cached on first access like the other service properties. CloudSave and the cloud
        /// restore use it for the user database file name.
        /// </summary>
        protected TTBSQLiteDatabaseService DBService
        {
            get
            {
                if (_dbService == null)
                {
                    _dbService = Melsatra.SC.Resolve<TTBSQLiteDatabaseService>();
                }
                return _dbService;
            }
        }

        /// <summary>
        /// Commits pending work and the database first, so the file that gets packed for upload
        /// matches the current game state.
        /// </summary>
        private void CloudSave()
        {
            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();

            iCloudStoreData cloudData = CommonCloudFunction.GetiCloudData(DBService.UserFileName);
            // The date is read from the packed cloud data before the upload. It is only written to
            // PlayerPrefs once the upload calls back, so the "last upload" line shows up only
            // after that callback.
            string dateStr = cloudData.GetStringByKey("last_icloud_date");

            iCloudService.Instance.AddDataToCloud(cloudData, (result) =>
            {
                PlayerPrefs.SetString("last_icloud_date", dateStr);
                UpdateCloudDescription();
                ViewManager.AlertPanelView.Show();
                ViewManager.AlertPanelView.Init("Cloud save success");
            });
        }

        /// <summary>
        /// Opens the cloud popup in its upload state (upload container shown, fail container
        /// hidden) with a fresh description.
        /// </summary>
        public void OnCloudSaveButtonClick()
        {
            ContentCloudSave.gameObject.SetActive(true);
            UploadContainer.gameObject.SetActive(true);
            FailContainer.gameObject.SetActive(false);
            UpdateCloudDescription();
        }

        /// <summary>
        /// Builds the popup text from the upload prompt. If a previous upload date was recorded, it
        /// adds a green second line with the translated "last upload" label followed by the date.
        /// </summary>
        private void UpdateCloudDescription()
        {
            TextCloudDescription.text = UserService.GetTranslatedNewMessage("UI_Setting_UploadCloud");
            if (PlayerPrefs.HasKey("last_icloud_date"))
            {
                string dateTimeStr = string.Format("<color=green>{1} {0}</color>", PlayerPrefs.GetString("last_icloud_date"), UserService.GetTranslatedNewMessage("UI_Setting_LastUpload"));
                TextCloudDescription.text = string.Format("{0}\n{1}", TextCloudDescription.text, dateTimeStr);
            }
        }

        /// <summary>
        /// Uploads at once when the cloud service is ready. If it is not, it initialises the
        /// service first and uploads only when that succeeds.
        /// </summary>
        public void OnBtnCloudUploadClick()
        {
            if (iCloudService.Instance.IsInited())
            {
                CloudSave();
            }
            else
            {
                iCloudService.Instance.Init(init =>
                {
                    if (init)
                        CloudSave();
                    else
                    {
                        // If initialisation fails, the popup switches to its fail state and shows
                        // the backup-failure message in place of the upload prompt.
                        UploadContainer.gameObject.SetActive(false);
                        FailContainer.gameObject.SetActive(true);
                        TextCloudDescription.text = UserService.GetTranslatedNewMessage("UI_Setting_BackupFail");
                    }
                });
            }
        }

        /// <summary>
        /// Hides the popup and both inner containers together. Init also calls this to reset the
        /// popup.
        /// </summary>
        public void OnBtnCloudFailClick()
        {
            ContentCloudSave.gameObject.SetActive(false);
            UploadContainer.gameObject.SetActive(false);
            FailContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the user database from the cloud. The file name is read before Disconnect, and
        /// the connection is closed so the file can be replaced.
        /// </summary>
        public void OnCloudBackupButtonClick()
        {
            string userDBName = DBService.UserFileName;
            DBService.Disconnect();

            iCloudService.Instance.GetFileFromCloud((cloudStoreData) =>
            {
                CommonCloudFunction.RestoreDataFromCloud(cloudStoreData, userDBName);
                // Reloading the active scene makes everything set itself up again from the
                // restored file, rather than from state already in memory.
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            });
        }

	    public void OnShowDailyBonusButtonClick()
	    {
            // Shows the most recently claimed daily bonus again in the bonus panel, passing false
            // as its second Init argument.
            DailyBonus bonus = UserService.GetLastClaimedDailyBonus();
            ViewManager.DailyBonusPanelView.Show();
            ViewManager.DailyBonusPanelView.Init(bonus, false);
        }

        /// <summary>
        /// Debug unlock. It owns every world map except those whose unlock requirement is "Locked",
        /// unlocks all traders, fills in trader spots, and grants decorations and player
        /// customisations.
        /// </summary>
        public void OnUnlockAllButtonClick()
        {
            foreach (var item in UserService.UserWorldMapDictionary.Values.Where(x => !x.IsOwned && x.WorldMap.UnlockRequirement != "Locked"))
            {
                item.IsOwned = true;
                UserWorldMapDao.Save(item);
            }

            UserService.UnlockAllTrader();

            // For each owned map, trader spots 1 through MaxTraderSpot inclusive are made to exist
            // and made visible. For example, a MaxTraderSpot of 5 means spots 1 to 5 on every
            // owned map.
            foreach (KeyValuePair<int, UserWorldMap> worldMap in UserService.UserWorldMapDictionary)
            {
                if (worldMap.Value.IsOwned)
                {
                    int worldMapId = worldMap.Key;
                    for (int i = 1; i <= UserService.GeneralConfig.MaxTraderSpot; i++)
                    {
                        UserTraderSpot userTraderSpot = UserService.GetUserTraderSpot(i, worldMapId);
                        if (userTraderSpot == null)
                        {
                            // A missing spot is created and then fetched again, so the Show flag
                            // is set on the stored record.
                            UserService.CreateUserTraderSpot(i, worldMapId);
                            userTraderSpot = UserService.GetUserTraderSpot(i, worldMapId);
                        }
                        if (userTraderSpot != null && !userTraderSpot.Show)
                        {
                            userTraderSpot.Show = true;
                            UserTraderSpotDao.Save(userTraderSpot);
                        }
                    }
                }
            }

            foreach (var decoration in UserService.UserDecorationList.Where(x => !x.Owned))
            {
                UserService.GainDecorationById(decoration.DecorationId);
            }

            // Only customisations for the player's current gender are unlocked. Each one is marked
            // owned and saved one at a time.
            string[] types = PlayerCustomType.PlayerCustomTypeArr;
            foreach (var type in types)
            {
                var pcs = UserService.GetPlayerCustomIdListByType(type,
                    (UserService.UserPlayer.IsMale()) ? PlayerCustomType.PlayerCustomGenderType.Male : PlayerCustomType.PlayerCustomGenderType.Female);
                foreach (int pc in pcs)
                {
                    UserPlayerCustom userPlayerCustom =UserService.GetUserPlayerCustom(pc);
                    userPlayerCustom.SetOwned();
                    UserPlayerCustomDao.Save(userPlayerCustom);
                }
            }

            // Runs the achievement check again so achievements tied to the newly owned items can
            // update.
            UserService.InitCheckingAchievement();
        }

        /// <summary>
        /// Same steps as OnUnlockAllButtonClick, but items flagged as event items are skipped,
        /// under the categories "Decoration" and "PlayerCustom". Changes to one method usually need
        /// the same change in the other.
        /// </summary>
        public void OnUnlockAllExceptEventButtonClick()
        {

            foreach (var item in UserService.UserWorldMapDictionary.Values.Where(x => !x.IsOwned && x.WorldMap.UnlockRequirement != "Locked"))
            {
                item.IsOwned = true;
                UserWorldMapDao.Save(item);
            }

            UserService.UnlockAllTraderExceptEvent();

            foreach (KeyValuePair<int, UserWorldMap> worldMap in UserService.UserWorldMapDictionary)
            {
                if (worldMap.Value.IsOwned)
                {
                    int worldMapId = worldMap.Key;
                    for (int i = 1; i <= UserService.GeneralConfig.MaxTraderSpot; i++)
                    {
                        UserTraderSpot userTraderSpot = UserService.GetUserTraderSpot(i, worldMapId);
                        if (userTraderSpot == null)
                        {
                            UserService.CreateUserTraderSpot(i, worldMapId);
                            userTraderSpot = UserService.GetUserTraderSpot(i, worldMapId);
                        }
                        if (userTraderSpot != null && !userTraderSpot.Show)
                        {
                            userTraderSpot.Show = true;
                            UserTraderSpotDao.Save(userTraderSpot);
                        }
                    }
                }
            }

            foreach (var decoration in UserService.UserDecorationList.Where(x => !x.Owned && !UserService.IsEventItem("Decoration",x.DecorationId)))
            {
                UserService.GainDecorationById(decoration.DecorationId);
            }

            string[] types = PlayerCustomType.PlayerCustomTypeArr;
            foreach (var type in types)
            {
                var pcs = UserService.GetPlayerCustomIdListByType(type,
                   (UserService.UserPlayer.IsMale()) ? PlayerCustomType.PlayerCustomGenderType.Male : PlayerCustomType.PlayerCustomGenderType.Female);
                foreach (int pc in pcs)
                {
                    // Event customisations are skipped and stay in their current state.
                    if(UserService.IsEventItem("PlayerCustom",pc))
                        continue;
                    UserPlayerCustom userPlayerCustom = UserService.GetUserPlayerCustom(pc);
                    userPlayerCustom.SetOwned();
                    UserPlayerCustomDao.Save(userPlayerCustom);
                }
            }

            UserService.InitCheckingAchievement();
        }

        public void OnEarnCurrencyButtonClick()
        {
            // Marks the profile as cheated before granting 10^12 coins, 10,000 learning, 10,000
            // gems, 1,000,000 tokens and 10 keys.
            UserService.SetHasCheated();
            UserService.EarnCoin(1000000000000, false);
            UserService.EarnLearning(10000);
            UserService.EarnGem(10000);
            UserService.EarnToken(1000000);
			UserService.EarnKey(10);
        }

        /// <summary>
        /// Zeroes coins, gems, learning and tokens on UserData, calls ResetAllCoinAndLearning, and
        /// then saves UserData in one write.
        /// </summary>
        public void OnResetCurrencyButtonClick()
        {
            UserService.UserData.UserCoin = 0;
            UserService.UserData.UserGem = 0;
            UserService.UserData.UserLearning = 0;
            UserService.UserData.UserToken = 0;
            UserService.ResetAllCoinAndLearning();
            UserDataDao.Save(UserService.UserData);

            // Also clears the amount and rating of every achievement and saves each one, so
            // earlier progress does not count toward them.
            for(int i = 0; i < UserService.UserAchievementList.Count; i++)
            {
                var achieve = UserService.UserAchievementList[i];
                achieve.Amount = 0;
                achieve.Rating = 0;
                UserAchievementDao.Save(achieve);
            }
        }

        public void OnCloseButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            Close();
        }

        /// <summary>
        /// Two-step reset. The first click only changes the label to a confirmation prompt, and the
        /// second click calls ResetGame on the ProjectRoot component found by GameObject name. Init
        /// sets the count back to 0.
        /// </summary>
        public void OnResetButtonClick()
        {
            if (_resetCount == 0)
            {
                _resetCount++;
                ResetText.text = UserService.GetTranslatedNewMessage("UI_Setting_Reset");
            }
            else
            {
                // Needs a live GameObject named exactly "ProjectRoot" that carries a ProjectRoot
                // component.
                GameObject.Find("ProjectRoot").GetComponent<ProjectRoot>().ResetGame();
            }
        }

        public void OnResetFacebookShareClick()
        {
            UserService.UnsetStorePanelFacebookShareCompleted();
        }

	    public void OnFacebookAppInviteClick()
	    {
			FacebookService.AppInvite();
		}

        public void OnFacebookAppRequestClick()
        {
        }

	    public void OnResetMarginalTradeFlag()
	    {
	        UserService.UnsetDontShowMarginalAlert();
	    }

	    public void OnWhatsNewClick()
	    {
	        ViewManager.WhatsNewPanelView.Show();
	        ViewManager.WhatsNewPanelView.Init();
	    }

	    /// <summary>
	    /// Steps through the public static fields of TTB.Business.Tutorial. Each click shows the
	    /// next field whose value contains "Dialog", and fields without it are skipped by calling
	    /// this method again.
	    /// </summary>
	    public void OnTestTutorialClick()
	    {
	        var type = typeof(TTB.Business.Tutorial);
            FieldInfo[] fieldInfo = type.GetFields(BindingFlags.Public | BindingFlags.Static);
	        if (_testTutorialIndex < fieldInfo.Length)
	        {
	            string key = fieldInfo[_testTutorialIndex].GetValue(this).ToString();
	            if (key.Contains("Dialog"))
	            {
	                // The prefab is loaded from Resources under Views/UI/Tutorial/ using the field
	                // value as its name. If it is not found, nothing is shown, but the index still
	                // moves on.
	                GameObject prefab = Resources.Load("Views/UI/Tutorial/" + key) as GameObject;
	                if (prefab != null)
	                {
	                    GameObject go = GameObject.Instantiate(prefab);
                        Debug.Log("load prefab for tutorial " + key);
	                    RectTransform rt = go.GetComponent<RectTransform>();
	                    // The dialog is parented to this panel and its offsets are zeroed, so its
	                    // rect stretches to fill the panel at unit scale.
	                    rt.SetParent(transform);
	                    rt.anchoredPosition = Vector2.zero;
	                    rt.offsetMax = Vector2.zero;
	                    rt.offsetMin = Vector2.zero;
	                    go.transform.localScale = Vector3.one;
	                    go.GetComponent<TutorialView>().Init(key);
	                    // Each test dialog is removed after three seconds, so repeated clicks do
	                    // not pile them up.
	                    StartCoroutine(AutoDestroyTestTutorial(go));
	                }
	                // The index wraps to 0 after the last field, so the list can be cycled without
	                // end.
	                _testTutorialIndex++;
	                if (_testTutorialIndex >= fieldInfo.Length)
	                {
	                    _testTutorialIndex = 0;
	                }
	            }
	            else
	            {
                    _testTutorialIndex++;
                    if (_testTutorialIndex >= fieldInfo.Length)
                    {
                        _testTutorialIndex = 0;
                    }
                    OnTestTutorialClick();
	            }
	        }
	    }

		public void OnInvestorNowClick()
	    {
            // Looks up both the world map and the investor for the current world map id, then
            // assigns that investor to the same map with 0 and false as the remaining arguments.
            UserWorldMap userWorldMap = UserService.GetUserWorldMap(UserService.GetCurrentWorldMapId());
            UserInvestor userInvestor = UserService.GetUserInvestor(UserService.GetCurrentWorldMapId());

            UserService.AssignInvestorTargetWorldMap(userInvestor, userWorldMap.WorldMapId, 0, false);
	    }

        private IEnumerator AutoDestroyTestTutorial(GameObject go)
        {
            yield return new WaitForSeconds(3f);
            Destroy(go);
        }

	    /// <summary>
	    /// Moves the last daily-bonus collection time back by 24 hours, then closes this panel and
	    /// asks ViewManager to show the daily bonus. For example, a collection at 10:00 today
	    /// becomes 10:00 yesterday.
	    /// </summary>
	    public void OnCheatGetNextDailyBonusClick()
	    {
            long lastCollectTime = UserService.DateTimeToUnixTimestamp(UserService.UnixTimeStampToDateTime(UserService.UserData.DailyBonusLastCollectTimestamp).Subtract(new TimeSpan(24, 0, 0)));
            // The result is floored at 0, so a time less than a day after the Unix epoch does not
            // become negative.
            if (lastCollectTime < 0)
                lastCollectTime = 0;
            UserService.UserData.DailyBonusLastCollectTimestamp = lastCollectTime;
            UserDataDao.Save(UserService.UserData);
            ViewManager.SettingPanelView.Close();
            ViewManager.TryShowDailyBonus();
	    }

        public override void Close(bool transition = true)
        {
            base.Close(transition);
        }

	    /// <summary>
	    /// Buys the starter pack whose product id is 101 through the store service. If that id is
	    /// not in the product list, it logs an error and buys nothing.
	    /// </summary>
	    public void OnCheatBuyStarterPack1()
	    {
            var sp = UserService.StoreProductList.Where(x => x.StoreProductId == 101).FirstOrDefault();
            if (sp == null)
            {
                Debug.LogError("Error, starter pack 1 not found, id used = " + 101);
                return;
            }
            Debug.Log("Purchase sku: " + sp.Sku);
            SC.Resolve<TTB.Services.IAPService>().Purchase(sp.Sku);
        }

        /// <summary>
        /// Same as OnCheatBuyStarterPack1, but for product id 102.
        /// </summary>
        public void OnCheatBuyStarterPack2()
        {
            var sp = UserService.StoreProductList.Where(x => x.StoreProductId == 102).FirstOrDefault();
            if (sp == null)
            {
                Debug.LogError("Error, starter pack 2 not found, id used = " + 102);
                return;
            }
            Debug.Log("Purchase sku: " + sp.Sku);
            SC.Resolve<TTB.Services.IAPService>().Purchase(sp.Sku);
        }

        public void OnBtnEnglishClick()
        {
            SetLang(Translation.Language.en);
        }

        public void OnBtnChineseTWClick()
        {
            SetLang(Translation.Language.zhtw);
        }

        public void OnBtnChineseCNClick()
        {
            SetLang(Translation.Language.zhcn);
        }

        public void OnBtnJapanClick()
        {
            SetLang(Translation.Language.jp);
        }

        public void OnBtnContentLangCloseClick()
        {
            ContentLanguage.SetActive(false);
        }

        /// <summary>
        /// Picking the current language does nothing. Otherwise the old language's button is shown
        /// again, the new one is hidden, and the choice is saved through UserService before
        /// ViewManager refreshes translated text.
        /// </summary>
        private void SetLang(Translation.Language lang)
        {
            if(_prevLang != lang)
            {
                SwitchOnOffLangBtn(true, _prevLang);
                SwitchOnOffLangBtn(false, lang);
                _prevLang = lang;

                UserService.SetLang(lang);
                ViewManager.UpdateTranslation();
            }
        }

        /// <summary>
        /// Shows or hides the button for one language. Languages other than the four with buttons
        /// fall into the default case and are ignored.
        /// </summary>
        private void SwitchOnOffLangBtn(bool on, Translation.Language lang)
        {
            switch (lang)
            {
                case Translation.Language.en:
                    BtnEnglish.gameObject.SetActive(on);
                    break;
                case Translation.Language.zhcn:
                    BtnChineseCN.gameObject.SetActive(on);
                    break;
                case Translation.Language.zhtw:
                    BtnChineseTW.gameObject.SetActive(on);
                    break;
                case Translation.Language.jp:
                    BtnJapan.gameObject.SetActive(on);
                    break;
                default:
                    break;
            }
        }

        private void EnableAllLangBtn()
        {
            // Goes through every value of the Language enum. Values with no button are handled by
            // the default case of SwitchOnOffLangBtn.
            foreach (var lang in Enum.GetValues(typeof(Translation.Language)))
            {
                SwitchOnOffLangBtn(true, (Translation.Language)lang);
            }
        }

        public void OnRemoveBuffButtonClick()
        {
            // Sets the remaining time of every buff in UserService.UserBuffList to zero. No
            // data-access save is called here.
            foreach (var buff in UserService.UserBuffList)
            {
                buff.RemainTime = 0;
            }
        }

        /// <summary>
        /// Deletes every PlayerPrefs key, including volumes, the notification flag and the last
        /// cloud upload date. Save writes the deletion to disk right away. This panel's cached
        /// fields keep their old values until Init runs again.
        /// </summary>
        public void OnClearAllPlayerPrefButton()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        public void OnSimulateChartButtonClick()
        {
        }   

        /// <summary>
        /// Runs the simulator as a coroutine. Finish is checked, and a frame yielded, only once
        /// every 10,000 steps, so if the simulation could stop at step 12,345 it actually stops at
        /// step 20,000 before printing and logging its result.
        /// </summary>
        public IEnumerator SimulateIndexChart(IndexChartSimulator sim)
        {
            bool canFinishSimulation = false;
            int iterations = 0;
            while (!canFinishSimulation)
            {
                sim.ProgressChart();
                iterations++;
                if (iterations % 10000 == 0)
                {
                    canFinishSimulation = sim.CanFinishSimulation();
                    yield return new WaitForEndOfFrame();
                }
            }
            sim.PrintResult();
            Debug.Log(sim.DebugText);
        }

        /// <summary>
        /// Opens the other-games popup. OnBtnOtherGameClose hides it again, and Init hides it too.
        /// </summary>
        public void OnOtherGamesButtonClick()
        {
            SoundManager.PlayButtonGeneral();
            ContentOtherGame.SetActive(true);
        }

        public void OnBtnPlayEarthDayClick()
        {
            Application.OpenURL("http://m.onelink.me/YOUR_LINK_ID");
        }

        public void OnBtnPlayEvlClick()
        {
            // The link target comes from AppsFlyerService, which holds the tracking URL for this
            // game entry.
            Application.OpenURL(AppsFlyerService.EVLTrackingLinkURL);
        }

        public void OnBtnOtherGameClose()
        {
            ContentOtherGame.SetActive(false);
        }

	    /// <summary>
	    /// Debug helpers that pass straight to UserService to refresh the police count and to reset
	    /// or finish quests.
	    /// </summary>
	    public void OnCheatPoliceButtonClick()
	    {
	        UserService.CheatRefreshPoliceCount();
	    }

        public void OnResetQuestButtonClick()
        {
            UserService.ResetAllQuest();
        }

        public void OnFinishCurrentQuest()
        {
            UserService.CheatFinishCurrentQuest();
        }
    }
}
