/*
 * Feeds typed commands to the first scene: a screen after quit prints nothing more, and unknown
 * commands, missing names and wrong arguments come back as messages.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
	[Fact]
	public void TypedWaitScreenAndQuitRunOnTheFirstScene()
	{
		var output = new StringWriter();
		Program.Run(Program.FirstScene, new StringReader("wait 1\nscreen\nquit\nscreen\n"), output);

		string shown = output.ToString();
		Assert.Contains("Privacy policy", shown);
		Assert.Equal(1, shown.Split("Privacy policy").Length - 1);
		// Waiting one second moves the game clock to at least 1.
		Assert.True(Time.time >= 1f);
	}

	[Fact]
	public void UnknownCommandsAndMissingObjectsAreReported()
	{
		Program.Run(Program.FirstScene, new StringReader(string.Empty), new StringWriter());

		Assert.StartsWith("commands:", Program.Command("jump"));
		Assert.Equal("nothing named nowhere on screen\n", Program.Command("tap nowhere"));
		Assert.Equal("usage: hold NAME SECONDS\n", Program.Command("hold accept"));
	}
}
