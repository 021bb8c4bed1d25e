using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// The start, run as its own process on typed commands, with its saves in the folder given: a new
/// process per run is a restart of the game.
/// </summary>
public static class Game
{
	/// <summary>
	/// From a new player's first start to the main menu: the loader, the privacy policy accepted,
	/// the starter pack offer closed.
	/// </summary>
	public const string ToMainMenu = "wait 1\ntap accept\nwait 8\ntap closepack\nwait 1\n";

	/// <summary>
	/// A race on the start line to its finish: the throttle held through the countdown, a shift at each
	/// gear as the tutorial asks, nitro.
	/// </summary>
	public const string Drive = "wait 3\nhold throttle 6\ntap shift\nwait 2.75\ntap shift\nwait 0.5\ntap nitro\nwait 6\ntap shift\nwait 20\n";

	public static string NewSaveFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	public static string Run(string saveFolder, string commands, string scene = null, IDictionary<string, string> environment = null)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Play.dll") + "\"" + (scene == null ? "" : " " + scene));
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		start.Environment["UNITY_PERSISTENT_DATA_PATH"] = saveFolder;
		if (environment != null)
			foreach (var variable in environment)
				start.Environment[variable.Key] = variable.Value;
		start.WorkingDirectory = RepoFolder();
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(commands.Replace("\\n", "\n"));
			process.StandardInput.Close();
			var errors = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + errors.Result;
		}
	}

	public static string RepoFolder()
	{
		string folder = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(folder, "Assets/Res/Raw")))
			folder = Path.GetDirectoryName(folder);
		return folder;
	}

	/// <summary>
	/// In the test's own process, a race run to its result; the menu then looks at the tutorial's
	/// step, as it does on return.
	/// </summary>
	public static void Complete(RaceData raceData, bool won)
	{
		Race.current = new Race(raceData);
		Race.current.Finish(new Race.Result { timeMillis = won ? 10000 : 30000 }, new Race.Result { timeMillis = 20000 });
		TutorialStep seen = TutorialManager.Instance.Step;
	}

	/// <summary>
	/// The save of a player past the tutorial, written in the test's own save folder for the start to
	/// read: the tutorial's races, each won.
	/// </summary>
	public static void FinishTutorial()
	{
		Global.Init();
		RaceTier tier = RaceManager.Instance.GetTierData(1);
		RaceData[] races = { tier.zoneRaceGroup.GetCurrentRace(), tier.zoneRaceGroup.GetCurrentRace(),
			tier.zoneRaceGroup.GetCurrentRace(), tier.influenceRaceGroup.GetCurrentRace(),
			tier.zoneRaceGroup.GetCurrentRace(), tier.bossRaceGroup.GetCurrentRace() };
		foreach (RaceData race in races)
			Complete(race, true);
		Race.current = null;
		SaveManager.Instance.ForceSave();
	}
}
