/*
 * Bootstraps the game scene from Awake through a chain of callbacks. It registers skin details,
 * optionally offers an iCloud restore, opens the SQLite database, then creates the user service
 * and starts a coroutine that loads user data and registers managers and services in the
 * Melsatra.SC locator. The database Connected and Disconnected handlers keep the data-access
 * statics and the unit of work pointed at the live connection. _firstLaunch and _showWhatsNew are
 * decided during startup and consumed by managers registered later. _gameInited gates pause
 * handling until loading finishes. Quit, pause and ResetGame each disconnect the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProjectRoot : MonoBehaviour
{
    public Melsatra.Data.TTBSQLiteDatabaseService Database;
    public TTB.Services.UserService UserService;
    public TTB.Services.AdColonyService AdColonyService;
    public TTB.Services.IAPService IAPService;
    public ApplicationSkin ApplicationSkin;
    public TTBApplicationDetails[] ApplicationDetailsSettings;

    private bool _firstLaunch;
    private bool _gameInited;
    private bool _showWhatsNew;

    /// <summary>
    /// Indexes the array by the enum's integer value, so ApplicationDetailsSettings needs one entry
    /// per skin in enum order.
    /// </summary>
    public Melsatra.ApplicationDetails CurrentApplicationDetails
    {
        get { return ApplicationDetailsSettings[(int)ApplicationSkin]; }
    }

    private void Awake()
    {
        Melsatra.GameTime.Calculate(0, DateTime.Now, DateTime.Now);
        Application.targetFrameRate = 30;

        // The Has check means a second Awake does not add a skin twice. One example is Awake
        // running again after the scene reload in RegisteriCloudService.
        foreach (ApplicationSkin skin in Enum.GetValues(typeof(ApplicationSkin)))
        {
            if (!Melsatra.ApplicationDetails.Has(skin))
            {
                Melsatra.ApplicationDetails.Add(skin, ApplicationDetailsSettings[(int)skin]);
            }
        }
        Melsatra.ApplicationDetails.CurrentSkin = ApplicationSkin;

        // Copies the old version key to the new one before RegisteriCloudService reads it. An
        // upgraded install therefore skips the cloud restore offer.
        if (PlayerPrefs.HasKey("app_version") && !PlayerPrefs.HasKey("ttb_app_version"))
        {
            PlayerPrefs.SetString("ttb_app_version", PlayerPrefs.GetString("app_version"));
        }

        // The cloud check finishes before the database opens, because a restore rewrites
        // user.gamedata and reloads the scene. The user service is created only after the database
        // reports success.
        RegisteriCloudService(() =>
        {
            RegisterDatabase(success =>
            {
                if (success)
                {
                    RegisterUserService();
                }
            });
        });
    }

    private void RegisteriCloudService(Action cb)
    {
        // An existing version key means this is not a fresh install, so the cloud check is skipped
        // and startup continues at once.
        if (PlayerPrefs.HasKey("ttb_app_version"))
        {
            if (cb != null)
            {
                cb();
            }
            return;
        }

        Melsatra.iCloudService.iCloudService.Instance.Init(inited =>
        {
            if (inited)
            {
                Melsatra.iCloudService.iCloudService.Instance.GetFileFromCloud(data =>
                {
                    if (data != null && data.HasFileKey("cloud_db"))
                    {
                        // ViewManager is registered here as well, because RegisterViewManager only
                        // runs later, in PreloadUserService.
                        TTB.Managers.ViewManager viewManager = GameObject.Find("ViewManager").GetComponent<TTB.Managers.ViewManager>();
                        Melsatra.SC.RegisterSingleton<TTB.Managers.ViewManager>(viewManager);
                        viewManager.iCloudBackupRestorePanelView.Show();
                        viewManager.iCloudBackupRestorePanelView.Init(restore =>
                        {
                            viewManager.iCloudBackupRestorePanelView.Close();
                            if (restore)
                            {
                                // After restoring, the active scene reloads and cb is not called,
                                // so the whole startup chain begins again from Awake.
                                CommonCloudFunction.RestoreDataFromCloud(data, "user.gamedata");
                                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                            }
                            else if (cb != null)
                            {
                                cb();
                            }
                        });
                    }
                    else if (cb != null)
                    {
                        cb();
                    }
                });
            }
            else
            {
                // When iCloud initialisation fails and an earlier cloud date is stored, the
                // current data for user.gamedata is pushed to the cloud. Startup continues without
                // waiting for the upload to finish.
                if (PlayerPrefs.HasKey("last_icloud_date"))
                {
                    Melsatra.iCloudService.iCloudStoreData cloudData = CommonCloudFunction.GetiCloudData("user.gamedata");
                    string dateStr = cloudData.GetStringByKey("last_icloud_date");
                    Melsatra.iCloudService.iCloudService.Instance.AddDataToCloud(cloudData, result =>
                    {
                        PlayerPrefs.SetString("last_icloud_date", dateStr);
                    });
                }
                if (cb != null)
                {
                    cb();
                }
            }
        });
    }

    /// <summary>
    /// The unit of work is registered before the database is created, so both handlers can resolve
    /// it. dbInited lets Connected run version migration once; later connections, such as on
    /// resume, only rewire the connection.
    /// </summary>
    private void RegisterDatabase(Action<bool> cb)
    {
        var unitOfWork = new Melsatra.Data.UnitOfWork();
        Melsatra.SC.RegisterSingleton<Melsatra.Data.IUnitOfWork>(unitOfWork);

        Database = new Melsatra.Data.TTBSQLiteDatabaseService();
        bool dbInited = false;

        Database.Connected += connection =>
        {
            Melsatra.Data.IUnitOfWork resolvedUnitOfWork = null;
            Melsatra.SC.TryResolve<Melsatra.Data.IUnitOfWork>(out resolvedUnitOfWork);

            if (!dbInited)
            {
                if (PlayerPrefs.HasKey("app_version") && !PlayerPrefs.HasKey("ttb_app_version"))
                {
                    PlayerPrefs.SetString("ttb_app_version", PlayerPrefs.GetString("app_version"));
                }
                // With no version key even after the migration copy, the player is treated as new.
                if (!PlayerPrefs.HasKey("ttb_app_version"))
                {
                    TTB.Services.UserService.SetNewUser();
                }

                // A missing key defaults to the current version, so a new player gets no
                // what's-new flag and upgrades from the current version.
                string previousVersion = PlayerPrefs.GetString("ttb_app_version", TTBApplicationDetails.CurrentDetails.ApplicationVersion);
                if (previousVersion != TTBApplicationDetails.CurrentDetails.ApplicationVersion)
                {
                    _showWhatsNew = true;
                }
                Debug.Log("previous version: " + previousVersion + ", current version: " + TTBApplicationDetails.CurrentDetails.ApplicationVersion);

                IList<int> versionParts = Melsatra.ApplicationDetails.GetApplicationVersion(previousVersion);
                Database.Upgrade(versionParts);
                // Only a previous version of exactly three parts, starting 1.2, marks the player
                // with SetIsOldUserBefore1_3_0.
                if (versionParts.Count == 3 && versionParts[0] == 1 && versionParts[1] == 2)
                {
                    TTB.Services.UserService.SetIsOldUserBefore1_3_0();
                }
                // The current version is stored after the upgrade, so the next launch sees no
                // change and does not upgrade again.
                PlayerPrefs.SetString("ttb_app_version", TTBApplicationDetails.CurrentDetails.ApplicationVersion);

                // These statics give the data-access extension methods their unit of work and
                // connection. They are set before cb, which goes on to create the user service.
                Melsatra.Data.IDataAccessObjectExtensionMethods.UnitOfWork = resolvedUnitOfWork;
                resolvedUnitOfWork.Connection = connection;
                Melsatra.Data.IDataAccessObjectExtensionMethods.Connection = connection;
                dbInited = true;

                if (cb != null)
                {
                    cb(true);
                }
            }
            else
            {
                Melsatra.Data.IDataAccessObjectExtensionMethods.UnitOfWork = resolvedUnitOfWork;
                resolvedUnitOfWork.Connection = connection;
                Melsatra.Data.IDataAccessObjectExtensionMethods.Connection = connection;
            }
        };

        // Clears the statics and the unit of work connection so that nothing keeps using a closed
        // connection.
        Database.Disconnected += () =>
        {
            Melsatra.Data.IUnitOfWork resolvedUnitOfWork = null;
            Melsatra.SC.TryResolve<Melsatra.Data.IUnitOfWork>(out resolvedUnitOfWork);
            Melsatra.Data.IDataAccessObjectExtensionMethods.UnitOfWork = null;
            resolvedUnitOfWork.Connection = null;
            Melsatra.Data.IDataAccessObjectExtensionMethods.Connection = null;
        };

        // The handlers are attached before Init, so they are in place for any connection Init
        // makes.
        Database.Init("user.gamedata", "app.gamedata");
        Melsatra.SC.RegisterSingleton<Melsatra.Data.TTBSQLiteDatabaseService>(Database);
    }

    private void RegisterUserService()
    {
        UserService = new TTB.Services.UserService();
        Melsatra.SC.RegisterSingleton<TTB.Services.UserService>(UserService);
        UserService.InitLanguage();

        // Shows a loading message from the newly created user service while the coroutine loads
        // data.
        TTB.Managers.ViewManager viewManager = GameObject.Find("ViewManager").GetComponent<TTB.Managers.ViewManager>();
        if (viewManager.LoadingMessage != null)
        {
            viewManager.LoadingMessage.text = UserService.GetInitLoadingMessage();
        }

        StartCoroutine(PreloadUserService());
    }

    /// <summary>
    /// Sound and statistics are registered before anything else here. The Tapjoy manager receives
    /// UserService, so it must come after RegisterUserService. The yield waits until PreloadAsync
    /// completes before any user data is initialised.
    /// </summary>
    private IEnumerator PreloadUserService()
    {
        RegisterSoundManager();
        RegisterStatisticsService();

        Debug.Log("try login google play.");
        GooglePlayGames.PlayGamesPlatform.Activate();
        if (!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(success =>
            {
                if (success)
                {
                    Debug.Log("sign in play services");
                }
                else
                {
                    Debug.Log("not sign in play services");
                }
            }, true);
        }
        else
        {
            Debug.Log("We're already signed in play services");
        }

        RegisterAdColonyService();
        RegisterFacebookService();
        RegisterTapjoyManager();
        RegisterAppsFlyerService();

        Debug.Log("start loading!");
        yield return StartCoroutine(UserService.PreloadAsync());

        // All the user-data Init calls run inside one transaction that is committed only after the
        // last of them. _firstLaunch is read first and later feeds GameTimeManager, ViewManager
        // and the first-launch Tapjoy event.
        Database.Connection.BeginTransaction();
        _firstLaunch = UserService.CheckFirstLaunch();
        UserService.InitUserPlayer();
        UserService.InitAddUserWorldMap();
        UserService.InitAddAllUserAchievement();
        UserService.InitAddAllUserDecoration();
        UserService.InitUserDecorationType();
        UserService.InitUpdatePlayerSkill();
        UserService.UpdateTraderSkillAmount();
        UserService.InitAddAllUserTrader();
        UserService.InitUserTraderSpot(true);
        UserService.InitAddAllTraderInvestment();
        UserService.InitAddAllPlayerInvestment();
        UserService.InitAddUserPolice();
        UserService.InitUserMail();
        UserService.InitAddAllNewsRecord();
        UserService.InitUserDecorationTrader();
        UserService.InitUserRecommendTrader();
        UserService.InitAddAllUserBuff();
        UserService.InitAddAllUserStoreProductBundle();
        UserService.InitUserTutorial();
        UserService.InitAddAllUserPlayerCustom();
        UserService.InitAddUserInvestor();
        UserService.InitAddAllLend();
        UserService.InitAndAddQuest();
        UserService.InitUserData();
        UserService.UpdateCurrentEarnCoin();
        Database.Connection.Commit();
        Debug.Log("complete loading!");

        // Sets DOTween capacity to 250 tweeners and 70 sequences before managers that may create
        // tweens are registered.
        DG.Tweening.DOTween.SetTweensCapacity(250, 70);

        // Runs after the data load. RegisterGameTimeManager and RegisterViewManager depend on
        // _firstLaunch and _showWhatsNew, which were set earlier.
        RegisterSocialService();
        RegisterIAPService();
        RegisterIsoSortingManager();
        RegisterGameTimeManager();
        RegisterEffectManager();
        RegisterViewManager();
        RegisterNotificationService();
        RegisterGoogleAnalyticsManager();

        UserService.InitCheckingAchievement();

        string gameCode = GetGameCode();
        // The mail service gets the current connection. OnApplicationPause hands it the new one
        // after reconnecting on resume.
        Melsatra.MailService.MailService.Instance.Init(Database.Connection, SystemInfo.deviceUniqueIdentifier, gameCode, null);
        Melsatra.EventService.EventService.Instance.Init(gameCode, null);

        if (_firstLaunch && UserService.TapjoyTrackEventOnceCB != null)
        {
            UserService.TapjoyTrackEventOnceCB("tutorial_step_001_imyourinvestor", 1);
        }

        AppsFlyer.trackAppLaunch();
        // Set last, so OnApplicationPause ignores pause and resume until startup has fully
        // finished.
        _gameInited = true;
    }

    /// <summary>
    /// Japanese skin returns "ttb_jp", Korean skin returns "ttb_ko", and every other skin returns
    /// "ttb".
    /// </summary>
    public string GetGameCode()
    {
        string gameCode = "ttb";
        if (ApplicationSkin == global::ApplicationSkin.E1_TapTapTrillionaireJp)
        {
            gameCode = "ttb_jp";
        }
        else if (ApplicationSkin == global::ApplicationSkin.E2_TapTapTrillionaireKo)
        {
            gameCode = "ttb_ko";
        }
        return gameCode;
    }

    public void RegisterStatisticsService()
    {
        var statisticsService = new TTB.Services.StatisticsService();
        Melsatra.SC.RegisterSingleton<TTB.Services.StatisticsService>(statisticsService);
        statisticsService.Init();
    }

    public void RegisterAdColonyService()
    {
        string appId = TTBApplicationDetails.CurrentDetails.AdcolonyInfo.AppId;
        // With an empty app id the service is never created and AdColonyService stays null, which
        // is why quit and reset check it.
        if (!string.IsNullOrEmpty(appId))
        {
            AdColonyService = new TTB.Services.AdColonyService();
            AdColonyService.Init();
            Melsatra.SC.RegisterSingleton<TTB.Services.AdColonyService>(AdColonyService);
        }
        else
        {
            Debug.Log("Empty AdColony app id");
        }
    }

    public void RegisterFacebookService()
    {
        var facebookService = new Melsatra.FacebookService.FacebookService();
        facebookService.FacebookInit(flag =>
        {
            Debug.Log("Facebook inited: " + flag);
        });
        Melsatra.SC.RegisterSingleton<Melsatra.FacebookService.FacebookService>(facebookService);
    }

    public void RegisterNotificationService()
    {
        OneSignalInfo oneSignalInfo = TTBApplicationDetails.CurrentDetails.OneSignalInfo;
        var notificationService = new TTB.Services.NotificationService();
        Melsatra.SC.RegisterSingleton<TTB.Services.NotificationService>(notificationService);
        notificationService.Init(oneSignalInfo.AppId, oneSignalInfo.GoogleProjectId);
    }

    public void RegisterGoogleAnalyticsManager()
    {
        var analyticsManager = GameObject.Find("GoogleAnalyticsManager").GetComponent<TTB.Services.GoogleAnalyticsManager>();
        Melsatra.SC.RegisterSingleton<TTB.Services.GoogleAnalyticsManager>(analyticsManager);
        analyticsManager.Init();
    }

    public void RegisterSocialService()
    {
        var socialService = new TTB.Services.SocialService();
        Melsatra.SC.RegisterSingleton<TTB.Services.SocialService>(socialService);
        // When CanInitAtBegin is false, the service is registered but not initialised here.
        if (socialService.CanInitAtBegin())
        {
            socialService.Init(null);
        }
    }

    public void RegisterIAPService()
    {
        IAPService = new TTB.Services.IAPService();
        Melsatra.SC.RegisterSingleton<TTB.Services.IAPService>(IAPService);
        IAPService.Init(UserService);
    }

    private void RegisterGameTimeManager()
    {
        var gameTimeManager = GameObject.Find("GameTimeManager").GetComponent<TTB.Managers.GameTimeManager>();
        Melsatra.SC.RegisterSingleton<TTB.Managers.GameTimeManager>(gameTimeManager);
        gameTimeManager.Init(_firstLaunch);
    }

    private void RegisterEffectManager()
    {
        var effectManager = GameObject.Find("EffectManager").GetComponent<TTB.Managers.EffectManager>();
        Melsatra.SC.RegisterSingleton<TTB.Managers.EffectManager>(effectManager);
        effectManager.Init();
    }

    private void RegisterViewManager()
    {
        var viewManager = GameObject.Find("ViewManager").GetComponent<TTB.Managers.ViewManager>();
        Melsatra.SC.RegisterSingleton<TTB.Managers.ViewManager>(viewManager);
        viewManager.Init(_showWhatsNew);
        if (_firstLaunch)
        {
            // On first launch, the tutorial starts at "AskForNameDialog" once the views are
            // initialised.
            UserService.CheckStartTutorial("AskForNameDialog");
        }
    }

    private void RegisterIsoSortingManager()
    {
        var isoSortingManager = GameObject.Find("IsoSortingManager").GetComponent<TTB.Managers.IsoSortingManager>();
        Melsatra.SC.RegisterSingleton<TTB.Managers.IsoSortingManager>(isoSortingManager);
        isoSortingManager.Init();
    }

    private void RegisterSoundManager()
    {
        var soundManager = GameObject.Find("SoundManager").GetComponent<TTB.Managers.SoundManager>();
        Melsatra.SC.RegisterSingleton<TTB.Managers.SoundManager>(soundManager);
        soundManager.Init();
    }

    public void RegisterTapjoyManager()
    {
        var tapjoyManager = GameObject.Find("TapjoyUnity").GetComponent<TapjoyManager>();
        Melsatra.SC.RegisterSingleton<TapjoyManager>(tapjoyManager);
        tapjoyManager.Init(UserService);
    }

    public void RegisterAppsFlyerService()
    {
        var appsFlyerService = new AppsFlyerService();
        Melsatra.SC.RegisterSingleton<AppsFlyerService>(appsFlyerService);
        appsFlyerService.Init();
    }

    /// <summary>
    /// Delegates are cleared and the notification and game-time work runs before the database is
    /// disconnected last.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (AdColonyService != null)
        {
            AdColonyService.ClearAllDelegate();
        }
        if (IAPService != null)
        {
            IAPService.ClearAllDelegate();
        }
        Melsatra.SC.Resolve<TTB.Services.NotificationService>().ScheduleLocalNotification();
        Melsatra.SC.Resolve<TTB.Managers.GameTimeManager>().QuitGame();
        Database.Disconnect();
    }

    /// <summary>
    /// Time is frozen during teardown and the previous scale is restored after the reload is
    /// requested. The database is disconnected before GetFilePath is called for user.gamedata.
    /// </summary>
    public void ResetGame()
    {
        float previousTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        if (AdColonyService != null)
        {
            AdColonyService.ClearAllDelegate();
        }
        if (IAPService != null)
        {
            IAPService.ClearAllDelegate();
        }
        Melsatra.SC.Resolve<TTB.Managers.GameTimeManager>().QuitGame();
        Database.Disconnect();
        Database.GetFilePath("user.gamedata", true);

        foreach (GameObject gameObj in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
        {
            // GetComponent returns only one MonoBehaviour per object, so coroutines are stopped on
            // that one alone before the object is destroyed.
            MonoBehaviour behaviour = gameObj.GetComponent<MonoBehaviour>();
            if (behaviour != null)
            {
                behaviour.StopAllCoroutines();
            }
            UnityEngine.Object.Destroy(gameObj);
        }

        DG.Tweening.DOTween.Clear(true);
        // Reloads the current level, so the startup chain runs again from Awake.
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = previousTimeScale;
    }

    private void OnApplicationPause(bool pause)
    {
        // Pause and resume are ignored until PreloadUserService has set _gameInited.
        if (!_gameInited)
        {
            return;
        }

        TTB.Managers.GameTimeManager gameTimeManager = null;
        Melsatra.SC.TryResolve<TTB.Managers.GameTimeManager>(out gameTimeManager);

        if (pause)
        {
            Debug.Log("pause game");
            if (gameTimeManager != null)
            {
                gameTimeManager.PauseGame();
            }
            // The user service connection is reset before the database disconnects, and the
            // Disconnected handler then clears the statics.
            UserService.ResetConnection();
            if (Database != null)
            {
                Database.Disconnect();
            }
        }
        else
        {
            Debug.Log("resume game");
            if (Database != null)
            {
                // Reconnecting raises Connected. Because dbInited is already true, the handler
                // only rewires the unit of work and the statics, without migrating again.
                Database.Connect();
            }
            Melsatra.MailService.MailService.Instance.SetSQLiteConnection(Database.Connection);
            if (gameTimeManager != null)
            {
                gameTimeManager.ResumeGame(true);
            }
        }
    }
}
