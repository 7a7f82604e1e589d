/*
 * Runs the in-game heads-up display: currency counters, buttons for police, traders, mail,
 * decorations, the offline vault and bundles, skill buttons, a tap-event progress panel, a
 * scrolling news headline and a buff list. Init takes the models from UserService, subscribes a
 * handler to each watched property through PropertyWeakSubscription and calls most handlers once,
 * so the widgets match the current state before any change arrives. Models that are fetched again
 * on a world-map change keep their subscription in a dedicated disposable field, which is removed
 * before the new model is subscribed. Two coroutines run beside this: a buff-text loop that ticks
 * every 0.2 seconds, and a single-pass bundle reward animation driven by flags set just before it
 * starts. Purchase and ad callbacks registered in InitIAP and InitSDK feed results back into
 * UserService and into panels reached through ViewManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melsatra;
using DG.Tweening;
using System.Linq;
using TTB.Business;
using UnityEngine.Purchasing;
using TTB.Services;

namespace TTB.Views
{
	/// <summary>
	/// HUD view.
	/// </summary>
	public class HUDView : BaseView
	{
		#region Fields

		/// <summary>
		/// Coin text is not driven by a subscription; FixedUpdate rewrites it on every physics step
		/// from UserService.GetCurrentCoin.
		/// </summary>
		public Text CoinText;
		public Text GemText;
		public Text LearningText;
		public Image ImageCoin;
		public Image ImageGem;
		public Image ImageLearning;
		public GameObject AchievementNotice;
		public Text HeadlineText;
		public GameObject AchievementBlock;
		public GameObject SettingBlock;
		public GameObject ServerMailBlock;
		public GameObject TopLeftContainer;
		public GameObject TopRightContainer;
		/// <summary>
		/// Each button that shows a character has a separate head and body Image, filled with
		/// sprites from ViewManager and then adjusted by CommonUIFunction with the same -8 offset.
		/// </summary>
		public Button PoliceButton;
		public Image PoliceHead;
		public Image PoliceBody;
		public Button TraderBuyButton;
		public Image TraderBuyHead;
		public Image TraderBuyBody;
		public Button TraderSellButton;
		public Image TraderSellHead;
		public Image TraderSellBody;
		public Button DecorationOfferButton;
		public Button RecommendTraderButton;
		public Image RecommendTraderHead;
		public Image RecommendTraderBody;
		public Button MailButton;
		public RectTransform MailIcon;
		public Button OfflineVaultButton;
		public RectTransform OfflineVaultIcon;
		public Button BundleButton;
		public Text BundleRemainTimeText;
		public Text BuffText;
		/// <summary>
		/// Parent for every skill button made by CreateSkillButtonView; the name is used as it
		/// stands.
		/// </summary>
		public LayoutGroup SkillButtonGird;
		public GameObject SkillButtonPrefab;
		/// <summary>
		/// Tap-event widgets are driven only by the CurrentUserInvestor handlers: the active
		/// container shows the countdown and progress, and the complete container shows either
		/// SuccessText or FailText.
		/// </summary>
		public GameObject TapEventActiveContainer;
		public Image TapEventProgress;
		public Text TapEventText;
		public Text TapEventCoinText;
		public GameObject TapEventCompleteContainer;
		public Text SuccessText;
		public Text FailText;
		public GameObject BtnWorldMap;
		public GameObject BtnQuest;
		public Image ImageNewQuest;
		public Image ImageCompleteQuest;
		public GameObject BgOverlay;
		/// <summary>
		/// Init switches input to TapButton, wires its pointer callbacks and hides OrgTapButton.
		/// </summary>
		public TapButtonNew TapButton;
		public Button OrgTapButton;
		/// <summary>
		/// Each entry pairs a Text with the key in TextValue; UpdateTranslateText skips entries
		/// whose Text is unset.
		/// </summary>
		public TranslateTextObject[] TranslateTextList;

		/// <summary>
		/// Skill button views in creation order. Init replaces the list wholesale and
		/// UpdateSkillIcon only appends, so views for skills from other world maps stay in it and
		/// are just hidden.
		/// </summary>
		public List<HUDSkillButtonView> List = new List<HUDSkillButtonView>();

		/// <summary>
		/// These fields hold the live subscription for models that are fetched again on a world-map
		/// change; the matching Update*State method removes the old one first, so each model has at
		/// most one live subscription from this view.
		/// </summary>
		private System.IDisposable _mailDisposable;
		private System.IDisposable _userDecorationDisposable;
		private System.IDisposable _userRecommendTraderDisposable;
		private System.IDisposable _userPoliceDisposable;
		private System.IDisposable _offlineCoinDisposable;
		/// <summary>
		/// Extra distance the headline scrolls beyond its own width, so the text leaves the view
		/// fully before the next record starts.
		/// </summary>
		float HEADLINE_OFFSET_X = 200.0f;
		#endregion

		#region Properties

		public UserData UserData { get; set; }

		public CurrentUserInvestor CurrentUserInvestor { get; set; }

		public UserPolice UserPolice { get; set; }

		public UserMail UserMail { get; set; }

		public UserDecorationTrader UserDecorationTrader { get; set; }

		public UserRecommendTrader UserRecommendTrader { get; set; }

		public UserStoreProductBundle UserStoreProductBundle { get; set; }

		/// <summary>
		/// The "FinishDialog" tutorial entry, set in SubscribeTutorial; UpdateTutorialBlock reads
		/// it without a null check, so SubscribeTutorial has to run before it.
		/// </summary>
		public UserTutorial FinishDialog { get; set; }

		public UserWorldMap UserWorldMap { get; set; }

		/// <summary>
		/// Cached in Init; while it is still null UpdateBuffTextPosition does nothing.
		/// </summary>
		RectTransform _buffTextRectTransform;
		/// <summary>
		/// Tracks whether the top containers are currently greyed out, so UpdatePlayerDisabled
		/// changes them only when the state flips.
		/// </summary>
		bool _playerDisabled = false;
		/// <summary>
		/// Looping colour tween on the tap-event progress bar; it is killed before each new
		/// tap-event state is drawn.
		/// </summary>
		Tweener _tapEventTweener = null;
		/// <summary>
		/// Headline scroll tween; killing it with Kill(false) stops it without running its
		/// OnComplete, so the next news record is not assigned from it.
		/// </summary>
		Tweener _tweener;
		/// <summary>
		/// Volumes saved when an ad video starts and put back when it finishes.
		/// </summary>
		float _originalMusicVolume;
		float _originalSoundVolume;
		/// <summary>
		/// Reward flags shared between the two bundle methods that set them and the BundleAnimation
		/// coroutine that reads them; each call resets them before it scans the bundle.
		/// </summary>
		int _bundleTraderId = 0;
		bool _duplicatedTrader = false;
		bool _bundleWithGem = false;
		bool _bundleWithLearning = false;
		bool _bundleWithCoin = false;
		bool _bundleWithToken = false;
		bool _bundleWithKey = false;
		#endregion

		#region Methods

		/// <summary>
		/// Reapplies localized strings after a language change and restarts the headline: the
		/// running scroll is killed, the current news record is cleared and the headline text is
		/// emptied.
		/// </summary>
		public void UpdateTranslateText()
		{
			UpdateTranslateFontSize();
            for (int i = 0; i < TranslateTextList.Length; i++) 
			{
				if (TranslateTextList[i].TranslateText != null) 
				{
					// Each label is resolved again from its key, so the text follows the language
					// UserService reports now.
					TranslateTextList[i].TranslateText.text = UserService.GetTranslatedNewMessage (TranslateTextList[i].TextValue);
				}
			}
			UpdateBuffText ();
			// The scroll is killed before the record is cleared, because a tween that ran on would
			// keep moving the now empty headline.
			if (_tweener != null)
			{
				_tweener.Kill(false);
				_tweener = null;
			}
			UserService.ClearCurrentNewsRecord();
			HeadlineText.text = string.Empty;
		}

		/// <summary>
		/// Builds the whole HUD state. Each subscription is followed by a direct call to its
		/// handler where the widget needs an initial value, since subscribing alone does not draw
		/// anything.
		/// </summary>
		public void Init()
		{
			UserData = UserService.UserData;
			// UserData is already assigned at this point, so even on this early return FixedUpdate
			// keeps updating the coin text while nothing else is wired.
			if(!UserData.Inited)
			{
				return;
			}
			// Every handle goes through AddDisposable, so the view's base class owns the
			// subscriptions made here.
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, long>(
					UserData,
					() => UserData.UserGem,
					OnUserGemChanged)
			);
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, bool>(
					UserData,
					() => UserData.TriggerCurrentLearning,
					OnUserLearningChanged)
			);
			// Run the two currency handlers once so the gem and learning texts are filled before
			// the first change arrives.
			OnUserGemChanged();
			OnUserLearningChanged();
			// Player action changes only reach UpdatePlayerDisabled, which greys out the top
			// containers while the player is busy.
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserPlayer, string>(
					UserService.UserPlayer,
					() => UserService.UserPlayer.ActionType,
					OnUserPlayerActionTypeChanged)
			);

			// Fetches the police model, subscribes to it and draws the police button through its
			// own disposable field.
			UpdateUserPoliceState();
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, UserTraderInvestment>(
					UserData,
					() => UserData.BuyRecommendInvestment,
					OnBuyRecommendInvestmentChanged)
			);
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, UserTraderInvestment>(
					UserData,
					() => UserData.SellRecommendInvestment,
					OnSellRecommendInvestmentChanged)
			);
			// Show or hide the buy and sell recommendation buttons for the current
			// recommendations.
			OnBuyRecommendInvestmentChanged();
			OnSellRecommendInvestmentChanged();
			// These four use the replaceable-subscription pattern, so OnWorldMapChanged can call
			// them again later without stacking handlers.
			UpdateUserMailState();
			UpdateUserDecorationTraderState();
			UpdateUserRecommendTraderState();
			UpdateOfflineCoin();

			// Investor swaps, state changes, countdown and amount each trigger a tap-event
			// refresh.
			CurrentUserInvestor = UserService.CurrentUserInvestor;
			AddDisposable(
				PropertyWeakSubscription.Subscribe<CurrentUserInvestor, UserInvestor>(
					CurrentUserInvestor,
					() => CurrentUserInvestor.UserInvestor,
					OnInvestorChange)
			);
			AddDisposable(
				PropertyWeakSubscription.Subscribe<CurrentUserInvestor, string>(
					CurrentUserInvestor,
					() => CurrentUserInvestor.InvestorActionTypeChange,
					OnTapEventActionTypeChanged)
			);
			AddDisposable(
				PropertyWeakSubscription.Subscribe<CurrentUserInvestor, int>(
					CurrentUserInvestor,
					() => CurrentUserInvestor.InvestorRemainTime,
					OnTapEventActionRemainTimeChanged)
			);
			AddDisposable(
				PropertyWeakSubscription.Subscribe<CurrentUserInvestor, long>(
					CurrentUserInvestor,
					() => CurrentUserInvestor.InvestorAmount,
					OnTapEventAmountChanged)
			);
			// OnInvestorChange goes through OnTapEventActionTypeChanged, which also refreshes the
			// countdown and progress, so one call draws the whole panel.
			OnInvestorChange();
			var skills = UserService.UserSkillDictionary.Values;
			// Buttons are made for every active player skill on any world map; UpdateSkillIcon
			// later hides the ones that do not belong to the current map or are locked.
			List = skills.Where(x => x.IsActivePlayerSkill()).Select(x => CreateSkillButtonView(x)).ToList();
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, bool>(
					UserData,
					() => UserData.HasAchievementReward,
					OnHasAchievementRewardChanged)
			);
			OnHasAchievementRewardChanged();
			// The news subscription is made before AssignGameStartNews, so a record that call
			// assigns is seen by OnCurrentNewsRecordChanged.
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, UserNewsRecord>(
					UserData,
					() => UserData.CurrentNewsRecord, 
					OnCurrentNewsRecordChanged)
			);
			UserService.AssignGameStartNews();
			// Subscribed only while the player has not reached this state; once it is already true
			// at start, the panel is never opened from here.
			if(!UserData.BecomeTrillionaire)
			{
				AddDisposable(
					PropertyWeakSubscription.Subscribe<UserData, bool>(
						UserData,
						() => UserData.BecomeTrillionaire,
						OnBecomeTrillionaireChanged)
				);
			}
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, bool>(
					UserData,
					() => UserData.EarnKeyTrigger,
					OnEarnedKey)
			);
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, bool>(
					UserData,
					() => UserData.NewQuestTrigger, 
					OnNewQuestTrigger)
			);
			AddDisposable(
				PropertyWeakSubscription.Subscribe<UserData, bool>(
					UserData,
					() => UserData.CompleteQuestTrigger, 
					OnCompleteQuestTrigger)
			);
			OnNewQuestTrigger();
			OnCompleteQuestTrigger();
			// Likewise subscribed only while the button is still inactive; the handler makes it
			// visible and starts the world-map tutorial.
			if(!UserData.WorldMapButtonActive)
			{
				AddDisposable(
					PropertyWeakSubscription.Subscribe<UserData, bool>(
						UserData,
						() => UserData.WorldMapButtonActive,
						OnWorldMapActive)
				);
			}
			// Draws the world-map button's current state whether or not the subscription above was
			// made.
			OnWorldMapButtonActiveChange ();

			// The rect is cached before the buff loop starts, so UpdateBuffTextPosition works from
			// here on.
			_buffTextRectTransform = BuffText.GetComponent<RectTransform>();
			StartCoroutine(UpdateBuffText());

			// With no bundle on offer, the button is hidden and no bundle handlers are subscribed.
			UserStoreProductBundle = UserService.GetAvailableUserStoreProductBundle();
			if(UserStoreProductBundle != null)
			{
				AddDisposable(
					PropertyWeakSubscription.Subscribe<UserStoreProductBundle, int>(
						UserStoreProductBundle,
						() => UserStoreProductBundle.RemainTime,
						OnStoreProductBundleRemainTimeChanged)
				);
				// A purchase uses the same handler as the countdown, because both only decide
				// whether the button stays visible.
				AddDisposable(
					PropertyWeakSubscription.Subscribe<UserStoreProductBundle, bool>(
						UserStoreProductBundle,
						() => UserStoreProductBundle.Purchased,
						OnStoreProductBundleRemainTimeChanged)
				);
				OnStoreProductBundleRemainTimeChanged();
			}
			else
			{
				BundleButton.gameObject.SetActive(false);
			}
			// SubscribeTutorial sets FinishDialog and ends with UpdateTutorialBlock, which may
			// show the bundle button again depending on tutorial progress.
			SubscribeTutorial();
			ToggleBgOverlay(false);
			InitSDK();
			InitIAP();
			// Pointer up and down go to separate handlers: down counts a tap and fires the
			// coin-tap skill, up only clears the finger-down state.
			TapButton.SetCallback(OnTapButtonPointerUp, OnTapButtonPointerDown);
			TapButton.gameObject.SetActive(true);
			OrgTapButton.gameObject.SetActive(false);
			// Final refresh of icons and localized text after every model has been bound.
			UpdatePoliceIcon();
			UpdateTranslateText();
			UpdateSkillIcon();
			OnUpdateCoinLearningIcon();
			// Writes the device identifier to the log on each Init.
			Debug.Log("unique identifier: " + SystemInfo.deviceUniqueIdentifier);
		}

		/// <summary>
		/// The coin and learning icons are looked up by name from UserService, which lets them
		/// change with the world map.
		/// </summary>
		public void OnUpdateCoinLearningIcon()
		{
			ImageCoin.sprite = ViewManager.UIAtlas.GetSprite (UserService.GetCoinIconName ());
			ImageLearning.sprite = ViewManager.UIAtlas.GetSprite (UserService.GetLearningIconName ());
		}

		public void OnWorldMapButtonActiveChange()
		{
			BtnWorldMap.SetActive (UserData.WorldMapButtonActive);
		}

		/// <summary>
		/// Refreshes everything that depends on the current world map: new skill buttons, fresh
		/// model subscriptions for mail, decoration, recommended trader, police and offline coin,
		/// and the icons.
		/// </summary>
		public void OnWorldMapChanged()
		{
			UpdateSkillIcon(true);
			UpdateUserMailState();
			UpdateUserDecorationTraderState();
			UpdateUserRecommendTraderState();
			UpdateUserPoliceState();
			UpdateOfflineCoin();
			UpdatePoliceIcon();
			OnUpdateCoinLearningIcon();
		}

		/// <summary>
		/// The two quest badges simply mirror their trigger flags.
		/// </summary>
		public void OnNewQuestTrigger()
		{
			ImageNewQuest.gameObject.SetActive (UserData.NewQuestTrigger);
		}

		public void OnCompleteQuestTrigger()
		{
			ImageCompleteQuest.gameObject.SetActive (UserData.CompleteQuestTrigger);
		}

		/// <summary>
		/// Drops the previous mail subscription if any, fetches the current mail model, subscribes
		/// to its ActionType and draws it at once; the three methods below follow the same steps.
		/// </summary>
		public void UpdateUserMailState()
		{
			if (_mailDisposable != null)
			{
				RemoveDisposable (_mailDisposable);
			}
			UserMail = UserService.GetUserMail ();
			_mailDisposable = PropertyWeakSubscription.Subscribe<UserMail, string>(
				UserMail,
				() => UserMail.ActionType,
				OnMailActionTypeChanged);
			AddDisposable (_mailDisposable);
			OnMailActionTypeChanged ();
		}

		public void UpdateUserDecorationTraderState()
		{
			if (_userDecorationDisposable != null)
			{
				RemoveDisposable (_userDecorationDisposable);
			}
			UserDecorationTrader = UserService.GetUserDecorationTrader ();
			_userDecorationDisposable = PropertyWeakSubscription.Subscribe<UserDecorationTrader, string>(
				UserDecorationTrader,
				() => UserDecorationTrader.ActionType,
				OnDecorationTraderActionTypeChanged);
			AddDisposable (_userDecorationDisposable);
			OnDecorationTraderActionTypeChanged ();
		}

		public void UpdateUserRecommendTraderState()
		{
			if (_userRecommendTraderDisposable != null)
			{
				RemoveDisposable (_userRecommendTraderDisposable);
			}
			UserRecommendTrader = UserService.GetUserRecommendTrader ();
			_userRecommendTraderDisposable = PropertyWeakSubscription.Subscribe<UserRecommendTrader, string>(
				UserRecommendTrader,
				() => UserRecommendTrader.ActionType,
				OnRecommendTraderActionTypeChanged);
			AddDisposable (_userRecommendTraderDisposable);
			OnRecommendTraderActionTypeChanged ();
		}

		public void UpdateUserPoliceState()
		{
			if (_userPoliceDisposable != null)
			{
				RemoveDisposable (_userPoliceDisposable);
			}
			UserPolice = UserService.GetUserPolice ();
			_userPoliceDisposable = PropertyWeakSubscription.Subscribe<UserPolice, string>(
				UserPolice,
				() => UserPolice.ActionType,
				OnUserPoliceActionTypeChanged);
			AddDisposable (_userPoliceDisposable);
			OnUserPoliceActionTypeChanged ();
		}

		/// <summary>
		/// The offline vault belongs to the current world map, so the model is fetched for that
		/// map's id.
		/// </summary>
		public void UpdateOfflineCoin()
		{
			if(_offlineCoinDisposable != null)
			{
				RemoveDisposable (_offlineCoinDisposable);
			}
			UserWorldMap = UserService.GetUserWorldMap (UserService.GetCurrentWorldMapId());
			_offlineCoinDisposable = PropertyWeakSubscription.Subscribe<UserWorldMap, long>(
				UserWorldMap,
				() => UserWorldMap.OfflineCoin,
				OnOfflineVaultCoinChanged);
			AddDisposable (_offlineCoinDisposable);
			OnOfflineVaultCoinChanged ();
		}

		/// <summary>
		/// Only with onChangeMap does this add buttons for skills that have none yet; in both modes
		/// it then sets the visibility of every button in List.
		/// </summary>
		public void UpdateSkillIcon(bool onChangeMap = false)
		{
			if (onChangeMap) 
			{
				// OrderByDescending on a bool puts true first, so skills whose type is not
				// "Player_Unique" are appended before unique ones; for example, a normal skill and
				// a unique skill without buttons end up in that order in List.
				var allSkill = UserService.UserSkillDictionary.Values.Where (x => x.IsActivePlayerSkill() && UserService.IsMatchWorldMap(x.WorldMapId)).OrderByDescending (x => x.Skill.SkillType != "Player_Unique");
                // The scan for missing buttons runs only when the number of buttons differs from
                // the number of matching skills.
                if(List.Count != allSkill.Count())
                {
                    foreach (var skill in allSkill)
                    {
                        var userSkill = skill;
                        // Matches by UserSkillId, so a skill that already has a button is never
                        // added twice.
                        if (!List.Any(x => x.UserSkill.UserSkillId == userSkill.UserSkillId))
                        {
                            var button = CreateSkillButtonView(userSkill);
                            List.Add(button);
                        }
                    }
                }
			}

			// A button is shown only when its skill belongs to the current world map, is unlocked
			// and has a level above 0; any other case hides it.
			for (int i = 0; i < List.Count; i++)
			{
				if (UserService.IsMatchWorldMap(List[i].UserSkill.WorldMapId) && !List[i].UserSkill.Locked && List[i].UserSkill.Level > 0)
				{
					List[i].gameObject.SetActive(true);
				} 
				else 
				{
					List[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Moves the buff text's lower anchor to 0.42 of the parent height when the panel is up and
		/// to 0.18 otherwise, keeping a bottom offset of 10.
		/// </summary>
		public void UpdateBuffTextPosition(bool togglePanelUp)
		{
			if (_buffTextRectTransform != null) 
			{
				_buffTextRectTransform.anchorMin = new Vector2(0.5f, togglePanelUp ? 0.42f : 0.18f);
				_buffTextRectTransform.offsetMin = new Vector2(_buffTextRectTransform.offsetMin.x, 10);
			}
		}

		/// <summary>
		/// Runs without end: rebuilds the whole buff text from the current buff list and then waits
		/// 0.2 seconds, so countdowns tick and expired buffs drop out.
		/// </summary>
		IEnumerator UpdateBuffText()
		{
			while(true)
			{
				string tempString = string.Empty;
				// A buff is listed only while its RemainTime is positive and it is either for all
				// maps (WorldMapId 0) or for the current map.
				var list = UserService.UserBuffList.Where(x => x.RemainTime > 0 && (x.WorldMapId == 0 || x.WorldMapId == UserService.GetCurrentWorldMapId()));
				foreach(var item in list)
				{	
					switch (item.BuffType) 
					{
					case "MajorTrade":
						// Amount is a fraction shown as a percentage: for example, 0.25 becomes 25
						// in the formatted message.
						tempString += string.Format (UserService.GetTranslatedNewMessage("UI_Buff_MajorTrade"), item.Amount * 100, item.RemainTime) + "\n";
						break;
			        case "CoinHold":
						tempString += string.Format (UserService.GetTranslatedNewMessage("UI_Buff_CoinHold"), item.RemainTime.UnitTimerText(true, 2)) + "\n";
			            break;
					case "AutomatedTrading":
						// The shown value is the buff amount times the coin-tap skill's current
						// upgrade amount, cut to an int; for example, 2 × 7.5 gives 15.
						tempString += string.Format (UserService.GetTranslatedNewMessage("UI_Buff_AutomatedTrading"), (int)(item.Amount * UserService.CoinTap.CurrentSkillUpgrade.Amount), item.RemainTime) + "\n";
						break;
					case "Overpowered":
						tempString += string.Format (UserService.GetTranslatedNewMessage("UI_Buff_Overpowered"), item.RemainTime.UnitTimerText(true, 2)) + "\n";
						break;
					case "GemRecoverReduce":
						// These four buff messages use [AMOUNT] and [DURATION] placeholders
						// instead of format slots; the amount comes from the daily bonus skill
						// with the given id, times 100.
						tempString +=  (UserService.GetTranslatedNewMessage("UI_Buff_GemRecoverReduce").Replace("[AMOUNT]", (UserService.GetDailyBonusSkillAmount(501)*100).ToString())).Replace("[DURATION]", item.RemainTime.UnitTimerText(true, 2)) + "\n";
						break;
					case "GrpPlayerInvestRefreshReduce":
						tempString +=  (UserService.GetTranslatedNewMessage("UI_Buff_GrpPlayerInvestRefreshReduce").Replace("[AMOUNT]", (UserService.GetDailyBonusSkillAmount(504)*100).ToString())).Replace("[DURATION]", item.RemainTime.UnitTimerText(true, 2)) + "\n";
						break;
					case "GrpTraderAccuracyIncrease":
						tempString +=  (UserService.GetTranslatedNewMessage("UI_Buff_GrpTraderAccuracyIncrease").Replace("[AMOUNT]", (UserService.GetDailyBonusSkillAmount(503)*100).ToString())).Replace("[DURATION]", item.RemainTime.UnitTimerText(true, 2)) + "\n";
						break;
					case "MarginalTradersBorrowAdd":
						tempString +=  (UserService.GetTranslatedNewMessage("UI_Buff_MarginalTradersBorrowAdd").Replace("[AMOUNT]", (UserService.GetDailyBonusSkillAmount(502)*100).ToString())).Replace("[DURATION]", item.RemainTime.UnitTimerText(true, 2)) + "\n";
						break;
			        }
				}
				BuffText.text = tempString;
				// Called on every tick, so the "CoinTapHint" tutorial can finish while the HUD is
				// showing.
				UserService.CheckFinishTutorial ("CoinTapHint");

                yield return new WaitForSeconds(0.2f);
			}
		}

		/// <summary>
		/// Subscribes to each unfinished tutorial that changes the HUD layout. Every map tutorial
		/// is a start and end pair that share a handler, so a change to either one redraws the
		/// tutorial block and the world-map button.
		/// </summary>
		public void SubscribeTutorial()
		{
			// Unlike the map tutorials below, this entry is read without a null check, so the
			// lookup must return one.
			FinishDialog = UserService.GetUserTutorial ("FinishDialog");
			if (FinishDialog.ActionType != "Finished") {
				AddDisposable (
					PropertyWeakSubscription.Subscribe<UserTutorial, string> (
						FinishDialog,
						() => FinishDialog.ActionType,
						UpdateTutorialBlock)
				);
			}

			// Tutorials for other maps may not exist for this user; a null entry is skipped, and a
			// finished one is not subscribed.
			UserTutorial JapanStartDialog = UserService.GetUserTutorial ("JapanStartDialog");
			if (JapanStartDialog != null) {
				if (JapanStartDialog.ActionType != "Finished") {
					AddDisposable (
						PropertyWeakSubscription.Subscribe<UserTutorial, string> (
							JapanStartDialog,
							() => JapanStartDialog.ActionType,
							StartJapanTapTutorial)
					);
				}
			}

			UserTutorial JapanMargineTradeFinishDialog = UserService.GetUserTutorial ("JapanMargineTradeFinishDialog");
			if (JapanMargineTradeFinishDialog != null) {
				if (JapanMargineTradeFinishDialog.ActionType != "Finished") {
					AddDisposable (
						PropertyWeakSubscription.Subscribe<UserTutorial, string> (
							JapanMargineTradeFinishDialog,
							() => JapanMargineTradeFinishDialog.ActionType,
							StartJapanTapTutorial)
					);
				}
			}

			UserTutorial spookyStartDialog = UserService.GetUserTutorial ("SpookyStartDialog");
			if (spookyStartDialog != null) {
				if (spookyStartDialog.ActionType != "Finished") {
					AddDisposable (
						PropertyWeakSubscription.Subscribe<UserTutorial, string> (
							spookyStartDialog,
							() => spookyStartDialog.ActionType,
							StartSpookyTutorial)
					);
				}
			}

			UserTutorial spookyFinishDialog = UserService.GetUserTutorial ("SpookyIndexResultDialog");
			if (spookyFinishDialog != null) {
				if (spookyFinishDialog.ActionType != "Finished") {
					AddDisposable (
						PropertyWeakSubscription.Subscribe<UserTutorial, string> (
							spookyFinishDialog,
							() => spookyFinishDialog.ActionType,
							StartSpookyTutorial)
					);
				}
			}

            UserTutorial englandStartDialog = UserService.GetUserTutorial("EnglandStartDialog");
            if (englandStartDialog != null)
            {
                if (englandStartDialog.ActionType != "Finished")
                {
                    AddDisposable(
                        PropertyWeakSubscription.Subscribe<UserTutorial, string>(
                            englandStartDialog,
                            () => englandStartDialog.ActionType,
                            StartEnglandTutorial)
                    );
                }
            }

            UserTutorial englandFinishDialog = UserService.GetUserTutorial("EnglandLendDialog");
            if (englandFinishDialog != null)
            {
                if (englandFinishDialog.ActionType != "Finished")
                {
                    AddDisposable(
                        PropertyWeakSubscription.Subscribe<UserTutorial, string>(
                            englandFinishDialog,
                            () => englandFinishDialog.ActionType,
                            StartEnglandTutorial)
                    );
                }
            }

            // Resumes the spooky tutorial layout on load: for example, start finished but index
            // result not finished still hides the world-map button.
            if (spookyStartDialog != null && spookyFinishDialog != null)
			{
				if (spookyStartDialog.ActionType == "Started" || (spookyStartDialog.ActionType == "Finished" && spookyFinishDialog.ActionType != "Finished"))
				{
					StartSpookyTutorial();
				}
			}
			// Always draws the tutorial block once, whatever was subscribed above.
			UpdateTutorialBlock();
		}

		/// <summary>
		/// While the Japan tutorial is between its start dialog and the margin-trade finish dialog,
		/// the world-map button is forced hidden; otherwise it goes back to following
		/// WorldMapButtonActive.
		/// </summary>
		public void StartJapanTapTutorial()
		{
			UpdateTutorialBlock ();
			if (UserService.IsTutorialStarted ("JapanStartDialog") || (UserService.IsTutorialFinished ("JapanStartDialog") && !UserService.IsTutorialFinished ("JapanMargineTradeFinishDialog")))
			{
				BtnWorldMap.SetActive(false);
			}
			else
			{
				OnWorldMapButtonActiveChange ();
			}
		}

		/// <summary>
		/// Same rule as StartJapanTapTutorial, for the spooky start and index result dialogs.
		/// </summary>
		public void StartSpookyTutorial()
		{
			UpdateTutorialBlock ();
			if (UserService.IsTutorialStarted ("SpookyStartDialog") || (UserService.IsTutorialFinished ("SpookyStartDialog") && !UserService.IsTutorialFinished ("SpookyIndexResultDialog")))
			{
				BtnWorldMap.SetActive(false);
			}
			else
			{
				OnWorldMapButtonActiveChange ();
			}
		}

        /// <summary>
        /// Same rule again, for the England start and lend dialogs.
        /// </summary>
        public void StartEnglandTutorial()
        {
            UpdateTutorialBlock();
            if (UserService.IsTutorialStarted("EnglandStartDialog") || (UserService.IsTutorialFinished("EnglandStartDialog") && !UserService.IsTutorialFinished("EnglandLendDialog")))
            {
                BtnWorldMap.SetActive(false);
            }
            else
            {
                OnWorldMapButtonActiveChange();
            }
        }

        /// <summary>
        /// Instantiates one skill button under the skill grid and initialises it with the given
        /// skill; the caller adds the result to List.
        /// </summary>
        public HUDSkillButtonView CreateSkillButtonView(UserSkill userSkill)
		{
			var game = Instantiate(SkillButtonPrefab);
			game.transform.SetParent(SkillButtonGird.transform);
			// SetParent keeps the world transform by default, so the scale is reset to 1 to undo
			// any scaling from the parent canvas.
			game.transform.localScale = Vector3.one;
			var skillButtonView = game.GetComponent<HUDSkillButtonView>();
			skillButtonView.Init(userSkill);
			return skillButtonView;
		}

		/// <summary>
		/// Computes one flag that is true while the "FinishDialog" tutorial is unfinished or any
		/// map tutorial is in its middle phase. When true, the achievement, setting and server-mail
		/// blocks are shown and the quest button is hidden; when false, the reverse.
		/// </summary>
		public void UpdateTutorialBlock()
		{
			var finishTutorial = FinishDialog.ActionType != "Finished";

			// The bundle button is shown only with an offered bundle that has time left and only
			// after "FinishDialog" is finished.
			BundleButton.gameObject.SetActive(UserStoreProductBundle != null && UserStoreProductBundle.RemainTime > 0 && FinishDialog.ActionType == "Finished");
			if (UserService.IsTutorialStarted ("JapanStartDialog") || (UserService.IsTutorialFinished ("JapanStartDialog") && !UserService.IsTutorialFinished ("JapanMargineTradeFinishDialog"))) {
				finishTutorial = true;
			}
			if (UserService.IsTutorialStarted ("SpookyStartDialog") || (UserService.IsTutorialFinished ("SpookyStartDialog") && !UserService.IsTutorialFinished ("SpookyIndexResultDialog"))) 
			{
				finishTutorial = true;
			}
			if (UserService.IsTutorialStarted ("EnglandStartDialog") || (UserService.IsTutorialFinished ("EnglandStartDialog") && !UserService.IsTutorialFinished ("EnglandLendDialog"))) 
			{
				finishTutorial = true;
			}

			AchievementBlock.SetActive(finishTutorial);
			SettingBlock.SetActive(finishTutorial);
			ServerMailBlock.SetActive(finishTutorial);
			BtnQuest.gameObject.SetActive(!finishTutorial);
			// The first time the quest button becomes visible and its tutorial has neither started
			// nor finished, that tutorial is started and the step is tracked.
			if(!finishTutorial && !UserService.IsTutorialFinished("QuestButton") && !UserService.IsTutorialStarted("QuestButton"))
			{
				UserService.CheckStartTutorial ("QuestButton");
                TapjoyManager.TrackEvent("tutorial_step_055_quest_open", 1);
			}
		}

		/// <summary>
		/// Polled rather than subscribed, so coin changes from any source show within one physics
		/// step.
		/// </summary>
		public void FixedUpdate()
		{
			if (UserData != null) 
			{
				CoinText.text = UserService.GetCurrentCoin().ShortenNumberText();
			}
		}

		/// <summary>
		/// Escape maps to the platform back button, which ViewManager handles.
		/// </summary>
		void Update()
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				ViewManager.BackButtonClick();
			}
		}

		public void OnUserGemChanged()
		{
			GemText.text = UserData.UserGem.ShortenNumberText();
		}

		public void OnUserLearningChanged()
		{
			LearningText.text = UserService.GetCurrentLearning().ShortenNumberText();
		}

		public void OnUserPlayerActionTypeChanged()
		{
			UpdatePlayerDisabled();
		}

		/// <summary>
		/// The police button stays visible in the "Active", "BribeSuccess" and "BribeFail" states
		/// and hides in every other state.
		/// </summary>
		public void OnUserPoliceActionTypeChanged()
		{
			PoliceButton.gameObject.SetActive(UserPolice.ActionType == "Active" || UserPolice.ActionType == "BribeSuccess" || UserPolice.ActionType == "BribeFail");
			UpdatePoliceIcon ();
			UpdatePlayerDisabled();
		}

		/// <summary>
		/// Greys out and disables the top buttons while the player is not "Idle" or police are
		/// active, and restores them once both conditions clear; _playerDisabled keeps each
		/// direction from running twice in a row.
		/// </summary>
		public void UpdatePlayerDisabled()
		{
			if(!_playerDisabled)
			{
				if (UserService.UserPlayer.ActionType != "Idle" || UserService.IsUserPoliceActive())
				{
					_playerDisabled = true;
					// The `true` argument also reaches inactive children, so buttons hidden now
					// are disabled too and stay disabled if they appear later.
					var buttonContainers = TopLeftContainer.GetComponentsInChildren<Button>(true);
					foreach(var button in buttonContainers)
					{
						// Children whose object name contains "Police" keep working, so the police
						// button stays usable while the rest is blocked.
						if(!button.gameObject.name.Contains("Police"))
						{
							button.enabled = false;

						}
					}
					var topRightButtons = TopRightContainer.GetComponentsInChildren<Button>(true);
					foreach(var button in topRightButtons)
					{
						button.enabled = false;
					}

					var images = TopLeftContainer.GetComponentsInChildren<Image>(true);
					foreach(var image in images)
					{
						if(!image.gameObject.name.Contains("Police"))
						{
							// The tint is set on the CanvasRenderer, not on Image.color, and is
							// undone below by setting it back to white.
							image.canvasRenderer.SetColor(Color.grey);
						}
						
					}
					var topRightImages = TopRightContainer.GetComponentsInChildren<Image>(true);
					foreach(var image in topRightImages)
					{
						image.canvasRenderer.SetColor(Color.grey);
					}
					// Any open notice button panel is closed when input becomes blocked.
					ViewManager.CloseNoticeButtonPanel();
				}
			}
			// The restore path enables every button and whitens every image, including the
			// Police-named ones skipped above.
			if(UserService.UserPlayer.ActionType == "Idle" && !UserService.IsUserPoliceActive() && _playerDisabled)
			{
				_playerDisabled = false;
				var buttonContainers = TopLeftContainer.GetComponentsInChildren<Button>(true);
				foreach(var button in buttonContainers)
				{
					button.enabled = true;
				}
				var images = TopLeftContainer.GetComponentsInChildren<Image>(true);
				foreach(var image in images)
				{
					image.canvasRenderer.SetColor(Color.white);
				}

				var topRightButtons = TopRightContainer.GetComponentsInChildren<Button>(true);
				foreach(var button in topRightButtons)
				{
					button.enabled = true;
				}
				var topRightImages = TopRightContainer.GetComponentsInChildren<Image>(true);
				foreach(var image in topRightImages)
				{
					image.canvasRenderer.SetColor(Color.white);
				}
			}
		}

		/// <summary>
		/// Shows the buy-recommendation button with the sprites of the trader at the recommended
		/// spot, and on the first eligible call may start a buy tutorial that closes all panels so
		/// the button can be seen.
		/// </summary>
		public void OnBuyRecommendInvestmentChanged()
		{
			if (UserData.BuyRecommendInvestment != null)
			{
				TraderBuyButton.gameObject.SetActive(true);
				// The trader lookup by spot is used without a null check, so a recommendation must
				// point at an occupied spot.
				UserTrader userT = UserService.GetUserTraderBySpot (UserData.BuyRecommendInvestment.Spot);
				TraderBuyHead.sprite = ViewManager.GetHeadSprite (userT.Trader);
				TraderBuyBody.sprite = ViewManager.GetBodySprite (userT.Trader);
				CommonUIFunction.AdjustTraderHeadImage (TraderBuyHead, -8.0f);
				CommonUIFunction.AdjustTraderBodyImage (TraderBuyBody, -8.0f);
				// The || stops at the first tutorial that starts, so the Japan buy tutorial is
				// tried only when "BuyRecommendButton" did not start.
				if (UserService.CheckStartTutorial ("BuyRecommendButton") || UserService.CheckStartTutorial ("JapanMargineBuyButton")) 
				{
					ViewManager.CloseAllPanel ();
					if (UserService.IsTutorialStarted ("BuyRecommendButton")) {
						TapjoyManager.TrackTutorialEventOnce ("tutorial_step_031_pointtraderbuy", 1);
					}
				}
			}
			else
			{
				TraderBuyButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Mirror of the buy handler for the sell recommendation, with a single tutorial.
		/// </summary>
		public void OnSellRecommendInvestmentChanged()
		{
			if (UserData.SellRecommendInvestment != null)
			{
				TraderSellButton.gameObject.SetActive(true);
				UserTrader userT = UserService.GetUserTraderBySpot (UserData.SellRecommendInvestment.Spot);
				TraderSellHead.sprite = ViewManager.GetHeadSprite (userT.Trader);
				TraderSellBody.sprite = ViewManager.GetBodySprite (userT.Trader);
				CommonUIFunction.AdjustTraderHeadImage (TraderSellHead, -8.0f);
				CommonUIFunction.AdjustTraderBodyImage (TraderSellBody, -8.0f);
				if (UserService.CheckStartTutorial ("SellRecommendButton")) 
				{
					ViewManager.CloseAllPanel ();
					if (UserService.IsTutorialStarted ("SellRecommendButton")) {
						TapjoyManager.TrackTutorialEventOnce ("tutorial_step_037_pointtradersell", 1);
					}
				}
			}
			else
			{
				TraderSellButton.gameObject.SetActive(false);
			}
		}

		public void OnDecorationTraderActionTypeChanged()
		{
			DecorationOfferButton.gameObject.SetActive(UserDecorationTrader.ActionType == "Active");
		}

		/// <summary>
		/// The trader sprites are set only when the offer is active; a hidden button keeps its old
		/// sprites.
		/// </summary>
		public void OnRecommendTraderActionTypeChanged()
		{
			RecommendTraderButton.gameObject.SetActive(UserRecommendTrader.ActionType == "Active");
			if(UserRecommendTrader.ActionType == "Active")
			{
				RecommendTraderHead.sprite = ViewManager.GetHeadSprite (UserRecommendTrader.Trader);
				RecommendTraderBody.sprite = ViewManager.GetBodySprite (UserRecommendTrader.Trader);
				CommonUIFunction.AdjustTraderHeadImage (RecommendTraderHead, -8.0f);
				CommonUIFunction.AdjustTraderBodyImage (RecommendTraderBody, -8.0f);
			}
		}

		/// <summary>
		/// The mail effect plays at the player's spot and the event is tracked each time the state
		/// becomes or stays "Present".
		/// </summary>
		public void OnMailActionTypeChanged()
		{
			if (UserMail.ActionType == "Present") {
				EffectManager.PopMailEffect (ViewManager.CharacterListView.PlayerSpot.transform.position);
			}
			MailButton.gameObject.SetActive(UserMail.ActionType == "Present");
            if (UserMail.ActionType == "Present")
            {
                this.TapjoyManager.TrackEvent("mail_show", 1);
            }
		}

		/// <summary>
		/// The vault button appears only while the current map's offline coin is positive.
		/// </summary>
		public void OnOfflineVaultCoinChanged()
		{
			OfflineVaultButton.gameObject.SetActive(UserWorldMap.OfflineCoin > 0);
		}

		public void OnInvestorChange()
		{
			OnTapEventActionTypeChanged ();
		}

		/// <summary>
		/// Redraws the tap-event panel for the investor's state. "Active" starts a looping colour
		/// pulse, "Complete" plays the result, "LeaveTransition" fades the result out, and a null
		/// investor or any other state hides both containers and empties the bar.
		/// </summary>
		public void OnTapEventActionTypeChanged()
		{
			// Any running pulse is killed first, so states never stack two loops on the bar.
			if (_tapEventTweener != null)
			{
				_tapEventTweener.Kill(false);
				_tapEventTweener = null;
			}

			UserInvestor userInvestor = CurrentUserInvestor.UserInvestor;
			if (userInvestor == null) 
			{
				TapEventActiveContainer.SetActive (false);
				TapEventCompleteContainer.SetActive (false);
				TapEventProgress.fillAmount = 0.0f;
				return;
			}
			switch (userInvestor.ActionType) 
			{
			case "Active":
				TapEventActiveContainer.SetActive (true);
				TapEventActiveContainer.GetComponent<CanvasGroup> ().alpha = 1;
				TapEventProgress.color = Color.white;
				// Loops -1 means forever; Yoyo swings between white and green every 0.5 seconds
				// until the next state change kills it.
				_tapEventTweener = TapEventProgress.DOColor (Color.green, 0.5f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear);
				TapEventCoinText.text = UserService.GetTranslatedNewMessage ("UI_TapEvent_Earn") + " " + userInvestor.RequireAmount.ToString () + "!";
				break;
			case "Complete":
				UserService.CheckFinishTutorial ("TapEventHint");
				if (UserService.IsTutorialStarted ("JapanTapEvent")) {
					UserService.CheckFinishTutorial ("JapanTapEvent");
				}
				// Fades to 0.01 in 0.2 seconds and only then deactivates, so the panel is not cut
				// off at once.
				TapEventActiveContainer.GetComponent<CanvasGroup> ().DOFade (0.01f, 0.2f).OnComplete (() => {
					TapEventActiveContainer.SetActive (false);
				});
				TapEventCompleteContainer.SetActive (true);
				TapEventCompleteContainer.GetComponent<CanvasGroup> ().alpha = 1;
				SoundManager.StopMusic ();
				// Fail when the collected amount is below the requirement; reaching it exactly
				// counts as success.
				if (userInvestor.Amount < userInvestor.RequireAmount) {
					SoundManager.Play ("sfx_investor_fail");
					SuccessText.gameObject.SetActive (false);
					FailText.gameObject.SetActive (true);
					RectTransform rt = FailText.GetComponent<RectTransform> ();
					// The fail text starts 40 units above its place and bounces down to zero after
					// a 0.1 second pause.
					rt.anchoredPosition = new Vector2 (0, 40);
					Sequence seqFail = DOTween.Sequence ();
					seqFail.AppendInterval (0.1f);
					seqFail.Append (rt.DOAnchorPos (Vector2.zero, 0.6f).SetEase (Ease.OutBounce, 5.0f));
					seqFail.Play ();
				} else {
					SoundManager.Play ("sfx_investor_success");
					SuccessText.gameObject.SetActive (true);
					FailText.gameObject.SetActive (false);
					// The success text starts at 0.1 scale, overshoots towards 0.8, then settles
					// at 1.0, each step taking 0.3 seconds.
					SuccessText.transform.localScale = Vector3.one * 0.1f;
					Sequence seqSuccess = DOTween.Sequence ();
					seqSuccess.AppendInterval (0.1f);
					seqSuccess.Append (SuccessText.transform.DOScale (0.8f, 0.3f).SetEase (Ease.OutBack, 10.0f));
					seqSuccess.Append (SuccessText.transform.DOScale (1.0f, 0.3f).SetEase (Ease.OutBack, 5.0f));
					seqSuccess.Play ();
				}
				break;
			case "LeaveTransition":
				TapEventCompleteContainer.GetComponent<CanvasGroup> ().DOFade (0.01f, 0.2f).OnComplete (() => {
					TapEventCompleteContainer.SetActive (false);
				});
				break;
			default:
				TapEventActiveContainer.SetActive (false);
				TapEventCompleteContainer.SetActive (false);
				TapEventProgress.fillAmount = 0.0f;
				break;
			}
			// Countdown and progress are refreshed for every state so they match the new investor.
			OnTapEventActionRemainTimeChanged ();
			OnTapEventAmountChanged ();
		}

		public void OnTapEventActionRemainTimeChanged()
		{
			UserInvestor userInvestor = CurrentUserInvestor.UserInvestor;
			// The countdown is written only while the active container is shown, so a hidden panel
			// keeps its last text.
			if (TapEventActiveContainer.activeSelf && userInvestor != null) 
			{
				TapEventText.text = userInvestor.ActionRemainTime.ToString () + "s";
			}
		}

		public void OnTapEventAmountChanged()
		{
			UserInvestor userInvestor = CurrentUserInvestor.UserInvestor;
			if (userInvestor == null)
			{
				return;
			}
			// Floating-point division: for example, 30 of 120 gives 0.25; a RequireAmount of 0
			// yields infinity or NaN rather than an exception.
			TapEventProgress.fillAmount = (float)userInvestor.Amount / userInvestor.RequireAmount;
		}

		/// <summary>
		/// The remaining time is always written; the button is hidden once time runs out or the
		/// bundle is bought.
		/// </summary>
		public void OnStoreProductBundleRemainTimeChanged()
		{
			if(UserStoreProductBundle != null)
			{
				BundleRemainTimeText.text = UserStoreProductBundle.RemainTime.UnitTimerText(true, 2);
				if(UserStoreProductBundle.RemainTime == 0 || UserStoreProductBundle.Purchased)
				{
					BundleButton.gameObject.SetActive(false);
				}
			}
		}

		public void OnHasAchievementRewardChanged()
		{
			AchievementNotice.SetActive(UserData.HasAchievementReward);
		}

		/// <summary>
		/// Builds the headline for the current news record, fills its placeholders, colours it and
		/// scrolls it right to left; at the end of the scroll the next record is assigned, which
		/// comes back here through the subscription.
		/// </summary>
		public void OnCurrentNewsRecordChanged()
		{
			if (UserData.CurrentNewsRecord != null)
			{
				if(_tweener != null)
				{
					_tweener.Kill(false);
					_tweener = null;
				}
				// A record for another world map is cleared without being shown.
				if(!UserService.IsCorrectWorldMapNew(UserData.CurrentNewsRecord.News))
				{
					UserService.ClearCurrentNewsRecord();
					return;
				}
				// Placeholders are filled only when their source object exists; a missing trader,
				// decoration or investment leaves its tag in the text.
				string tempString = UserService.GetTranslatedNewMessage(UserData.CurrentNewsRecord.News.Description);
				tempString = tempString.Replace("[PLAYER_NAME]", UserService.UserData.PlayerName);
				Trader trader = UserService.GetTrader(UserData.CurrentNewsRecord.TraderId);
				if (trader != null)
				{
					tempString = tempString.Replace("[TRADER_NAME]", UserService.GetTranslatedNewMessage(trader.Name));
				}
				Decoration decoration = UserService.GetDecoration(UserData.CurrentNewsRecord.DecorationId);
				if (decoration != null)
				{
					tempString = tempString.Replace("[DECORATION_NAME]", UserService.GetTranslatedNewMessage(decoration.Name));
				}
				PlayerInvestment investment = UserService.GetPlayerInvestment(UserData.CurrentNewsRecord.InvestmentId);
				if (investment != null)
				{
					tempString = tempString.Replace("[INVESTMENT_NAME]", UserService.GetTranslatedNewMessage(investment.InvestmentName));
				}
				tempString = tempString.Replace("[INVESTMENT_AMOUNT]", UserData.CurrentNewsRecord.InvestmentAmount.ToString());

				// News without an investment or with a zero price factor gets one colour, a
				// negative factor another; positive factors stay uncoloured here. An index colour
				// may later be wrapped around this.
				if (investment == null || UserData.CurrentNewsRecord.News.PriceChangeFactor == 0)
				{
					tempString = "<color=#35ddff>" + tempString + "</color>";
				}
				else if(UserData.CurrentNewsRecord.News.PriceChangeFactor < 0)
				{
					tempString = "<color=#f63f2b>" + tempString + "</color>";
				}
				tempString = tempString.Replace("[INDEXPRICE]", UserData.CurrentNewsRecord.IndexPrice.ToString());
				// FUTUREPOINT is (IndexPredictPoint + 1) refresh intervals: for example, point 2
				// with a 30-second interval gives 90 seconds, formatted with one unit.
				tempString = tempString.Replace("[FUTUREPOINT]",((UserData.CurrentNewsRecord.IndexPredictPoint + 1) * UserService.GeneralConfig.IndexChartRefreshInterval).UnitTimerText(true, 1));
				// With an index price, lime marks a price at or above the current index price and
				// the other colour marks a lower one.
				if (UserData.CurrentNewsRecord.IndexPrice > 0)
				{
					if (UserData.CurrentNewsRecord.IndexPrice >= UserData.CurrentNewsRecord.CurrentIndexPrice)
					{
						tempString = "<color=lime>" + tempString + "</color>";
					}
					else
					{
						tempString = "<color=#f63f2b>" + tempString + "</color>";
					}
				}
				HeadlineText.text = tempString;
				// Forces a layout pass so GetWidth below measures the new text rather than the
				// previous one.
				Canvas.ForceUpdateCanvases();
				HeadlineText.rectTransform.localPosition = new Vector3(0, -12, 0);
				// Moves from x 0 to -(width + 200) at a constant 20 units per second: for example,
				// a 600-wide text travels 800 units in 40 seconds.
				_tweener = DOTween.To(
					() => HeadlineText.rectTransform.localPosition, 
					x => HeadlineText.rectTransform.localPosition = x, 
					new Vector3(-HeadlineText.rectTransform.GetWidth() - HEADLINE_OFFSET_X, -12, 0), 
					(HeadlineText.rectTransform.GetWidth() + HEADLINE_OFFSET_X) / 20.0f)
					.SetEase(Ease.Linear)
					.OnComplete(() => {
						// Clearing first and then assigning starts the next headline through the
						// news subscription.
						UserService.ClearCurrentNewsRecord();
						UserService.AssignCurrentNewsRecord();
					});
			}
			
		}


		public void OnBecomeTrillionaireChanged()
		{
			ViewManager.CloseAllPanel ();
			ViewManager.TrillionairePanelView.Show(true);
			ViewManager.TrillionairePanelView.Init();
		}

		public void OnEarnedKey()
		{
			ViewManager.CloseAllPanel ();
			ViewManager.EarnKeyPanelView.Show (true);
			ViewManager.EarnKeyPanelView.Init(UserService.GetEarnKeyTarget(),()=>{});
		}

		public void OnWorldMapActive()
		{
			OnWorldMapButtonActiveChange ();
			ViewManager.CloseAllPanel ();
			UserService.CheckStartTutorial ("WorldMapDialog");
		}

		public void OnSettingButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.SettingPanelView.Show(true);
			ViewManager.SettingPanelView.Init();
		}

		public void OnAchievementButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.AchievementMenuPanelView.Show(true);
			ViewManager.AchievementMenuPanelView.Init();
		}

		public void OnServerMailButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.ServerMailPanelView.Show(true);
			ViewManager.ServerMailPanelView.Init();
		}

		public void OnNewsButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if(UserService.IsTutorialFinished("FinishDialog"))
			{
				ViewManager.NewsMenuPanelView.Show (true);
				ViewManager.NewsMenuPanelView.Init ();
			}
		}

		public void OnGiveUpButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			UserService.GiveUpUserInvestor();
		}

		public void OnPoliceButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.PolicePanelView.Show(true);
			ViewManager.PolicePanelView.Init();
		}

		/// <summary>
		/// During the buy tutorials the click only advances the tutorial and opens no panel.
		/// Otherwise InvestmentType 2 opens the index forecast panel, 0 the trader investment panel
		/// and any other value the marginal panel.
		/// </summary>
		public void OnTraderBuyRecommendButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if (UserService.IsTutorialStarted ("BuyRecommendButton")) {
				UserService.CheckFinishTutorial ("BuyRecommendButton");
				UserService.CheckStartTutorial ("TraderInvestmentDialog");
				TapjoyManager.TrackTutorialEventOnce ("tutorial_step_032_taptraderbuy", 1);
			}
			else if (UserService.IsTutorialStarted ("JapanMargineBuyButton")) {
				UserService.CheckFinishTutorial ("JapanMargineBuyButton");
				UserService.CheckStartTutorial ("JapanMargineTradeDialog");
			}
			else if (UserData.BuyRecommendInvestment.InvestmentType == 2) {
				ViewManager.IndexForcastPanelView.Show (true);
				ViewManager.IndexForcastPanelView.Init (UserData.BuyRecommendInvestment);
			}
			else if (UserData.BuyRecommendInvestment.InvestmentType == 0)
			{
				ViewManager.TraderInvestmentPanelView.Show(true);
				ViewManager.TraderInvestmentPanelView.Init(UserData.BuyRecommendInvestment);
			}
			else
			{
				ViewManager.TraderInvestmentMarginalPanelView.Show(true);
				ViewManager.TraderInvestmentMarginalPanelView.Init(UserData.BuyRecommendInvestment);
			}
		}

		/// <summary>
		/// Unlike the buy handler, the sell tutorial step does not stop the click, so the
		/// investment panel opens in the same call.
		/// </summary>
		public void OnTraderSellRecommendButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if (UserService.IsTutorialStarted ("SellRecommendButton")) {
				UserService.CheckFinishTutorial ("SellRecommendButton");
				TapjoyManager.TrackTutorialEventOnce ("tutorial_step_038_taptradersell", 1);
			}
			if (UserData.SellRecommendInvestment.InvestmentType == 0)
			{
				ViewManager.TraderInvestmentPanelView.Show(true);
				ViewManager.TraderInvestmentPanelView.Init(UserData.SellRecommendInvestment);
			}
			else
			{
				ViewManager.TraderInvestmentMarginalPanelView.Show(true);
				ViewManager.TraderInvestmentMarginalPanelView.Init(UserData.SellRecommendInvestment);
			}
		}

		public void OnDecorationOfferButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.BuyDecorationPanelView.Show(true);
			ViewManager.BuyDecorationPanelView.Init(UserDecorationTrader.Decoration);
		}

		public void OnRecommendTraderButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.RecommendTraderPanelView.Show(true);
			ViewManager.RecommendTraderPanelView.Init(UserRecommendTrader.Trader);
		}

		public void OnMailButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			if (UserMail.ActionType == "Present") {
				ViewManager.MailRewardPanelView.Show (true);
				ViewManager.MailRewardPanelView.Init (true);
			}
		}

		/// <summary>
		/// The amount is read before CollectOfflineVaultCoin runs, so the panel shows the coin
		/// being collected.
		/// </summary>
		public void OnOfflineVaultButtonClick()
		{
			ViewManager.EarnCurrencyPanelView.Show(true);
			ViewManager.EarnCurrencyPanelView.Init("Coin",UserWorldMap.OfflineCoin, EarnType.Others);
			UserService.CollectOfflineVaultCoin();
			EffectManager.MassiveCoinEffect ();
		}

		public void OnBundleButtonClick()
		{
			SoundManager.PlayButtonGeneral();
			ViewManager.StoreProductBundlePanelView.Show(true);
			ViewManager.StoreProductBundlePanelView.Init(UserStoreProductBundle);
		}

		/// <summary>
		/// The world map opens only after its dialog tutorial is finished; before that the click
		/// does nothing.
		/// </summary>
		public void OnBtnWorldMapClick()
		{
			if (UserService.IsTutorialFinished ("WorldMapDialog")) 
			{
				UserService.CheckFinishTutorial ("WorldMapButton");
				ViewManager.WorldMapView.Show (true);
				ViewManager.WorldMapView.Init ();
			}
		}

		public void OnBtnQuestClick()
		{
			// The quest is fetched before the click sound; the panel is initialised with whatever
			// GetCurrentQuest returns.
			UserQuest userQuest = UserService.GetCurrentQuest (true);

			SoundManager.PlayButtonGeneral();
			ViewManager.QuestPanelView.Show(true);
			ViewManager.QuestPanelView.Init(userQuest);
		}

		/// <summary>
		/// One press updates the finger state, fires the coin-tap skill and bumps the learning, gem
		/// and token tap counters.
		/// </summary>
		public void OnTapButtonPointerDown ()
		{
			UserService.UpdateFingerDown (true);
            UserService.ActivePlayerSkill(UserService.CoinTap);
            UserService.UpdateLearningTapCount();
			UserService.UpdateGemTapCount();
			UserService.UpdateTokenTapCount ();
		}

		public void OnTapButtonPointerUp ()
		{
			UserService.UpdateFingerDown (false);
		}

		public void ToggleBgOverlay(bool flag) {
			BgOverlay.SetActive (flag);
		}

		/// <summary>
		/// Wires the ad service only if SC.TryResolve gives one; ad availability is pushed into
		/// UserService both now and whenever it changes.
		/// </summary>
		public void InitSDK()
		{
			AdColonyService adService = null;
			SC.TryResolve<AdColonyService> (out adService);
			if (adService != null) 
			{
				Debug.Log ("Subscribe adcolony events.");
				bool v4vcAvailable = false;
				adService.AddOnAdAvailabilityChange((available,zoneId) => 
					{
						v4vcAvailable = adService.IsV4VCAvailable();
						Debug.Log ("OnAdAvailabilityChange - V4VC available: " + v4vcAvailable.ToString ());
						UserService.UpdateAdsEnabled(v4vcAvailable);
					});

				// Time stops and both volumes drop to 0.01 while a video plays; the values saved
				// here are put back when it finishes.
				adService.AddOnVideoStarted(()=>
					{
						_originalMusicVolume = SoundManager.MusicVolume;
						_originalSoundVolume = SoundManager.SoundVolume;
						Time.timeScale = 0.0f;
						SoundManager.MusicVolume = 0.01f;
						SoundManager.SoundVolume = 0.01f;
					});

				adService.AddOnVideoFinished((reward) => 
					{
						Time.timeScale = 1.0f;
						SoundManager.MusicVolume = _originalMusicVolume;
						SoundManager.SoundVolume = _originalSoundVolume;
					});

				v4vcAvailable = adService.IsV4VCAvailable();
				Debug.Log ("AdColony V4VC available: " + v4vcAvailable.ToString ());
				UserService.UpdateAdsEnabled(v4vcAvailable);
			}
		}

		/// <summary>
		/// Registers purchase callbacks only if SC.TryResolve gives an IAPService. Each path ends
		/// by setting the store's IsPurchasing to false so the store can accept a new purchase.
		/// </summary>
		public void InitIAP()
		{
			IAPService iapServ = null;
			SC.TryResolve<IAPService>(out iapServ);
			if (iapServ != null) 
			{
				iapServ.AddPurchaseSuccessAction ((productId, transactionId, receipt) => 
					{
						// The product type picks the path: "Bundle" for starter packs,
						// "ConsumableBundle" for repeatable bundles, and any other type is granted
						// as a plain currency amount.
						var productModel = UserService.GetStoreProductByProductId(productId);
						if (productModel.ProductType == "Bundle") 
						{
							// A starter pack already owned is granted again through the second
							// EarnUserStoreProductBundle overload with an alert; a new one closes
							// the panels and plays the bundle animation.
							if (UserService.HasBoughtStarterPack (productModel.StoreProductId)) {
								ViewManager.CloseAllPanel ();
								ViewManager.AlertPanelView.Show (true);
								ViewManager.AlertPanelView.Init ("Your already restored the packer");
								UserService.EarnUserStoreProductBundle (productModel.StoreProductId, true);
								ViewManager.StorePanelView.IsPurchasing = false;
							} else {
								ViewManager.StoreProductBundlePanelView.Close (true);
								ViewManager.CloseAllPanel ();
								EarnAndPlayBundleAnimation (productModel.StoreProductId);
								ViewManager.StorePanelView.IsPurchasing = false;

								UserService.UpdateStatsAction ("StarterPack", 1);
							}
						} 
						else if(productModel.ProductType == "ConsumableBundle")
						{
							// Consumable bundles are granted and put on cooldown here, before the
							// animation, which only plays effects for them.
							UserService.EarnUserStoreProductConsumableBundle(productModel.StoreProductId);
							UserService.SetConsumableBundleCooldown(productModel.StoreProductId);
							ViewManager.EarnCurrencyPanelView.Show(true);
							ViewManager.EarnCurrencyPanelView.Init(productModel.StoreProductId);
							PlayConsumableBundleAnimation(productModel.StoreProductId);
							ViewManager.StorePanelView.IsPurchasing = false;
						}else
						{
							UserService.EarnCurrency(productModel.ProductType, productModel.Amount);
							// Token, Key and every other currency type each get their own effect
							// and stats counter, with the purchased amount.
							if (productModel.ProductType == "Token") 
							{
								EffectManager.MassiveTokenEffect ();
								UserService.UpdateStatsAction ("TokenBought", productModel.Amount);
							} else if (productModel.ProductType == "Key") {
								EffectManager.MassiveKeyEffect ();
								UserService.UpdateStatsAction ("KeysBought", productModel.Amount);
							} else {
								EffectManager.MassiveGemEffect ();
								UserService.UpdateStatsAction ("GemsBought", productModel.Amount);
							}
							ViewManager.EarnCurrencyPanelView.Show(true);
							ViewManager.EarnCurrencyPanelView.Init(productModel.ProductType, productModel.Amount, EarnType.IAP);
							ViewManager.StorePanelView.IsPurchasing = false;

		                        
						}

						// Each success also sends a purchase event with the product's cost, SKU, a
						// fixed "USD" currency and quantity 1.
						AppsFlyerService appsflyer = SC.Resolve<AppsFlyerService> ();
						if (appsflyer != null && productModel != null) 
						{
							Dictionary<string, string> values = new Dictionary<string, string> ();
							values.Add ("af_currency", "USD");
							values.Add ("af_revenue", productModel.PurchaseCost.ToString());
							values.Add ("af_sku", productModel.Sku);
							values.Add ("af_quantity", "1");
							appsflyer.TrackEvent ("af_purchase", values);
						}
					});

				// A failure logs the reason and shows the localized failure alert with [NEW_LINE]
				// turned into a line break.
				iapServ.AddPurchaseFailAction ((productId, reason) => 
					{
						Debug.Log ("purchase fail reason: " + reason);
						ViewManager.AlertPanelView.Show(true);
						ViewManager.AlertPanelView.Init(UserService.GetTranslatedNewMessage("UI_Purchase_Fail").Replace("[NEW_LINE]", "\n"));
						ViewManager.StorePanelView.IsPurchasing = false;
					});
			}
		}

		/// <summary>
		/// Resets the reward flags, marks each currency type found in the bundle and records the
		/// bundle's trader, then grants the bundle and starts the animation; when several items
		/// name a trader, the last one found wins.
		/// </summary>
		public void EarnAndPlayBundleAnimation(int storeProductId)
		{
			_bundleTraderId = 0;
			_bundleWithGem = false;
			_bundleWithLearning = false;
			_bundleWithCoin = false;
			_bundleWithToken = false;
			_bundleWithKey = false;
			var storeProductBundles = UserService.GetStoreProductBundleList(storeProductId);
			foreach(var item in storeProductBundles)
			{
				if(item.CurrencyType == "Gem")
				{
					_bundleWithGem = true;
				}
				else if(item.CurrencyType == "Coin")
				{
					_bundleWithCoin = true;
				}
				else if(item.CurrencyType == "Learning")
				{
					_bundleWithLearning = true;
				}
				else if(item.CurrencyType == "Token")
				{
					_bundleWithToken = true;
				}
				else if(item.CurrencyType == "Key")
				{
					_bundleWithKey = true;
				}
				else if(item.TraderId > 0)
				{
					UserTrader ut = UserService.GetUserTraderByTraderId(item.TraderId);
					if (ut != null)
					{
						_bundleTraderId = item.TraderId;
						// Ownership is read before EarnUserStoreProductBundle runs, so it tells
						// whether the trader was owned before this purchase.
						_duplicatedTrader = ut.IsOwned;
					}
				}
			}
			UserService.EarnUserStoreProductBundle(storeProductId);
			StartCoroutine(BundleAnimation());
		}

        /// <summary>
        /// Sets the same flags for a consumable bundle but ignores traders and grants nothing here;
        /// the purchase callback grants it before calling this.
        /// </summary>
        public void PlayConsumableBundleAnimation(int storeProductId)
        {
			_bundleTraderId = 0;
			_bundleWithGem = false;
			_bundleWithLearning = false;
			_bundleWithCoin = false;
			_bundleWithToken = false;
			_bundleWithKey = false;
            var storeProductBundles = UserService.GetStoreProductBundleList(storeProductId);
            foreach (var item in storeProductBundles)
            {
                if (item.CurrencyType == "Gem")
                {
                    _bundleWithGem = true;
                }
                else if (item.CurrencyType == "Coin")
                {
                    _bundleWithCoin = true;
                }
                else if (item.CurrencyType == "Learning")
                {
                    _bundleWithLearning = true;
                }
				else if (item.CurrencyType == "Token")
				{
					_bundleWithToken = true;
				}
				else if (item.CurrencyType == "Key")
				{
                    _bundleWithKey = true;
				}
            }

			StartCoroutine(BundleAnimation());
        }

        /// <summary>
        /// Runs once despite the loop, which always breaks after one pass: it plays each flagged
        /// currency effect 0.3 seconds apart, then the trader overlay. For example, gem and coin
        /// flags give the gem effect at 0 s and the coin effect at 0.3 s.
        /// </summary>
        public IEnumerator BundleAnimation()
        {
			while (true)
			{
				if (_bundleWithGem) 
				{
					EffectManager.MassiveGemEffect ();
					yield return new WaitForSeconds(0.3f);
                }
				if (_bundleWithCoin) 
				{
					EffectManager.MassiveCoinEffect ();
					yield return new WaitForSeconds(0.3f);
                }
				if (_bundleWithLearning) 
				{
					EffectManager.MassiveLearningEffect ();
					yield return new WaitForSeconds(0.3f);
                }
				if (_bundleWithToken) 
				{
					EffectManager.MassiveTokenEffect ();
					yield return new WaitForSeconds(0.3f);
                }
				if(_bundleWithKey)
				{
					EffectManager.MassiveKeyEffect();
					yield return new WaitForSeconds(0.3f);
				}
				if (_bundleTraderId > 0)
				{
					UserTrader userTrader = UserService.GetUserTraderByTraderId(_bundleTraderId);
					ViewManager.EarnTraderOverlayView.Show(true);
					// A trader that was already owned shows the configured duplicate learning
					// amount; a new trader shows 0.
					ViewManager.EarnTraderOverlayView.Init(userTrader.Trader, _duplicatedTrader ? UserService.GeneralConfig.GemGetchaDuplicateLearning : 0,0,0,true);
				}
				break;
            }
        }

		/// <summary>
		/// Always uses the police sprites at index 0, whatever the police state.
		/// </summary>
		public void UpdatePoliceIcon()
		{
			PoliceHead.sprite = ViewManager.GetPoliceHeadSprite (0);
			PoliceBody.sprite = ViewManager.GetPoliceBodySprite (0);
			CommonUIFunction.AdjustTraderHeadImage (PoliceHead, -8.0f);
			CommonUIFunction.AdjustTraderBodyImage (PoliceBody, -8.0f);
		}
		#endregion
	}

}
