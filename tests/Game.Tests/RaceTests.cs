using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RaceTests : EngineTest
{
	/// <summary>
	/// A new player's first race: the tutorial's solo race that the map starts.
	/// </summary>
	internal const string FirstRace = "tap play\nwait 2\ntap race\n" + Game.Drive + "screen\n";

	[Fact]
	public void TheTutorialsSoloRaceRunsWithoutOpponentOrPauseToResultsThatPayTheReward()
	{
		string shown = Game.Run(Game.NewSaveFolder(), Game.ToMainMenu + "tap play\nwait 2\ntap race\nwait 1\nscreen\nwait 2\n"
			+ Game.Drive.Substring("wait 3\n".Length) + "screen\ntap next\nwait 2\nscreen\n");
		string[] screens = Regex.Split(shown, "(?m)^(?=RaceUI\n|InfoBar\n)");
		string results = screens[2];

		Assert.Contains("rev: Hold the throttle", screens[1]);
		Assert.DoesNotContain("[pause]", screens[1]);
		Assert.Contains("\n  ResultsPane\n", results);
		Assert.Matches("playerDisplay\n(.*\n)*?      timeDisplay: \\d+\\.\\d\\d\n", results);
		Assert.DoesNotContain("opponentDisplay", results);
		Assert.Single(Regex.Matches(results, "resultDisplay: Winner!"));
		int total = int.Parse(Regex.Match(results, "totalDisplay: ([\\d,]+)").Groups[1].Value.Replace(",", ""));
		Assert.Contains("cashDisplay: " + (PlayerData.StartCash + total).ToString("n0", FormatHelper.numberFormatter), results);
		Assert.Contains("\n  MapPane\n", screens[3]);
		Assert.DoesNotContain("Exception", shown);
	}

	/// <summary>
	/// The street race's rank is the player's choice on the map, and a win leaves it there: the tutorial's
	/// street race, won at Rookie, moves the tutorial on to the ranking race.
	/// </summary>
	[Fact]
	public void TheStreetRaceIsRacedAtTheRankChosenOnTheMap()
	{
		Global.Init();
		for (int i = 0; i < 2; i++)
			Game.Complete(new TutorialRaceData { Tier = 1 }, true);
		SaveManager.Instance.ForceSave();

		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\ntap pro\nscreen\ntap rookie\nscreen\ntap race\n"
			+ Game.Drive + "screen\ntap next\nwait 2\nscreen\n");
		EngineLoop.Reset();
		Global.Init();
		string[] screens = Regex.Split(shown, "(?m)^(?=InfoBar\n)");

		Assert.Contains("nameDisplay: Street race\n", screens[1]);
		Assert.Contains("rewardDisplay: " + RaceManager.Instance.GetTierData(1).zoneRaceGroup.GetRace(ZoneRaceData.Rank.Pro).winReward.Cash.ToString("n0", FormatHelper.numberFormatter), screens[1]);
		Assert.Contains("rewardDisplay: 500\n", screens[2]);
		Assert.Contains("resultDisplay: Winner!\n      timeDisplay", screens[3]);
		Assert.Contains("rewardDisplay: 500\n", screens[4]);
		Assert.Equal(TutorialStep.InfluenceRace, TutorialManager.Instance.Step);
		Assert.Equal(ZoneRaceData.Rank.Rookie, RaceManager.Instance.GetTierData(1).zoneRaceGroup.Rank);
	}

	/// <summary>
	/// A lost race's results offer restart, not share: it runs the race again, whose results show and pay
	/// like the first; a won street race's offer neither.
	/// </summary>
	[Fact]
	public void ALostRaceRestartedFromTheResultsShowsAndPaysItsOwnResults()
	{
		Game.FinishTutorial();
		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\ntap RaceZone_1\n"
			+ StoreTests.LostRace + "screen\ntap popup_no_thanks\ntap restart\n" + Game.Drive + "screen\nback\nwait 2\nscreen\n");
		string[] screens = Regex.Split(shown, "(?m)^(?=InfoBar\n)");
		int[] totals = Regex.Matches(shown, "totalDisplay: ([\\d,]+)").Select(m => int.Parse(m.Groups[1].Value.Replace(",", ""))).ToArray();

		Assert.Equal(2, totals.Length);
		Assert.Contains("buttons\n      restart: [restart]\n", screens[1]);
		Assert.Contains("resultDisplay: Winner!", screens[2]);
		Assert.DoesNotContain("[share]", shown);
		Assert.DoesNotContain("[restart]", screens[2]);
		Assert.Contains("cashDisplay: " + (PlayerData.Cash + totals[0] + totals[1]).ToString("n0", FormatHelper.numberFormatter), screens[2]);
		Assert.Contains("\n  MapPane\n", screens[3]);
		Assert.DoesNotContain("Exception", shown);
	}

	/// <summary>
	/// The results' offer after a win follows the session's race count: the shop's offer after the first race,
	/// the bigger tank after the second.
	/// </summary>
	[Fact]
	public void TheResultsOfferAfterAWinFollowsTheSessionsRaceCount()
	{
		const string streetRace = "tap RaceZone_1\ntap race\n" + Game.Drive + "screen\n";
		string folder = PanesTests.SaveTutorialDone();
		PlayerData.RefillFuel();
		SaveManager.Instance.ForceSave();
		string[] screens = PanesTests.Screens(Game.Run(folder, Game.ToMainMenu + "tap play\nwait 2\n" + streetRace
			+ "tap popup_no_thanks\nwait 1\ntap next\nwait 3\nback\nwait 1\n" + streetRace));

		Assert.Contains("display: Special offer", screens[1]);
		Assert.Contains("display: Get a bigger fuel tank!", screens[2]);
	}

	[Fact]
	public void ShiftingTooEarlyAndPerfectlyShowDifferentShiftResults()
	{
		string toGo = Game.ToMainMenu + "tap play\nwait 2\ntap race\nwait 3\nhold throttle ";

		string perfect = Game.Run(Game.NewSaveFolder(), toGo + "6\ntap shift\nwait 0.5\nscreen\n");
		string early = Game.Run(Game.NewSaveFolder(), toGo + "4.3\ntap shift\nwait 0.5\nscreen\n");

		Assert.Contains("shiftDisplay: Perfect shift", perfect);
		Assert.Contains("shiftDisplay: Very early shift", early);
		Assert.Contains("tooFastTap: [tooFastTap] Too early!", early);
	}

	[Fact]
	public void PauseAndQuitLeaveTheRaceForTheMap()
	{
		string[] screens = Regex.Split(Game.Run(Game.NewSaveFolder(), Game.ToMainMenu
			+ "tap play\nwait 2\ntap race\nwait 3\nback\nwait 1\nscreen\ntap quit\nwait 3\nscreen\n"), "(?m)^(?=RaceUI\n|InfoBar\n)");

		Assert.Contains("  pauseWindow\n    resume: [resume]\n    restart: [restart]\n    quit: [quit]\n", screens[1]);
		Assert.Contains("\n  MapPane\n", screens[screens.Length - 1]);
		Assert.Contains("fuelDisplay: 8/10", screens[screens.Length - 1]);
	}

	/// <summary>
	/// The tutorial's opponent race quit at its nitro prompt: the race after it still shifts.
	/// </summary>
	[Fact]
	public void ARaceQuitAtTheNitroPromptLeavesTheNextRaceItsShifts()
	{
		Global.Init();
		Game.Complete(new TutorialRaceData { Tier = 1 }, true);
		SaveManager.Instance.ForceSave();
		const string toShift = "tap race\nwait 3\nhold throttle 6\ntap shift\nwait 0.5\n";

		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\n" + toShift
			+ "wait 2.25\ntap shift\nwait 0.5\nscreen\nback\nwait 0.5\ntap quit\nwait 3\n" + toShift + "screen\n");
		string[] screens = Regex.Split(shown, "(?m)^(?=RaceUI\n)");

		Assert.Contains("nitro: Fire the nitro!", screens[1]);
		Assert.Contains("gearDisplay: 2\n", screens[2]);
	}

	[Fact]
	public void RestartInThePauseWindowRunsTheRaceAgainForItsFuel()
	{
		Game.FinishTutorial();

		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu
			+ "tap play\nwait 2\ntap RaceZone_1\ntap race\nwait 3\ntap pause\ntap restart\nwait 3\ntap pause\ntap quit\nwait 3\nscreen\n");

		Assert.Contains("fuelDisplay: 8/10", shown);
	}

	[Fact]
	public void ARaceWithTooLittleFuelIsRefusedOnTheMap()
	{
		Global.Init();
		PlayerData.TryUsingFuel(PlayerData.Fuel - 1);
		PromotionManager.Instance.MarkFreeFuelUsed();
		SaveManager.Instance.ForceSave();

		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\ntap race\nwait 3\nscreen\n");

		Assert.DoesNotContain("RaceUI", shown);
		Assert.Contains("\n  MapPane\n", shown);
		Assert.Contains("fuelDisplay: 1/10", shown);
	}

	/// <summary>
	/// The loading screen covers the map: a tap on the map while a race loads starts it no second time,
	/// and the race's own buttons work once it has gone.
	/// </summary>
	[Fact]
	public void ARaceStartedFromTheMapRunsOnceForItsFuelWhileItLoads()
	{
		Game.FinishTutorial();
		PlayerData.TryUsingFuel(PlayerData.Fuel - 3);
		SaveManager.Instance.ForceSave();
		const string race = "tap RaceZone_1\ntap RaceZone_1\ntap race\n";

		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 1\n" + race + Game.Drive
			+ "tap popup_no_thanks\nwait 1\ntap next\nwait 3\ntap notnow\nwait 1\n" + race + Game.Drive + "tap next\nwait 3\nscreen\n");

		Assert.DoesNotContain("nothing named", shown);
		Assert.Contains("\n  MapPane\n", shown);
		Assert.Contains("fuelDisplay: 1/10", shown);
	}

	/// <summary>
	/// A player past the tutorial, the car upgraded to win the daily race, races it once; a day later
	/// (the device's clock is real, so the saved opening time is moved back) the next day opens.
	/// </summary>
	[Fact]
	public void TheDailyRaceRunsToItsResultsOnceADayAndTheNextDayOpensAfterItsCooldown()
	{
		string folder = PanesTests.SaveTutorialDone();
		const string daily = "tap play\nwait 2\ntap RaceDaily_1\nwait 1\ntap RaceDaily_1\nwait 2\n";
		string shown = Game.Run(folder, Game.ToMainMenu + daily + "tap racedaily\n" + Game.Drive + "screen\n"
			+ "tap next\nwait 2\ntap racedaily\nwait 3\nscreen\n");
		EngineLoop.Reset();
		Global.Init();
		SaveManager.Instance.SetString("DailyManager", Regex.Replace(SaveManager.Instance.GetString("DailyManager"), "next=\\d+", "next=0"));
		SaveManager.Instance.ForceSave();
		// No cloud snapshot of the first run to weigh against this edit, made within the same second.
		System.IO.File.Delete(System.IO.Path.Combine(folder, "PlayGames.json"));
		string nextDay = Game.Run(folder, Game.ToMainMenu + daily + "screen\n");

		Assert.Contains("\n  ResultsPane\n", shown);
		Assert.Contains("nothing named racedaily on screen", shown);
		Assert.Contains("labelDisplay: Next daily race in", shown);
		Assert.Contains("carNameDisplay: Police Interceptor", shown);
		Assert.Single(Regex.Matches(shown, "resultDisplay: Winner!"));
		Assert.Matches("rewardAmountDisplay: 4,000(?:(?!DailyListItem)[\\s\\S])*racedaily: \\[racedaily\\]", nextDay);
		Assert.DoesNotContain("Next daily race in", nextDay);
	}
}

public class CarTests : EngineTest
{
	/// <summary>
	/// A quarter mile with a shift at each gear as soon as shiftNow allows it.
	/// </summary>
	static Race.Result Drive(System.Func<Car, bool> shiftNow)
	{
		GameData.LoadFromXML();
		var car = new GameObject("car").AddComponent<Car>();
		var carParams = new CarParams();
		carParams.id = GameData.instance.cars[0].id;
		car.Setup(carParams, 1f, Race.GetDistanceMeters(RaceDistance.Quarter));
		car.DebugSetPerfectStartRPM();
		car.Launch();
		while (!car.Finished)
		{
			if (car.GearNum < car.MaxGear && shiftNow(car))
				car.ShiftUp();
			car.Step(EngineLoop.FrameStep);
		}
		return car.GetResult();
	}

	[Fact]
	public void ShiftingEarlyAndShiftingPerfectlyGiveDifferentResults()
	{
		Race.Result early = Drive(car => car.CurrentPotentialShiftType == Car.ShiftType.VeryEarly);
		Race.Result perfect = Drive(car => car.CurrentPotentialShiftType == Car.ShiftType.Perfect);

		Assert.True(early.perfectStart && perfect.perfectStart);
		Assert.Equal(0, early.perfectShifts);
		Assert.True(early.earlyShifts > 0);
		Assert.Equal(0, perfect.earlyShifts);
		Assert.True(perfect.perfectShifts > 0);
		Assert.True(perfect.timeMillis < early.timeMillis);
	}
}
