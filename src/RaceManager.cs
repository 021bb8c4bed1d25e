using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress through the tiers: the highest unlocked tier, how far each race group of
/// each tier has been won, the tiers whose demo was shown, and the counts of races completed.
/// Beating the last boss of the highest unlocked tier unlocks the next one.
/// </summary>
public class RaceManager
{
	private const string PrefsKey = "RaceManager";
	private const char SaveSeparator = ';';
	private const int LimitedUnlockTier = 2;
	private const int ModifiedUnlockTier = 3;

	public static RaceManager Instance { get; private set; }

	public int UnlockedTier { get; private set; }
	public int TotalStreetRacesCompleted { get; private set; }
	public int TotalModifiedRacesCompleted { get; private set; }

	List<int> shownDemoTiers = new List<int>();
	string lastBossAnalyticsId = "none";

	public static void Load()
	{
		Instance = new RaceManager();
		Instance.UnlockedTier = 1;
		string saved = SaveManager.Instance.GetString(PrefsKey);
		if (string.IsNullOrEmpty(saved))
			return;

		Dictionary<string, string> dict = Helper.ParseStringToDictionary(saved, SaveSeparator);
		Instance.UnlockedTier = int.Parse(dict["unlocked"]);
		Instance.TotalStreetRacesCompleted = int.Parse(dict["street"]);
		Instance.TotalModifiedRacesCompleted = int.Parse(dict["modified"]);
		Instance.lastBossAnalyticsId = dict["lastBoss"];
		if (dict["demos"].Length > 0)
			Instance.shownDemoTiers.AddRange(Helper.ParseStringToIntArray(dict["demos"], ','));

		RaceTier[] tiers = Instance.GetTierDatas();
		for (int i = 0; i < tiers.Length; i++)
		{
			string key = "t" + (i + 1);
			if (!dict.ContainsKey(key))
				continue;
			int[] steps = Helper.ParseStringToIntArray(dict[key], ',');
			tiers[i].zoneRaceGroup.SetRank((ZoneRaceData.Rank)steps[0]);
			tiers[i].dailyRaceGroup.CurrentStep = steps[1];
			tiers[i].influenceRaceGroup.CurrentStep = steps[2];
			tiers[i].limitedRaceGroup.CurrentStep = steps[3];
			tiers[i].masterRaceGroup.CurrentStep = steps[4];
			tiers[i].modifiedGroup.CurrentStep = steps[5];
			tiers[i].bossRaceGroup.CurrentStep = steps[6];
		}
	}

	void Save()
	{
		var dict = new Dictionary<string, string>();
		dict.Add("unlocked", UnlockedTier.ToString());
		dict.Add("street", TotalStreetRacesCompleted.ToString());
		dict.Add("modified", TotalModifiedRacesCompleted.ToString());
		dict.Add("lastBoss", lastBossAnalyticsId);
		dict.Add("demos", string.Join(",", shownDemoTiers));
		RaceTier[] tiers = GetTierDatas();
		for (int i = 0; i < tiers.Length; i++)
		{
			dict.Add("t" + (i + 1), string.Join(",", (int)tiers[i].zoneRaceGroup.Rank, tiers[i].dailyRaceGroup.CurrentStep,
				tiers[i].influenceRaceGroup.CurrentStep, tiers[i].limitedRaceGroup.CurrentStep, tiers[i].masterRaceGroup.CurrentStep,
				tiers[i].modifiedGroup.CurrentStep, tiers[i].bossRaceGroup.CurrentStep));
		}
		SaveManager.Instance.SetString(PrefsKey, Helper.DictionaryToString(dict, SaveSeparator));
		// The race count as the cloud snapshot and its conflict window read it, and the local count it is weighed against.
		string races = (TotalStreetRacesCompleted + TotalModifiedRacesCompleted).ToString();
		SaveManager.Instance.SetString("totalraces", races);
		PlayerPrefs.SetString("TMP_PROGRESS", races);
	}

	public int TierCount
	{
		get { return GameData.instance.raceTiers.Count; }
	}

	public int ClampedUnlockedTier
	{
		get { return Mathf.Clamp(UnlockedTier, 1, TierCount); }
	}

	/// <summary>
	/// tier is 1-based.
	/// </summary>
	public RaceTier GetTierData(int tier)
	{
		return GameData.instance.raceTiers[tier - 1];
	}

	public RaceTier[] GetTierDatas()
	{
		return GameData.instance.raceTiers.ToArray();
	}

	/// <summary>
	/// tierIndex is 0-based, as the map's tier list counts.
	/// </summary>
	public BossRaceGroup GetBossGroup(int tierIndex)
	{
		return GameData.instance.raceTiers[tierIndex].bossRaceGroup;
	}

	public bool IsLimitedUnlocked()
	{
		return UnlockedTier >= LimitedUnlockTier;
	}

	public bool IsModifiedUnlocked()
	{
		return UnlockedTier >= ModifiedUnlockTier;
	}

	/// <summary>
	/// The lowest unlocked tier above the first whose demo has not been shown, or null.
	/// </summary>
	public int? GetLowestPendingDemoTier()
	{
		for (int tier = 2; tier <= ClampedUnlockedTier; tier++)
		{
			if (!shownDemoTiers.Contains(tier))
				return tier;
		}
		return null;
	}

	public void ShownDemoForTier(int tier)
	{
		if (!shownDemoTiers.Contains(tier))
			shownDemoTiers.Add(tier);
		Save();
	}

	public string GetLastBossAnalyticsId()
	{
		return lastBossAnalyticsId;
	}

	/// <summary>
	/// Compares the car's time with the race's target time, in seconds, against the tier's
	/// thresholds: the further ahead of the target, the easier.
	/// </summary>
	public RaceDifficulty CalcRelativeDifficultyByTime(int tier, int targetTime, int time)
	{
		DifficultyThresholdGroup thresholds = GameData.instance.difficulties[tier - 1];
		float secondsAhead = (targetTime - time) / 1000f;
		if (secondsAhead >= thresholds.easyTime)
			return RaceDifficulty.Easy;
		if (secondsAhead >= thresholds.challengingTime)
			return RaceDifficulty.Challenging;
		if (secondsAhead >= thresholds.hardTime)
			return RaceDifficulty.Hard;
		return RaceDifficulty.Impossible;
	}

	/// <summary>
	/// Counts a completed race; a won race moves its group on to the next race (the street race
	/// stays at the rank the player chose on the map), and the last boss
	/// of the highest unlocked tier unlocks the next tier.
	/// </summary>
	public void RaceCompleted(RaceData race, bool won)
	{
		if (race.Variant == RaceVariant.Modified)
			TotalModifiedRacesCompleted++;
		else
			TotalStreetRacesCompleted++;
		if (race.Variant == RaceVariant.Daily)
			DailyManager.Instance.RaceCompleted((DailyRaceData)race, won);

		if (won)
		{
			RaceTier tier = GetTierData(race.Tier);
			switch (race.Variant)
			{
			case RaceVariant.Influence:
				Advance(tier.influenceRaceGroup, race);
				break;
			case RaceVariant.Limited:
				Advance(tier.limitedRaceGroup, race);
				break;
			case RaceVariant.Master:
				Advance(tier.masterRaceGroup, race);
				break;
			case RaceVariant.Modified:
				Advance(tier.modifiedGroup, race);
				break;
			case RaceVariant.Boss:
				if (Advance(tier.bossRaceGroup, race))
				{
					lastBossAnalyticsId = "boss_" + race.Tier + "_" + tier.bossRaceGroup.CurrentStep;
					if (!tier.bossRaceGroup.CanRace() && race.Tier == UnlockedTier && UnlockedTier < TierCount)
						UnlockedTier++;
				}
				break;
			}
		}
		Save();
	}

	static bool Advance<T>(RaceGroup<T> group, RaceData race) where T : RaceData
	{
		if (!group.CanRace() || group.GetCurrentRace() != (race.original ?? race))
			return false;
		group.CurrentStep++;
		return true;
	}
}
