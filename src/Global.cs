/// <summary>
/// Starts the game's data and the player's state. Init loads the game data and the saves; LateInit
/// starts the services that read them.
/// </summary>
public static class Global
{
	public static void Init()
	{
		GameData.LoadFromXML();
		DistributedPrefs.Init();
		GameSessionInfo.Init();
		LoadPlayerState();
	}

	public static void LateInit()
	{
		Rater.Init();
		Analytics.Init();
		StoreManager.Init();
		GameServices.Init();
		MultiplayerController.Init();
	}

	/// <summary>
	/// Reads every manager's state again from the save; fromSnapshot first reads the save again,
	/// which DistributedPrefs takes from the cloud snapshot that GameServices loaded when that is
	/// not behind the local one.
	/// </summary>
	public static void ForceReload(bool fromSnapshot)
	{
		if (fromSnapshot)
			SaveManager.Instance.Load();
		LoadPlayerState();
	}

	/// <summary>
	/// Pause and focus events come while an ad is on screen too; they are not the player leaving.
	/// </summary>
	public static bool PauseEventSuppressed()
	{
		return AdManager.isAdShowing;
	}

	static void LoadPlayerState()
	{
		PlayerData.Load();
		CarManager.Load();
		RaceManager.Load();
		ProfileData.Load();
		TutorialManager.Load();
		AchievementManager.Load();
		DailyManager.Load();
		PromotionManager.Load();
	}
}
