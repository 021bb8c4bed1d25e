/*
 * Loads the shipped game data and checks its basic contents, then, on a copy of the raw sources,
 * empties cars and race tiers, taps every import debug button in order and requires the re-saved
 * XML to equal the shipped file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameDataTests : EngineTest
{
	class RawButtons : MonoBehaviour
	{
		void OnGUI()
		{
			RawManager.DrawDebugButtons(0, 4);
		}
	}

	/// <summary>
	/// Listed in tap order; each text must equal the drawn button's label, newlines included,
	/// because a tapped button is matched by its text.
	/// </summary>
	static readonly string[] ImportButtons =
	{
		"Clear races", "Get influence\nfrom raw", "Get boss\nfrom raw", "Get daily\nfrom raw", "Get zone\nfrom raw",
		"Get mod\nfrom raw", "Get master\nfrom raw", "Get limit\nfrom raw", "Get mapinfo\nfrom raw",
		"Clear cars", "Get colors\nfrom raw", "Load cars\nfrom raw", "Load manu\nfrom raw", "Load upg\nfrom raw",
		"Load dec\nfrom raw", "Connect dec\nfrom raw", "Connect col\nfrom raw", "Get eng\nfrom raw", "Get parts\nfrom raw",
		"Save shop\nfrom raw", "Get level\nfrom raw", "Get names\nfrom raw", "Get diff\nfrom raw", "Get credits\nfrom raw",
	};

	[Fact]
	public void GameDataLoads()
	{
		GameData.LoadFromXML();

		GameData data = GameData.instance;
		Assert.True(data.cars.Count >= 3);
		Assert.Equal(2, data.raceTiers.Count);
		Assert.NotEmpty(data.shopData.GetItemsByType(CurrencyType.Premium));
		Assert.NotNull(data.shopData.GetSpecialItemForTier(1));
		Assert.NotEmpty(data.mechanic.helpDatas);
	}

	[Fact]
	public void RawImportRefillsGameDataAndSavesTheXmlThatLoads()
	{
		string repo = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(repo, "Assets/Res/Raw")))
			repo = Path.GetDirectoryName(repo);
		string work = Path.Combine(Application.persistentDataPath, "work");
		Directory.CreateDirectory(Path.Combine(work, "Assets/Res"));
		CopyFolder(Path.Combine(repo, "Assets/Res/Raw"), Path.Combine(work, "Assets/Res/Raw"));
		string oldFolder = Directory.GetCurrentDirectory();
		// Relative paths now resolve inside the copy, so the import reads the copied raw files and
		// the save writes there, not into the repository.
		Directory.SetCurrentDirectory(work);
		try
		{
			GameData.LoadFromXML();
			new GameObject("raw").AddComponent<RawButtons>();
			// One frame lets OnGUI draw the buttons before any is tapped.
			EngineLoop.Frame();
			// Emptied so the comparison passes only if the taps rebuild cars and tiers.
			GameData.instance.cars.Clear();
			GameData.instance.raceTiers.Clear();

			foreach (string button in ImportButtons)
				Assert.True(EngineLoop.Tap(button), button);
			GameData.SaveToXML(false);

			Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/XML/GameData.xml")),
				File.ReadAllText("src/Resources/XML/GameData.xml"));
		}
		finally
		{
			// The working directory is process-wide, so it is restored even when an assert fails.
			Directory.SetCurrentDirectory(oldFolder);
		}
	}

	/// <summary>
	/// Copies only the files directly inside from; subfolders are left out.
	/// </summary>
	static void CopyFolder(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from))
			File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
	}
}
