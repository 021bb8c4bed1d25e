using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
	/// <summary>
	/// The save of a player who has finished the tutorial, written where the start will read it.
	/// </summary>
	static void SaveTutorialDone()
	{
		Global.Init();
		RaceTier tier = RaceManager.Instance.GetTierData(1);
		RaceData[] races = { tier.zoneRaceGroup.GetCurrentRace(), tier.zoneRaceGroup.GetCurrentRace(),
			tier.zoneRaceGroup.GetCurrentRace(), tier.influenceRaceGroup.GetCurrentRace(),
			tier.zoneRaceGroup.GetCurrentRace(), tier.bossRaceGroup.GetCurrentRace() };
		foreach (RaceData race in races)
		{
			Race.current = new Race(race);
			Race.current.Finish(new Race.Result { timeMillis = 10000 }, new Race.Result { timeMillis = 20000 });
			TutorialStep seen = TutorialManager.Instance.Step;
		}
		Race.current = null;
		SaveManager.Instance.ForceSave();
	}

	[Fact]
	public void EachPaneOpensFromTheMainMenuAndBackReturns()
	{
		SaveTutorialDone();
		string[] buttons = { "play", "fuel", "customize", "cash", "daily", "profile", "options", "dealer" };
		string[] panes = { "MapPane", "MechanicPane", "CustomizePane", "ShopPane", "DailyPane", "ProfilePane", "OptionsPane", "DealerPane" };
		string commands = Game.ToMainMenu;
		foreach (string button in buttons)
			commands += "tap " + button + "\nwait 1\nscreen\nback\nwait 1\n";

		string[] screens = Regex.Split(Game.Run(Application.persistentDataPath, commands + "screen\n"), "(?m)^InfoBar\n");

		Assert.Equal(buttons.Length + 2, screens.Length);
		for (int i = 0; i < panes.Length; i++)
			Assert.Contains("\n  " + panes[i] + "\n", screens[i + 1]);
		Assert.Contains("\n  MainPane\n", screens[screens.Length - 1]);
		Assert.DoesNotContain("Exception", string.Concat(screens));
	}
}
