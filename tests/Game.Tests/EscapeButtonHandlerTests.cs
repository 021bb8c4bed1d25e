/*
 * Checks that a back press reaches only the most recently registered escape handler, and after
 * that one is deregistered, the one registered before it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EscapeButtonHandlerTests : EngineTest
{
	class Handler : IEscapeBackable
	{
		public List<string> log;
		public string name;

		public void EscapeButtonAction()
		{
			log.Add(name);
		}
	}

	[Fact]
	public void BackGoesToTheLastRegisteredHandlerOnly()
	{
		var log = new List<string>();
		var first = new Handler { log = log, name = "first" };
		var second = new Handler { log = log, name = "second" };
		EscapeButtonHandler.Register(first);
		EscapeButtonHandler.Register(second);

		Program.Command("back");
		EscapeButtonHandler.Deregister(second);
		Program.Command("back");
		EscapeButtonHandler.Deregister(first);
		Program.Command("back");
		EngineLoop.Run(0.5f);

		// The third back, sent with both handlers deregistered, adds nothing to the log.
		Assert.Equal(new[] { "second", "first" }, log);
	}
}
