using UnityEngine;

/// <summary>
/// Runs a race of one car, driven by the AI, without showing it: a perfect launch, a shift at
/// every perfect RPM and nitro in first gear, stepped as the game's frames step. It finds the
/// engine multiplier with which a car reaches a reference time.
/// </summary>
public class GameSimulator : MonoBehaviour
{
	public const float TimeStep = 1f / 30f;
	const float MaxRaceTime = 120f;
	const float MinMult = 0.1f;
	const float MaxMult = 10f;
	const int MaxSearchSteps = 30;

	CarParams carParams;
	float tolerance;
	Car car;
	AI ai;

	/// <summary>
	/// tolerance is how close to the reference time the search must get, in percent of it.
	/// </summary>
	public void Setup(CarParams carParams, float tolerance)
	{
		this.carParams = carParams;
		this.tolerance = tolerance;
		car = gameObject.GetComponent<Car>();
		if (!car)
			car = gameObject.AddComponent<Car>();
		car.Setup(carParams, 1f, Race.GetDistanceMeters(RaceDistance.Quarter));
		ai = gameObject.GetComponent<AI>();
		if (!ai)
			ai = gameObject.AddComponent<AI>();
		ai.car = car;
		ai.Init();
	}

	/// <summary>
	/// The engine multiplier with which the car's simulated time over the distance is refTime (ms).
	/// </summary>
	public float FindBestEngineMult(int refTime, RaceDistance distance = RaceDistance.Quarter)
	{
		float low = MinMult;
		float high = MaxMult;
		float mult = 1f;
		for (int i = 0; i < MaxSearchSteps; i++)
		{
			int time = Simulate(mult, distance);
			if (Mathf.Abs(time - refTime) <= refTime * tolerance / 100f)
				break;
			// A stronger engine gives a shorter time.
			if (time > refTime)
				low = mult;
			else
				high = mult;
			mult = (low + high) / 2f;
		}
		return mult;
	}

	/// <summary>
	/// The car's time over the distance in ms with the engine multiplier.
	/// </summary>
	public int Simulate(float engineMultiplier, RaceDistance distance)
	{
		car.Setup(carParams, engineMultiplier, Race.GetDistanceMeters(distance));
		ai.RaceStarted();
		car.Launch();
		while (!car.Finished && car.RaceTime < MaxRaceTime)
		{
			ai.Tick(TimeStep);
			car.Step(TimeStep);
		}
		return car.GetResult().timeMillis;
	}

	/// <summary>
	/// A car's simulated time in ms, for the menus' estimates.
	/// </summary>
	public static int SimulateTime(CarParams carParams, RaceDistance distance, float engineMultiplier)
	{
		GameSimulator sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
		sim.Setup(carParams, 0f);
		int time = sim.Simulate(engineMultiplier, distance);
		Destroy(sim.gameObject);
		return time;
	}
}
