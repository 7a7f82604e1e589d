// The scene the player builds, in code, under the names the game finds (no Unity scene file
// exists): the root objects, ViewManager with its views, the managers, the world, the prefab and
// Resources templates, and ProjectRoot last, as the script order would have it. The field filling
// of the engine stand-in gives each component its children; this code sets what it can't infer.
using System;
using System.Collections.Generic;
using System.Reflection;
using TTB.Managers;
using TTB.Views;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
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

		public static void Build()
		{
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			new GameObject("MainThread").AddComponent<MainThread>();
			// The dev panel starts open, as after a tap on the DebugConsoleButton (IMGUI buttons
			// can't be tapped here), so the console takes typed commands.
			new GameObject("DevManager").AddComponent<DevManager>().visible = true;
			new GameObject("DevConsole").AddComponent<DevConsole>();
			new GameObject("DebugConsoleButton").AddComponent<DebugConsoleButton>();

			BuildOffice(new GameObject("DecorationContainer") { tag = "DecorationContainer" });
			new GameObject("FailBackground") { tag = "FailBackground" }.AddComponent<SpriteRenderer>();
			new GameObject("BuffEffectParent") { tag = "BuffEffectParent" };

			new GameObject("SoundManager").AddComponent<SoundManager>();
			new GameObject("GameTimeManager").AddComponent<GameTimeManager>();
			new GameObject("EffectManager").AddComponent<EffectManager>();
			new GameObject("IsoSortingManager").AddComponent<IsoSortingManager>();
			new GameObject("GoogleAnalyticsManager").AddComponent<TTB.Services.GoogleAnalyticsManager>();
			var tapjoy = new GameObject("TapjoyUnity");
			tapjoy.AddComponent<TapjoyUnity.Internal.TapjoyUnityInit>();
			tapjoy.AddComponent<TapjoyManager>();

			BuildViews(new GameObject("ViewManager").AddComponent<ViewManager>());

			AddResources();

			var root = new GameObject("ProjectRoot");
			root.SetActive(false);
			var projectRoot = root.AddComponent<ProjectRoot>();
			// ApplicationSkin stays at its default, the first skin.
			var skins = Enum.GetValues(typeof(ApplicationSkin));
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
			foreach (var slot in new[] { "Entertainment", "Decoration Piece", "Wall Piece", "Office Piece", "Office Companion",
				"Fortune Spot", "Mat", "Boss Fail Spot", "Background" })
				DecorationSpot(Child(container.transform, slot), slot.Replace(" ", "") + "_1");
			var bossSpot = Child(container.transform, "Boss Spot");
			DecorationSpot(bossSpot, "BossDesk_1");
			DecorationSpot(bossSpot, "BossChair_1");
			var desk = Child(container.transform, "Desk");
			var computer = Child(container.transform, "Computer");
			var chair = Child(container.transform, "Chair");
			for (int i = 1; i <= TraderSpotCount; i++) {
				DecorationSpot(desk, "Desk_" + i);
				DecorationSpot(computer, "Computer_" + i);
				DecorationSpot(chair, "Chair_" + i);
				DecorationSpot(chair, "ChairArm_" + i);
			}
		}

		private static Transform Child(Transform parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent);
			return child.transform;
		}

		private static void DecorationSpot(Transform parent, string name)
		{
			Child(parent, name).gameObject.AddComponent<SpriteRenderer>();
		}

		/// <summary>A build's settings: its version, and placeholder ids of the outside services.</summary>
		public static TTBApplicationDetails Details()
		{
			var plugins = new PluginInfo {
				AdColonyInfo = new AdColonyInfo { AppId = "app-local", ZoneID = "zone-local" },
				AdjustInfo = new AdjustInfo(),
				OneSignalInfo = new OneSignalInfo { AppId = "onesignal-local" },
			};
			return new TTBApplicationDetails {
				ApplicationVersion = "1.0.0",
				AndroidInfo = new Melsatra.AndroidPlatformInfo(),
				IosPluginInfo = plugins,
				AndroidPluginInfo = plugins,
				AmazonPluginInfo = plugins,
			};
		}

		/// <summary>
		/// The panels go under the UI canvas, hidden until shown, the prefab fields get templates carrying the
		/// component their clones are asked for, and the world gets its desks.
		/// </summary>
		private static void BuildViews(ViewManager viewManager)
		{
			foreach (var panel in viewManager.GetComponentsInChildren<BaseView>(true))
				if (panel is BasePanelView || panel is BaseBottomPanelView) {
					panel.transform.SetParent(viewManager.CanvasUI.transform);
					panel.gameObject.SetActive(false);
					if (panel is BaseBottomPanelView)
						ScrollList(panel.transform);
				}
			foreach (var view in viewManager.GetComponentsInChildren<MonoBehaviour>(true))
				foreach (var prefab in Prefabs)
					if (prefab.View.IsInstanceOfType(view))
						prefab.View.GetField(prefab.Field).SetValue(view, Template(prefab.Field, prefab.Component));

			// The canvas's raycaster, which panels switch off while an overlay plays.
			viewManager.CanvasUI.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
			// The loading screen's animation, which LoadOthers stops.
			Child(viewManager.LoadingScreen.transform, "LoadingAnimation").gameObject.AddComponent<ImageAnimator>();

			var world = viewManager.CharacterListView;
			for (int i = 0; i < TraderSpotCount; i++) {
				var trader = new GameObject("TraderView" + (i + 1));
				trader.transform.SetParent(world.transform);
				world.TraderViewList.Add(Character(trader.AddComponent<TraderView>(), viewManager));
				world.TraderSeatSpotList.Add(Spot("TraderSeatSpot" + (i + 1), world.transform));
			}
			Character(world.PlayerView, viewManager).PlayerAnimator = PlayerAnimator(world.PlayerView.transform);
			Character(world.InvestorView, viewManager);
			Character(world.PoliceView, viewManager);
			Character(world.RecommendTraderView, viewManager);
			Character(world.DecorationTraderView, viewManager);
			foreach (var field in typeof(CharacterListView).GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (field.FieldType == typeof(IsoSpot))
					field.SetValue(world, Spot(field.Name, world.transform));
		}

		/// <summary>A bottom panel's scrolling list, which the panel scrolls to the top on opening.</summary>
		private static void ScrollList(Transform panel)
		{
			var scrollView = Child(panel, "ScrollView");
			scrollView.gameObject.AddComponent<ToggleScrollRect>();
			Child(scrollView, "Content").gameObject.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
		}

		/// <summary>Each character walks and animates on its own, and is sorted with the world.</summary>
		private static T Character<T>(T view, ViewManager viewManager) where T : CharacterView
		{
			var iso = new GameObject("IsoObject");
			iso.transform.SetParent(GameObject.Find("IsoSortingManager").transform);
			view.IsoObject = iso.AddComponent<IsoObject>();
			var animator = new GameObject("CharacterAnimator");
			animator.transform.SetParent(view.transform);
			view.CharacterAnimator = animator.AddComponent<CharacterAnimator>();
			return view;
		}

		/// <summary>
		/// The player's animator with the animations its wear is dressed into (no frames: there
		/// is no art).
		/// </summary>
		private static PlayerAnimator PlayerAnimator(Transform player)
		{
			var child = new GameObject("PlayerAnimator");
			child.SetActive(false);
			child.transform.SetParent(player);
			var animator = child.AddComponent<PlayerAnimator>();
			animator.Animations = Array.ConvertAll(new[] { "SitWork", "KneeFail", "StandWalk", "StandWalkBack" },
				name => new AnimationInfo { Name = name, Infos = new AnimationInfo.Info[0] });
			child.SetActive(true);
			return animator;
		}

		/// <summary>The spots all stand at the office's origin, so walks take a frame.</summary>
		private static IsoSpot Spot(string name, Transform parent)
		{
			var spot = new GameObject(name);
			spot.transform.SetParent(parent);
			return spot.AddComponent<IsoSpot>();
		}

		private static GameObject Template(string name, Type component)
		{
			var template = PlayerLoop.Template(name);
			typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(component).Invoke(template, null);
			return template;
		}

		/// <summary>What Resources.Load finds: tutorial overlays and store bundle panels.</summary>
		private static void AddResources()
		{
			PlayerLoop.AddResource("Views/UI/Tutorial/", Template("Tutorial", typeof(TutorialView)));
			PlayerLoop.AddResource("Views/UI/StoreProductBundle/", Template("StoreProductBundle", typeof(BasePanelView)));
		}
	}
}
