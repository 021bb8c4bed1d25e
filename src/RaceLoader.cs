using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen between the menu and a race. It stays across the load, shows the race's
/// name, and hides itself a moment after the race scene is loaded (or at once on back). LoadMap
/// leaves a race for the menu's map, or runs it again when a restart was set.
/// </summary>
public class RaceLoader : MonoBehaviour
{
	public const string RaceSceneName = "Race";
	public const string MenuSceneName = "Menu";
	const float ShowTimeAfterLoad = 1f;

	public static RaceLoader instance;

	public bool isLoaded;
	public TextMesh label;

	/// <summary>
	/// Starts the race (Race.Start): false, and no scene loaded, when the fuel is short.
	/// </summary>
	public static bool LoadRace(RaceData raceData)
	{
		return Race.Start(raceData);
	}

	/// <summary>
	/// Shows the loading screen and loads the race scene for Race.current.
	/// </summary>
	public static void LoadRaceScene()
	{
		if (instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<RaceLoader>(null);
			DontDestroyOnLoad(instance.gameObject);
			var labelObject = new GameObject("raceLoaderLabel");
			labelObject.transform.parent = instance.transform;
			instance.label = labelObject.AddComponent<TextMesh>();
			// The background covers the screen and takes the touches meant for the menu under it.
			var background = new GameObject("background");
			background.transform.parent = instance.transform;
			background.AddComponent<BoxCollider>();
		}
		instance.Show();
	}

	/// <summary>
	/// Back to the menu, where a forfeited race opens the map; with a restart set, the same race is
	/// started again, fuel permitting.
	/// </summary>
	public static void LoadMap()
	{
		Time.timeScale = 1f;
		Race race = Race.current;
		if (race != null && Race.restartPending)
		{
			Race.restartPending = false;
			if (Race.Start(race.raceData))
				return;
		}
		if (race != null && race.playerResult == null)
			race.Forfeit();
		if (instance != null)
			instance.Hide();
		Application.LoadLevel(MenuSceneName);
	}

	void Show()
	{
		CancelInvoke();
		isLoaded = false;
		gameObject.SetActive(true);
		label.text = Race.current != null ? StringManager.Get(Race.current.raceData.NameId) : "";
		StartCoroutine(Load());
	}

	IEnumerator Load()
	{
		yield return Application.LoadLevelAsync(RaceSceneName);
		isLoaded = true;
		this.Invoke(Hide, ShowTimeAfterLoad);
	}

	public void Hide()
	{
		CancelInvoke();
		isLoaded = false;
		gameObject.SetActive(false);
	}
}
