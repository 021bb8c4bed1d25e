using UnityEngine;

/// <summary>
/// The race being run: its data, the opponent tuned to the race's target time, the player's car
/// as raced, and the results once both cars have finished. Start spends the race's fuel and loads
/// the race scene; the menu reads current for the results (or, when forfeited, goes back to the
/// map).
/// </summary>
public class Race
{
	/// <summary>
	/// Engine multiplier of the player's car while a hired mechanic helps.
	/// </summary>
	public const float MechanicBoost = 1.05f;
	const int IdealShiftCash = 25;
	const int IdealStartCash = 50;

	public static class RaceVariants
	{
		public const RaceVariant MULTIPLAYER_ONLINE = RaceVariant.Influence;
	}

	public class Result
	{
		public int timeMillis;
		public int finishSpeed;
		public int timeTo60Millis;
		public int timeTo100Millis;
		public int earlyShifts;
		public int perfectShifts;
		public int lateShifts;
		public bool perfectStart;
	}

	public static Race current;

	/// <summary>
	/// Set by SetRestart: the next RaceLoader.LoadMap runs the race again instead.
	/// </summary>
	internal static bool restartPending;

	public RaceData raceData;
	public Opponent opponent;
	public CarParams playerCarParams;
	public bool isPlayerBoosted;
	public bool forfeited;
	public Result playerResult;
	public Result opponentResult;

	public Race(RaceData raceData)
	{
		this.raceData = raceData;
		Opponent raceOpponent = raceData.opponent != null ? raceData.GetOpponent() : null;
		if (raceOpponent != null)
		{
			raceOpponent.ChooseLooks();
			// A multiplayer race comes with its opponent already tuned to a leaderboard time.
			if (raceOpponent.baseEngineMultiplier == 1f)
			{
				int targetTime = raceData.targetTime;
				ZoneRaceData zone = raceData as ZoneRaceData;
				if (zone != null)
					targetTime += Random.Range(-zone.targetTimeModMinus, zone.targetTimeModPlus + 1);
				GameSimulator sim = CreationHelper.SpawnScriptInstance<GameSimulator>(null);
				sim.Setup(raceOpponent.carParams, 0.25f);
				raceOpponent.baseEngineMultiplier = sim.FindBestEngineMult(targetTime, raceData.distance);
				Object.Destroy(sim.gameObject);
			}
		}
		opponent = raceOpponent;
		playerCarParams = CarManager.Instance.CurrentPlayerCar.GetParams();
		ModifiedRaceData modified = raceData as ModifiedRaceData;
		if (modified != null)
			playerCarParams.upgradeLevels = modified.playerUpgrades;
		isPlayerBoosted = PlayerData.MechanicRaces > 0;
	}

	public RaceVariant RaceVariant
	{
		get { return raceData.Variant; }
	}

	public float DistanceMeters
	{
		get { return GetDistanceMeters(raceData.distance); }
	}

	public static float GetDistanceMeters(RaceDistance distance)
	{
		return distance == RaceDistance.Half ? 804.672f : 402.336f;
	}

	/// <summary>
	/// Spends the race's fuel and loads the race scene; false, with nothing spent, when the tank
	/// holds too little.
	/// </summary>
	public static bool Start(RaceData raceData)
	{
		if (!PlayerData.TryUsingFuel(raceData.fuelCost))
			return false;
		restartPending = false;
		current = new Race(raceData);
		if (current.isPlayerBoosted)
			PlayerData.SetMechanicRaces(PlayerData.MechanicRaces - 1);
		if (raceData is ModifiedRaceData)
		{
			PlayerCar car = CarManager.Instance.CurrentPlayerCar;
			if (CarManager.Instance.preRacePlayerUpgrades == null)
				CarManager.Instance.preRacePlayerUpgrades = car.upgrades;
			car.upgrades = current.playerCarParams.upgradeLevels;
		}
		RaceLoader.LoadRaceScene();
		return true;
	}

	public static void SetRestart()
	{
		restartPending = true;
	}

	/// <summary>
	/// Stores both results and reports the race as completed.
	/// </summary>
	public void Finish(Result playerResult, Result opponentResult)
	{
		this.playerResult = playerResult;
		this.opponentResult = opponentResult;
		RaceManager.Instance.RaceCompleted(raceData, HasPlayerWon());
	}

	/// <summary>
	/// The player left the race: no results, and the race's own upgrades are taken off the car.
	/// </summary>
	public void Forfeit()
	{
		forfeited = true;
		if (CarManager.Instance.preRacePlayerUpgrades != null)
			CarManager.Instance.RestorePreRaceUpgrades();
	}

	/// <summary>
	/// A race without an opponent is won by finishing it.
	/// </summary>
	public bool HasPlayerWon()
	{
		if (playerResult == null || forfeited)
			return false;
		return opponentResult == null || playerResult.timeMillis <= opponentResult.timeMillis;
	}

	public Reward GetBaseReward()
	{
		return HasPlayerWon() ? raceData.winReward : new Reward();
	}

	public Reward GetIdealShiftReward()
	{
		return new Reward(playerResult.perfectShifts * IdealShiftCash * Mathf.Max(raceData.Tier, 1), 0, 0);
	}

	public Reward GetIdealStartReward()
	{
		return new Reward(playerResult.perfectStart ? IdealStartCash * Mathf.Max(raceData.Tier, 1) : 0, 0, 0);
	}

	/// <summary>
	/// The cash bonus of the decal on the player's car.
	/// </summary>
	public Reward GetDecalReward()
	{
		DecalData decal = playerCarParams.GetCarDecal();
		return new Reward(decal != null ? decal.cashBonus : 0, 0, 0);
	}

	/// <summary>
	/// The base reward with the ideal shift and start rewards, and the decal bonus with winBonus.
	/// </summary>
	public Reward GetTotalReward(bool winBonus)
	{
		Reward total = GetBaseReward() + GetIdealShiftReward() + GetIdealStartReward();
		if (winBonus)
			total += GetDecalReward();
		return total;
	}

	/// <summary>
	/// How the player's car, simulated, compares with the race's target time.
	/// </summary>
	public RaceDifficulty GetRaceDifficulty()
	{
		int time = playerCarParams.GetSimTime(raceData.distance == RaceDistance.Half, isPlayerBoosted);
		return RaceManager.Instance.CalcRelativeDifficultyByTime(raceData.Tier, raceData.targetTime, time);
	}
}
