using UnityEngine;

/// <summary>
/// Runs the menu: a stack of panes with the shown one on top, the windows, and whether menu input
/// is taken. Showing a pane hides the one on top first; GoBack returns to the pane below.
/// </summary>
public class MenuControl : MonoBehaviour
{
	public static MenuControl instance;

	public static bool InputSuppressed;
	public static bool InputSuppressedByLoader;

	/// <summary>
	/// Menu input counts only when neither the menu nor the loader holds it back.
	/// </summary>
	public static bool InputEnabled
	{
		get { return !InputSuppressed && !InputSuppressedByLoader; }
	}

	public Pane[] panes;
	public MainPane mainPane;
	public MapPane mapPane;
	public MechanicPane mechanicPane;
	public OptionsPane optionsPane;
	public DailyPane dailyPane;
	public DealerPane dealerPane;
	public BossCarPane bossCarPane;

	public CarShowcase mainShowcase;
	public CarShowcase specialShowcase;

	public StarterPackWindow starterPackWindow;
	public NotificationPromptWindow notifPromptWindow;
	public CreditsWindow creditsWindow;
	public RankingWindow rankingWindow;
	public RankingWindow rankingWindowMultiplayer;
	public RaterWindow raterWindow;

	/// <summary>
	/// Where the next GoBack leads instead of the pane below, as to the daily pane after a daily race.
	/// </summary>
	public PaneType? forceNextPane;

	/// <summary>
	/// The panes that were open when a race started; the menu opens them again, with the results on
	/// top, when the race is over.
	/// </summary>
	static PaneType[] panesBeforeRace;

	PseudoStack<Pane> stack = new PseudoStack<Pane>();

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		foreach (Pane pane in panes)
		{
			pane.gameObject.SetActive(false);
		}

		if (panesBeforeRace != null && Race.current != null)
		{
			// A race restarted from the results comes back to the results, not on top of them.
			foreach (PaneType type in panesBeforeRace)
				if (type != PaneType.Results)
					stack.Push(GetPane(type));
			panesBeforeRace = null;
			if (Race.current.forfeited)
			{
				Race.current = null;
				Pane top = stack.Pop();
				Show(top, false);
			}
			else
			{
				ShowPane(PaneType.Results);
			}
		}
		else
		{
			ShowPane(PaneType.Main);
		}
	}

	/// <summary>
	/// Hands the race to the race scene; the menu comes back with the results.
	/// </summary>
	public void GoRace(RaceData raceData)
	{
		// The tutorial's first races are its own: the solo one has no opponent, the next one meets the
		// opponent of the race chosen.
		TutorialStep step = TutorialManager.Instance.Step;
		if (step < TutorialStep.ZoneRace)
		{
			var tutorialRace = new TutorialRaceData();
			tutorialRace.targetTime = raceData.targetTime;
			tutorialRace.distance = raceData.distance;
			tutorialRace.fuelCost = raceData.fuelCost;
			tutorialRace.winReward = raceData.winReward;
			tutorialRace.Tier = raceData.Tier;
			tutorialRace.opponent = step == TutorialStep.SoloRace ? null : raceData.GetOpponent();
			raceData = tutorialRace;
		}
		var types = new PaneType[stack.Count];
		for (int i = 0; i < stack.Count; i++)
			types[i] = stack[i].type;
		if (RaceLoader.LoadRace(raceData))
			panesBeforeRace = types;
	}

	/// <summary>
	/// Awards each pending level, one popup a level.
	/// </summary>
	public void AwardPendingLevels()
	{
		while (PlayerData.TryAwardPendingLevel())
		{
			CharacterPopup popup = PopupManager.GetCleanCharPopup();
			popup.SetPic("agent");
			popup.SetLabel("popup_level_up_label");
			popup.SetBody("popup_level_up");
			popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Orange, null, true, "popup_ok"));
		}
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public Pane CurrentPane
	{
		get { return stack.Peek(); }
	}

	public void ShowPane(PaneType type)
	{
		ShowPane(type, false);
	}

	/// <summary>
	/// With replaceCurrent the pane on top leaves the stack, so going back skips it.
	/// </summary>
	public void ShowPane(PaneType type, bool replaceCurrent)
	{
		Pane pane = GetPane(type);
		if (pane == null)
			return;
		Show(pane, replaceCurrent);
	}

	void Show(Pane pane, bool replaceCurrent)
	{
		Pane current = CurrentPane;
		if (current == pane)
			return;
		if (current != null)
		{
			if (!current.CanHide())
			{
				current.PrepareToHide();
				return;
			}
			if (replaceCurrent)
				stack.Pop();
			current.Hide();
		}
		stack.RemoveFromEnd(pane);
		stack.Push(pane);
		StartShowing(pane);
	}

	public void GoBack()
	{
		if (forceNextPane.HasValue)
		{
			PaneType next = forceNextPane.Value;
			forceNextPane = null;
			GoBackTo(next);
			return;
		}
		Pane current = CurrentPane;
		if (current == null || stack.Count < 2)
			return;
		if (!current.CanHide())
		{
			current.PrepareToHide();
			return;
		}
		stack.Pop();
		current.Hide();
		StartShowing(CurrentPane);
	}

	/// <summary>
	/// Goes back down the stack to the pane of that type, or shows it when it is not on the stack.
	/// </summary>
	public void GoBackTo(PaneType type)
	{
		Pane pane = GetPane(type);
		if (pane == null)
			return;
		if (!stack.Contains(pane))
		{
			ShowPane(type, true);
			return;
		}
		Pane current = CurrentPane;
		while (CurrentPane != pane)
			stack.Pop();
		if (current != pane)
		{
			current.Hide();
			StartShowing(pane);
		}
	}

	public void RemovePane(PaneType type)
	{
		Pane pane = GetPane(type);
		if (pane != null)
			stack.RemoveFromEnd(pane);
	}

	/// <summary>
	/// A pane takes the back key from when it starts to show, until it starts to hide: it registers
	/// before it shows, so that what it opens as it shows takes the key first.
	/// </summary>
	void StartShowing(Pane pane)
	{
		EscapeButtonHandler.Register(pane);
		pane.Show();
	}

	public void PaneShown(Pane pane)
	{
		pane.Refresh();
	}

	public void PaneWillHide(Pane pane)
	{
		EscapeButtonHandler.Deregister(pane);
	}

	/// <summary>
	/// Nothing in the menu waits for a pane to finish hiding.
	/// </summary>
	public void PaneHidden(Pane pane)
	{
	}

	Pane GetPane(PaneType type)
	{
		foreach (Pane pane in panes)
		{
			if (pane.type == type)
				return pane;
		}
		return null;
	}

	public void ShowOptions()
	{
		ShowPane(PaneType.Options);
	}

	public void ShowMechanic(MechanicPane.Mode mode)
	{
		mechanicPane.SetMode(mode);
		ShowPane(PaneType.Mechanic);
	}

	public void ShowDealerFromMain()
	{
		ShowPane(PaneType.CarShop);
	}

	public void ShowCustomize()
	{
		GoBackTo(PaneType.Customize);
	}

	public void ShowUpgrades()
	{
		GoBackTo(PaneType.Upgrades);
	}

	public void ShowPendingBossCar()
	{
		bossCarPane.SetForBeatenTier(PromotionManager.Instance.PendingBossCarTier.Value);
		ShowPane(PaneType.BossCar);
	}

	public void ShowAchievements()
	{
		GameServices.ShowAchievements();
	}

	public void ShowLeaderboards()
	{
		GameServices.ShowLeaderboards();
	}
}
