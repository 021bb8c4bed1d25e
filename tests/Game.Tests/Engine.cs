using System;
using System.IO;
using System.Reflection;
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
		// The session count and the profile's totals are static, and an empty save keeps them: each test
		// starts from none, as a new process does.
		GameSessionInfo.sessionNumber = 0;
		foreach (PropertyInfo total in typeof(ProfileData).GetProperties(BindingFlags.Public | BindingFlags.Static))
			total.SetValue(null, Convert.ChangeType(0, total.PropertyType));
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}
}
