/*
 * Runs the game signed out and offline, or the menu scene in this process, to check cached
 * opponents, progress kept across a restart, the save conflict window, recorded analytics events
 * and the ambient to garage crossfade.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

public class ServicesTests : EngineTest
{
	internal static readonly Dictionary<string, string> Offline = new Dictionary<string, string> { { "UNITY_OFFLINE", "1" } };

	/// <summary>
	/// The menu scene in this process, for a player past the tutorial (MenuTests' save), the starter
	/// pack offer closed.
	/// </summary>
	internal static void InProcessMenu()
	{
		Game.FinishTutorial();
		Scenes.Register();
		Global.LateInit();
		MenuControl.InputSuppressedByLoader = false;
		EngineLoop.LoadScene("Menu");
		// Two seconds let the menu come up before the starter pack window is closed.
		EngineLoop.Run(2);
		Program.Command("tap closepack");
	}

	[Fact]
	public void SignedOutAndOfflineTheCachedOpponentsLoadAndARaceRunsToItsResults()
	{
		string board = string.Empty;
		// Thirty entries, Racer29 first down to Racer0, each as four bar-ended fields, so the
		// cache holds the reverse of the order expected back.
		for (int i = 29; i >= 0; i--)
			board += "Racer" + i + "|[none]|" + (i + 1) + "|id" + i + "|";
		PlayerPrefs.SetInt("multiplayer_enabled", 1);
		PlayerPrefs.SetString("Tier_1_BestTimeQuarterMile", board);
		PlayerPrefs.SetString("Tier_1_BestTimeHalfMile", board);
		PlayerPrefs.SetString("Tier_2_BestTimeQuarterMile", "");
		PlayerPrefs.Save();

		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + RaceTests.FirstRace, null, Offline);
		EngineLoop.Reset();

		Assert.Contains("\n  ResultsPane\n", shown);
		Assert.Contains("resultDisplay: Winner!", shown);
		Assert.DoesNotContain("Exception", shown);
		// Read back from the cache and saved again in rank order; the failed remote switch keeps the mode.
		Assert.StartsWith("Racer0|[none]|1|id0|Racer1|[none]|2|id1|", PlayerPrefs.GetString("Tier_1_BestTimeQuarterMile"));
		Assert.Equal(1, PlayerPrefs.GetInt("multiplayer_enabled"));
	}

	[Fact]
	public void ProgressMadeOfflineSurvivesARestartSignedOut()
	{
		string saves = Game.NewSaveFolder();
		// The first run quits mid-race; the second run only waits and reads the fuel that the race
		// took.
		Game.Run(saves, Game.ToMainMenu + "tap play\nwait 1\ntap race\nwait 2\nquit\n", null, Offline);

		string shown = Game.Run(saves, "wait 9\nscreen\n");

		Assert.Contains("fuelDisplay: 8/10", shown);
	}

	[Fact]
	public void APendingCloudSaveShowsItsWindowOnTheMainMenuUntilDeclined()
	{
		// A stored conflict with level 3 and 12 races, the numbers the window's body must show.
		PlayerPrefs.SetString("SaveConflict", "{\"Main\":{\"playerlevel\":\"3\",\"totalraces\":\"12\"}}");
		PlayerPrefs.Save();

		string first = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "screen\ntap popup_no\nwait 1\n");
		// A fresh run on the same folder, after popup_no, must not show the window again.
		string second = Game.Run(Application.persistentDataPath, "wait 9\nscreen\n");

		Assert.Contains("body: We have detected a stored level 3 save with 12 races.", first);
		Assert.Contains("popup_yes", first);
		Assert.DoesNotContain("We have detected", second);
	}

	[Fact]
	public void SessionStartAndTheFirstSessionTimerAreReported()
	{
		UnityAnalytics.Recorded.Clear();
		// 140 seconds pass every quarter-minute mark up to two minutes; the second run is session
		// 2.
		Program.Run(Program.FirstScene, new StringReader("wait 140\n"), new StringWriter());
		EngineLoop.Reset();
		Program.Run(Program.FirstScene, new StringReader("wait 1\n"), new StringWriter());

		Assert.Contains("CustomEvent(2_minutes, {first_0_15: 1, first_0_30: 1, first_0_45: 1, first_1_0: 1, first_1_15: 1, first_1_30: 1, first_1_45: 1, first_2_0: 1})", UnityAnalytics.Recorded);
		Assert.Contains("CustomEvent(1st_session_start, {loader: 1})", UnityAnalytics.Recorded);
		Assert.Contains(UnityAnalytics.Recorded, e => System.Text.RegularExpressions.Regex.IsMatch(e,
			"^CustomEvent\\(session_start_basic, \\{entry_hour: \\d+-\\d+, burned_fuel: " + ProfileData.TotalUsedFuel + ", equipped_car_id: c"
			+ CarManager.Instance.CurrentPlayerCarId + ", facebook_connected: False, current_tier: T1, previous_session_number: 1, session_number: 2\\}\\)$"));
		Assert.Contains(UnityAnalytics.Recorded, e => System.Text.RegularExpressions.Regex.IsMatch(e, "^CustomEvent\\(session_start_adv, \\{spend_silver_upgrades: \\d+, "
			+ "spend_gold_upgrades: \\d+, spend_silver_cars: \\d+, spend_gold_cars: \\d+, total_early: \\d+, total_perfect: \\d+, total_late: \\d+\\}\\)$"));
	}

	[Fact]
	public void AFuelRefillBoughtIsReportedWithItsCountAndEventsAreCappedPerHour()
	{
		InProcessMenu();
		PlayerData.TryUsingFuel(5);
		// The analytics timer is ended and the record then cleared, so counting starts from the
		// fuel refill.
		EngineLoop.All.Select(go => go.GetComponent<Analytics>()).First(a => a != null).TimerEnded();
		UnityAnalytics.Recorded.Clear();

		Program.Command("tap fuel");
		EngineLoop.Run(1);
		Program.Command("tap refill");
		// 100 events within one hour, of which the assertions expect 79 recorded.
		for (int i = 0; i < 100; i++)
			Analytics.ReportEvent("capped", new Dictionary<string, object> { { "n", i } });
		// Thirty seconds at 120 times speed is 3600 scaled seconds, an hour, so the next event
		// counts toward a new hour.
		Time.timeScale = 120f;
		EngineLoop.Run(30);
		Analytics.ReportEvent("next_hour", new Dictionary<string, object>());

		Assert.Equal("CustomEvent(premium_fuel, {refills_total: 1})", UnityAnalytics.Recorded[0]);
		// The refill's event is the first of the hour's 80.
		Assert.Equal(79, UnityAnalytics.Recorded.Count(e => e.StartsWith("CustomEvent(capped")));
		Assert.Equal("CustomEvent(next_hour, {})", UnityAnalytics.Recorded.Last());
	}

	[Fact]
	public void TheCustomizePaneCrossfadesTheAmbientIntoTheGarageOverASecond()
	{
		InProcessMenu();
		ImprovedAudioSource ambient = AmbientAudio.Instance.ambientSource, garage = MenuAudio.instance.garageSource;

		Program.Command("tap customize");
		EngineLoop.Run(0.5f);
		float[] halfway = { ambient.Volume, garage.Volume };
		EngineLoop.Run(1);
		float[] done = { ambient.Volume, garage.Volume };
		Program.Command("back");
		EngineLoop.Run(1.5f);

		// Halfway through the second, both volumes sit between the ends and add up to 1.
		Assert.InRange(halfway[0], 0.05f, 0.95f);
		Assert.Equal(1f - halfway[0], halfway[1], 3);
		Assert.Equal(new[] { 0f, 1f }, done);
		// After back the ambient is again full and playing, and the garage source has stopped.
		Assert.Equal(1f, ambient.Volume);
		Assert.True(ambient.IsPlaying);
		Assert.False(garage.IsPlaying);
	}
}
