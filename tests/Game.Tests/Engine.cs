using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test that runs frames starts from a clean engine and an empty save folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		EngineLoop.Reset();
		// The session count is static: each test counts its own, as a new process does.
		GameSessionInfo.sessionNumber = 0;
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}
}
