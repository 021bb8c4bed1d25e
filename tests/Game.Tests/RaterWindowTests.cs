/*
 * Wins a ranking race in three runs on one save folder: back dismisses the map's rating question,
 * tapping high brings its thanks, and the third run shows no rating window.
 */
using Xunit;

public class RaterWindowTests : EngineTest
{
	[Fact]
	public void AfterAWonRaceTheMapAsksForARatingUntilTheGameIsRated()
	{
		string folder = PanesTests.SaveTutorialDone();
		string toMap = Game.ToMainMenu + PanesTests.WinRankingRace + "tap next\nwait 3\n";
		string notNow = Game.Run(folder, toMap + "screen\nback\nwait 1\nscreen\n");
		string high = Game.Run(folder, toMap + "screen\ntap high\nwait 1\nscreen\n");
		string rated = Game.Run(folder, toMap + "screen\n");

		Assert.Contains("RaterWindow\n  mainGroup\n    question", notNow);
		// Splitting gives one more piece than there are matches, so the window appeared just once.
		Assert.Equal(1, notNow.Split("RaterWindow").Length - 1);
		Assert.Contains("RaterWindow\n  thanksGroup\n    thanks: [thanks]", high);
		Assert.DoesNotContain("RaterWindow", rated);
	}
}
