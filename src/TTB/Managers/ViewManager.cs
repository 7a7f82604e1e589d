/*
 * Central UI hub: it holds scene references to atlases, world views and every UI panel, and
 * coordinates their start-up, closing and translation. Init first fetches a UTC timestamp over
 * HTTP and seeds the daily bonus with it; half a second later LoadOthers sets up the remaining
 * views, removes the loading screen and panels that are not needed, and shows the what's-new or
 * daily bonus panel. One bottom panel at a time is tracked as the toggle panel, and a stack of
 * shown panels drives the Android back button. The sprite getters build atlas names from character
 * ids.
 */
using DG.Tweening;
using Melsatra;
using TTB.Models;
using TTB.Services;
using TTB.Views;
using UnityEngine;
using UnityEngine.UI;
using TTB.Business;
using BestHTTP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TTB.Managers
{
    public class ViewManager : MonoBehaviour
    {
        /// <summary>
        /// Endpoint whose response body GetUTCTimestamp parses as a long number.
        /// </summary>
        private const string UTCTimestampLink = "https://timestamp.example/1_0_0/";

        private UserService _UserService;
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }
                return _UserService;
            }
        }

        private IsoSortingManager _IsoSortingManager;
        public IsoSortingManager IsoSortingManager
        {
            get
            {
                if (_IsoSortingManager == null)
                {
                    _IsoSortingManager = SC.Resolve<IsoSortingManager>();
                }
                return _IsoSortingManager;
            }
        }

        /// <summary>
        /// Assigned in the inspector; MapAtlas supplies all character and decoration sprites looked
        /// up below.
        /// </summary>
        [Header("Atlas")]
        public Atlas UIAtlas;
        public Atlas IconAtlas;
        public SpriteAtlas MapAtlas;
        public Atlas OverlayAtlas;

        [Header("World Views")]
        public DecorationListView DecorationListView;
        public CharacterListView CharacterListView;

        [Header("UI Views")]
        public HUDView HUDView;
        public PlayerSkillMenuPanelView PlayerSkillMenuPanelView;
        public TraderMenuPanelView TraderMenuPanelView;
        public PlayerInvestmentMenuPanelView PlayerInvestmentMenuPanelView;
        public DecorationMenuPanelView DecorationMenuPanelView;
        public StorePanelView StorePanelView;
        public MenuButtonView MenuButtonView;
        public NewsMenuPanelView NewsMenuPanelView;
        public SettingPanelView SettingPanelView;
        public AchievementMenuPanelView AchievementMenuPanelView;
        public BuyPlayerInvestmentPanelView BuyPlayerInvestmentPanelView;
        public PlayerInvestmentPanelView PlayerInvestmentPanelView;
        public TraderCollectionPanelView TraderCollectionPanelView;
        public TraderDetailPanelView TraderDetailPanelView;
        public TraderInvestmentPanelView TraderInvestmentPanelView;
        public TraderInvestmentMarginalPanelView TraderInvestmentMarginalPanelView;
        public SwitchTraderMenuPanelView SwitchTraderMenuPanelView;
        public EarnTraderPanelView EarnTraderPanelView;
        public StoreProductBundlePanelView StoreProductBundlePanelView;
        public BuyDecorationPanelView BuyDecorationPanelView;
        public PolicePanelView PolicePanelView;
        public RecommendTraderPanelView RecommendTraderPanelView;
        public SwitchDecorationMenuPanelView SwitchDecorationMenuPanelView;
        public CurrencyStorePanelView CurrencyStorePanelView;
        public MailRewardPanelView MailRewardPanelView;
        public EarnCurrencyPanelView EarnCurrencyPanelView;
        public InitGamePanelView InitGamePanelView;
        public TrillionairePanelView TrillionairePanelView;
        public EarnKeyPanelView EarnKeyPanelView;
        public AlertPanelView AlertPanelView;
        public EarnTraderOverlayView EarnTraderOverlayView;
        public PoliceOverlayView PoliceOverlayView;
        public QuitGamePanelView QuitGamePanelView;
        public WhatsNewPanelView WhatsNewPanelView;
        public PlayerCustomPanelView PlayerCustomPanelView;
        public WorldMapView WorldMapView;
        public ServerMailPanelView ServerMailPanelView;
        public EventStorePanelView EventStorePanelView;
        public DecorationDetailPanelView DecorationDetailPanelView;
        public PlayerCustomDetailPanelView PlayerCustomDetailPanelView;
        public DailyBonusPanelView DailyBonusPanelView;
        public AnimatedLoadingScreen AnimatedLoadingScreen;
        public SkillRewardPanelView SkillRewardPanelView;
        public iCloudBackupRestorePanelView iCloudBackupRestorePanelView;
        public IndexChartMenuPanelView IndexChartMenuPanelView;
        public IndexChartPanelView IndexChartPanelView;
        public IndexForcastPanelView IndexForcastPanelView;
        public LoanMenuPanelView LoanMenuPanelView;
        public LoanPanelView LoanPanelView;
        public WorldInfoPanelView WorldInfoPanelView;
        public ConfirmLendPanelView ConfirmLendPanelView;
        public LendResultPanelView LendResultPanelView;
        public ConfirmDebtPanelView ConfirmDebtPanelView;
        public EventMenuPanelView EventMenuPanelView;
        public QuestPanelView QuestPanelView;

        [Header("Loading")]
        public GameObject LoadingScreen;
        public Text LoadingMessage;

        [Header("Tutorial")]
        public TutorialListView TutorialListView;

        [Header("Canvas")]
        public Canvas CanvasUI;

        /// <summary>
        /// The single bottom menu panel opened through ToggleShow, or null when none is open;
        /// ToggleClose, CloseAllPanel and BackButtonClick clear it.
        /// </summary>
        private BaseBottomPanelView _currentTogglePanel;
        /// <summary>
        /// Set by Init and read by LoadOthers to choose between the what's-new panel and showing
        /// the daily bonus directly.
        /// </summary>
        private bool _showWhatsNew;

        public void Init(bool showWhatsNew = false)
        {
            _showWhatsNew = showWhatsNew;
            // Decoration views are set up before the network request, so they do not wait on it.
            DecorationListView.Init();
            GetUTCTimestamp((timestamp) =>
            {
                //Init DailyBonus
                UserService.InitDailyBonusTimestamp(timestamp);
                // LoadOthers is invoked by name, so renaming that method breaks start-up without a
                // compile error; it runs half a second after the timestamp arrives.
                Invoke("LoadOthers", 0.5f);
            });
        }

        #region Load UTC Timestamp
        private void GetUTCTimestamp(Action<long> cb)
        {
            // Stays 0 unless a finished request returns a number, so callers receive 0 on error,
            // abort, timeout or a non-numeric body.
            long nowTimestamp = 0;

            new HTTPRequest(new Uri(UTCTimestampLink),
                (req, resp) =>
                {
                    switch (req.State)
                    {
                        // The request finished without any problem.
                        case HTTPRequestStates.Finished:
                            // TryParse sets the value to 0 when the text is not a valid long.
                            long.TryParse(resp.DataAsText,out nowTimestamp);
                            Debug.Log("Request Finished Successfully!\n" + resp.DataAsText + " number:" + nowTimestamp);
                            break;

                        // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                        case HTTPRequestStates.Error:
                            Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                            break;

                        case HTTPRequestStates.Aborted:
                            // Connecting to the server is timed out.
                        case HTTPRequestStates.ConnectionTimedOut:
                            // The request didn't finished in the given time.
                        case HTTPRequestStates.TimedOut:
                            break;
                    }
                    // The callback runs whatever the state, including failures, so Init goes on to
                    // LoadOthers even without a timestamp.
                    if (cb != null)
                    {
                        cb(nowTimestamp);
                    }
                })
            {
                // The connection may take 5 seconds and the whole request 10 seconds before it
                // ends in a timeout state.
                ConnectTimeout = TimeSpan.FromSeconds(5),
                Timeout = TimeSpan.FromSeconds(10)
            }.Send();
        }
        #endregion

        /// <summary>
        /// Lets world and menu views rebuild for the new map, then closes every open panel and
        /// empties the back-button stack.
        /// </summary>
        public void ChangeWorldMap()
        {
            DecorationListView.OnWorldMapChanged();
            CharacterListView.OnWorldMapChanged();
            HUDView.OnWorldMapChanged();
            BuyPlayerInvestmentPanelView.OnWorldMapChanged();
            DecorationMenuPanelView.OnWorldMapChanged();
            PlayerSkillMenuPanelView.OnWorldMapChanged();
            CloseAllPanel();
        }

        public void LoadOthers()
        {
            CharacterListView.Init();
            HUDView.Init();
            MenuButtonView.Init();
            TutorialListView.Init();

            //Hide LoadingScreen
            LoadingScreen.GetComponentInChildren<ImageAnimator>().GetComponent<MonoBehaviour>().StopAllCoroutines();
            // The loading screen is destroyed, not hidden, after its animation coroutines were
            // stopped, so it cannot be shown again.
            Destroy(LoadingScreen.gameObject);

            //Destroy InitGame view if inited already.
            if (UserService.UserData.Inited)
            {
                // The first-run panel is destroyed once the user is inited, and the trillionaire
                // panel below once that state is reached; neither can reappear in this session.
                Destroy(InitGamePanelView.gameObject);
            }

            if (UserService.UserData.BecomeTrillionaire)
            {
                Destroy(TrillionairePanelView.gameObject);
            }

            // With what's new, the daily bonus waits until that panel closes, through the callback
            // passed to Init; without it, the panel is destroyed unless cheats are enabled, and
            // the daily bonus is tried near the end of this method.
            if (_showWhatsNew)
            {
                WhatsNewPanelView.Show();
                //Show DailyBonus inside the callback of (close) WhatsNewPanelView
                WhatsNewPanelView.Init(TryShowDailyBonus);
                // Refreshes the HUD and menu backgrounds now that a panel is active.
                UpdateBgOverlay();
            }
            else if (TTBApplicationDetails.CurrentDetails.EnableCheat == false)
            {
                //Destroy WhatsNewPanelView if cheat isn't enabled.
                Destroy(WhatsNewPanelView.gameObject);
            }


            //Destroy iCloudBackupRestorePanelView
            Destroy(iCloudBackupRestorePanelView.gameObject);

            if (!_showWhatsNew)
            {
                //Show DailyBonus
                TryShowDailyBonus();
            }

            // Set last, after all start-up views are in place.
            UserService.UserData.LoadUIFinish = true;
        }

        /// <summary>
        /// Nothing is shown while a tutorial is active, or when GetNextClaimableDailyBonus returns
        /// null because no bonus can be claimed.
        /// </summary>
        public void TryShowDailyBonus()
        {
            if (!UserService.IsAnyTutorialActive())
            {
                var dailyBonus = UserService.GetNextClaimableDailyBonus();
                if (dailyBonus != null)
                {
                    DailyBonusPanelView.Show();
                    DailyBonusPanelView.Init(dailyBonus,true);
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the target is already the open toggle panel;
        /// otherwise the open one is closed first, so at most one toggle panel is open.
        /// </summary>
        public bool ToggleShow(BaseBottomPanelView targetPanel)
        {
            if (_currentTogglePanel == targetPanel)
            {
                return false;
            }
            if (_currentTogglePanel != null)
            {
                _currentTogglePanel.Close();
            }
            targetPanel.Show();
            _currentTogglePanel = targetPanel;
            return true;
        }

        /// <summary>
        /// Closes only when the target is the open toggle panel, or when null is passed to mean
        /// whichever one is open; any other panel leaves the state unchanged.
        /// </summary>
        public void ToggleClose(BaseBottomPanelView targetPanel)
        {
            if (_currentTogglePanel != null)
            {
                if (_currentTogglePanel == targetPanel || targetPanel == null)
                {
                    _currentTogglePanel.Close();
                    _currentTogglePanel = null;
                    //if KatchingMonet was unlocked.
                    if (!UserService.IsTutorialFinished("KatchingMomentButton") && !UserService.IsTutorialStarted("KatchingMomentButton") && UserService.IsKatchingReady())
                    {
                        // After a toggle panel closes, the KatchingMomentButton tutorial starts
                        // once its feature is ready and the tutorial has neither started nor
                        // finished.
                        UserService.CheckStartTutorial("KatchingMomentButton");
                    }
                }
            }
        }

        /// <summary>
        /// Closes only the five listed notice panel types found under the canvas.
        /// </summary>
        public void CloseNoticeButtonPanel()
        {
            // GetComponentsInChildren without arguments skips inactive objects, so only currently
            // active panels are found.
            foreach (var p in CanvasUI.GetComponentsInChildren<BasePanelView>())
            {
                if (p is TraderInvestmentPanelView || p is BuyDecorationPanelView || p is RecommendTraderPanelView || p is PolicePanelView || p is MailRewardPanelView)
                {
                    p.Close();
                }
            }
        }

        public void CloseAllPanel()
        {
            // The menu highlight is reset only when a toggle panel was open.
            if (_currentTogglePanel != null)
            {
                _currentTogglePanel.Close();
                _currentTogglePanel = null;
                MenuButtonView.ToggleHighlight();
            }
            foreach (var p in CanvasUI.GetComponentsInChildren<BasePanelView>())
            {
                p.Close();
            }
            // The back-button stack is emptied after closing, so the back button no longer targets
            // any of these panels.
            StackDisplayPanel.Clear();
        }

        public void UpdateBgOverlay()
        {
            // The overlay is on when at least one active panel is found under the canvas, and off
            // otherwise.
            var panelShowed = CanvasUI.GetComponentsInChildren<BasePanelView>().Any(x => x.gameObject.activeSelf);
            HUDView.ToggleBgOverlay(panelShowed);
            MenuButtonView.ToggleBgOverlay(panelShowed);
        }

        // Return sprite of character
        public Sprite GetHeadSprite(Trader trader)
        {
            // Names follow trader_<id>_head_front_3; TraderId 12 gives trader_12_head_front_3.
            return MapAtlas.GetSprite("trader_" + trader.TraderId + "_head_front_3");
        }
        public Sprite GetBodySprite(Trader trader)
        {
            // A non-empty Body selects that body sprite in place of the one named by the trader's
            // own id.
            if (!string.IsNullOrEmpty(trader.Body))
            {
                return MapAtlas.GetSprite("trader_" + trader.Body + "_stand_body_front_3");
            }
            else
            {
                return MapAtlas.GetSprite("trader_" + trader.TraderId + "_stand_body_front_3");
            }
        }
        public Sprite GetFailHeadSprite(Trader trader)
        {
            return MapAtlas.GetSprite("trader_" + trader.TraderId + "_fail_head_front_1");
        }
        public Sprite GetFailBodySprite(Trader trader)
        {
            if (!string.IsNullOrEmpty(trader.Body))
            {
                return MapAtlas.GetSprite("trader_" + trader.Body + "_fail_body_front_1");
            }
            else
            {
                return MapAtlas.GetSprite("trader_" + trader.TraderId + "_fail_body_front_1");
            }
        }

        public Sprite GetLenderHeadSprite(Lender l)
        {
            return MapAtlas.GetSprite("lend_character_" + l.LenderId + "_head_front_3");
        }
        public Sprite GetLenderBodySprite(Lender l)
        {
            return MapAtlas.GetSprite("lend_character_" + l.LenderId + "_stand_body_front_3");
        }

        public Sprite GetPoliceHeadSprite(int worldMapId=0)
        {
            // 0 means the current world map; the name puts a literal 0 before the id, so map 2
            // gives police_02_head_front_3 and map 12 gives police_012_head_front_3.
            if (worldMapId == 0)
            {
                worldMapId = UserService.GetCurrentWorldMapId();
            }
            return MapAtlas.GetSprite("police_0" + worldMapId + "_head_front_3");
        }

        public Sprite GetPoliceBodySprite(int worldMapId=0)
        {
            if (worldMapId == 0)
            {
                worldMapId = UserService.GetCurrentWorldMapId();
            }
            return MapAtlas.GetSprite("police_0" + worldMapId + "_stand_body_front_3");
        }

        public Sprite GetInvestorHeadSprite(Investor i)
        {
            // Same literal 0 prefix: InvestorId 3 gives investor_03_head_front_3.
            return MapAtlas.GetSprite(string.Format("investor_0{0}_head_front_3", i.InvestorId));
        }

        public Sprite GetInvestorBodySprite(Investor i)
        {
            return MapAtlas.GetSprite(string.Format("investor_0{0}_stand_body_front_3", i.InvestorId));
        }

        public void EnableGraphicRaycaster(bool flag)
        {
            // Turns UI raycasting on the canvas on or off, which lets pointer input reach its
            // panels or blocks it.
            CanvasUI.GetComponent<GraphicRaycaster>().enabled = flag;
        }

        /// <summary>
        /// Re-applies translated text on each listed view, then refreshes the tap message.
        /// </summary>
        public void UpdateTranslation()
        {
            HUDView.UpdateTranslateText();
            PlayerSkillMenuPanelView.UpdateTranslateText();
            TraderMenuPanelView.UpdateTranslateText();
            PlayerInvestmentMenuPanelView.UpdateTranslateText();
            DecorationMenuPanelView.UpdateTranslateText();
            StorePanelView.UpdateTranslateText();
            EventMenuPanelView.UpdateTranslateText();
            NewsMenuPanelView.UpdateTranslateText();
            SettingPanelView.UpdateTranslateText();
            AchievementMenuPanelView.UpdateTranslateText();
            BuyPlayerInvestmentPanelView.UpdateTranslateText();
            PlayerInvestmentPanelView.UpdateTranslateText();
            TraderCollectionPanelView.UpdateTranslateText();
            TraderInvestmentPanelView.UpdateTranslateText();
            TraderInvestmentMarginalPanelView.UpdateTranslateText();
            SwitchTraderMenuPanelView.UpdateTranslateText();
            EarnTraderPanelView.UpdateTranslateText();
            RecommendTraderPanelView.UpdateTranslateText();
            SwitchDecorationMenuPanelView.UpdateTranslateText();
            MailRewardPanelView.UpdateTranslateText();
            EarnCurrencyPanelView.UpdateTranslateText();
            InitGamePanelView.UpdateTranslateText();
            TrillionairePanelView.UpdateTranslateText();
            AlertPanelView.UpdateTranslateText();
            EarnTraderOverlayView.UpdateTranslateText();
            QuitGamePanelView.UpdateTranslateText();
            WhatsNewPanelView.UpdateTranslateText();
            PlayerCustomPanelView.UpdateTranslateText();
            DecorationDetailPanelView.UpdateTranslateText();
            PlayerCustomDetailPanelView.UpdateTranslateText();
            IndexChartMenuPanelView.UpdateTranslateText();
            LoanMenuPanelView.UpdateTranslateText();
            WorldInfoPanelView.UpdateTranslateText();
            EarnKeyPanelView.UpdateTranslateText();
            LoanPanelView.UpdateTranslateText();
            ConfirmDebtPanelView.UpdateTranslateText();
            QuestPanelView.UpdateTranslateText();

            MenuButtonView.UpdateTapMessage();
        }
        #region "Android Home Key Back Function "
        /// <summary>
        /// Panels in the order they were shown; the last entry is the one the back button acts on.
        /// </summary>
        private List<BasePanelView> _stackDisplayPanel;

        private List<BasePanelView> StackDisplayPanel
        {
            get
            {
                // For HTC & Desire One XL Android Version, we do not know why it always returned null even we wrote "_stackDisplayPanel" = new List<BasePanelView>();
                // to fix: if _stackDisplayPanel is null we assign new value with the Null checker
                if (_stackDisplayPanel == null)
                {
                    _stackDisplayPanel = new List<BasePanelView>();
                }
                return _stackDisplayPanel;
            }
        }

        public void AddShowPanelToStack(BasePanelView bpv)
        {
            // Adding the same panel twice leaves two entries.
            StackDisplayPanel.Add(bpv);
        }

        public void RemoveShowPanelInStack(BasePanelView bpv)
        {
            // List.Remove drops only the first matching entry and does nothing if the panel is
            // absent.
            StackDisplayPanel.Remove(bpv);
        }

        /// <summary>
        /// Checks run in order: tutorial, then the panel stack, then the toggle panel, then the
        /// quit prompt.
        /// </summary>
        public void BackButtonClick()
        {
            //when playing tutorialview, not allow close any panel exccept for quit panel
            if (TutorialListView.transform.childCount > 0)
            {
                // A tutorial counts as playing when TutorialListView has any child; then only the
                // quit prompt closes, and only when it is on top of the stack, and otherwise
                // nothing happens.
                if (StackDisplayPanel.Count > 0 && StackDisplayPanel[StackDisplayPanel.Count - 1] == QuitGamePanelView)
                {
                    StackDisplayPanel[StackDisplayPanel.Count - 1].Close();
                }
                return;
            }

            //when init game, not allow close initpanel
            //when earning trader, not allow close RecommendTraderPanel
            if (StackDisplayPanel.Count > 0)
            {
                int lastIndex = StackDisplayPanel.Count - 1;
                // The top panel stays open when it is the first-run panel or the earn trader
                // overlay; panels below it are not reached in that case.
                if (StackDisplayPanel[lastIndex] != InitGamePanelView && StackDisplayPanel[lastIndex] != EarnTraderOverlayView)
                {
                    StackDisplayPanel[lastIndex].Close();
                }
            }
            else if (_currentTogglePanel != null)
            {
                _currentTogglePanel.Close();
                _currentTogglePanel = null;
                MenuButtonView.ToggleHighlight();
            }
            else
            {
                // With nothing open, the back button opens the quit prompt and refreshes its text
                // first.
                QuitGamePanelView.UpdateTranslateText();
                QuitGamePanelView.Show();
            }
        }

        #endregion

        #region not use
        /// <summary>
        /// Desks, computers and chairs use the _front variant of the image name; a boss spot falls
        /// back to the _chair variant when no sprite matches the bare name.
        /// </summary>
        public Sprite GetDecorationSprite(Decoration decoration)
        {
            switch (decoration.DecorationType)
            {
                case "Desk":
                case "Computer":
                case "Chair":
                    return MapAtlas.GetSprite(decoration.Image + "_front");
                case "Boss Spot":
                    var sp0 = MapAtlas.GetSprite(decoration.Image);
                    return sp0 != null ? sp0 : MapAtlas.GetSprite(decoration.Image + "_chair"); 
                default:
                    return MapAtlas.GetSprite(decoration.Image);
            }
        }
        #endregion
    }
}
