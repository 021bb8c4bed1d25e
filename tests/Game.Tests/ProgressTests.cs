/*
 * Covers the starter pack offer, tutorial restrictions and steps, the free mechanic at the
 * tutorial's end, an achievement saved while offline, and the Twitter follow reward. Most tests
 * set progress through RaceManager or ProfileData, force a save, run a command script, then reload
 * with Reset and Init to read the saved state.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ProgressTests : EngineTest
{
	public ProgressTests()
	{
		Global.Init();
	}

	[Fact]
	public void AStarterPackIsAssignedAndLaterChanged()
	{
		// The first run accepts the policy and waits for the menu, showing the starter pack
		// assigned at that point.
		string first = Game.Run(Application.persistentDataPath, "wait 1\ntap accept\nwait 8\nscreen\n");
		EngineLoop.Reset();
		Global.Init();
		// Winning all tier-1 bosses and spending 1,000,000 on cars is what the second run's
		// changed pack follows.
		foreach (BossRaceData boss in RaceManager.Instance.GetTierData(1).bossRaceGroup.races)
			RaceManager.Instance.RaceCompleted(boss, true);
		ProfileData.AddCarCashSpent(1000000);
		SaveManager.Instance.ForceSave();
		string changed = Game.Run(Application.persistentDataPath, "wait 9\nscreen\ntap popup_ok\nwait 1\nscreen\n");

		Assert.Contains("unlimitedFuelPack: Unlimited fuel", first);
		Assert.Contains("priceDisplay: 4.99 USD", first);
		Assert.Contains("body: A new starter pack is waiting for you in the shop!", changed);
		Assert.Contains("  carNameDisplay: Viper X\n", changed);
		Assert.Contains("priceDisplay: 9.99 USD", changed);
	}

	[Fact]
	public void TheTutorialRestrictsTheMenuButtonsItNamesUntilItIsDone()
	{
		// On a new save the options tap is blocked while the tutorial is running, so MainPane
		// stays.
		string newPlayer = Game.Run(Game.NewSaveFolder(), Game.ToMainMenu + "tap options\nwait 1\nscreen\n");
		Assert.Contains("\n  MainPane\n", newPlayer);
		Assert.DoesNotContain("OptionsPane", newPlayer);

		TutorialManager tutorial = TutorialManager.Instance;
		RaceTier tier = RaceManager.Instance.GetTierData(1);
		Assert.True(tutorial.IsActionRestricted("dealer"));
		// An empty action name is not restricted.
		Assert.False(tutorial.IsActionRestricted(""));

		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Assert.Equal(TutorialStep.InitialOpponentRace, tutorial.Step);
		// A loss at this step moves the tutorial to its lost step. The wins that follow carry it
		// on to the boss race.
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), false);
		Assert.Equal(TutorialStep.InitialOpponentRaceLost, tutorial.Step);
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Game.Complete(tier.influenceRaceGroup.GetCurrentRace(), true);
		Game.Complete(tier.zoneRaceGroup.GetCurrentRace(), true);
		Assert.Equal(TutorialStep.BossRace, tutorial.Step);
		Assert.True(tutorial.IsActionRestricted("customize"));
		Game.Complete(tier.bossRaceGroup.GetCurrentRace(), true);

		Assert.True(tutorial.IsDone());
		Assert.False(tutorial.IsActionRestricted("dealer"));
	}

	/// <summary>
	/// The tutorial's lost boss race offers the mechanic's boost; the first mechanic is free, and hiring him
	/// ends the tutorial.
	/// </summary>
	[Fact]
	public void TheLostTutorialBossRaceLeadsToAFreeMechanicThatEndsTheTutorial()
	{
		RaceTier tier = RaceManager.Instance.GetTierData(1);
		// Plays the five tutorial races before the boss, so the run that follows starts at
		// RaceBoss_1.
		foreach (RaceData race in new RaceData[] { tier.zoneRaceGroup.GetCurrentRace(), tier.zoneRaceGroup.GetCurrentRace(),
			tier.zoneRaceGroup.GetCurrentRace(), tier.influenceRaceGroup.GetCurrentRace(), tier.zoneRaceGroup.GetCurrentRace() })
			Game.Complete(race, true);
		SaveManager.Instance.ForceSave();
		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\ntap RaceBoss_1\ntap race\n" + Game.Drive
			+ "screen\ntap middleButton\nwait 2\nscreen\ntap mechanic1\nwait 1\ntap popup_yes\nwait 1\n");
		EngineLoop.Reset();
		Global.Init();

		Assert.Contains("display: Boost your car with the mechanic!", shown);
		// The first mechanic's offer is 5 races at no cost.
		Assert.Contains("mechanic1: [mechanic1]\n          raceCountDisplay\n            display: 5 races\n          costDisplay: Free\n", shown);
		Assert.True(TutorialManager.Instance.IsDone());
		Assert.Equal(5, PlayerData.MechanicRaces);
	}

	[Fact]
	public void AnAchievementCountedInTheProfileIsSavedAndLeftUnreportedWhileSignedOut()
	{
		// Raises the lifetime cash total to 999,999, so the cash from the first race passes a
		// million.
		ProfileData.AddCash((int)(999999 - ProfileData.TotalCash));
		SaveManager.Instance.ForceSave();
		Assert.False(AchievementManager.Instance.achievements[AchievID.Millionare].unlocked);

		// The run is offline, so the unlocked achievement is saved but not reported.
		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + RaceTests.FirstRace + "tap next\nwait 2\n", null, ServicesTests.Offline);
		EngineLoop.Reset();
		Global.Init();

		AchievementManager.Achievement millionaire = AchievementManager.Instance.achievements[AchievID.Millionare];
		Assert.DoesNotContain("Exception", shown);
		Assert.True(millionaire.unlocked);
		Assert.False(millionaire.reportedToServices);
	}

	[Fact]
	public void FollowingOnTwitterGivesItsFuelOnce()
	{
		// Starting a race and quitting it costs fuel, which is why the second follow screen shows
		// 8/10.
		const string raceAndQuit = "tap play\nwait 2\ntap race\nwait 3\nback\nwait 1\ntap quit\nwait 3\nback\nwait 1\n";
		const string follow = "tap fuel\nwait 1\ntap freefuel\nwait 1\ntap follow\nwait 1\nscreen\nback\nwait 1\nback\nwait 1\n";

		string[] screens = Regex.Split(Game.Run(Game.NewSaveFolder(), Game.ToMainMenu + raceAndQuit + follow + raceAndQuit + follow),
			"(?m)^InfoBar\n");

		// The first follow refills the tank. The second gives no fuel and shows the mechanic pane.
		Assert.Contains("fuelDisplay: 10/10", screens[1]);
		Assert.Contains("fuelDisplay: 8/10", screens[2]);
		Assert.Contains("\n  MechanicPane\n", screens[2]);
	}
}
