/*
 * Builds each scene's object tree in code and wires the public fields, buttons and touch areas
 * that the game's behaviours read. Register ties each scene name to Build with one builder. Build
 * clears the two root lists, runs the builder, hands every component under every root to
 * EngineLoop.FillPlaceholders, then activates only the roots still in roots. Add makes each
 * parentless object inactive and records it in both lists, so nothing under it wakes while it is
 * being wired. Windows and showcases are taken out of roots, so they stay asleep even though their
 * fields are filled.
 */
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
	/// <summary>
	/// Roots to activate when the build ends; windows and showcases are removed from it, so they
	/// stay inactive until game code shows them.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// Every root made during the current build, whether or not it was removed from roots. Build
	/// fills placeholders through all of them, so a sleeping window already has its fields set when
	/// it is first shown.
	/// </summary>
	static readonly List<GameObject> allRoots = new List<GameObject>();

	public static void Register()
	{
		// The name "Loader" matches Program.FirstScene, the scene run when no argument is given;
		// the menu and race scenes are registered under the names RaceLoader exposes.
		EngineLoop.RegisterScene("Loader", () => Build(BuildLoader));
		EngineLoop.RegisterScene(RaceLoader.MenuSceneName, () => Build(BuildMenu));
		EngineLoop.RegisterScene(RaceLoader.RaceSceneName, () => Build(BuildRace));
		// The two test scenes each get one root object and nothing wired by hand; the placeholder
		// pass in Build fills the rest.
		EngineLoop.RegisterScene("Test", () => Build(() => Add<Test>("Test", null)));
		EngineLoop.RegisterScene("AdWordsTest", () => Build(() => Add<AdWordsTest>("AdWordsTest", null)));
	}

	/// <summary>
	/// After the builder has wired what carries behaviour, every field still unset gets its
	/// placeholder, then the scene wakes up.
	/// </summary>
	static void Build(Action builder)
	{
		// Both lists are cleared first, so a scene built again neither fills nor wakes objects
		// left from the previous build.
		roots.Clear();
		allRoots.Clear();
		builder();
		// This pass runs after the builder and also covers inactive children (the true argument),
		// so hidden notices, groups and windows are filled too.
		foreach (GameObject root in allRoots)
		{
			foreach (Component component in root.GetComponentsInChildren<Component>(true))
				EngineLoop.FillPlaceholders(component);
		}
		// Activation comes last: Unity calls Awake when an object first becomes active, so each
		// root's components wake here together, after all wiring. Children that the builder set
		// inactive stay asleep.
		foreach (GameObject root in roots)
			root.SetActive(true);
	}

	/// <summary>
	/// The loading screen: its message, its bar and the privacy policy dialog.
	/// </summary>
	static void BuildLoader()
	{
		// The bar is a child of the Loader root, so it wakes together with it.
		Loader loader = Add<Loader>("Loader", null);
		loader.bar = Add<ProgressBar>("bar", loader.transform);
	}

	/// <summary>
	/// The menu: MenuControl with its panes and windows, the top bar, the showcases and the menu's
	/// audio. Each pane's buttons call its actions, as the scene's buttons would.
	/// </summary>
	static void BuildMenu()
	{
		// FillPlaceholders returns the component it filled, which lets the chain reach musicSource
		// now, before Build's own pass, so isMusic can be set on it.
		EngineLoop.FillPlaceholders(Add<MenuAudio>("MenuAudio", null)).musicSource.isMusic = true;
		Add<MenuSprites>("MenuSprites", null);
		Add<MenuTutorialItems>("MenuTutorialItems", null);
		// The promotion's two reward texts are set further down, under the main pane's social
		// promotion window.
		SocialPromotion promotion = Add<SocialPromotion>("SocialPromotion", null);
		MenuControl menu = Add<MenuControl>("MenuControl", null);

		InfoBar infoBar = Add<InfoBar>("InfoBar", null);
		// The last argument is each button's actionName: escape for back, shop for cash, and empty
		// for fuel.
		infoBar.backButton = Button(infoBar.transform, "back", infoBar, "BackAction", "escape");
		Button(infoBar.transform, "cash", infoBar, "ShopAction", "shop");
		Button(infoBar.transform, "fuel", infoBar, "FuelAction", "");

		menu.mainShowcase = Showcase("mainShowcase");
		menu.specialShowcase = Showcase("specialShowcase");

		Transform panes = Add<Transform>("Panes", null);
		menu.mainPane = Pane<MainPane>(panes, PaneType.Main, "MainPane");
		// The main pane is the only pane whose hasBackOnTopBar is set in this builder.
		menu.mainPane.hasBackOnTopBar = false;
		SocialPromotionWindow social = menu.mainPane.socialPromotionWindow = Add<SocialPromotionWindow>("SocialPromotionWindow", menu.mainPane.transform);
		// The window starts hidden, with its lock collider off. buttonOff and buttonOn both call
		// ToggleSocialPromoWindowAction on the main pane, and buttonOn starts hidden.
		social.gameObject.SetActive(false);
		social.lockCol = Add<BoxCollider>("lockCol", social.transform);
		social.lockCol.enabled = false;
		social.buttonOff = Button(social.transform, "socialpromo", menu.mainPane, "ToggleSocialPromoWindowAction", "").gameObject;
		social.buttonOn = Button(social.transform, "socialpromoclose", menu.mainPane, "ToggleSocialPromoWindowAction", "").gameObject;
		social.buttonOn.SetActive(false);
		promotion.followReward = Text("followReward", social.transform, "Follow us: a full tank");
		promotion.tweetReward = Text("tweetReward", social.transform, "Tweet: a full tank");
		// Each entry is name:method or name:method:actionName. "dealer:DealerAction:dealer" makes
		// a button named dealer that calls DealerAction on the main pane with actionName dealer,
		// while "play:PlayAction" gets an empty actionName.
		Buttons(menu.mainPane, "play:PlayAction", "dealer:DealerAction:dealer", "upgrades:UpgradesAction:upgrades",
			"garage:GarageAction:garage", "customize:CustomizeAction:customize", "daily:DailyAction:daily",
			"profile:ProfileAction:profile", "options:OptionsAction:options", "leaderboards:LeaderboardsAction:leaderboards",
			"achievements:AchievementsAction:achievements", "social:SocialRewardsAction:social");
		menu.mainPane.customizeMark = Text("customizeMark", menu.mainPane.transform, "!");
		menu.mainPane.upgradesMark = Text("upgradesMark", menu.mainPane.transform, "!");
		menu.mainPane.dealerMark = Text("dealerMark", menu.mainPane.transform, "!");
		menu.mainPane.dailyMark = Text("dailyMark", menu.mainPane.transform, "!");
		// The countdown display sits on a button's own object, so tapping starterPackCountdown
		// calls ShowCurrentStarterPack on the main pane.
		menu.mainPane.starterPackCountdown = Button(menu.mainPane.transform, "starterPackCountdown", menu.mainPane, "ShowCurrentStarterPack", "").gameObject.AddComponent<StarterPackCountdownDisplay>();

		menu.mapPane = Pane<MapPane>(panes, PaneType.Map, "MapPane");
		RaceInfoBar raceInfo = menu.mapPane.raceInfoBar = Add<RaceInfoBar>("raceInfoBar", menu.mapPane.transform);
		// The assignment yields the unlockedGroup GameObject. Its transform parents the race
		// texts, the race button and the rank buttons, while the boss picture goes under
		// lockedGroup.
		Transform unlocked = (raceInfo.unlockedGroup = Add<Transform>("unlockedGroup", raceInfo.transform).gameObject).transform;
		raceInfo.lockedGroup = Add<Transform>("lockedGroup", raceInfo.transform).gameObject;
		raceInfo.bossPic = Add<SpriteRenderer>("bossPic", raceInfo.lockedGroup.transform);
		raceInfo.nameDisplay = Add<TextMesh>("nameDisplay", unlocked);
		raceInfo.descriptionDisplay = Add<TextMesh>("descriptionDisplay", unlocked);
		raceInfo.rewardDisplay = Add<TextMesh>("rewardDisplay", unlocked);
		raceInfo.fuelDisplay = Add<TextMesh>("fuelDisplay", unlocked);
		Button(unlocked, "race", menu.mapPane, "RaceAction", "");
		// One ZoneRankButton is made for each Rank value, named by the lower-cased value. Its
		// control is the button itself, so ChooseAction is called on the button, which carries its
		// rank and the map pane.
		foreach (ZoneRaceData.Rank rank in Enum.GetValues(typeof(ZoneRaceData.Rank)))
		{
			ZoneRankButton rankButton = Button<ZoneRankButton>(unlocked, rank.ToString().ToLowerInvariant(), null, "ChooseAction", "");
			rankButton.control = rankButton;
			rankButton.rank = rank;
			rankButton.mapPane = menu.mapPane;
		}
		// The early fill creates mapPane.list, so its back link to the map pane can be set now.
		// Two tiers follow, named Tier1 and Tier2.
		EngineLoop.FillPlaceholders(menu.mapPane).list.mapPane = menu.mapPane;
		menu.mapPane.tiers = new MapTier[2];
		for (int i = 0; i < menu.mapPane.tiers.Length; i++)
			menu.mapPane.tiers[i] = Add<MapTier>("Tier" + (i + 1), menu.mapPane.transform);

		MechanicPane mechanic = menu.mechanicPane = Pane<MechanicPane>(panes, PaneType.Mechanic, "MechanicPane");
		mechanic.mainGroup = Add<Transform>("mainGroup", mechanic.transform).gameObject;
		mechanic.mechActiveGroup = Add<Transform>("mechActiveGroup", mechanic.mainGroup.transform).gameObject;
		mechanic.racesLeftDisplay = Add<TextMesh>("racesLeftDisplay", mechanic.mechActiveGroup.transform);
		mechanic.mechInactiveGroup = Add<Transform>("mechInactiveGroup", mechanic.mainGroup.transform).gameObject;
		// Three helper buttons, mechanic1 to mechanic3, call MechanicHelp1Action to
		// MechanicHelp3Action. Each carries a raceCountDisplay label keyed mechanic_race_count.
		mechanic.buttons = new MechanicButton[3];
		for (int i = 0; i < mechanic.buttons.Length; i++)
		{
			mechanic.buttons[i] = Button<MechanicButton>(mechanic.mechInactiveGroup.transform, "mechanic" + (i + 1), mechanic, "MechanicHelp" + (i + 1) + "Action", "");
			mechanic.buttons[i].raceCountDisplay = Add<StringLabel>("raceCountDisplay", mechanic.buttons[i].transform);
			mechanic.buttons[i].raceCountDisplay.stringId = "mechanic_race_count";
		}
		mechanic.fuelGroup = Add<Transform>("fuelGroup", mechanic.transform).gameObject;
		// Each price or cost text is made a child of the button it belongs to.
		mechanic.fullRefillButton = Button<DisableableMenuButton>(mechanic.fuelGroup.transform, "refill", mechanic, "FullRefillAction", "");
		mechanic.refillCostDisplay = Add<TextMesh>("refillCostDisplay", mechanic.fullRefillButton.transform);
		mechanic.upgradeTankButton = Button(mechanic.fuelGroup.transform, "tank", mechanic, "UpgradeTankAction", "").gameObject;
		mechanic.tankUpgradePriceDisplay = Add<TextMesh>("tankUpgradePriceDisplay", mechanic.upgradeTankButton.transform);
		mechanic.unlimitedTankButton = Button<DisableableMenuButton>(mechanic.fuelGroup.transform, "unlimited", mechanic, "UnlimitedTankAction", "");
		mechanic.unlimitedFuelPriceDisplay = Add<TextMesh>("unlimitedFuelPriceDisplay", mechanic.unlimitedTankButton.transform);
		mechanic.freeFuelButton = Button(mechanic.fuelGroup.transform, "freefuel", mechanic, "FreeFuelAction", "").gameObject;
		mechanic.freeFuelGroup = Add<Transform>("freeFuelGroup", mechanic.transform).gameObject;
		// The free-fuel group starts hidden, so its watch, follow and tweet buttons show only once
		// the group is activated. Each string is split at the colon into the button name and the
		// method.
		mechanic.freeFuelGroup.SetActive(false);
		foreach (string button in new[] { "watch:WatchAction", "follow:FollowOnTwitter", "tweet:Tweet" })
			Button(mechanic.freeFuelGroup.transform, button.Split(':')[0], mechanic, button.Split(':')[1], "");

		CustomizeCarPane customize = Pane<CustomizeCarPane>(panes, PaneType.Customize, "CustomizePane");
		Buttons(customize, "paint:PaintDecalsAction", "plate:ChoosePlateAction", "next:NextAction");
		customize.decalsBar = Add<Transform>("decalsBar", customize.transform).gameObject;
		customize.paintAndDecalsWindow = Add<CustomizeDecalsWindow>("paintAndDecalsWindow", customize.decalsBar.transform);
		// The decal list's item prefab is loaded from Resources under the name decal.
		CompactList decals = customize.paintAndDecalsWindow.decalList = Add<CompactList>("decalList", customize.paintAndDecalsWindow.transform);
		decals.itemPrefab = Resources.Load<GameObject>("decal");
		Buttons(customize.paintAndDecalsWindow, "apply:ApplyAction");
		// Filling the decals window early creates paintPicker, so a touch area can be placed under
		// it. The colors area gets the picker's scrollList as the roller it turns.
		ColorPicker picker = EngineLoop.FillPlaceholders(customize.paintAndDecalsWindow).paintPicker;
		TouchArea<MenuRollerControl>("colors", picker.transform).roller = picker.scrollList;

		ShopPane shop = Pane<ShopPane>(panes, PaneType.Shop, "ShopPane");
		// The shop has three windows: the main one with its buttons, and a cash window and a
		// premium window that each hold one ShopPage.
		shop.mainWindow = Add<Transform>("mainWindow", shop.transform).gameObject;
		Button(shop.mainWindow.transform, "cashpacks", shop, "ShowCashAction", "");
		Button(shop.mainWindow.transform, "premiumpacks", shop, "ShowPremiumAction", "");
		shop.freeGoldButton = Button(shop.mainWindow.transform, "freegold", shop, "FreeGoldAction", "").gameObject;
		shop.unlimitedFuelButton = Button(shop.mainWindow.transform, "unlimitedfuel", shop, "UnlimitedFuelAction", "").gameObject;
		shop.unlimitedFuelPriceDisplay = Add<TextMesh>("unlimitedFuelPriceDisplay", shop.unlimitedFuelButton.transform);
		shop.cashWindow = Add<Transform>("cashWindow", shop.transform).gameObject;
		shop.cashPage = Add<ShopPage>("cashPage", shop.cashWindow.transform);
		shop.premiumWindow = Add<Transform>("premiumWindow", shop.transform).gameObject;
		shop.premiumPage = Add<ShopPage>("premiumPage", shop.premiumWindow.transform);

		menu.dailyPane = Pane<DailyPane>(panes, PaneType.Daily, "DailyPane");
		menu.dailyPane.raceButtonGroup = Add<Transform>("raceButtonGroup", menu.dailyPane.transform);
		menu.dailyPane.raceButton = Button<RaceButton>(menu.dailyPane.raceButtonGroup, "racedaily", menu.dailyPane, "RaceAction", "");

		ProfilePane profile = Pane<ProfilePane>(panes, PaneType.Profile, "ProfilePane");
		Buttons(profile, "name:NameAction");
		// One ProfileTierItem is made for each entry of ProfileData.tierBestTimes, counting from
		// tier1. With two entries they are tier1 and tier2.
		for (int i = 1; i <= ProfileData.tierBestTimes.Length; i++)
			profile.tierItems.Add(Add<ProfileTierItem>("tier" + i, profile.transform));

		menu.optionsPane = Pane<OptionsPane>(panes, PaneType.Options, "OptionsPane");
		Buttons(menu.optionsPane, "music:MusicAction", "sound:SoundAction", "getfreefuel:GetFreeFuelAction",
			"notifications:NotificationAction", "credits:CreditsAction", "restore:RestoreAction");
		menu.optionsPane.languageButton = Button(menu.optionsPane.transform, "language", menu.optionsPane, "LanguageAction", "").gameObject;

		menu.dealerPane = Pane<DealerPane>(panes, PaneType.CarShop, "DealerPane");
		Add<TextMesh>("title", menu.dealerPane.transform).text = "Car dealer";
		menu.bossCarPane = Pane<BossCarPane>(panes, PaneType.BossCar, "BossCarPane");
		Buttons(menu.bossCarPane, "buy:PurchaseAction", "close:CloseAction");
		menu.bossCarPane.tierDisplay = Add<StringLabel>("tierDisplay", menu.bossCarPane.transform);
		menu.bossCarPane.tierDisplay.stringId = "dealer_tier";

		ResultsPane results = Pane<ResultsPane>(panes, PaneType.Results, "ResultsPane");
		Buttons(results, "skip:SkipAction", "next:NextAction");
		ResultsButtonGroup group = results.buttons = Add<ResultsButtonGroup>("buttons", results.transform);
		group.restartButton = Button(group.transform, "restart", results, "RestartAction", "").gameObject;
		group.shareButton = Button(group.transform, "share", results, "ShareAction", "").gameObject;
		group.middleGroup = Add<Transform>("middleGroup", group.transform).gameObject;
		group.middleButton = Button(group.middleGroup.transform, "middleButton", results, "", "");
		// The inner call fills the results pane so carAnim exists, and the outer call fills
		// carAnim so that playerBox and opponentBox exist before each gets an Animation.
		ResultsCarAnim carAnim = EngineLoop.FillPlaceholders(EngineLoop.FillPlaceholders(results).carAnim);
		carAnim.playerBox.AddComponent<Animation>();
		carAnim.opponentBox.AddComponent<Animation>();
		carAnim.playerWonVariants = new[] { CarsVariant("won") };
		carAnim.opponentWonVariants = new[] { CarsVariant("lost") };

		// The dealer pane's buttons and marks are added here, on the pane made above, after the
		// results pane.
		DealerPane dealer = menu.dealerPane;
		dealer.buyButton = Button(dealer.transform, "buy", dealer, "BuyAction", "").gameObject;
		dealer.ownedMark = Text("ownedMark", dealer.transform, "Owned");
		dealer.lockedMark = Text("lockedMark", dealer.transform, "Locked: beat the tier below");
		dealer.specialPromoGroup = Text("specialPromoGroup", dealer.transform, "Special offer");
		dealer.specialPromoCarDisplay = Add<TextMesh>("specialPromoCarDisplay", dealer.specialPromoGroup.transform);
		Button(dealer.specialPromoGroup.transform, "bosscar", dealer, "SpecialPromoAction", "");
		// The upgrades, garage and social rewards panes are reached only through menu.panes below,
		// not through MenuControl fields.
		UpgradesPane upgrades = Pane<UpgradesPane>(panes, PaneType.Upgrades, "UpgradesPane");
		GaragePane garage = Pane<GaragePane>(panes, PaneType.Garage, "GaragePane");
		SocialRewardsPane socialRewards = Pane<SocialRewardsPane>(panes, PaneType.SocialRewards, "SocialRewardsPane");
		Buttons(socialRewards, "follow:FollowAction", "tweet:TweetAction");
		socialRewards.followReward = Text("followReward", socialRewards.transform, "Follow us: a full tank");
		socialRewards.tweetReward = Text("tweetReward", socialRewards.transform, "Tweet: a full tank");
		menu.mainPane.notifIcon = Text("notifIcon", menu.mainPane.transform, "New social rewards");

		// menu.panes lists all fourteen panes built above, each tagged with its PaneType by Pane.
		menu.panes = new Pane[] { menu.mainPane, menu.mapPane, menu.mechanicPane, customize, shop, menu.dailyPane, profile,
			menu.optionsPane, menu.dealerPane, menu.bossCarPane, results, upgrades, garage, socialRewards };

		// The popup windows are parentless roots. The loop at the end of this method takes them
		// out of roots.
		menu.starterPackWindow = Add<StarterPackWindow>("StarterPackWindow", null);
		Buttons(menu.starterPackWindow, "buypack:BuyAction", "closepack:HideAction");
		menu.starterPackWindow.unlimitedFuelPack = Text("unlimitedFuelPack", menu.starterPackWindow.transform, "Unlimited fuel");
		menu.notifPromptWindow = Add<NotificationPromptWindow>("NotificationPromptWindow", null);
		Buttons(menu.notifPromptWindow, "yes:YesAction", "no:NoAction");
		menu.creditsWindow = Add<CreditsWindow>("CreditsWindow", null);
		Buttons(menu.creditsWindow, "close:CloseAction");
		RaterWindow rater = menu.raterWindow = Add<RaterWindow>("RaterWindow", null);
		rater.mainGroup = Add<Transform>("mainGroup", rater.transform).gameObject;
		Add<TextMesh>("question", rater.mainGroup.transform).text = "Do you like the game?";
		// The rater's three answers sit under mainGroup, and the thanks button sits under
		// thanksGroup.
		Buttons(rater.mainGroup.transform, rater, "notnow:NoAction", "low:LowAction", "high:HighAction");
		rater.thanksGroup = Add<Transform>("thanksGroup", rater.transform).gameObject;
		Button(rater.thanksGroup.transform, "thanks", rater, "ThanksAction", "");
		// Two ranking windows are made; the second's button is named rankingmp.
		menu.rankingWindow = Ranking("RankingWindow", "ranking");
		menu.rankingWindowMultiplayer = Ranking("RankingWindowMultiplayer", "rankingmp");
		// Each window's background covers the screen and takes the touches meant for what is behind, as a popup's does.
		foreach (Window window in new Window[] { menu.starterPackWindow, menu.notifPromptWindow, menu.creditsWindow,
			rater, menu.rankingWindow, menu.rankingWindowMultiplayer })
		{
			// Removing a window from roots leaves it in allRoots, so Build still fills its fields
			// but never activates it.
			Add<BoxCollider>("background", window.transform);
			roots.Remove(window.gameObject);
		}
	}

	/// <summary>
	/// An object that shows a fixed text, as a mark or a group's title.
	/// </summary>
	static GameObject Text(string name, Transform parent, string text)
	{
		// The GameObject is returned because the mark fields hold objects, not text meshes.
		TextMesh mesh = Add<TextMesh>(name, parent);
		mesh.text = text;
		return mesh.gameObject;
	}

	/// <summary>
	/// A ranking window's five rows, the best place on top, one below the other.
	/// </summary>
	static RankingWindow Ranking(string name, string button)
	{
		// The window is filled at once so that itemParent exists to hold the rows. Rows are spaced
		// 40 units apart: row1 sits at y 0, row2 at -40 and row5 at -160.
		RankingWindow window = EngineLoop.FillPlaceholders(Add<RankingWindow>(name, null));
		Buttons(window, button + ":ButtonAction");
		window.items = new RankingWindowItem[5];
		for (int i = 0; i < window.items.Length; i++)
		{
			window.items[i] = Add<RankingWindowItem>("row" + (i + 1), window.itemParent);
			window.items[i].transform.localPosition = new Vector3(0f, -40f * i, 0f);
		}
		return window;
	}

	/// <summary>
	/// A car showcase sleeps until a pane shows it; each of its camera pivots holds a camera, the second
	/// one off until a pane sets it up, and a touch area spins it.
	/// </summary>
	static CarShowcase Showcase(string name)
	{
		// The showcase is filled at once so both camera pivots exist to take a camera each. The
		// spin area is given the showcase to turn.
		CarShowcase showcase = EngineLoop.FillPlaceholders(Add<CarShowcase>(name, null));
		Add<Camera>("camera", showcase.cameraPivot);
		Add<Camera>("camera", showcase.cameraPivot2);
		showcase.cameraPivot2.gameObject.SetActive(false);
		TouchArea<CarShowcaseDragger>("spin", showcase.transform).carShowcase = showcase;
		roots.Remove(showcase.gameObject);
		return showcase;
	}

	/// <summary>
	/// The race: RaceControl and its HUD, whose throttle is held, and whose shift, nitro and pause
	/// buttons call RaceUI's actions. RaceControl brings the cars.
	/// </summary>
	static void BuildRace()
	{
		RaceControl control = Add<RaceControl>("RaceControl", null);
		RaceUI ui = Add<RaceUI>("RaceUI", null);
		// RaceControl and RaceUI each hold a reference to the other.
		control.ui = ui;
		ui.control = control;
		ui.input = Add<MTouchSCamController>("input", ui.transform);
		// The throttle is a RaceUIBoolButton touch area with no method name, unlike the buttons
		// made by RaceButton.
		ui.throttle = TouchArea<RaceUIBoolButton>("throttle", ui.transform);
		ui.gearUp = RaceButton<ShiftButton>(ui, "shift", "GearUpAction");
		ui.nitroButton = RaceButton<NitroButton>(ui, "nitro", "NitroAction");
		ui.pauseButton = RaceButton<RaceUIButton>(ui, "pause", "PauseAction").gameObject;
		ui.skipIntroCollider = RaceButton<RaceUIButton>(ui, "skipintro", "SkipIntroAction").gameObject;
		ui.pauseWindow = Add<RacePauseWindow>("pauseWindow", ui.transform);
		// Resume, restart and quit are made under the UI and then moved under pauseWindow, so
		// hiding the window hides them. The restart button's method is named Restart, without the
		// Action suffix.
		RaceButton<RaceUIButton>(ui, "resume", "ResumeAction").transform.parent = ui.pauseWindow.transform;
		(ui.pauseWindow.restartButton = RaceButton<RaceUIButton>(ui, "restart", "Restart").gameObject).transform.parent = ui.pauseWindow.transform;
		RaceButton<RaceUIButton>(ui, "quit", "QuitAction").transform.parent = ui.pauseWindow.transform;
		ui.pauseWindow.gameObject.SetActive(false);
		TutorialNotices(Add<RaceTutorialElements>("tutorial", ui.transform), ui);

		// Filling the UI now creates finishDisplay, fadeOverlay and overlay, so they can get their
		// control link and renderers before Build's pass.
		EngineLoop.FillPlaceholders(ui);
		ui.finishDisplay.control = control;
		ui.fadeOverlay.AddComponent<MeshRenderer>();
		ui.overlay.AddComponent<MeshRenderer>();
		// Each set holds seven sprites, loaded as the name followed by 0 to 6, for example glow0
		// to glow6.
		ui.gearUp.glowSprites = Art<Sprite>("glow", 7);
		ui.gearUp.pressedSprites = Art<Sprite>("pressed", 7);
		ui.gearUp.releasedSprites = Art<Sprite>("released", 7);
	}

	/// <summary>
	/// The race tutorial's notices, hidden until RaceUI shows one. Those that stop the time are
	/// answered by a tap: shift, nitro, tooFastTap, or the popup's retry.
	/// </summary>
	static void TutorialNotices(RaceTutorialElements tutorial, RaceUI ui)
	{
		tutorial.rev = Notice(tutorial, "rev", "Hold the throttle: the countdown starts when the revs are in the green");
		tutorial.shift = Notice(tutorial, "shift", "Shift now! Tap shift");
		tutorial.perfectEssential = Notice(tutorial, "perfectEssential", "A perfect start is essential: launch in the green");
		tutorial.keepGreen = Notice(tutorial, "keepGreen", "Keep the revs in the green for the start");
		tutorial.tooFast = Notice(tutorial, "tooFast", "Too early! Shift when the needle is in the green");
		tutorial.shortTooFast = Notice(tutorial, "shortTooFast", "Too early");
		tutorial.shortTooLate = Notice(tutorial, "shortTooLate", "Too late");
		tutorial.gearShiftReminder = Notice(tutorial, "gearShiftReminder", "Shift gear!");
		tutorial.nitro = Notice(tutorial, "nitro", "Fire the nitro! Tap nitro");
		// tooFastTap is a tappable button rather than a plain notice. It calls
		// TutorialEarlyNoticeHide on the UI and is moved under the tutorial object.
		tutorial.tooFastTap = RaceButton<RaceUIButton>(ui, "tooFastTap", "TutorialEarlyNoticeHide").gameObject;
		// This text replaces the one TouchArea gave and keeps the bracketed name first, so the
		// button can still be tapped by that name.
		tutorial.tooFastTap.GetComponent<TextMesh>().text = "[tooFastTap] Too early! Shift in the green. Tap to go on";
		tutorial.tooFastTap.transform.parent = tutorial.transform;
		tutorial.tooFastTap.SetActive(false);
		// With a null text the popup gets no TextMesh. Its message comes from the StringLabel, and
		// its retry Button has the UI as control.
		tutorial.tutorialRestartPopup = Notice(tutorial, "tutorialRestartPopup", null);
		tutorial.tutorialPopupText = Add<StringLabel>("tutorialPopupText", tutorial.tutorialRestartPopup.transform);
		tutorial.tutorialPopupButton = TouchArea<Button>("retry", tutorial.tutorialRestartPopup.transform);
		tutorial.tutorialPopupButton.control = ui;
	}

	static GameObject Notice(RaceTutorialElements tutorial, string name, string text)
	{
		GameObject notice = Add<Transform>(name, tutorial.transform).gameObject;
		// A null text leaves the notice with only its Transform and no TextMesh.
		if (text != null)
			notice.AddComponent<TextMesh>().text = text;
		// The notice is inactive from the start, so it stays hidden after its root wakes until
		// code activates it.
		notice.SetActive(false);
		return notice;
	}

	/// <summary>
	/// A scene's list of blank pictures.
	/// </summary>
	static T[] Art<T>(string name, int count) where T : UnityEngine.Object
	{
		// The method loads the name plus each index from 0 to count-1. With glow and 3 that is
		// glow0, glow1 and glow2.
		var art = new T[count];
		for (int i = 0; i < count; i++)
			art[i] = Resources.Load<T>(name + i);
		return art;
	}

	static T RaceButton<T>(RaceUI ui, string name, string method) where T : MultiTouchButton
	{
		// Unlike menu buttons, race buttons get no actionName.
		T button = TouchArea<T>(name, ui.transform);
		button.control = ui;
		button.methodToCall = method;
		return button;
	}

	/// <summary>
	/// One way the results animate the two cars, its clips blank.
	/// </summary>
	static ResultsCarAnim.ResultsCarsVariant CarsVariant(string name)
	{
		var variant = new ResultsCarAnim.ResultsCarsVariant();
		// Clips load by the name plus a suffix. For won, that is wonPlayer, wonOpponent,
		// wonPlayerBox and wonOpponentBox.
		variant.playerAnim = Resources.Load<AnimationClip>(name + "Player");
		variant.opponentAnim = Resources.Load<AnimationClip>(name + "Opponent");
		variant.playerBoxAnim = Resources.Load<AnimationClip>(name + "PlayerBox");
		variant.opponentBoxAnim = Resources.Load<AnimationClip>(name + "OpponentBox");
		return variant;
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
		// The buttons go directly under the control's own transform.
		Buttons(control.transform, control, buttons);
	}

	static void Buttons(Transform parent, MonoBehaviour control, params string[] buttons)
	{
		foreach (string button in buttons)
		{
			// Each entry must contain at least one colon, since parts[1] is the method. A third
			// part, if present, becomes the actionName.
			string[] parts = button.Split(':');
			Button(parent, parts[0], control, parts[1], parts.Length > 2 ? parts[2] : string.Empty);
		}
	}

	static MenuButton Button(Transform parent, string name, MonoBehaviour control, string method, string actionName)
	{
		return Button<MenuButton>(parent, name, control, method, actionName);
	}

	static T Button<T>(Transform parent, string name, MonoBehaviour control, string method, string actionName) where T : MenuButton
	{
		// Each button is a touch area, so it carries its bracketed name as text.
		T button = TouchArea<T>(name, parent);
		button.control = control;
		button.methodToCall = method;
		button.actionName = actionName;
		return button;
	}

	/// <summary>
	/// A new object that takes taps, shown on screen as [name] so that it can be named.
	/// </summary>
	static T TouchArea<T>(string name, Transform parent) where T : Component
	{
		T touchable = Add<T>(name, parent);
		// The text is the name in brackets: a button named shift shows as [shift].
		touchable.gameObject.AddComponent<TextMesh>().text = "[" + name + "]";
		return touchable;
	}

	/// <summary>
	/// A new object carrying T under parent (a scene root, asleep, when parent is null).
	/// </summary>
	public static T Add<T>(string name, Transform parent) where T : Component
	{
		var gameObject = new GameObject(name);
		// A parentless object is made inactive before anything is added, so its components do not
		// wake on AddComponent. Children of an inactive root are inactive in the hierarchy and
		// wait too.
		if (parent == null)
		{
			gameObject.SetActive(false);
			roots.Add(gameObject);
			allRoots.Add(gameObject);
		}
		// For a root, the parent is null, which leaves the object at the scene's top level.
		gameObject.transform.parent = parent;
		// GetComponent is tried first because every GameObject already has a Transform.
		// Add<Transform> therefore returns that Transform instead of adding a second one.
		T component = gameObject.GetComponent<T>();
		if (component == null)
			component = gameObject.AddComponent<T>();
		return component;
	}
}
