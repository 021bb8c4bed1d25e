/*
 * Checks what a new player starts with and that cash, fuel and car survive a restart. It also
 * calls PlayerData, CarManager and RaceManager directly to check fuel, spending, car buying and
 * tier unlocking.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Uses its own new save folder for each run, without the EngineTest base.
/// </summary>
public class PlayerStateTests
{
	[Fact]
	public void NewPlayerStartsWithTheFirstCarAndFullFuel()
	{
		string shown = Game.Run(Game.NewSaveFolder(), Game.ToMainMenu + "screen\n");

		Assert.Contains("carNameDisplay: Falcon GT", shown);
		Assert.Contains("fuelDisplay: 10/10", shown);
		Assert.Contains("cashDisplay: 5,000", shown);
		Assert.DoesNotContain("Exception", shown);
	}

	[Fact]
	public void CashFuelAndCarSurviveARestart()
	{
		string saves = Game.NewSaveFolder();
		// Starting one race costs 2 fuel, and the quit ends the run with the save written.
		Game.Run(saves, Game.ToMainMenu + "tap play\nwait 1\ntap race\nwait 2\nquit\n");

		// The second run gives no menu route, so the waits carry it past the loader to the menu
		// dump.
		string shown = Game.Run(saves, "wait 1\nwait 8\nscreen\n");

		Assert.Contains("fuelDisplay: 8/10", shown);
		Assert.Contains("cashDisplay: 5,000", shown);
		Assert.Contains("carNameDisplay: Falcon GT", shown);
	}
}

public class PlayerRuleTests : EngineTest
{
	/// <summary>
	/// Each test starts from freshly initialised game state.
	/// </summary>
	public PlayerRuleTests()
	{
		Global.Init();
	}

	[Fact]
	public void SpendingMoreThanThePlayerHasIsRefused()
	{
		int premium = PlayerData.PremiumCurrency;

		Assert.False(PlayerData.TrySpendingPremium(premium + 1));
		Assert.Equal(premium, PlayerData.PremiumCurrency);
		// Spending exactly what the player has is allowed and leaves 0.
		Assert.True(PlayerData.TrySpendingPremium(premium));
		Assert.Equal(0, PlayerData.PremiumCurrency);
	}

	/// <summary>
	/// The device's clock is real: the fuel timer is saved as started two seconds short of a unit.
	/// </summary>
	[Fact]
	public void TheTopBarShowsAFuelUnitAsSoonAsItIsDue()
	{
		ServicesTests.InProcessMenu();
		// Leaves 2 fuel in the tank.
		PlayerData.TryUsingFuel(PlayerData.Fuel - 2);
		// The next unit is then due 2 s after the reload. The 2.5 s sleep passes that, so the 0.1
		// s tick shows 3/10.
		MoveSavedFuelTimerBack(PlayerData.FuelUnitSeconds - 2);

		EngineLoop.Run(0.5f);
		string before = EngineLoop.Describe();
		System.Threading.Thread.Sleep(2500);
		EngineLoop.Run(0.1f);

		Assert.Contains("fuelDisplay: 2/10", before);
		Assert.Contains("fuelDisplay: 3/10", EngineLoop.Describe());
	}

	/// <summary>
	/// The saved fuel timer, started that many seconds earlier, loaded again.
	/// </summary>
	static void MoveSavedFuelTimerBack(long seconds)
	{
		// Reads the digits after "fuelTimer=" in the saved PlayerData string and writes them back
		// that many seconds smaller. Load then picks up the earlier start.
		string save = SaveManager.Instance.GetString("PlayerData");
		string timer = System.Text.RegularExpressions.Regex.Match(save, "fuelTimer=(\\d+)").Groups[1].Value;
		SaveManager.Instance.SetString("PlayerData", save.Replace("fuelTimer=" + timer, "fuelTimer=" + (long.Parse(timer) - seconds)));
		PlayerData.Load();
	}

	[Fact]
	public void FuelComesBackOneUnitPerIntervalAndRefillFillsTheTank()
	{
		Assert.True(PlayerData.TryUsingFuel(5));
		Assert.False(PlayerData.TryUsingFuel(6));
		// Two full intervals plus 10 s return exactly 2 units to the MaxFuel - 5 left, so Fuel is
		// MaxFuel - 3.
		MoveSavedFuelTimerBack(2 * PlayerData.FuelUnitSeconds + 10);

		Assert.Equal(PlayerData.MaxFuel - 3, PlayerData.Fuel);
		PlayerData.RefillFuel();
		Assert.True(PlayerData.IsFuelFull());
	}

	[Fact]
	public void ACarIsBoughtOnceAndOnlyWithTheMoney()
	{
		CarData second = GameData.instance.cars[1];
		CarManager cars = CarManager.Instance;

		// Buying the car already owned is refused, and so is the second car without the cash.
		Assert.False(cars.BuyCar(cars.CurrentPlayerCarId, false, 0, true));
		Assert.False(cars.BuyCar(second.id, false, second.colorIds[0], true));
		// Adds exactly the second car's cash price. Buying it then brings the cash back to
		// StartCash, and a repeat purchase is refused.
		PlayerData.AddReward(new Reward(second.price.Cash, 0, 0));
		Assert.True(cars.BuyCar(second.id, false, second.colorIds[0], true));
		Assert.False(cars.BuyCar(second.id, false, second.colorIds[0], true));
		Assert.Equal(2, cars.GetPlayerCarCount());
		Assert.Equal(second.id, cars.CurrentPlayerCarId);
		Assert.Equal(PlayerData.StartCash, PlayerData.Cash);
	}

	[Fact]
	public void BeatingTheLastBossOfATierUnlocksTheNext()
	{
		RaceManager races = RaceManager.Instance;
		RaceTier tier = races.GetTierData(1);
		foreach (InfluenceRaceData race in tier.influenceRaceGroup.races)
			races.RaceCompleted(race, true);
		BossRaceData[] bosses = tier.bossRaceGroup.races;
		// Wins every boss but the last. Losing the last keeps UnlockedTier at 1, and winning it
		// opens tier 2.
		for (int i = 0; i < bosses.Length - 1; i++)
			races.RaceCompleted(bosses[i], true);
		races.RaceCompleted(bosses[bosses.Length - 1], false);

		Assert.Equal(1, races.UnlockedTier);
		races.RaceCompleted(bosses[bosses.Length - 1], true);
		Assert.Equal(2, races.UnlockedTier);
		Assert.Equal(2, races.GetLowestPendingDemoTier());
	}
}
