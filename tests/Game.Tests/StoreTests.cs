/*
 * Drives the shop and offers through typed runs, with one in-process run where the store pays:
 * pack listings, credited and uncredited purchases, the starter pack's countdown and leave prompt,
 * the boss car offer, and gold spent on a mechanic and fuel.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StoreTests : EngineTest
{
	/// <summary>A race lost from the map: the throttle held, no shift.</summary>
	internal const string LostRace = "tap race\nwait 3\nhold throttle 3\nwait 40\n";

	/// <summary>
	/// Splits at each InfoBar line, dropping it; piece 0 is whatever came before the first screen.
	/// </summary>
	static string[] Screens(string shown)
	{
		return Regex.Split(shown, "(?m)^InfoBar\n");
	}

	[Fact]
	public void TheShopListsPacksWithPricesAndAnUnpaidPurchaseCreditsNothing()
	{
		Game.FinishTutorial();

		string[] screens = Screens(Game.Run(Application.persistentDataPath, Game.ToMainMenu
			+ "tap cash\nwait 1\ntap premiumpacks\nwait 1\nscreen\ntap premium_1\nwait 1\nscreen\n"));

		Assert.Contains("premium_1\n          display: Handful of gold  50  0.99 USD\n", screens[1]);
		Assert.Contains("premium_3\n          display: Vault of gold  300 +60  4.99 USD\n", screens[1]);
		// Gold stays at 10, since no payment came.
		Assert.Contains("premiumDisplay: 10\n", screens[2]);
		Assert.Contains("premiumPage", screens[2]);
		Assert.DoesNotContain("Exception", string.Concat(screens));
	}

	/// <summary>
	/// In-process, since only a test makes the store pay, on the menu that the loader brings up after
	/// starting the store: the starter pack and a shop pack are each credited once.
	/// </summary>
	[Fact]
	public void APaidPurchaseIsCreditedOnce()
	{
		Game.FinishTutorial();
		Global.LateInit();
		MenuControl.InputSuppressedByLoader = false;
		var output = new StringWriter();
		// Paying is switched off again in finally, so a failing run does not leave it on for later
		// tests.
		Unibill.Unibiller.PayForTests(true);
		try
		{
			Program.Run(RaceLoader.MenuSceneName, new StringReader("wait 1\ntap buypack\nwait 1\nscreen\n"
				+ "tap cash\nwait 1\ntap premiumpacks\nwait 1\ntap premium_1\nwait 1\nscreen\n"), output);
		}
		finally
		{
			Unibill.Unibiller.PayForTests(false);
		}
		string[] screens = Screens(output.ToString());

		// The starter pack takes cash to 55,000 and gold from 10 to 110 with unlimited fuel;
		// premium_1 then adds 50, giving 160.
		Assert.Contains("cashDisplay: 55,000\n  premiumDisplay: 110\n  fuelDisplay: ∞\n", screens[1]);
		Assert.DoesNotContain("StarterPackWindow", screens[1]);
		Assert.Contains("cashDisplay: 55,000\n  premiumDisplay: 160\n", screens[2]);
	}

	[Fact]
	public void TheStarterPackCountdownOnTheMainMenuOpensTheOffer()
	{
		string shown = Game.Run(Game.NewSaveFolder(), Game.ToMainMenu + "tap starterPackCountdown\nwait 1\nscreen\n");

		Assert.Contains("StarterPackWindow\n  buypack: [buypack]\n", shown);
	}

	[Fact]
	public void ClosingTheStarterPackAfterItsTimeAsksFirst()
	{
		string folder = Game.NewSaveFolder();
		string first = Game.Run(folder, "wait 1\ntap accept\nwait 8\nscreen\ntap buypack\nwait 1\nscreen\ntap closepack\nwait 1\n");
		string prefs = Path.Combine(folder, "PlayerPrefs.json");
		// The saved pack start is pushed back to 1000 so the next run finds the offer's time over,
		// and closing it asks first.
		File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), "packStart=\\d+", "packStart=1000"));
		string[] screens = Screens(Game.Run(folder, "wait 8\ntap popup_ok\nwait 1\ntap closepack\nwait 1\nscreen\ntap popup_yes\nwait 1\nscreen\n"));

		Assert.Contains("StarterPackWindow\n  buypack: [buypack]\n  closepack: [closepack]\n", first);
		Assert.Contains("  currencyGroup1.display: 50,000\n", first);
		Assert.Contains("  unlimitedFuelPack: Unlimited fuel\n", first);
		Assert.Contains("  priceDisplay: 4.99 USD\n", first);
		// Just after the offer opens, its countdown reads 23 or 24 hours.
		Assert.Matches("  countdown\n    timeDisplay: 2[34]:\\d\\d:\\d\\d\n", first);
		// The second screen follows an unpaid buypack tap, so gold is still 10.
		Assert.Contains("premiumDisplay: 10\n", Screens(first)[2]);
		Assert.Contains("body: This offer won't come back. Are you sure you want to leave?", screens[1]);
		Assert.DoesNotContain("StarterPackWindow", screens[2]);
	}

	[Fact]
	public void TheBossCarIsOfferedOnceItsBossIsBeatenAndLeavingAsksFirstThenLandsOnTheMap()
	{
		Game.FinishTutorial();
		BossRaceGroup boss = RaceManager.Instance.GetTierData(1).bossRaceGroup;
		// Wins each boss race until none is left, so the run starts with the boss beaten.
		while (boss.CanRace())
			Game.Complete(boss.GetCurrentRace(), true);
		SaveManager.Instance.ForceSave();

		// This run types its own start, with two popup_ok taps, instead of Game.ToMainMenu.
		string[] screens = Screens(Game.Run(Application.persistentDataPath, "wait 1\ntap accept\nwait 8\ntap play\nwait 2\n"
			+ "wait 6\ntap popup_ok\nwait 1\ntap popup_ok\nwait 1\n" + LostRace
			+ "tap popup_sure\nwait 2\ntap buy\nwait 1\nscreen\ntap close\nwait 1\nscreen\ntap popup_yes\nwait 2\nscreen\nback\nwait 2\nscreen\n"));

		Assert.Contains("  BossCarPane\n", screens[1]);
		Assert.Contains("tierDisplay\n      display: Tier 2\n", screens[1]);
		Assert.Contains("priceDisplay: 4.99 USD\n", screens[1]);
		Assert.Contains("body: This offer is shown only once. Are you sure you want to leave?", screens[2]);
		Assert.DoesNotContain("BossCarPane", screens[3]);
		Assert.Contains("\n  MapPane\n", screens[3]);
		Assert.Contains("\n  MainPane\n", screens[4]);
	}

	[Fact]
	public void AMechanicIsHiredForRacesWithGoldAndFuelIsBought()
	{
		Game.FinishTutorial();
		PlayerData.AddReward(new Reward(0, 5, 0));
		SaveManager.Instance.ForceSave();

		string[] screens = Screens(Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\n" + LostRace
			+ "tap popup_no_thanks\nwait 1\ntap middleButton\nwait 2\nscreen\ntap mechanic3\nwait 1\nscreen\ntap popup_no_thanks\nwait 1\n"
			+ "tap mechanic1\nwait 1\ntap popup_yes\nwait 1\nscreen\nback\nwait 1\ntap fuel\nwait 1\ntap refill\nwait 1\nscreen\n"));

		// The third mechanic costs 20 gold, more than the player has.
		Assert.Contains("mechanic3: [mechanic3]\n          raceCountDisplay\n            display: 30 races\n          costDisplay: 20\n", screens[1]);
		Assert.Contains("body: You don't have enough gold for the mechanic.", screens[2]);
		Assert.Contains("premiumDisplay: 10\n", screens[3]);
		Assert.Contains("racesLeftDisplay: 5\n", screens[3]);
		// The hire leaves gold at 10 with 5 races left, and the refill takes it to 0 with a full
		// tank.
		Assert.Contains("premiumDisplay: 0\n  fuelDisplay: 10/10\n", screens[4]);
	}
}
