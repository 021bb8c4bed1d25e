/*
 * Each test types into a keyboard field in one run on a saved past-tutorial folder, then opens the
 * same field in a second run on that folder and checks the second run's screen dumps.
 */
using Xunit;

/// <summary>
/// The text fields typed into on the device's keyboard: the plate and the player's name.
/// </summary>
public class KeyboardFieldTests : EngineTest
{
	/// <summary>
	/// Both runs share one folder, so the second run starts from what the first saved. Only the
	/// second run's output is returned.
	/// </summary>
	static string TypeThenRestart(string typing, string after)
	{
		string folder = PanesTests.SaveTutorialDone();
		Game.Run(folder, Game.ToMainMenu + typing);
		return Game.Run(folder, Game.ToMainMenu + after);
	}

	[Fact]
	public void APlateTypedInIsKeptAfterARestartAndBackLeavesItAsItWas()
	{
		string shown = TypeThenRestart("tap customize\nwait 2\ntap plate\ntype DRAG 1\nwait 1\n", "tap customize\nwait 2\ntap plate\nscreen\nback\nwait 1\nscreen\n");

		// The first dump is taken with the keyboard open, where the display ends in '|'. The next
		// line's dump is taken after back, and shows the same text without it.
		Assert.Contains("plateField\n      display: DRAG 1|\n", shown);
		Assert.Contains("plateField\n      display: DRAG 1\n", shown);
	}

	[Fact]
	public void ANameTypedInTheProfileIsKeptAfterARestartAndBackClosesTheKeyboardUnchanged()
	{
		string shown = TypeThenRestart("tap profile\nwait 1\ntap name\ntype Fast Eddie\nback\nwait 1\n", "tap profile\nwait 1\ntap name\nback\nwait 1\nscreen\n");

		Assert.Contains("playerNameField\n      display: Fast Eddie\n", shown);
	}
}
