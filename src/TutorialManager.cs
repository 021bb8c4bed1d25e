using System.Collections.Generic;

/// <summary>
/// The player's place in the tutorial. A step moves on when RaceManager has counted a race that the
/// step asked for (Race.current is the race just completed), or when the panes report its event.
/// While the tutorial runs, the menu buttons named in RestrictedActions do nothing.
/// </summary>
public class TutorialManager
{
	private const string PrefsKey = "TutorialManager";
	private const char SaveSeparator = ';';

	/// <summary>
	/// MenuButton.actionName of the buttons that lead away from the race map.
	/// </summary>
	static readonly string[] RestrictedActions = {
		"dealer", "upgrades", "garage", "customize", "daily", "shop", "profile", "options",
		"leaderboards", "achievements", "social"
	};

	public static TutorialManager Instance { get; private set; }

	public int timesFailedPerfectStart;

	TutorialStep step;
	MechanicTutorialStep mechanicStep;
	bool done;
	int racesSeen;

	public static void Load()
	{
		Instance = new TutorialManager();
		string saved = SaveManager.Instance.GetString(PrefsKey);
		if (string.IsNullOrEmpty(saved))
		{
			Instance.racesSeen = Instance.CountRaces();
			return;
		}

		Dictionary<string, string> dict = Helper.ParseStringToDictionary(saved, SaveSeparator);
		Instance.step = (TutorialStep)int.Parse(dict["step"]);
		Instance.mechanicStep = (MechanicTutorialStep)int.Parse(dict["mechanic"]);
		Instance.done = dict["done"] == "1";
		Instance.racesSeen = int.Parse(dict["races"]);
	}

	void Save()
	{
		var dict = new Dictionary<string, string>();
		dict.Add("step", ((int)step).ToString());
		dict.Add("mechanic", ((int)mechanicStep).ToString());
		dict.Add("done", done ? "1" : "0");
		dict.Add("races", racesSeen.ToString());
		SaveManager.Instance.SetString(PrefsKey, Helper.DictionaryToString(dict, SaveSeparator));
	}

	public TutorialStep Step
	{
		get
		{
			CheckCompletedRaces();
			return step;
		}
	}

	public MechanicTutorialStep MechanicStep
	{
		get
		{
			CheckCompletedRaces();
			return mechanicStep;
		}
	}

	public bool IsDone()
	{
		CheckCompletedRaces();
		return done;
	}

	/// <summary>
	/// True once the tutorial has reached step (or is over).
	/// </summary>
	public bool StepIsDone(TutorialStep step)
	{
		CheckCompletedRaces();
		return done || this.step >= step;
	}

	public bool IsActionRestricted(string actionName)
	{
		if (string.IsNullOrEmpty(actionName) || IsDone())
			return false;
		return System.Array.IndexOf(RestrictedActions, actionName) >= 0;
	}

	/// <summary>
	/// Only the free mechanic moves the tutorial on: it ends the mechanic lesson, and with it the
	/// tutorial. Nitro and leaving the customize pane ask nothing of it.
	/// </summary>
	public void TutorialEventCompleted(TutorialEvent tutorialEvent)
	{
		if (tutorialEvent != TutorialEvent.FreeMechanicUsed || done)
			return;
		if (MechanicStep == MechanicTutorialStep.None || mechanicStep == MechanicTutorialStep.Exited)
			return;
		mechanicStep = MechanicTutorialStep.Exited;
		if (step == TutorialStep.BossRaceLost)
			done = true;
		Save();
	}

	int CountRaces()
	{
		if (RaceManager.Instance == null)
			return 0;
		return RaceManager.Instance.TotalStreetRacesCompleted + RaceManager.Instance.TotalModifiedRacesCompleted;
	}

	/// <summary>
	/// Moves the step on for the race that RaceManager counted since the last look.
	/// </summary>
	void CheckCompletedRaces()
	{
		int races = CountRaces();
		if (done || races == racesSeen)
			return;
		racesSeen = races;

		Race race = Race.current;
		bool won = race != null && race.HasPlayerWon();
		RaceVariant variant = race != null ? race.RaceVariant : RaceVariant.Career;
		switch (step)
		{
		case TutorialStep.SoloRace:
			step = TutorialStep.InitialOpponentRace;
			timesFailedPerfectStart = 0;
			break;
		case TutorialStep.InitialOpponentRace:
		case TutorialStep.InitialOpponentRaceLost:
			step = won ? TutorialStep.ZoneRace : TutorialStep.InitialOpponentRaceLost;
			break;
		case TutorialStep.ZoneRace:
		case TutorialStep.ZoneRaceExplained:
			if (won && variant == RaceVariant.Zone)
				step = TutorialStep.InfluenceRace;
			break;
		case TutorialStep.InfluenceRace:
		case TutorialStep.InfluenceRaceExplained:
			if (won && variant == RaceVariant.Influence)
				step = TutorialStep.ZeroRacesAfterRanking;
			break;
		case TutorialStep.ZeroRacesAfterRanking:
			step = TutorialStep.BossRace;
			break;
		case TutorialStep.BossRace:
		case TutorialStep.BossRaceExplained:
			if (variant != RaceVariant.Boss)
				break;
			if (won)
			{
				done = true;
			}
			else
			{
				step = TutorialStep.BossRaceLost;
				mechanicStep = MechanicTutorialStep.Started;
			}
			break;
		case TutorialStep.BossRaceLost:
			done = true;
			mechanicStep = MechanicTutorialStep.Exited;
			break;
		}
		Save();
	}
}
