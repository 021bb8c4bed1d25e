using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes' builders: each creates the objects that its scene's code reads and wires their
/// public fields, as the scene file would. Objects are built asleep and woken together at the end,
/// so every Awake finds its fields set.
/// </summary>
public static class Scenes
{
	static readonly List<GameObject> roots = new List<GameObject>();

	public static void Register()
	{
		EngineLoop.RegisterScene("Loader", () => Build(BuildLoader));
		EngineLoop.RegisterScene(RaceLoader.MenuSceneName, () => Build(BuildMenu));
		EngineLoop.RegisterScene("AdWordsTest", () => Build(() => Add<AdWordsTest>("AdWordsTest", null)));
	}

	static void Build(Action builder)
	{
		roots.Clear();
		builder();
		foreach (GameObject root in roots)
			root.SetActive(true);
	}

	/// <summary>
	/// The loading screen: its message, its bar and the privacy policy dialog.
	/// </summary>
	static void BuildLoader()
	{
		Loader loader = Add<Loader>("Loader", null);
		loader.bar = Add<ProgressBar>("bar", loader.transform);
		EngineLoop.FillPlaceholders(loader);
	}

	/// <summary>
	/// The menu: MenuControl with its panes and windows, the top bar, the showcases and the menu's
	/// audio. Each pane's buttons call its actions, as the scene's buttons would.
	/// </summary>
	static void BuildMenu()
	{
		Add<MenuAudio>("MenuAudio", null);
		MenuControl menu = Add<MenuControl>("MenuControl", null);

		InfoBar infoBar = Add<InfoBar>("InfoBar", null);
		infoBar.backButton = Button(infoBar.transform, "back", infoBar, "BackAction", "escape");
		Button(infoBar.transform, "cash", infoBar, "ShopAction", "shop");
		Button(infoBar.transform, "fuel", infoBar, "FuelAction", "");

		menu.mainShowcase = Add<CarShowcase>("mainShowcase", null);
		menu.specialShowcase = Add<CarShowcase>("specialShowcase", null);

		Transform panes = Add<Transform>("Panes", null);
		menu.mainPane = Pane<MainPane>(panes, PaneType.Main, "MainPane");
		menu.mainPane.hasBackOnTopBar = false;
		menu.mainPane.socialPromotionWindow = Add<SocialPromotionWindow>("SocialPromotionWindow", null);
		Buttons(menu.mainPane, "play:PlayAction", "dealer:DealerAction:dealer", "upgrades:UpgradesAction:upgrades",
			"garage:GarageAction:garage", "customize:CustomizeAction:customize", "daily:DailyAction:daily",
			"profile:ProfileAction:profile", "options:OptionsAction:options", "leaderboards:LeaderboardsAction:leaderboards",
			"achievements:AchievementsAction:achievements", "social:SocialRewardsAction:social");

		menu.mapPane = Pane<MapPane>(panes, PaneType.Map, "MapPane");
		menu.mapPane.list.mapPane = menu.mapPane;
		menu.mapPane.tiers = new MapTier[2];
		for (int i = 0; i < menu.mapPane.tiers.Length; i++)
			menu.mapPane.tiers[i] = Add<MapTier>("Tier" + (i + 1), menu.mapPane.transform);
		Buttons(menu.mapPane, "race:RaceAction");

		menu.mechanicPane = Pane<MechanicPane>(panes, PaneType.Mechanic, "MechanicPane");
		Buttons(menu.mechanicPane, "mechanic1:MechanicHelp1Action", "mechanic2:MechanicHelp2Action", "mechanic3:MechanicHelp3Action",
			"refill:FullRefillAction", "tank:UpgradeTankAction", "unlimited:UnlimitedTankAction", "freefuel:FreeFuelAction",
			"watch:WatchAction");

		CustomizeCarPane customize = Pane<CustomizeCarPane>(panes, PaneType.Customize, "CustomizePane");
		Buttons(customize, "paint:PaintDecalsAction", "plate:ChoosePlateAction", "next:NextAction");

		ShopPane shop = Pane<ShopPane>(panes, PaneType.Shop, "ShopPane");
		Buttons(shop, "cashpacks:ShowCashAction", "premiumpacks:ShowPremiumAction", "freegold:FreeGoldAction",
			"unlimitedfuel:UnlimitedFuelAction");

		menu.dailyPane = Pane<DailyPane>(panes, PaneType.Daily, "DailyPane");
		Buttons(menu.dailyPane, "racedaily:RaceAction");

		ProfilePane profile = Pane<ProfilePane>(panes, PaneType.Profile, "ProfilePane");
		Buttons(profile, "name:NameAction");

		menu.optionsPane = Pane<OptionsPane>(panes, PaneType.Options, "OptionsPane");
		Buttons(menu.optionsPane, "music:MusicAction", "sound:SoundAction", "getfreefuel:GetFreeFuelAction",
			"notifications:NotificationAction", "credits:CreditsAction", "restore:RestoreAction", "language:LanguageAction");

		menu.dealerPane = Pane<DealerPane>(panes, PaneType.CarShop, "DealerPane");
		menu.bossCarPane = Pane<BossCarPane>(panes, PaneType.BossCar, "BossCarPane");
		Buttons(menu.bossCarPane, "buy:PurchaseAction", "close:CloseAction");

		ResultsPane results = Pane<ResultsPane>(panes, PaneType.Results, "ResultsPane");
		Buttons(results, "skip:SkipAction", "restart:RestartAction", "share:ShareAction", "next:NextAction");

		menu.panes = new Pane[] { menu.mainPane, menu.mapPane, menu.mechanicPane, customize, shop, menu.dailyPane, profile,
			menu.optionsPane, menu.dealerPane, menu.bossCarPane, results };

		menu.starterPackWindow = Add<StarterPackWindow>("StarterPackWindow", null);
		menu.notifPromptWindow = Add<NotificationPromptWindow>("NotificationPromptWindow", null);
		Buttons(menu.notifPromptWindow, "yes:YesAction", "no:NoAction");
		menu.creditsWindow = Add<CreditsWindow>("CreditsWindow", null);
		Buttons(menu.creditsWindow, "close:CloseAction");
		menu.rankingWindow = Add<RankingWindow>("RankingWindow", null);
		menu.rankingWindowMultiplayer = Add<RankingWindow>("RankingWindowMultiplayer", null);
		foreach (Window window in new Window[] { menu.starterPackWindow, menu.notifPromptWindow, menu.creditsWindow,
			menu.rankingWindow, menu.rankingWindowMultiplayer, menu.mainPane.socialPromotionWindow })
			window.gameObject.SetActive(false);
	}

	static T Pane<T>(Transform parent, PaneType type, string name) where T : Pane
	{
		T pane = Add<T>(name, parent);
		pane.type = type;
		return pane;
	}

	/// <summary>
	/// One button a "name:method[:actionName]", calling the method on control.
	/// </summary>
	static void Buttons(MonoBehaviour control, params string[] buttons)
	{
		foreach (string button in buttons)
		{
			string[] parts = button.Split(':');
			Button(control.transform, parts[0], control, parts[1], parts.Length > 2 ? parts[2] : string.Empty);
		}
	}

	static MenuButton Button(Transform parent, string name, MonoBehaviour control, string method, string actionName)
	{
		MenuButton button = Add<MenuButton>(name, parent);
		button.control = control;
		button.methodToCall = method;
		button.actionName = actionName;
		button.gameObject.AddComponent<TextMesh>().text = "[" + name + "]";
		return button;
	}

	/// <summary>
	/// A new object carrying T under parent (a scene root when parent is null), its unset display
	/// fields filled with placeholders.
	/// </summary>
	public static T Add<T>(string name, Transform parent) where T : Component
	{
		var gameObject = new GameObject(name);
		if (parent == null)
		{
			gameObject.SetActive(false);
			roots.Add(gameObject);
		}
		gameObject.transform.parent = parent;
		T component = gameObject.GetComponent<T>();
		if (component == null)
			component = gameObject.AddComponent<T>();
		return EngineLoop.FillPlaceholders(component);
	}
}
