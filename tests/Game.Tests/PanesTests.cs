/*
 * Holds helpers that other test files use, namely a scripted winning ranking race, a saved
 * past-tutorial player and a screen splitter, along with tests of the menu panes. Most tests start
 * from SaveTutorialDone's folder, run a command script, and check the screens that Screens cuts
 * out. One test drives the paged roller directly without a run.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PanesTests : EngineTest
{
	/// <summary>
	/// Starts ranking race RaceInfluence_1 and drives it with timed throttle, shifts and nitro. It
	/// skips to the result, dumps two screens, opens the ranking and turns down the popup that
	/// follows.
	/// </summary>
	internal const string WinRankingRace = "tap play\nwait 2\ntap RaceInfluence_1\nwait 1\ntap race\nwait 3\nhold throttle 6\ntap shift\nwait 2.75\n"
		+ "tap shift\nwait 0.5\ntap nitro\nwait 6\ntap shift\nwait 6\ntap skip\nscreen\nwait 3\nscreen\ntap ranking\nwait 1\ntap popup_no_thanks\nwait 1\n";

	/// <summary>
	/// The save of a player past the tutorial, the car upgraded to win
	/// the ranking and daily races.
	/// </summary>
	internal static string SaveTutorialDone()
	{
		Game.FinishTutorial();
		// Maximum upgrades let the car win the ranking and daily races driven by the scripts.
		CarManager.Instance.CurrentPlayerCar.upgrades = UpgradeVals.GetMax();
		CarManager.Instance.Save();
		// Using 5 fuel leaves the tank at 5/10, which the social promotion test expects before the
		// follow reward.
		PlayerData.TryUsingFuel(5);
		SaveManager.Instance.ForceSave();
		return Application.persistentDataPath;
	}

	internal static string[] Screens(string shown)
	{
		// The lookahead keeps each "InfoBar" line at the head of its piece. Regex.Split with
		// "^InfoBar\n" would drop it.
		return Regex.Split(shown, "(?m)^(?=InfoBar\n)");
	}

	[Fact]
	public void AWonRankingRaceClimbsOnePlaceAndTheProfileCountsIt()
	{
		string folder = SaveTutorialDone();
		// The expected profile totals are the saved totals plus 0.25 distance for the quarter mile
		// and 900 cash, formatted with the game's own formatter.
		string totals = "totalDistanceDisplay: " + (ProfileData.TotalDistance + 0.25f).ToString("f2", FormatHelper.numberFormatter)
			+ "\n    totalCashDisplay: " + (ProfileData.TotalCash + 900).ToString("n0", FormatHelper.numberFormatter);
		string[] screens = Screens(Game.Run(folder, Game.ToMainMenu + WinRankingRace
			+ "tap next\nwait 3\ntap notnow\nwait 1\nback\nwait 1\ntap profile\nwait 1\nscreen\n"));
		// The race time is read from the first result screen, then looked for on the profile
		// screen.
		string time = Regex.Match(screens[1], "timeDisplay: (.*)").Groups[1].Value;

		// Before the ranking update the player is 5th with Ranked12 4th at 20%. The second screen
		// has them swapped at 40%.
		Assert.Contains("positionDisplay: 5th\n      nameDisplay: Player", screens[1]);
		Assert.Contains("positionDisplay: 4th\n      nameDisplay: Ranked12", screens[1]);
		Assert.Contains("percentDisplay: 20%", screens[1]);
		Assert.Contains("buttons\n      share: [share]\n", screens[1]);
		Assert.Contains("positionDisplay: 4th\n      nameDisplay: Player", screens[2]);
		Assert.Contains("positionDisplay: 5th\n      nameDisplay: Ranked12", screens[2]);
		Assert.Contains("percentDisplay: 40%", screens[2]);
		Assert.Contains("quarterTimeDisplay: " + time + "\n    halfTimeDisplay: --.--\n    " + totals, screens[3]);
		Assert.Contains("tier1\n      quarterTimeDisplay: " + time + "\n      halfTimeDisplay: --.--\n    tier2\n      quarterTimeDisplay: --.--", screens[3]);
		Assert.Contains("bestTimeDisplay: Best 1/4 mile: " + time, screens[3]);
		Assert.DoesNotContain("Exception", string.Concat(screens));
	}

	[Fact]
	public void DraggingTheShowcaseSpinsTheCarThatSlowsBackToItsIdleSpin()
	{
		string shown = Game.Run(SaveTutorialDone(), Game.ToMainMenu + "tap customize\nwait 2\nscreen\ndrag spin 1000 0.1\nwait 1\nscreen\nwait 1\nscreen\nwait 30\nscreen\nwait 1\nscreen\n");
		// The five values come from the five dumps: before the drag, 1 s after, 2 s after, after
		// 30 s idle, and 1 s later.
		int[] turns = Regex.Matches(shown, @"view turned (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

		Assert.Equal(5, turns.Length);
		// A second after the drag the view turns 15 to 28. In the next second it turns less, which
		// shows it slowing.
		Assert.InRange(turns[1] - turns[0], 15, 28);
		Assert.InRange(turns[2] - turns[1], 10, turns[1] - turns[0] - 1);
		// After 30 s it is back to the idle spin, at 4 to 6 per second.
		Assert.InRange(turns[4] - turns[3], 4, 6);
	}

	/// <summary>
	/// The map's tier pages: a touch that barely moves turns none; a swipe turns one page the way the finger
	/// goes, as it passes the threshold, and not again as it is let go.
	/// </summary>
	[Fact]
	public void TheTierPagesTurnOncePerSwipeTheWayTheFingerGoes()
	{
		var list = new GameObject("list").AddComponent<PagedHorizontalRoller>();
		list.pageCount = 3;
		list.pageWidth = 10f;
		list.changePageThreshold = 3f;
		// A pixel of drag is worth 0.1 units on the 1280 wide screen.
		list.camScale = 64f;

		list.Pressed(new Vector2(0f, 0f));
		list.Dragged(new Vector2(-20f, 0f));
		list.Released();
		int touched = list.currentPageIndex;
		list.Pressed(new Vector2(0f, 0f));
		list.Dragged(new Vector2(-40f, 0f));
		// A leftward drag moves to the next page, index 1.
		int midSwipe = list.currentPageIndex;
		list.Released();

		Assert.Equal(0, touched);
		Assert.Equal(1, midSwipe);
		// Releasing after the turn leaves the page at 1.
		Assert.Equal(1, list.currentPageIndex);
	}

	[Fact]
	public void OptionsSwitchSoundNotificationsAndLanguageAndShowTheCredits()
	{
		string folder = SaveTutorialDone();
		var german = new System.Collections.Generic.Dictionary<string, string> { { "UNITY_SYSTEM_LANGUAGE", "German" } };
		string[] screens = Screens(Game.Run(folder, Game.ToMainMenu + "tap options\nwait 1\nscreen\ntap language\nwait 2\ntap options\nwait 1\n"
			+ "tap sound\nwait 1\nscreen\ntap credits\nwait 1\nscreen\nback\nwait 1\ntap language\nwait 2\ntap options\nwait 1\nscreen\n", null, german));
		string english = Game.Run(folder, Game.ToMainMenu + "tap options\nwait 1\ntap notifications\nwait 1\nscreen\n");

		// The first and fourth screens are expected to show "#ARGH" for both labels, with the
		// language set to English.
		Assert.Contains("soundLabel\n      display: #ARGH\n    notificationLabel\n      display: #ARGH\n    languageLabel: English", screens[1]);
		Assert.Contains("soundLabel\n      display: Sound: Off\n    notificationLabel\n      display: Notifications: On\n    languageLabel: German", screens[2]);
		Assert.Contains("creditsDisplay: Drag Racing | Programming", screens[3]);
		Assert.Contains("soundLabel\n      display: #ARGH\n    notificationLabel\n      display: #ARGH\n    languageLabel: English", screens[4]);
		// Sound switched off and notifications switched off in the first run are still off in the
		// second run.
		Assert.Contains("display: Sound: Off\n    notificationLabel\n      display: Notifications: Off", english);
		Assert.DoesNotContain("language: [language]", english);
		Assert.DoesNotContain("Exception", string.Concat(screens));
	}

	/// <summary>
	/// Music and Sound reach what is already playing. The menu's sounds are listed before the top bar, so each
	/// screen's sounds end the part before its top bar.
	/// </summary>
	[Fact]
	public void MusicAndSoundSwitchedOffSilenceWhatIsPlayingAndMusicOnBringsItBack()
	{
		string[] sounds = Screens(Game.Run(SaveTutorialDone(), Game.ToMainMenu + "tap options\nwait 1\nscreen\ntap music\nwait 0.1\nscreen\n"
			+ "tap music\nwait 0.1\nscreen\ntap sound\nwait 0.1\nscreen\n"));

		// sounds[0] holds the sounds of the first screen, since the sounds are listed before the
		// top bar.
		Assert.Contains("musicSource: [sound", sounds[0]);
		Assert.DoesNotContain("musicSource", sounds[1]);
		Assert.Contains("musicSource: [sound", sounds[2]);
		Assert.Contains("buttonSoundSource: [sound", sounds[2]);
		Assert.DoesNotContain("buttonSoundSource", sounds[3]);
	}

	[Fact]
	public void TheSocialPromotionSlidesInOffersTheFollowRewardAndSlidesOut()
	{
		string[] screens = Regex.Split(Game.Run(SaveTutorialDone(), Game.ToMainMenu + "screen\ntap socialpromo\nwait 1\nscreen\ntap popup_sure\nwait 1\n"
			+ "tap socialpromoclose\nwait 1\nscreen\ntap socialpromo\nwait 1\nscreen\n"), "(?m)^(?=InfoBar\n)");

		Assert.Contains("socialpromo: [socialpromo]\n      followReward: Follow us: a full tank\n      tweetReward", screens[1]);
		// The tank starts at the 5/10 left by SaveTutorialDone, and following fills it to 10/10.
		Assert.Contains("fuelDisplay: 5/10", screens[1]);
		Assert.Contains("socialpromoclose: [socialpromoclose]", screens[2]);
		Assert.Contains("body: Follow us and never miss news and offers!", screens[2]);
		Assert.Contains("socialpromo: [socialpromo]\n      followReward", screens[3]);
		Assert.Contains("fuelDisplay: 10/10", screens[3]);
		Assert.Contains("socialpromoclose: [socialpromoclose]\n      tweetReward", screens[4]);
		// Once the reward is taken, opening the promotion again brings no follow popup.
		Assert.DoesNotContain("popup_sure", screens[4]);
	}
}
