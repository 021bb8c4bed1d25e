using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LitJson;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// Play Games, the cloud saves and multiplayer from the start, on a service state written in the save folder
/// as the service would hold it.
/// </summary>
public class PlayGamesTests : EngineTest
{
	const string RankingRace = "tap play\nwait 2\ntap RaceInfluence_1\nwait 1\ntap race\n";

	static void WriteService(string folder, object leaderboards, object snapshots = null)
	{
		File.WriteAllText(Path.Combine(folder, "PlayGames.json"), JsonSerializer.Serialize(new
		{
			player = new { playerId = "me", name = "Me" }, leaderboards = leaderboards ?? new { }, snapshots = snapshots ?? new { }
		}));
	}

	/// <summary>The web of the run, under the folder, with the config server's multiplayer switch on.</summary>
	static Dictionary<string, string> MultiplayerOn(string folder)
	{
		string web = Path.Combine(folder, "web");
		Directory.CreateDirectory(Path.Combine(web, "content.example/racer/balance/and/config"));
		File.WriteAllText(Path.Combine(web, "content.example/racer/balance/and/config/MultiplayerJson.txt"), "{\"multiplayer_enabled\":\"true\"}");
		return new Dictionary<string, string> { { "UNITY_WWW_FOLDER", web } };
	}

	/// <summary>The local save's entries, with the player's cash changed and more races counted.</summary>
	static Dictionary<string, string> SaveWith(int cash, int moreRaces)
	{
		var save = JsonMapper.ToObject<Dictionary<string, string>>(PlayerPrefs.GetString("Main"));
		save["PlayerData"] = save["PlayerData"].Replace("cash=" + PlayerData.Cash, "cash=" + cash);
		save["totalraces"] = (int.Parse(save["totalraces"]) + moreRaces).ToString();
		return save;
	}

	[Fact]
	public void TheBoardsShowTheSubmittedBestTimeAmongTheOthersAndTheAchievementItsCashEarned()
	{
		string folder = PanesTests.SaveTutorialDone();
		ProfileData.AddCash((int)(999999 - ProfileData.TotalCash));
		SaveManager.Instance.ForceSave();
		var others = new { smallerIsBetter = true, scores = new[] { new { playerId = "a", name = "Ann", score = 9000 }, new { playerId = "b", name = "Bob", score = 40000 } } };
		WriteService(folder, new Dictionary<string, object> { { "LEADERBOARD_ID_TIER_1_QUARTER_MILE", others }, { "LEADERBOARD_ID_TIER_1_HALF_MILE", others } });

		Game.Run(folder, Game.ToMainMenu + RankingRace + Game.Drive + "wait 3\n");
		string shown = Game.Run(folder, Game.ToMainMenu + "tap leaderboards\nwait 1\nscreen\nback\ntap achievements\nwait 1\nscreen\nback\nscreen\n");

		Assert.Matches(@"LEADERBOARD_ID_TIER_1_\w+_MILE\n    1\. Ann: 9000\n    2\. Me: \d+\n    3\. Bob: 40000", shown);
		Assert.Contains("ACHIEVEMENT_ID_MILLIONARE: unlocked", shown);
		Assert.Contains("\n  MainPane\n", shown);
	}

	/// <summary>
	/// The service ranks the game's time boards smaller first: a faster time replaces the player's first on the
	/// tier's board, made at that first time, while the distance board keeps the higher.
	/// </summary>
	[Fact]
	public void AFasterTimeReplacesThePlayersTimeOnTheTiersBoard()
	{
		Game.FinishTutorial();
		int distance = Convert.ToInt32((ProfileData.TotalDistance + 0.5f) * 100);

		Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap play\nwait 2\ntap RaceZone_1\n" + StoreTests.LostRace
			+ "tap popup_no_thanks\nwait 1\ntap next\nwait 3\ntap race\n" + Game.Drive + "wait 5\n");
		string shown = Game.Run(Application.persistentDataPath, Game.ToMainMenu + "tap leaderboards\nwait 1\nscreen\n");

		Assert.Matches(@"TIER_1_QUARTER_MILE\n    1\. .+: 1\d{4}\n", shown);
		Assert.Matches(@"TOTAL_DISTANCE\n    1\. .+: " + distance + "\n", shown);
	}

	[Fact]
	public void LeaderboardsTappedOnceTheDeviceIsOnlineSignInAndShowTheBoards()
	{
		Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
		try
		{
			ServicesTests.InProcessMenu();
			string offline = Program.Command("tap leaderboards") + Program.Command("screen");
			Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
			Program.Command("tap leaderboards");

			Assert.Contains("\n  MainPane\n", offline);
			Assert.StartsWith("Leaderboards\n", Program.Command("screen"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
		}
	}

	[Fact]
	public void ASnapshotWithMoreRacesIsLoadedAtTheStart()
	{
		string folder = PanesTests.SaveTutorialDone();
		WriteService(folder, null, new { Main = JsonMapper.ToJson(SaveWith(123456, 1)) });

		string shown = Game.Run(folder, Game.ToMainMenu + "screen\n");

		Assert.Contains("cashDisplay: 123,456", shown);
	}

	[Fact]
	public void TheOtherDevicesSaveIsLoadedWhenItsConflictIsAnsweredYes()
	{
		string folder = PanesTests.SaveTutorialDone();
		Dictionary<string, string> save = SaveWith(77777, 12);
		save["playerlevel"] = "3";
		int races = RaceManager.Instance.TotalStreetRacesCompleted + 12;
		File.WriteAllText(Path.Combine(folder, "iCloud.json"), JsonMapper.ToJson(new Dictionary<string, object> { { "Main", save } }));

		string shown = Game.Run(folder, Game.ToMainMenu + "screen\ntap popup_yes\nwait 2\nscreen\n");

		Assert.Contains("body: We have detected a stored level 3 save with " + races + " races.", shown);
		Assert.Contains("cashDisplay: 77,777", shown);
		Assert.DoesNotContain("Exception", shown);
	}

	/// <summary>The conflict's yes just before a quit is written with the PlayerPrefs, as the engine writes them on quitting.</summary>
	[Fact]
	public void TheConflictsYesStaysAnsweredAfterAQuit()
	{
		string folder = Application.persistentDataPath;
		Game.Run(folder, Game.ToMainMenu + RaceTests.FirstRace);
		EngineLoop.Reset();
		var save = JsonMapper.ToObject<Dictionary<string, string>>(PlayerPrefs.GetString("Main"));
		save["totalraces"] = "12";
		File.WriteAllText(Path.Combine(folder, "iCloud.json"), JsonMapper.ToJson(new Dictionary<string, object> { { "Main", save } }));

		string answered = Game.Run(folder, Game.ToMainMenu + "screen\ntap popup_yes\nquit\n");

		Assert.Contains("We have detected", answered);
		Assert.DoesNotContain("We have detected", Game.Run(folder, Game.ToMainMenu + "screen\n"));
	}

	/// <summary>
	/// A page centred on the player, ascending from rank 7, is kept in that order; the player's own entry, first or not, is
	/// left out; a board of fewer players than the ranking's places loads.
	/// </summary>
	[Fact]
	public void TheLoadedPagesAreCachedInRankOrderWithoutThePlayer()
	{
		string folder = Application.persistentDataPath;
		object Board(int mine, int others) => new { smallerIsBetter = true, scores = Enumerable.Range(0, others)
			.Select(i => new { playerId = "p" + i, name = "Racer" + i, score = 11000 + 100 * i }).Append(new { playerId = "me", name = "Me", score = mine }) };
		WriteService(folder, new Dictionary<string, object> { { "LEADERBOARD_ID_TIER_1_QUARTER_MILE", Board(5000, 10) }, { "LEADERBOARD_ID_TIER_1_HALF_MILE", Board(13050, 30) } });

		string shown = Game.Run(folder, Game.ToMainMenu, null, MultiplayerOn(folder));
		EngineLoop.Reset();

		Assert.DoesNotContain("Exception", shown);
		Assert.StartsWith("Racer0|[none]|2|p0|", PlayerPrefs.GetString("Tier_1_BestTimeQuarterMile"));
		Assert.StartsWith("Racer6|[none]|7|p6|", PlayerPrefs.GetString("Tier_1_BestTimeHalfMile"));
	}

	/// <summary>A player met again on another board is cached once, and with every cached player used an opponent is still picked.</summary>
	[Fact]
	public async Task EachCachedPlayerIsKeptOnceAndAnOpponentIsPickedWhenAllAreUsed()
	{
		GPGScore Ann() => new GPGScore { playerId = "a", displayName = "Ann" };
		MultiplayerPlayerData.Init();
		MultiplayerPlayerData.AddData(LeaderboardID.Tier_1_BestTimeQuarterMile, new List<GPGScore> { Ann() });
		MultiplayerPlayerData.AddData(LeaderboardID.Tier_1_BestTimeHalfMile, new List<GPGScore> { Ann() });
		MultiplayerPlayerData.usedPlayersData.Add(Ann());

		Assert.Single(MultiplayerPlayerData.allPlayerData);
		Opponent picked = await Task.Run(() => MultiplayerPlayerData.OpponentFromScorePosition(0, LeaderboardID.Tier_2_BestTimeQuarterMile)).WaitAsync(TimeSpan.FromSeconds(5));
		Assert.Equal("Ann", picked.name);
	}

	/// <summary>A key kept with the loaded cloud snapshot at hand reads back its own value, and is found and deleted.</summary>
	[Fact]
	public void AKeyBesideTheLoadedSnapshotIsReadFoundAndDeleted()
	{
		DistributedPrefs.SetString("Other", "mine");
		DistributedPrefs.loadedSnapshot = "{\"totalraces\":\"0\"}";
		try
		{
			Assert.Equal("mine", DistributedPrefs.GetString("Other"));
			Assert.True(DistributedPrefs.HasKey("Other"));
			DistributedPrefs.DeleteKey("Other");
			Assert.False(DistributedPrefs.HasKey("Other"));
		}
		finally
		{
			DistributedPrefs.loadedSnapshot = string.Empty;
		}
	}

	[Fact]
	public void AWonRankingRaceRunsAgainstTheLeaderboardsPlayersToTheMultiplayerRankingWindowAndClimbsOnTheMap()
	{
		string folder = PanesTests.SaveTutorialDone();
		var scores = new { smallerIsBetter = true, scores = Enumerable.Range(0, 30).Select(i => new { playerId = "p" + i, name = "Racer" + i, score = 11000 + 100 * i }) };
		WriteService(folder, new Dictionary<string, object> { { "LEADERBOARD_ID_TIER_1_QUARTER_MILE", scores }, { "LEADERBOARD_ID_TIER_1_HALF_MILE", scores } });

		string shown = Game.Run(folder, Game.ToMainMenu + RankingRace + Game.Drive + "wait 20\ntap skip\nwait 3\nscreen\n"
			+ "tap rankingmp\nwait 1\ntap popup_no_thanks\nwait 1\ntap next\nwait 3\nscreen\n",
			null, MultiplayerOn(folder));

		Assert.Contains("playerNameDisplay: Me\n", shown);
		Assert.Matches(@"\nRankingWindowMultiplayer\n(.*\n)+?      nameDisplay: Racer\d+\n", shown);
		Assert.Contains("position: 4th\n", shown);
		Assert.DoesNotContain("Exception", shown);
	}
}
