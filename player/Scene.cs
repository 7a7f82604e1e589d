// The scene the player builds, in code, under the names the game finds (no Unity scene file
// exists): the root objects, ViewManager with its views, the managers, the world, the prefab and
// Resources templates, and ProjectRoot last, as the script order would have it. The field filling
// of the engine stand-in gives each component its children; this code sets what it can't infer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TTB.Managers;
using TTB.Views;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
	/// <summary>
	/// Holds the tables that Dress and BuildViews apply by reflection, plus Build, which Program
	/// hands to Runner.Boot so that PlayerLoop can run it on every scene load. A table row matches
	/// any view that IsInstanceOfType accepts, so a row for a base class also reaches its
	/// subclasses. Each field name in a row must name a public instance field of that view, because
	/// GetField returns null for any other name and the next call on it throws.
	/// </summary>
	public static class Scene
	{
		/// <summary>The desks of an office (GeneralConfig.max_trader_spot).</summary>
		private const int TraderSpotCount = 10;

		/// <summary>The prefab fields: the view holding one, the field, the component its clones carry.</summary>
		private static readonly (Type View, string Field, Type Component)[] Prefabs = {
			(typeof(HUDView), "SkillButtonPrefab", typeof(HUDSkillButtonView)),
			(typeof(TraderMenuPanelView), "TraderElementPrefab", typeof(TraderElementView)),
			(typeof(TraderCollectionPanelView), "BuyPlayerInvestmentElementPrefab", typeof(TraderCollectionElementView)),
			(typeof(SwitchTraderMenuPanelView), "SwitchTraderElementPrefab", typeof(SwitchTraderElementView)),
			(typeof(PlayerSkillMenuPanelView), "SkillElementPrefab", typeof(PlayerSkillElementView)),
			(typeof(IndexChartPanelView), "IndexPlayerSkillElementViewPrefab", typeof(PlayerSkillElementView)),
			(typeof(IndexChartPanelView), "IndexChartElementViewPrefab", typeof(IndexChartElementView)),
			(typeof(IndexChartMenuPanelView), "IndexChartElementViewPrefab", typeof(IndexChartElementView)),
			(typeof(LoanPanelView), "LoanPlayerSkillElementViewPrefab", typeof(PlayerSkillElementView)),
			(typeof(LoanPanelView), "LendRecordElementPrefab", typeof(LendRecordElementView)),
			(typeof(LoanMenuPanelView), "LoanElemenetViewPrefab", typeof(LoanElementView)),
			(typeof(PlayerInvestmentMenuPanelView), "PlayerInvestmentElementPrefab", typeof(PlayerInvestmentElementView)),
			(typeof(DecorationMenuPanelView), "DecorationElementPrefab", typeof(DecorationElementView)),
			(typeof(SwitchDecorationMenuPanelView), "SwitchDecorationElementPrefab", typeof(SwitchDecorationElementView)),
			(typeof(StorePanelView), "StoreElementPrefab", typeof(StoreElementView)),
			(typeof(CurrencyStorePanelView), "StoreElementPrefab", typeof(StoreElementView)),
			(typeof(PlayerCustomPanelView), "PlayerCustomElementPrefab", typeof(PlayerCustomElementView)),
			(typeof(NewsMenuPanelView), "NewsElementPrefab", typeof(NewsElementView)),
			(typeof(AchievementMenuPanelView), "AchievementElementPrefab", typeof(AchievementElementView)),
			(typeof(ServerMailPanelView), "ServerMailElementViewPrefab", typeof(ServerMailElementView)),
			(typeof(EventMenuPanelView), "EventMenuElementPrefab", typeof(EventMenuElementView)),
			(typeof(EventStorePanelView), "EventStoreElementPrefab", typeof(EventStoreElementView)),
			(typeof(QuestPanelView), "TaskElementViewPrefab", typeof(TaskElementView)),
			(typeof(QuestPanelView), "QuestRewardElementViewPrefab", typeof(QuestRewardElementView)),
		};

		/// <summary>The components fetched with GetComponent from the views' serialized objects: the view, the field, the component.</summary>
		private static readonly (Type View, string Field, Type Component)[] Components = {
			(typeof(HUDView), "TapEventActiveContainer", typeof(CanvasGroup)),
			(typeof(HUDView), "TapEventCompleteContainer", typeof(CanvasGroup)),
			(typeof(HUDView), "TapButton", typeof(UnityEngine.UI.Image)),
			(typeof(HUDView), "BtnQuest", typeof(UnityEngine.UI.Button)),
			(typeof(HUDView), "BtnWorldMap", typeof(UnityEngine.UI.Button)),
		};

		/// <summary>
		/// The buttons that no field holds, wired to a handler of the view: the view, the field they stand in, the handler (the
		/// button is named after it: OnSettingButtonClick gives SettingButton).
		/// </summary>
		private static readonly (Type View, string Parent, string Handler)[] Buttons = {
			(typeof(HUDView), "TopRightContainer", "OnSettingButtonClick"),
			(typeof(HUDView), "TopRightContainer", "OnAchievementButtonClick"),
			(typeof(HUDView), "TopRightContainer", "OnServerMailButtonClick"),
		};

		/// <summary>The objects saved hidden, which the views open when their time comes: the view, the field.</summary>
		private static readonly (Type View, string Field)[] Hidden = {
			(typeof(HUDView), "TapEventActiveContainer"),
			(typeof(HUDView), "TapEventCompleteContainer"),
		};

		/// <summary>The containers the views hide to hide what is inside: the view, the container, the fields inside it.</summary>
		private static readonly (Type View, string Container, string[] Fields)[] Containers = {
			(typeof(DailyBonusPanelView), "NextBonusContainer", new[] { "NextBonusTimeText" }),
			(typeof(TraderDetailPanelView), "SkillContainer", new[] { "SkillIcon", "SkillNameText", "SkillDescriptionText" }),
			(typeof(HUDView), "TapEventActiveContainer", new[] { "TapEventProgress", "TapEventText", "TapEventCoinText" }),
			(typeof(HUDView), "TapEventCompleteContainer", new[] { "SuccessText", "FailText" }),
			(typeof(IndexForcastPanelView), "ForcastContainer", new[] { "ForcastTargetPriceText", "ForcastTargetPriceCurrencyIcon",
				"ForcastTargetTimeText", "ForcastAccuracyText" }),
			(typeof(IndexForcastPanelView), "ResultContainer", new[] { "ResultTitleMessageText", "ResultBuyPriceText", "ResultBuyPriceCurrencyIcon",
				"ResultTargetHighLowText", "ResultTargetPriceText", "ResultTargetPriceCurrencyIcon", "ResultBonusTypeText", "ResultBonusText",
				"ResultBonusCurrencyIcon" }),
			(typeof(MailRewardPanelView), "CurrencyContainer", new[] { "CurrencyIcon", "AmountText" }),
			(typeof(MailRewardPanelView), "SkillContainer", new[] { "SkillIcon", "SkillText", "SkillDurationText" }),
			(typeof(WorldMapView), "UnlockContainer", new[] { "UnlockKeyText", "UnlockCostText", "UnlockCoinIcon", "UnlockBackground" }),
			(typeof(PolicePanelView), "ActiveContainer", new[] { "AccusePeriodText", "AccuracyText" }),
			(typeof(PolicePanelView), "SuccessContainer", new[] { "SuccessText", "TextSuccessGem" }),
			(typeof(PolicePanelView), "FailContainer", new[] { "FailRemainTimeText", "FailDoubleRemainTimeText" }),
			(typeof(PolicePanelView), "AdsWatchedContainer", new[] { "AdsWatchedRemainTimeText" }),
			(typeof(PolicePanelView), "BribeButton", new[] { "BribeBackground", "BribeButtonText", "BribeCostText" }),
			(typeof(PolicePanelView), "AdsButton", new[] { "AdsText" }),
			(typeof(PolicePanelView), "PoliceContainer", new[] { "PoliceDialogText" }),
			(typeof(TraderElementView), "TraderContainer", new[] { "TraderHead", "TraderBody", "TraderGradeBg", "TraderGradeFrame", "TraderRankText",
				"TraderLevelText", "TraderNameText", "AccuracyText", "EarnCoinText", "UpgradeButton", "ImageWorld", "ImageEarnIcon", "MaxContainer" }),
			(typeof(TraderElementView), "UpgradeButton", new[] { "UpgradeText", "UpgradeCostText", "UpgradeBackground", "UpgradeCostIcon" }),
			(typeof(HUDView), "TopLeftContainer", new[] { "PoliceButton", "TraderBuyButton", "TraderSellButton", "DecorationOfferButton",
				"RecommendTraderButton", "MailButton", "OfflineVaultButton", "BundleButton" }),
			(typeof(HUDView), "TopRightContainer", new[] { "BtnQuest", "BtnWorldMap" }),
			(typeof(HUDView), "PoliceButton", new[] { "PoliceHead", "PoliceBody" }),
			(typeof(HUDView), "TraderBuyButton", new[] { "TraderBuyHead", "TraderBuyBody" }),
			(typeof(HUDView), "TraderSellButton", new[] { "TraderSellHead", "TraderSellBody" }),
			(typeof(HUDView), "RecommendTraderButton", new[] { "RecommendTraderHead", "RecommendTraderBody" }),
			(typeof(HUDView), "MailButton", new[] { "MailIcon" }),
			(typeof(HUDView), "OfflineVaultButton", new[] { "OfflineVaultIcon" }),
			(typeof(HUDView), "BundleButton", new[] { "BundleRemainTimeText" }),
			(typeof(HUDView), "BtnQuest", new[] { "ImageNewQuest", "ImageCompleteQuest" }),
			(typeof(IndexForcastPanelView), "RecoverContainer", new[] { "RecoverButton", "RecoverGemText" }),
			(typeof(TraderInvestmentPanelView), "BuyContainer", new[] { "BuyCurrencyIcon", "TargetCurrencyIcon", "BuyCurrencyText",
				"TargetCurrencyText", "ShareOfferText", "TargetProfitText", "AccuracyText" }),
			(typeof(TraderInvestmentPanelView), "SellContainer", new[] { "SellTitleText", "SellBuyCurrencyIcon", "SellCurrencyIcon",
				"SellBuyCurrencyText", "SellCurrencyText" }),
			(typeof(TraderInvestmentPanelView), "BuyButton", new[] { "BuyText", "BuyButtonIcon", "BuyBackground", "BuyButtonText" }),
			(typeof(TraderInvestmentPanelView), "RecoverButton", new[] { "RecoverGemText" }),
			(typeof(TraderInvestmentMarginalPanelView), "BuyContainer", new[] { "BorrowDebitCurrencyIcon", "BorrowDebitCurrencyText" }),
			(typeof(TraderInvestmentMarginalPanelView), "SellContainer", new[] { "SellDebitCurrencyIcon", "SellDebitCurrencyText" }),
			(typeof(TraderInvestmentMarginalPanelView), "PanelAlert", new[] { "ToggleDontShowAgain" }),
			(typeof(BuyPlayerInvestmentPanelView), "TradeContainer", new[] { "InvestmentIcon", "NameText", "PriceText", "PriceCoinIcon" }),
			(typeof(BuyPlayerInvestmentPanelView), "UnlockContainer", new[] { "UnlockNameText", "UnlockCostText", "UnlockCurrencyIcon", "UnlockBackground" }),
			(typeof(IndexChartElementView), "LockedContainer", new[] { "UnlockCostText", "UnlockCurrencyIcon" }),
			(typeof(IndexChartElementView), "OfferContainer", new[] { "TradingPriceText", "TargetPriceText", "HighBonusText", "LowBonusText",
				"OwnedLotText", "RemainTimeText", "LotCostText", "LotCostCurrencyIcon", "BuyHighButton", "BuyLowButton", "BuyHighBackground",
				"BuyLowBackground" }),
			(typeof(IndexChartElementView), "CooldownContainer", new[] { "CooldownText", "RefreshCostText" }),
			(typeof(IndexChartPanelView), "IndexTradePanel", new[] { "IndexChartGrid" }),
			(typeof(IndexChartPanelView), "LicensePanel", new[] { "IndexPlayerSkillGrid" }),
			(typeof(TraderDetailPanelView), "DismissBlock", new[] { "DismissText" }),
			(typeof(TraderDetailPanelView), "WorldLockBg", new[] { "WorldLockText", "WorldLockFlagIcon", "EventLockIcon", "EventLockText" }),
			(typeof(PlayerCustomElementView), "BottomInfo", new[] { "CurrencyInfo", "OtherInfo" }),
			(typeof(PlayerCustomElementView), "CurrencyInfo", new[] { "ImageCurrency", "TextCurrency" }),
			(typeof(PlayerCustomElementView), "OtherInfo", new[] { "TextOtherInfo" }),
			(typeof(PlayerCustomElementView), "TopInfo", new[] { "TextTopInfo" }),
			(typeof(PlayerCustomPanelView), "BuyContainer", new[] { "BuyText", "BuyCostText", "BuyCurrencyIcon", "BuyBackground" }),
			(typeof(PlayerSkillElementView), "LockedContainer", new[] { "RequireText", "LockedText" }),
			(typeof(PlayerSkillElementView), "UpgradeButton", new[] { "UpgradeBackground", "UpgradeText", "UpgradeCostText", "UpgradeCostIcon" }),
			(typeof(SwitchTraderElementView), "JailContainer", new[] { "RemainTimeText", "RescueCostText" }),
			(typeof(SwitchTraderElementView), "NotInSameWorldContainer", new[] { "TextNotInSameWorld" }),
			(typeof(LendRecordElementView), "LockedContainer", new[] { "ClassDescriptionText", "UnlockCostText", "UnlockCurrencyIcon" }),
			(typeof(LendRecordElementView), "WaitContainer", new[] { "NextLenderTimeText" }),
			(typeof(LendRecordElementView), "LenderContainer", new[] { "LenderHead", "LenderBody", "LenderNameText", "LenderDialogText",
				"LendAmountText", "LendCurrencyIcon", "InterestRateText", "InterestText", "PeriodText" }),
			(typeof(LendRecordElementView), "CollectingContainer", new[] { "CollectAmountText", "CollectedAmountText", "RemainTimeText",
				"NextCollectTimeText" }),
			(typeof(LoanElementView), "LockedContainer", new[] { "LockedText" }),
			(typeof(LoanElementView), "LendContainer", new[] { "LendAmountText", "LendCurrencyIcon" }),
			(typeof(AchievementElementView), "RewardContainer", new[] { "RewardAmountText", "RewardButton" }),
			(typeof(AchievementElementView), "AmountBar", new[] { "AmountProgress", "AmountText" }),
			(typeof(AchievementMenuPanelView), "SocialAchievementButton", new[] { "SocialAchievementText" }),
			(typeof(ConfirmDebtPanelView), "PayButton", new[] { "RecoverCostText", "RecoverCurrencyIcon", "PayBackground" }),
			(typeof(RecommendTraderPanelView), "SkillContainer", new[] { "SkillIcon", "SkillNameText", "SkillDescriptionText" }),
			(typeof(ServerMailElementView), "ImageRewardBg", new[] { "ImageRewardCurrency", "TextRewardCurrency" }),
			(typeof(StoreElementView), "PurchaseCooldownContainer", new[] { "PurchaseCooldownText" }),
			(typeof(EventMenuElementView), "ImageRightStartedBar", new[] { "TextEventCountDown" }),
			(typeof(EventMenuElementView), "ImageRightStartInBar", new[] { "TextStartCountDown" }),
			(typeof(EventStorePanelView), "BtnEventGacha", new[] { "TextEventGachaAmount" }),
			(typeof(EventStorePanelView), "ImageLockEventGacha", new[] { "TextLockEventGachaAmount" }),
			(typeof(EarnCurrencyPanelView), "BundleCoin", new[] { "BundleCoinCurrencyIcon", "BundleCoinAmountText", "BundleCoinRotateBg" }),
			(typeof(EarnCurrencyPanelView), "BundleLearning", new[] { "BundleLearningCurrencyIcon", "BundleLearningAmountText", "BundleLearningRotateBg" }),
			(typeof(EarnCurrencyPanelView), "BundleGem", new[] { "BundleGemAmountText", "BundleGemRotateBg" }),
			(typeof(EarnCurrencyPanelView), "BundleToken", new[] { "BundleTokenAmountText", "BundleTokenRotateBg" }),
			(typeof(EarnCurrencyPanelView), "BundleKey", new[] { "BundleKeyAmountText", "BundleKeyRotateBg" }),
			(typeof(EarnTraderOverlayView), "OverlayContainer", new[] { "Door1", "Door2", "Door3", "Bubble", "Glow", "TraderSprite" }),
			(typeof(SettingPanelView), "ContentLanguage", new[] { "BtnEnglish", "BtnChineseTW", "BtnChineseCN", "BtnJapan", "ImageBtnJp" }),
			(typeof(SettingPanelView), "ContentCloudSave", new[] { "UploadContainer", "FailContainer", "TextCloudDescription" }),
			(typeof(PlayerInvestmentPanelView), "NewsContainer", new[] { "NewsText" }),
			(typeof(QuestPanelView), "Content", new[] { "TextQuestTitle", "Grid", "RewardGrid", "ImageCountDown", "ImageDisableCollect", "BtnCollect" }),
			(typeof(QuestPanelView), "ImageCountDown", new[] { "TextCountDown" }),
			(typeof(QuestPanelView), "NoWaitQuestContent", new[] { "TextNoQuestDetail" }),
		};

		/// <summary>The lists the views read entries of: the view, the field, the entries.</summary>
		private static readonly (Type View, string Field, int Count)[] Lists = {
			(typeof(PoliceOverlayView), "ScreenList", 3),
		};

		/// <summary>
		/// Every animation name the views play: the string constants of the characters, the world and AnimationInfo, and the literal
		/// that EarnTraderOverlayView plays.
		/// </summary>
		private static readonly string[] AnimationNames = typeof(CharacterView).Assembly.GetTypes()
			.Where(t => typeof(CharacterView).IsAssignableFrom(t) || t == typeof(CharacterListView) || t == typeof(AnimationInfo))
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => f.IsLiteral && f.FieldType == typeof(string)).Select(f => (string)f.GetRawConstantValue()).Append("StandStill").Distinct().ToArray();

		/// <summary>The sprite names the code asks of the atlases as they stand.</summary>
		private static readonly string[] SpriteNames = { "button_frame_bg_normal", "button_frame_bg_premium", "button_frame_gold",
			"button_frame_silver", "button_menu_blue", "button_menu_grey", "button_menu_orange", "button_normal_blue", "button_normal_grey",
			"gettrader_normal", "gettrader_premium", "icon_coin", "icon_gem", "icon_key", "icon_learning", "icon_newsfeed", "icon_star_event",
			"icon_token", "jail_bg", "jail_button_frame_gold", "jail_button_frame_silver", "panel_banner_normal", "panel_banner_premium",
			"flag_usa", "flag_japan", "flag_spooky", "player_101_head_front_3", "player_101_stand_body_front_3", "player_201_head_front_3",
			"player_201_stand_body_front_3" };

		/// <summary>
		/// The sprite names the code makes from the game data: a query of app.gamedata for the stems, and the endings the code adds.
		/// </summary>
		private static readonly (string Query, string[] Endings)[] DataSpriteNames = {
			("SELECT icon AS Name FROM skill UNION SELECT 'skill_' || skill_id FROM skill UNION SELECT icon FROM achievement"
				+ " UNION SELECT background_icon FROM achievement UNION SELECT icon FROM index_company UNION SELECT icon FROM player_investment"
				+ " UNION SELECT icon FROM trader_investment UNION SELECT icon FROM store_product"
				+ " UNION SELECT 'button_frame_bg_' || lower(investment_type) FROM player_investment UNION SELECT 'panel_banner_' || lower(investment_type) FROM player_investment"
				+ " UNION SELECT 'button_frame_bg_' || lower(investment_type) FROM trader_investment"
				+ " UNION SELECT 'icon_' || lower(location) FROM world_map UNION SELECT 'icon_coin_' || lower(location) FROM world_map"
				+ " UNION SELECT 'icon_learning_' || lower(location) FROM world_map UNION SELECT 'panel_world_info_' || lower(location) FROM world_map"
				+ " UNION SELECT 'police_0' || world_map_id || '_head_front_3' FROM world_map"
				+ " UNION SELECT 'police_0' || world_map_id || '_stand_body_front_3' FROM world_map UNION SELECT 'police_bg_0' || world_map_id FROM world_map"
				+ " UNION SELECT 'event_banner_' || event_id FROM event_gacha UNION SELECT 'event_button_banner_' || event_id FROM event_gacha", new[] { "" }),
			("SELECT image AS Name FROM decoration", new[] { "", "_front", "_chair" }),
			("SELECT 'trader_' || trader_id AS Name FROM trader UNION SELECT 'trader_' || body FROM trader",
				new[] { "_head_front_1", "_head_front_3", "_stand_body_front_3", "_fail_head_front_1", "_fail_body_front_1" }),
			("SELECT 'lend_character_' || lender_id AS Name FROM lender UNION SELECT 'debt_collector'",
				new[] { "_head_front_2", "_head_front_3", "_stand_body_front_2", "_stand_body_front_3" }),
			("SELECT image_name AS Name FROM player_custom", new[] { "", "_1", "_2", "_3", "_4", "_fail", "_fail_head" }.Concat(
				from part in new[] { "_head_", "_accessory_", "_sit_body_", "_stand_body_" } from side in new[] { "front", "back" }
				from frame in new[] { 1, 2, 3, 4, 5, 6 } select part + side + "_" + frame).ToArray()),
		};

		/// <summary>A row of a sprite-name query.</summary>
		private class SpriteName
		{
			/// <summary>
			/// The queries in DataSpriteNames alias their first column AS Name, because SQLite
			/// takes a UNION's column names from its first SELECT and the rows are mapped onto this
			/// property by that name.
			/// </summary>
			public string Name { get; set; }
		}

		/// <summary>
		/// The order of steps matters here. IsoSortingManager must exist before BuildViews, because
		/// Character looks it up by name. The atlases come before the ViewManager. Resources come
		/// after the views so that their templates use the same tables. ProjectRoot comes last.
		/// </summary>
		public static void Build()
		{
			// The MainCamera tag is what Camera.main looks up, so the camera needs the tag as well
			// as the name.
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			// Each of these root objects carries one component on an object named after it, so
			// GameObject.Find and the paths that Runner's commands use can reach it by that name.
			new GameObject("MainThread").AddComponent<MainThread>();
			new GameObject("DevManager").AddComponent<DevManager>();
			new GameObject("DevConsole").AddComponent<DevConsole>();
			new GameObject("DebugConsoleButton").AddComponent<DebugConsoleButton>();
			// CursorLock goes on the same object as DevCamera, not on an object of its own.
			new GameObject("DevCamera").AddComponent<DevCamera>().gameObject.AddComponent<Kit.CursorLock>();
			new GameObject("DevDetectLeak").AddComponent<DevDetectLeak>();
			// The loader gets a single script setting: the template named DevPrefab, with the
			// loader's own transform as its parent.
			var loader = new GameObject("DevComponentLoader").AddComponent<DevComponentLoader>();
			loader.prefabLoader.Add(new DevComponentLoader.ScriptSetting { prefab = PlayerLoop.Template("DevPrefab").transform, parent = loader.transform });

			// These three roots are tagged as well as named. BuildOffice fills the decoration
			// container with its slots before anything else is built.
			BuildOffice(new GameObject("DecorationContainer") { tag = "DecorationContainer" });
			new GameObject("FailBackground") { tag = "FailBackground" }.AddComponent<SpriteRenderer>();
			new GameObject("BuffEffectParent") { tag = "BuffEffectParent" };

			new GameObject("SoundManager").AddComponent<SoundManager>();
			new GameObject("GameTimeManager").AddComponent<GameTimeManager>();
			new GameObject("EffectManager").AddComponent<EffectManager>();
			new GameObject("IsoSortingManager").AddComponent<IsoSortingManager>();
			new GameObject("GoogleAnalyticsManager").AddComponent<TTB.Services.GoogleAnalyticsManager>();
			// The TapjoyUnity object carries two components: the init component and the manager.
			var tapjoy = new GameObject("TapjoyUnity");
			tapjoy.AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
			tapjoy.AddComponent<TapjoyManager>();

			// Runs before the ViewManager is added, whose atlas fields take the Atlas and MapAtlas
			// objects built here.
			BuildAtlases();
			// BuildViews rearranges whatever the ViewManager holds once it has been added.
			BuildViews(new GameObject("ViewManager").AddComponent<ViewManager>());

			// Each resource template goes through Template, and so through Dress and the same
			// tables as the views.
			AddResources();

			// ProjectRoot is added while its object is inactive and is only activated after
			// ApplicationDetailsSettings is filled, so whatever runs on activation already sees
			// the settings.
			var root = new GameObject("ProjectRoot");
			root.SetActive(false);
			var projectRoot = root.AddComponent<ProjectRoot>();
			// ApplicationSkin stays at its default, the first skin.
			var skins = Enum.GetValues(typeof(ApplicationSkin));
			// Indexing by (int)skin needs the enum's values to run from 0 to Length-1. Each slot
			// gets its own object from a separate call to Details().
			projectRoot.ApplicationDetailsSettings = new TTBApplicationDetails[skins.Length];
			foreach (ApplicationSkin skin in skins)
				projectRoot.ApplicationDetailsSettings[(int)skin] = Details();
			root.SetActive(true);
		}

		/// <summary>
		/// The office's decoration slots: a container per decoration type, whose children are
		/// numbered spots (a desk, computer and chair per trader desk).
		/// </summary>
		private static void BuildOffice(GameObject container)
		{
			// Each of these nine slots gets one child spot, named after the slot without spaces
			// plus _1. For example, "Decoration Piece" gets the spot DecorationPiece_1.
			foreach (var slot in new[] { "Entertainment", "Decoration Piece", "Wall Piece", "Office Piece", "Office Companion",
				"Fortune Spot", "Mat", "Boss Fail Spot", "Background" })
				DecorationSpot(Child(container.transform, slot), slot.Replace(" ", "") + "_1");
			// The boss spot is the one slot that holds two spots, a desk and a chair.
			var bossSpot = Child(container.transform, "Boss Spot");
			DecorationSpot(bossSpot, "BossDesk_1");
			DecorationSpot(bossSpot, "BossChair_1");
			var desk = Child(container.transform, "Desk");
			var computer = Child(container.transform, "Computer");
			var chair = Child(container.transform, "Chair");
			// With TraderSpotCount at 10, this makes Desk_1 to Desk_10 and Computer_1 to
			// Computer_10. The chair slot gets 20 children, because Chair_i and ChairArm_i sit
			// side by side under it.
			for (int i = 1; i <= TraderSpotCount; i++) {
				DecorationSpot(desk, "Desk_" + i);
				DecorationSpot(computer, "Computer_" + i);
				DecorationSpot(chair, "Chair_" + i);
				DecorationSpot(chair, "ChairArm_" + i);
			}
		}

		/// <summary>
		/// Makes a new, empty object under the parent and returns its transform rather than the
		/// object, so that calls can nest further children under it.
		/// </summary>
		private static Transform Child(Transform parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent);
			return child.transform;
		}

		private static void DecorationSpot(Transform parent, string name)
		{
			// Every decoration spot is an object of its own that carries a SpriteRenderer.
			Child(parent, name).gameObject.AddComponent<SpriteRenderer>();
		}

		/// <summary>A build's settings: its version, and placeholder ids of the outside services.</summary>
		public static TTBApplicationDetails Details()
		{
			// One PluginInfo instance is shared by the iOS, Android and Amazon fields of these
			// details. AdjustInfo keeps its default values.
			var plugins = new PluginInfo {
				AdColonyInfo = new AdColonyInfo { AppId = "app-local", ZoneID = "zone-local" },
				AdjustInfo = new AdjustInfo(),
				OneSignalInfo = new OneSignalInfo { AppId = "onesignal-local" },
			};
			// The leaderboard list has one entry per value of the Location enum, with the id
			// "leaderboard-" plus the value's name in lower case. A value named X gets
			// "leaderboard-x".
			return new TTBApplicationDetails {
				ApplicationVersion = "1.0.0",
				AndroidInfo = new Melsatra.AndroidPlatformInfo(),
				IosPluginInfo = plugins,
				AndroidPluginInfo = plugins,
				AmazonPluginInfo = plugins,
				AndroidLeaderboardInfo = new Melsatra.LeaderboardInfo {
					Leaderboard = Array.ConvertAll((Melsatra.LeaderboardInfo.Location[])Enum.GetValues(typeof(Melsatra.LeaderboardInfo.Location)),
						location => new Melsatra.LeaderboardInfo.Info { Location = location, LeaderboardId = "leaderboard-" + location.ToString().ToLower() }),
				},
			};
		}

		/// <summary>
		/// The atlases, which the ViewManager's atlas fields take: a blank sprite under every name that the code and the game
		/// data ask of them.
		/// </summary>
		private static void BuildAtlases()
		{
			// The set starts from the fixed names, so a name that a query returns again, or that
			// two endings produce, is kept only once.
			var names = new HashSet<string>(SpriteNames);
			// Opens the game data read-only under Application.dataPath and closes it when the
			// loops end. Each row adds its stem once per ending. A decoration image d gives d,
			// d_front and d_chair. A player custom image gets 7 plain endings plus 4 parts × 2
			// sides × 6 frames, which makes 55 names.
			using (var data = new SQLite4Unity3d.SQLiteConnection(Application.dataPath + "/assets/app.gamedata", SQLite4Unity3d.SQLiteOpenFlags.ReadOnly))
				foreach (var query in DataSpriteNames)
					foreach (var row in data.Query<SpriteName>(query.Query))
						names.UnionWith(query.Endings.Select(ending => row.Name + ending));
			// Every sprite is blank and carries only its name, and the two atlases share the same
			// Sprite objects.
			var sprites = names.Select(name => new Sprite { name = name }).ToList();
			// The Atlas object stays inactive while its component is added and its sprite list
			// filled, and is activated only once the list holds every sprite.
			var atlas = new GameObject("Atlas");
			atlas.SetActive(false);
			atlas.AddComponent<Atlas>().SpAtlas.Sprites.AddRange(sprites);
			atlas.SetActive(true);
			// Assigning through the indexer overwrites any entry already there, so a name that is
			// already present does not throw.
			var mapAtlas = new GameObject("MapAtlas").AddComponent<SpriteAtlas>();
			sprites.ForEach(sprite => mapAtlas.SpriteDictionary[sprite.name] = sprite);
		}

		/// <summary>
		/// The panels go under the UI canvas, hidden until shown, the prefab fields get templates carrying the
		/// component their clones are asked for, and the world gets its desks.
		/// </summary>
		private static void BuildViews(ViewManager viewManager)
		{
			// GetComponentsInChildren with true also finds inactive views. Only panel views are
			// moved under CanvasUI and switched off, and only bottom panels get a scrolling list.
			foreach (var panel in viewManager.GetComponentsInChildren<BaseView>(true))
				if (panel is BasePanelView || panel is BaseBottomPanelView) {
					panel.transform.SetParent(viewManager.CanvasUI.transform);
					panel.gameObject.SetActive(false);
					if (panel is BaseBottomPanelView)
						ScrollList(panel);
				}
			// Each MonoBehaviour gets a fresh template for every Prefabs row its type matches, so
			// IndexChartPanelView, with two rows, gets two templates. Dress then runs on the view
			// itself. The templates were already dressed inside Template.
			foreach (var view in viewManager.GetComponentsInChildren<MonoBehaviour>(true)) {
				foreach (var prefab in Prefabs)
					if (prefab.View.IsInstanceOfType(view))
						prefab.View.GetField(prefab.Field).SetValue(view, Template(prefab.Field, prefab.Component));
				Dress(view);
			}

			// The canvas's raycaster, which panels switch off while an overlay plays.
			viewManager.CanvasUI.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
			// The loading screen's animation, which LoadOthers stops.
			Child(viewManager.LoadingScreen.transform, "LoadingAnimation").gameObject.AddComponent<ImageAnimator>();

			// The loop adds ten traders, TraderView1 to TraderView10, and adds seat spots
			// TraderSeatSpot1 to TraderSeatSpot10 in the same order. The two lists therefore line
			// up by index.
			var world = viewManager.CharacterListView;
			for (int i = 0; i < TraderSpotCount; i++) {
				var trader = new GameObject("TraderView" + (i + 1));
				trader.transform.SetParent(world.transform);
				world.TraderViewList.Add(Character(trader.AddComponent<TraderView>(), viewManager));
				world.TraderSeatSpotList.Add(Spot("TraderSeatSpot" + (i + 1), world.transform));
			}
			// Character returns the view with its own type, so the player's PlayerAnimator can be
			// set on the result of the call.
			Character(world.PlayerView, viewManager).PlayerAnimator = PlayerAnimator(world.PlayerView.transform);
			Character(world.InvestorView, viewManager);
			Character(world.PoliceView, viewManager);
			Character(world.RecommendTraderView, viewManager);
			Character(world.DecorationTraderView, viewManager);
			// Every public IsoSpot field of CharacterListView gets a new spot named after the
			// field, replacing whatever the field held.
			foreach (var field in typeof(CharacterListView).GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (field.FieldType == typeof(IsoSpot))
					field.SetValue(world, Spot(field.Name, world.transform));

			// Every animator the views play has the animations, each with one blank frame.
			foreach (var animator in viewManager.GetComponentsInChildren<CharacterAnimator>(true)) {
				// This loop comes after the Character calls that add the animators. Each name gets
				// one head frame and one body frame, and no background frames. The frames are
				// empty strings in the animation list and null sprites in the dictionary (new
				// Sprite[1] holds a null).
				animator.Animations = Array.ConvertAll(AnimationNames, name => new CharacterAnimator.AnimationInfo {
					Name = name, HeadFrames = new[] { "" }, BodyFrames = new[] { "" }, BgFrames = new string[0], AccessoryFrames = new string[0] });
				foreach (var name in AnimationNames)
					animator._animationDictionary[name] = new CharacterAnimator.Animation {
						Name = name, HeadFrames = new Sprite[1], BodyFrames = new Sprite[1], BgFrames = new Sprite[0] };
			}
			// These animators get infos with zero frames, unlike the one-frame entries above.
			foreach (var animator in viewManager.GetComponentsInChildren<ImageCharaterAnimator>(true))
				animator.AnimationInfos = Array.ConvertAll(AnimationNames, Blank);
		}

		/// <summary>What the editor gave a view (or a prefab's view) beyond its filled fields: components, containers, list entries.</summary>
		private static void Dress(MonoBehaviour view)
		{
			// Adds a component of the row's type to the object of the field, chosen at run time
			// through AddComponent.
			foreach (var component in Components)
				if (component.View.IsInstanceOfType(view))
					AddComponent(Field(view, component.Field), component.Component);
			// SetParent with false keeps each field's local position. Rows are applied in table
			// order, so chains form. For example, PoliceButton goes into TopLeftContainer and
			// PoliceHead goes into PoliceButton, and BtnQuest goes into TopRightContainer and then
			// holds ImageNewQuest.
			foreach (var container in Containers)
				if (container.View.IsInstanceOfType(view))
					foreach (var field in container.Fields)
						Field(view, field).transform.SetParent(Field(view, container.Container).transform, false);
			foreach (var button in Buttons)
				if (button.View.IsInstanceOfType(view)) {
					var handler = button.View.GetMethod(button.Handler);
					// Drops the leading two characters and every "Click". For example,
					// OnAchievementButtonClick gives AchievementButton, whose words under
					// Runner.Words match the handler's words, so Runner's tap finds this button
					// for it.
					var name = button.Handler.Substring(2).Replace("Click", "");
					// The listener calls the handler on this view with no arguments, so a handler
					// listed in Buttons must take no parameters.
					Child(Field(view, button.Parent).transform, name).gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => handler.Invoke(view, null));
				}
			// Runs after the containers are arranged, so hiding a container also hides the fields
			// that were moved inside it.
			foreach (var hidden in Hidden)
				if (hidden.View.IsInstanceOfType(view))
					Field(view, hidden.Field).SetActive(false);
			// Appends Count new children, ScreenList1 to ScreenList3 for the one row. The field
			// must already hold a List<GameObject>, because the cast and Add run on the value the
			// field holds.
			foreach (var list in Lists)
				if (list.View.IsInstanceOfType(view))
					for (int i = 1; i <= list.Count; i++)
						((List<GameObject>)list.View.GetField(list.Field).GetValue(view)).Add(Child(view.transform, list.Field + i).gameObject);
		}

		/// <summary>
		/// A bottom panel's scrolling list, which the panel scrolls to the top on opening; its element grids go inside, where
		/// a row finds the list it scrolls.
		/// </summary>
		private static void ScrollList(BaseView panel)
		{
			// The list is built as a ScrollView child holding a Content child. Each public
			// LayoutGroup field of the panel that is not null is moved under Content, keeping its
			// local transform.
			var scrollView = Child(panel.transform, "ScrollView");
			scrollView.gameObject.AddComponent<ToggleScrollRect>();
			var content = Child(scrollView, "Content");
			content.gameObject.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
			foreach (var field in panel.GetType().GetFields())
				if (typeof(UnityEngine.UI.LayoutGroup).IsAssignableFrom(field.FieldType) && field.GetValue(panel) != null)
					((Component)field.GetValue(panel)).transform.SetParent(content, false);
		}

		/// <summary>Each character walks and animates on its own, and is sorted with the world.</summary>
		private static T Character<T>(T view, ViewManager viewManager) where T : CharacterView
		{
			// The IsoObject sits under the root object named IsoSortingManager, not under the
			// character. Build must therefore create that root before the views are built, or
			// GameObject.Find returns null here.
			var iso = new GameObject("IsoObject");
			iso.transform.SetParent(GameObject.Find("IsoSortingManager").transform);
			view.IsoObject = iso.AddComponent<IsoObject>();
			// The animator goes on a child of the view, where BuildViews' later search for
			// CharacterAnimator components can find it.
			var animator = new GameObject("CharacterAnimator");
			animator.transform.SetParent(view.transform);
			view.CharacterAnimator = animator.AddComponent<CharacterAnimator>();
			return view;
		}

		/// <summary>An animation with no frames (there is no art).</summary>
		private static AnimationInfo Blank(string name)
		{
			// Has an empty Infos array, so the animation has a name but zero frames.
			return new AnimationInfo { Name = name, Infos = new AnimationInfo.Info[0] };
		}

		/// <summary>The GameObject of a view's field that holds a GameObject or a component.</summary>
		private static GameObject Field(MonoBehaviour view, string field)
		{
			// Reads a public instance field. A GameObject is returned as it is, and a component
			// gives its object. Any other value makes the cast throw.
			var value = view.GetType().GetField(field).GetValue(view);
			return value as GameObject ?? ((Component)value).gameObject;
		}

		private static Component AddComponent(GameObject go, Type component)
		{
			// Calls the generic AddComponent<T>() with the type chosen at run time, because the
			// tables hold Type values rather than type parameters.
			return (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(component).Invoke(go, null);
		}

		/// <summary>
		/// The player's animator with the animations its wear is dressed into (no frames: there
		/// is no art).
		/// </summary>
		private static PlayerAnimator PlayerAnimator(Transform player)
		{
			// The object stays inactive while the animator is added and its Animations set, and is
			// then activated, in the same pattern as the Atlas and ProjectRoot.
			var child = new GameObject("PlayerAnimator");
			child.SetActive(false);
			child.transform.SetParent(player);
			var animator = child.AddComponent<PlayerAnimator>();
			animator.Animations = Array.ConvertAll(AnimationNames, Blank);
			child.SetActive(true);
			return animator;
		}

		/// <summary>The spots all stand at the office's origin, so walks take a frame.</summary>
		private static IsoSpot Spot(string name, Transform parent)
		{
			// No position is set, so the spot keeps the default and stays at the origin.
			var spot = new GameObject(name);
			spot.transform.SetParent(parent);
			return spot.AddComponent<IsoSpot>();
		}

		private static GameObject Template(string name, Type component)
		{
			// The template gets the component its clones are asked for, and is then dressed like a
			// view, so each clone carries the same components, containers and hidden objects.
			var template = PlayerLoop.Template(name);
			Dress((MonoBehaviour)AddComponent(template, component));
			return template;
		}

		/// <summary>What Resources.Load finds: tutorial overlays and store bundle panels.</summary>
		private static void AddResources()
		{
			// Each template is registered under a folder path, and Resources.Load looks it up
			// below that path.
			PlayerLoop.AddResource("Views/UI/Tutorial/", Template("Tutorial", typeof(TutorialView)));
			PlayerLoop.AddResource("Views/UI/StoreProductBundle/", Template("StoreProductBundle", typeof(BasePanelView)));
		}
	}
}
