using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars the player owns and the one being driven, and lookups of the cars' paints, decals and
/// part groups. A new player owns the first car of the game data.
/// </summary>
public class CarManager
{
	private const string PrefsKey = "CarManager";
	private const char SaveSeparator = ';';

	public static CarManager Instance { get; private set; }

	List<PlayerCar> playerCars = new List<PlayerCar>();
	string currentPlayerCarId;

	/// <summary>
	/// The current car's own upgrades while a race swaps in others; null otherwise.
	/// </summary>
	public UpgradeVals? preRacePlayerUpgrades;

	public static void Load()
	{
		Instance = new CarManager();
		string saved = SaveManager.Instance.GetString(PrefsKey);
		if (string.IsNullOrEmpty(saved))
		{
			CarData firstCar = GameData.instance.cars[0];
			Instance.BuyCar(firstCar.id, true, firstCar.colorIds[0], true);
			return;
		}

		string[] records = saved.Split(SaveSeparator);
		Instance.currentPlayerCarId = records[0];
		for (int i = 1; i < records.Length; i++)
			Instance.playerCars.Add(new PlayerCar(records[i]));
	}

	public void Save()
	{
		var records = new List<string>();
		records.Add(currentPlayerCarId);
		foreach (PlayerCar car in playerCars)
			records.Add(car.ToSaveString());
		SaveManager.Instance.SetString(PrefsKey, string.Join(SaveSeparator.ToString(), records.ToArray()));
	}

	public string CurrentPlayerCarId
	{
		get { return currentPlayerCarId; }
		set
		{
			if (GetPlayerCar(value) == null)
				return;
			currentPlayerCarId = value;
			Save();
		}
	}

	public PlayerCar CurrentPlayerCar
	{
		get { return GetPlayerCar(currentPlayerCarId); }
	}

	public CarData CurrentPlayerCarData
	{
		get { return GetCar(currentPlayerCarId); }
	}

	public int CurrentPlayerCarTier
	{
		get { return CurrentPlayerCarData.tier; }
	}

	/// <summary>
	/// Adds the car to the garage, paying its price unless free; refused for a car already owned
	/// or one the player cannot pay for.
	/// </summary>
	public bool BuyCar(string carId, bool free, int colorId, bool makeCurrent)
	{
		if (GetPlayerCar(carId) != null)
			return false;

		if (!free)
		{
			Price price = GetCar(carId).price;
			if (!PlayerData.TrySpending(price))
				return false;
			ProfileData.AddCarCashSpent(price.Cash);
			ProfileData.AddCarPremiumSpent(price.PremiumCurrency);
		}

		playerCars.Add(new PlayerCar(carId, colorId));
		if (makeCurrent)
			currentPlayerCarId = carId;
		Save();
		return true;
	}

	/// <summary>
	/// True while a car of an unlocked tier that the player does not own is within what they have.
	/// </summary>
	public bool AnyNewCars()
	{
		foreach (CarData car in GameData.instance.cars)
		{
			if (car.tier <= RaceManager.Instance.UnlockedTier && GetPlayerCar(car.id) == null
				&& PlayerData.CanSpendCash(car.price.Cash) && PlayerData.CanSpendPremium(car.price.PremiumCurrency))
				return true;
		}
		return false;
	}

	public void RestorePreRaceUpgrades()
	{
		CurrentPlayerCar.upgrades = preRacePlayerUpgrades.Value;
		preRacePlayerUpgrades = null;
		Save();
	}

	public CarData GetCar(string carId)
	{
		return GameData.instance.GetCar(carId);
	}

	public CarColorPreset GetColor(int colorId)
	{
		return GameData.instance.GetColorPreset(colorId);
	}

	public CarColorPreset GetColor(string carId, int colorIndex)
	{
		return GetColor(GetCar(carId).colorIds[colorIndex]);
	}

	/// <summary>
	/// Decal colours are paint presets too; the decal takes the body colour.
	/// </summary>
	public Color GetDecalColor(int colorId)
	{
		return GetColor(colorId).bodyColor;
	}

	public DecalData GetDecal(string decalId)
	{
		return GameData.instance.GetDecal(decalId);
	}

	public CarPartGroupData GetPartGroup(string carId, string partGroupId)
	{
		return GetCar(carId).GetPartGroup(partGroupId);
	}

	public PlayerCar GetPlayerCar(string carId)
	{
		return playerCars.Find(car => car.carId == carId);
	}

	public PlayerCar[] GetPlayerCars()
	{
		return playerCars.ToArray();
	}

	public int GetPlayerCarCount()
	{
		return playerCars.Count;
	}

	public int GetPlayerCarCountForTier(int tier)
	{
		return playerCars.FindAll(car => car.Data.tier == tier).Count;
	}
}
