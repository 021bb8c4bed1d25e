using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The daily race series: the daily races of one tier, one a day in order. After each race the
/// next opens at the start of the following day. A lost day is raced again once; lost again it
/// stays failed and the series goes on. When the last day has been raced and its day is over, a
/// new series starts with the daily races of the player's tier.
/// </summary>
public class DailyManager
{
	private const string PrefsKey = "DailyManager";
	private const char SaveSeparator = ';';
	private const char ListSeparator = ',';

	public static DailyManager Instance { get; private set; }

	int tier;
	/// <summary>
	/// The result of each day raced in the series, day 1 first.
	/// </summary>
	List<DailyState> results = new List<DailyState>();
	/// <summary>
	/// Epoch seconds at which the next race opens.
	/// </summary>
	long nextRaceTime;

	public static void Load()
	{
		Instance = new DailyManager();
		string saved = SaveManager.Instance.GetString(PrefsKey);
		if (!string.IsNullOrEmpty(saved))
		{
			Dictionary<string, string> dict = Helper.ParseStringToDictionary(saved, SaveSeparator);
			Instance.tier = int.Parse(dict["tier"]);
			Instance.nextRaceTime = long.Parse(dict["next"], CultureInfo.InvariantCulture);
			if (dict["results"].Length > 0)
			{
				foreach (int result in Helper.ParseStringToIntArray(dict["results"], ListSeparator))
					Instance.results.Add((DailyState)result);
			}
		}
		Instance.Refresh();
	}

	void Save()
	{
		var dict = new Dictionary<string, string>();
		dict.Add("tier", tier.ToString());
		dict.Add("next", nextRaceTime.ToString(CultureInfo.InvariantCulture));
		dict.Add("results", string.Join(ListSeparator.ToString(), results.ConvertAll(result => ((int)result).ToString())));
		SaveManager.Instance.SetString(PrefsKey, Helper.DictionaryToString(dict, SaveSeparator));
	}

	/// <summary>
	/// The races of the series, day 1 first.
	/// </summary>
	public DailyRaceData[] races
	{
		get
		{
			Refresh();
			return Group.races;
		}
	}

	/// <summary>
	/// Index of the last day raced, from 0; -1 before the first race of the series.
	/// </summary>
	public int ClearedDay
	{
		get
		{
			Refresh();
			return results.Count - 1;
		}
	}

	/// <summary>
	/// Seconds until the next race opens; 0 once it is open.
	/// </summary>
	public int CooldownSeconds
	{
		get { return (int)Math.Max(0, nextRaceTime - Now()); }
	}

	public int GetMaxStep()
	{
		Refresh();
		return Group.MaxStep;
	}

	public bool CanRace()
	{
		Refresh();
		return CooldownSeconds <= 0 && CurrentIndex < Group.MaxStep;
	}

	/// <summary>
	/// True when the race at hand is the repeat of a lost day.
	/// </summary>
	public bool IsCurrentRaceRepeated()
	{
		Refresh();
		return IsRepeatPending;
	}

	/// <summary>
	/// The race of the day at hand, or the last one while the finished series waits for its day to
	/// end; null when the tier has no daily races.
	/// </summary>
	public DailyRaceData GetCurrentRace()
	{
		Refresh();
		if (Group.MaxStep == 0)
			return null;
		return Group.races[Math.Min(CurrentIndex, Group.MaxStep - 1)];
	}

	/// <summary>
	/// day is the index from 0. The day at hand is Active once it is open, and Inactive, as are
	/// the days after it, until then.
	/// </summary>
	public DailyState GetStateForDay(int day)
	{
		Refresh();
		if (day >= 0 && day < results.Count)
			return results[day];
		if (day == results.Count && !IsRepeatPending && CooldownSeconds <= 0)
			return DailyState.Active;
		return DailyState.Inactive;
	}

	/// <summary>
	/// Records the result of the race at hand and closes the series until the next day. Any other
	/// race, or one run while the series is closed, changes nothing.
	/// </summary>
	public void RaceCompleted(DailyRaceData race, bool won)
	{
		if (!CanRace() || race.Tier != tier || race.day != GetCurrentRace().day)
			return;

		if (IsRepeatPending)
			results[results.Count - 1] = won ? DailyState.Completed : DailyState.Failed;
		else
			results.Add(won ? DailyState.Completed : DailyState.ActiveFailed);

		nextRaceTime = DateTime.Today.AddDays(1).toEpochTime();
		Refresh();
		Save();
	}

	DailyRaceGroup Group
	{
		get { return RaceManager.Instance.GetTierData(tier).dailyRaceGroup; }
	}

	bool IsRepeatPending
	{
		get { return results.Count > 0 && results[results.Count - 1] == DailyState.ActiveFailed; }
	}

	int CurrentIndex
	{
		get { return IsRepeatPending ? results.Count - 1 : results.Count; }
	}

	/// <summary>
	/// Starts a new series while none has begun or once the last one is over, and keeps the map's
	/// daily item on the day at hand.
	/// </summary>
	void Refresh()
	{
		bool validTier = tier >= 1 && tier <= RaceManager.Instance.TierCount;
		bool seriesOver = validTier && results.Count >= Group.MaxStep && !IsRepeatPending && CooldownSeconds <= 0;
		if (!validTier || results.Count == 0 || seriesOver)
		{
			int newTier = PickTier();
			if (newTier != tier || results.Count > 0)
			{
				if (validTier)
					Group.CurrentStep = 0;
				tier = newTier;
				results.Clear();
				Save();
			}
		}
		Group.CurrentStep = CurrentIndex;
	}

	/// <summary>
	/// The player's tier, or the highest tier below it that has daily races.
	/// </summary>
	static int PickTier()
	{
		int unlocked = RaceManager.Instance.ClampedUnlockedTier;
		for (int t = unlocked; t >= 1; t--)
		{
			if (RaceManager.Instance.GetTierData(t).dailyRaceGroup.MaxStep > 0)
				return t;
		}
		return unlocked;
	}

	static long Now()
	{
		return DateTime.Now.toEpochTime();
	}
}
