using System;
using UnityEngine;

/// <summary>
/// Runs the race scene for Race.current: the intro, revving, the countdown, the launch, both cars
/// and the AI each frame, pausing, and the finish. Once both cars are over the line the results
/// go to the race and the menu is loaded to show them. Cars not set in the scene are created here;
/// the opponent's AI is added to its car.
/// </summary>
public class RaceControl : MonoBehaviour
{
	public enum State
	{
		NotStarted,
		Revving,
		Started,
		Finished
	}

	/// <summary>
	/// A car in the race with its share of the distance covered.
	/// </summary>
	public class Racer
	{
		public Car car;
		public AI ai;
		public float progress;
	}

	const float IntroTime = 1f;
	const float FadeOutDelay = 1.5f;
	const float FadeOutTime = 1f;

	public RaceUI ui;
	public Car playerCar;
	public Car opponentCar;

	public State state = State.NotStarted;
	public bool isPaused;
	public Racer player = new Racer();
	public Racer opponent = new Racer();

	Race race;
	bool countdownEnding;
	bool completed;

	void Start()
	{
		race = Race.current;
		float distance = race.DistanceMeters;

		if (!playerCar)
			playerCar = CreateCar("PlayerCar");
		playerCar.Setup(race.playerCarParams, race.isPlayerBoosted ? Race.MechanicBoost : 1f, distance);
		player.car = playerCar;

		if (race.opponent != null)
		{
			if (!opponentCar)
				opponentCar = CreateCar("OpponentCar");
			opponentCar.Setup(race.opponent.carParams, race.opponent.baseEngineMultiplier, distance);
			opponent.car = opponentCar;
			opponent.ai = opponentCar.GetComponent<AI>();
			if (!opponent.ai)
				opponent.ai = opponentCar.gameObject.AddComponent<AI>();
			opponent.ai.car = opponentCar;
			opponent.ai.Init();
		}
		else if (opponentCar != null)
		{
			opponentCar.gameObject.SetActive(false);
		}

		ui.SetCar(playerCar);
		ui.SetForRaceState(State.NotStarted);
		ui.SetInputActive(false);
		ui.SetSkipColliderActive(true);
		this.Invoke(IntroFinished, IntroTime);
		ui.FadeFromBlack();
	}

	Car CreateCar(string name)
	{
		var carObject = new GameObject(name);
		carObject.transform.parent = transform;
		return carObject.AddComponent<Car>();
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		if (state == State.NotStarted)
		{
			playerCar.Step(deltaTime);
			return;
		}

		if (opponent.ai != null)
			opponent.ai.Tick(deltaTime);
		StepRacer(player, deltaTime);
		StepRacer(opponent, deltaTime);

		if (state == State.Started && playerCar.Finished)
			PlayerFinished();
		if (state == State.Finished && !completed && (opponent.car == null || opponent.car.Finished))
			Complete();
	}

	void StepRacer(Racer racer, float deltaTime)
	{
		if (racer.car == null)
			return;
		racer.car.Step(deltaTime);
		if (state != State.Revving)
			racer.progress = racer.car.Distance / race.DistanceMeters;
	}

	void IntroFinished()
	{
		this.CancelInvoke(IntroFinished);
		ui.SetSkipColliderActive(false);
		ui.SetInputActive(true);
	}

	public void SkipIntroCameras()
	{
		IntroFinished();
	}

	public void StartRevving()
	{
		if (state != State.NotStarted)
			return;
		state = State.Revving;
		ui.SetForRaceState(State.Revving);
		if (opponent.ai != null)
			opponent.ai.StartedRevving();
	}

	public void CountdownStarted()
	{
		countdownEnding = false;
	}

	/// <summary>
	/// From here until the launch the race can't be paused.
	/// </summary>
	public void CountdownAlmostFinished()
	{
		countdownEnding = true;
	}

	/// <summary>
	/// The launch: the AI takes its start revs, then both cars drop the clutch.
	/// </summary>
	public void CountdownFinished()
	{
		if (state == State.Started || state == State.Finished)
			return;
		state = State.Started;
		countdownEnding = false;
		if (opponent.ai != null)
		{
			opponent.ai.RaceStarted();
			opponent.car.Launch();
		}
		playerCar.Launch();
		ui.SetForRaceState(State.Started);
	}

	public int GetPlayerRaceTime()
	{
		return (int)Math.Round(playerCar.RaceTime * 1000f);
	}

	void PlayerFinished()
	{
		state = State.Finished;
		ui.RaceWillEnd();
		ui.SetForRaceState(State.Finished);
	}

	void Complete()
	{
		completed = true;
		race.Finish(playerCar.GetResult(), opponent.car != null ? opponent.car.GetResult() : null);
		ui.SetForFinished(race.HasPlayerWon());
		this.Invoke(FadeOut, FadeOutDelay);
		this.Invoke(LoadMenu, FadeOutDelay + FadeOutTime);
	}

	void FadeOut()
	{
		ui.FadeOut(FadeOutTime);
	}

	public bool CanPause()
	{
		return !isPaused && state != State.Finished && !countdownEnding && !MultiplayerController.IsInMultiplayerRace;
	}

	public void Pause()
	{
		isPaused = true;
		Time.timeScale = 0f;
	}

	public void Unpause()
	{
		isPaused = false;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// To the menu, which shows the results of the finished race.
	/// </summary>
	public void LoadMenu()
	{
		Time.timeScale = 1f;
		Application.LoadLevel(RaceLoader.MenuSceneName);
	}

	public void RestartRace()
	{
		Race.SetRestart();
		RaceLoader.LoadMap();
	}

	/// <summary>
	/// Leaves the race unfinished, back to the map.
	/// </summary>
	public void QuitToMain()
	{
		ui.SetInputActive(false);
		RaceLoader.LoadMap();
	}

	public void QuitToShop()
	{
		QuitToMain();
	}
}
