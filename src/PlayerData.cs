using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The player's wallet, fuel tank, name and hired mechanic, saved through SaveManager under
/// PrefsKey. Fuel comes back one unit every FuelUnitSeconds until the tank is full; Refresh adds
/// the units earned since the last count.
/// </summary>
public static class PlayerData
{
	private const string PrefsKey = "PlayerData";
	private const char SaveSeparator = ';';

	public const int StartCash = 5000;
	public const int StartPremium = 10;
	public const int TankSize = 10;
	public const int ExtendedTankSize = 15;
	public const int FuelUnitSeconds = 600;
	private const string DefaultName = "Player";

	public static event Action FuelTankExtendedEvent;
	public static event Action UnlimitedFuelBoughtEvent;

	public static int Cash { get; private set; }
	public static int PremiumCurrency { get; private set; }
	public static int Fuel { get; private set; }
	public static bool FuelTankExtension { get; private set; }
	public static bool UnlimitedFuel { get; private set; }
	public static bool IsPremium { get; private set; }
	public static int MechanicRaces { get; private set; }
	public static string Name { get; private set; }
	public static int Xp { get; private set; }
	public static int Level { get; private set; }
	public static int PendingLevels { get; private set; }

	/// <summary>
	/// Epoch seconds from which the next fuel unit is counted.
	/// </summary>
	static long fuelTimerStart;

	public static int MaxFuel
	{
		get { return FuelTankExtension ? ExtendedTankSize : TankSize; }
	}

	/// <summary>
	/// Seconds until the next fuel unit comes back.
	/// </summary>
	public static int SecondsToNextFuelUnit
	{
		get { return (int)Math.Max(0, fuelTimerStart + FuelUnitSeconds - Now()); }
	}

	public static bool IsFuelFull()
	{
		return UnlimitedFuel || Fuel >= MaxFuel;
	}

	public static bool IsLevelPending()
	{
		return PendingLevels > 0;
	}

	public static bool CanSpendPremium(int amount)
	{
		return amount <= PremiumCurrency;
	}

	public static bool CanSpendCash(int amount)
	{
		return amount <= Cash;
	}

	/// <summary>
	/// Spends nothing and returns false when the player has less than amount.
	/// </summary>
	public static bool TrySpendingPremium(int amount)
	{
		if (!CanSpendPremium(amount))
			return false;
		PremiumCurrency -= amount;
		Save();
		return true;
	}

	public static bool TrySpendingCash(int amount)
	{
		if (!CanSpendCash(amount))
			return false;
		Cash -= amount;
		Save();
		return true;
	}

	public static bool CanSpend(Price price)
	{
		return CanSpendCash(price.Cash) && CanSpendPremium(price.PremiumCurrency);
	}

	/// <summary>
	/// Spends both parts of the price, or nothing and returns false when either is more than the
	/// player has.
	/// </summary>
	public static bool TrySpending(Price price)
	{
		if (!CanSpend(price))
			return false;
		TrySpendingCash(price.Cash);
		TrySpendingPremium(price.PremiumCurrency);
		return true;
	}

	/// <summary>
	/// Credits the cash, premium currency and xp of the reward; each level that the xp passes is
	/// left pending until it is awarded. With refresh the fuel is counted at once too.
	/// </summary>
	public static void AddReward(Reward reward, bool refresh = true)
	{
		Cash += reward.Cash;
		PremiumCurrency += reward.PremiumCurrency;
		Xp += reward.Xp;
		while (Level + PendingLevels < GameData.instance.levelXps.Length && Xp >= GameData.instance.levelXps[Level + PendingLevels])
			PendingLevels++;
		if (refresh)
			Refresh();
		Save();
	}

	/// <summary>
	/// Takes one pending level; false when none is pending.
	/// </summary>
	public static bool TryAwardPendingLevel()
	{
		if (!IsLevelPending())
			return false;
		PendingLevels--;
		Level++;
		Save();
		return true;
	}

	/// <summary>
	/// Fuel for a race; refused when the tank holds less. Unlimited fuel spends nothing.
	/// </summary>
	public static bool TryUsingFuel(int units)
	{
		if (UnlimitedFuel)
			return true;
		Refresh();
		if (Fuel < units)
			return false;
		if (IsFuelFull())
			fuelTimerStart = Now();
		Fuel -= units;
		ProfileData.FuelUsed(units);
		Save();
		return true;
	}

	/// <summary>
	/// Adds the fuel units earned since the timer started, keeping what is left over of the
	/// running unit.
	/// </summary>
	public static void Refresh()
	{
		if (Fuel >= MaxFuel)
			return;
		long units = (Now() - fuelTimerStart) / FuelUnitSeconds;
		if (units <= 0)
			return;
		Fuel = (int)Math.Min(MaxFuel, Fuel + units);
		fuelTimerStart += units * FuelUnitSeconds;
		Save();
	}

	public static void RefillFuel()
	{
		Fuel = Math.Max(Fuel, MaxFuel);
		Save();
	}

	public static void SetTankExtended()
	{
		FuelTankExtension = true;
		RefillFuel();
		if (FuelTankExtendedEvent != null)
			FuelTankExtendedEvent();
	}

	public static void SetUnlimitedFuel()
	{
		UnlimitedFuel = true;
		Save();
		if (UnlimitedFuelBoughtEvent != null)
			UnlimitedFuelBoughtEvent();
	}

	/// <summary>
	/// Marks the player as one who has paid in the store.
	/// </summary>
	public static void SetPremium()
	{
		IsPremium = true;
		Save();
	}

	public static void SetMechanicRaces(int races)
	{
		MechanicRaces = races;
		Save();
	}

	public static void SetName(string name)
	{
		Name = name;
		Save();
	}

	/// <summary>
	/// Reads the save; a new player gets the starting wallet and a full tank.
	/// </summary>
	public static void Load()
	{
		string saved = SaveManager.Instance.GetString(PrefsKey);
		if (string.IsNullOrEmpty(saved))
		{
			Cash = StartCash;
			PremiumCurrency = StartPremium;
			FuelTankExtension = UnlimitedFuel = IsPremium = false;
			Fuel = TankSize;
			fuelTimerStart = Now();
			MechanicRaces = Xp = Level = PendingLevels = 0;
			Name = DefaultName;
			return;
		}

		Dictionary<string, string> dict = Helper.ParseStringToDictionary(saved, SaveSeparator);
		Cash = int.Parse(dict["cash"]);
		PremiumCurrency = int.Parse(dict["premium"]);
		Fuel = int.Parse(dict["fuel"]);
		fuelTimerStart = long.Parse(dict["fuelTimer"]);
		FuelTankExtension = dict["tankExt"] == "1";
		UnlimitedFuel = dict["unlimited"] == "1";
		IsPremium = dict["premiumUser"] == "1";
		MechanicRaces = int.Parse(dict["mechanic"]);
		Xp = int.Parse(dict["xp"]);
		Level = int.Parse(dict["level"]);
		PendingLevels = int.Parse(dict["pendingLevels"]);
		Name = dict["name"];
		Refresh();
	}

	static void Save()
	{
		var dict = new Dictionary<string, string>();
		dict.Add("cash", Cash.ToString());
		dict.Add("premium", PremiumCurrency.ToString());
		dict.Add("fuel", Fuel.ToString());
		dict.Add("fuelTimer", fuelTimerStart.ToString(CultureInfo.InvariantCulture));
		dict.Add("tankExt", FuelTankExtension.ToBit().ToString());
		dict.Add("unlimited", UnlimitedFuel.ToBit().ToString());
		dict.Add("premiumUser", IsPremium.ToBit().ToString());
		dict.Add("mechanic", MechanicRaces.ToString());
		dict.Add("xp", Xp.ToString());
		dict.Add("level", Level.ToString());
		dict.Add("pendingLevels", PendingLevels.ToString());
		dict.Add("name", Name.Replace(SaveSeparator, ' '));
		SaveManager.Instance.SetString(PrefsKey, Helper.DictionaryToString(dict, SaveSeparator));
		// The level as the cloud save's conflict window reads it.
		SaveManager.Instance.SetString("playerlevel", Level.ToString());
	}

	static long Now()
	{
		return DateTime.Now.toEpochTime();
	}
}
