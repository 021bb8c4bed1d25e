using System.Collections.Generic;

/// <summary>
/// The achievements the game unlocks itself, kept in the save with whether Play Games has taken
/// them; GameServices reports the unlocked ones that are not yet reported when the player signs in.
/// </summary>
public class AchievementManager
{
	private const string PrefsKey = "Achievements";
	private const char SaveSeparator = ';';
	private const long MillionaireCash = 1000000;

	public class Achievement
	{
		/// <summary>
		/// The AchievID as a number, the form GameServices.GetAchieveBundleId reads.
		/// </summary>
		public string id;
		public bool unlocked;
		public bool reportedToServices;

		public Achievement(AchievID achievID)
		{
			id = ((int)achievID).ToString();
		}

		public void TryReportToGameServices()
		{
			GameServices.ReportAchiev((AchievID)int.Parse(id));
		}
	}

	public static AchievementManager Instance { get; private set; }

	public Dictionary<AchievID, Achievement> achievements = new Dictionary<AchievID, Achievement>();

	public static void Load()
	{
		Instance = new AchievementManager();
		Instance.achievements.Add(AchievID.Millionare, new Achievement(AchievID.Millionare));
		Instance.achievements.Add(AchievID.CarOfYourDreams, new Achievement(AchievID.CarOfYourDreams));

		string saved = SaveManager.Instance.GetString(PrefsKey);
		if (string.IsNullOrEmpty(saved))
			return;
		foreach (KeyValuePair<string, string> pair in Helper.ParseStringToDictionary(saved, SaveSeparator))
		{
			Achievement achievement;
			if (!Instance.achievements.TryGetValue((AchievID)int.Parse(pair.Key), out achievement))
				continue;
			achievement.unlocked = pair.Value[0] == '1';
			achievement.reportedToServices = pair.Value[1] == '1';
		}
	}

	public void Save()
	{
		var dict = new Dictionary<string, string>();
		foreach (Achievement achievement in achievements.Values)
			dict.Add(achievement.id, (achievement.unlocked ? "1" : "0") + (achievement.reportedToServices ? "1" : "0"));
		SaveManager.Instance.SetString(PrefsKey, Helper.DictionaryToString(dict, SaveSeparator));
	}

	/// <summary>
	/// totalCash is all the cash the player has earned.
	/// </summary>
	public void CashEarned(long totalCash)
	{
		if (totalCash >= MillionaireCash)
			Unlock(AchievID.Millionare);
	}

	public void HyperionRaceWon()
	{
		Unlock(AchievID.CarOfYourDreams);
	}

	void Unlock(AchievID achievID)
	{
		Achievement achievement = achievements[achievID];
		if (achievement.unlocked)
			return;
		achievement.unlocked = true;
		Save();
		achievement.TryReportToGameServices();
	}
}
