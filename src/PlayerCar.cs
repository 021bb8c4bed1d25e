using System;

/// <summary>
/// A car the player owns, with its paint, decal, part group, upgrades and best times. Saved as one
/// record of Structs.SaveSeparator-separated fields.
/// </summary>
public class PlayerCar
{
	/// <summary>
	/// The blank decal: a car wearing it has not been customized yet.
	/// </summary>
	public const string NoDecalId = "1";

	public string carId;
	public int currentColorId;
	public string currentDecalId = NoDecalId;
	public int currentDecalColorId;
	public string partGroupId;
	public UpgradeVals upgrades;
	public BestTimePair bestTime = new BestTimePair();
	public int decalPromptCounter;
	public string customPlateText = string.Empty;

	public PlayerCar(string carId, int colorId)
	{
		this.carId = carId;
		currentColorId = colorId;
		CarData data = Data;
		currentDecalColorId = data.decals.Length > 0 ? data.decals[0].defaultColorId : colorId;
		partGroupId = data.GetDefaultPartGroupId();
	}

	public PlayerCar(string saveString)
	{
		string[] fields = saveString.Split(Structs.SaveSeparator);
		carId = fields[0];
		currentColorId = int.Parse(fields[1]);
		currentDecalId = fields[2];
		currentDecalColorId = int.Parse(fields[3]);
		partGroupId = fields[4].Length > 0 ? fields[4] : null;
		upgrades = new UpgradeVals(Array.ConvertAll(fields[5].Split(','), int.Parse));
		bestTime = new BestTimePair(fields[6]);
		decalPromptCounter = int.Parse(fields[7]);
		customPlateText = fields[8];
	}

	public CarData Data
	{
		get { return GameData.instance.GetCar(carId); }
	}

	public string GetCurrentDecalId()
	{
		return currentDecalId;
	}

	public CarParams GetParams()
	{
		var carParams = new CarParams();
		carParams.id = carId;
		carParams.colorId = currentColorId;
		carParams.decalId = currentDecalId;
		carParams.decalColorId = currentDecalColorId;
		carParams.partGroupId = partGroupId;
		carParams.upgradeLevels = upgrades;
		return carParams;
	}

	/// <summary>
	/// The car's simulated quarter-mile time in ms.
	/// </summary>
	public int GetSimQuarterTime()
	{
		return GetParams().GetSimTime(false, false);
	}

	public bool NeedsCustomization()
	{
		return currentDecalId == NoDecalId;
	}

	public bool IsUpgradedToMax()
	{
		return upgrades.GetTotal() == UpgradeVals.GetMax().GetTotal();
	}

	/// <summary>
	/// True when some slot's next level is within what the player has.
	/// </summary>
	public bool HasAnyNewUpgrades()
	{
		foreach (UpgradeType type in Enum.GetValues(typeof(UpgradeType)))
		{
			if (upgrades[type] >= CarData.MaxUpgradeLevel)
				continue;
			if (PlayerData.CanSpend(Data.GetUpgradePrice(type, upgrades[type] + 1)))
				return true;
		}
		return false;
	}

	/// <summary>
	/// The separators of the save are left out of the plate.
	/// </summary>
	public void SetCustomPlateText(string text)
	{
		customPlateText = text.Replace(Structs.SaveSeparator.ToString(), string.Empty).Replace(";", string.Empty);
		CarManager.Instance.Save();
	}

	public bool TrySettingBestTime(RaceDistance distance, int time)
	{
		bool best = bestTime.TrySetBest(distance, time);
		if (best)
			CarManager.Instance.Save();
		return best;
	}

	public string ToSaveString()
	{
		char s = Structs.SaveSeparator;
		string upgradeLevels = string.Join(",", upgrades.engine, upgrades.turbo, upgrades.intake, upgrades.nitro,
			upgrades.body, upgrades.tires, upgrades.gearbox);
		return carId + s + currentColorId + s + currentDecalId + s + currentDecalColorId + s + partGroupId + s
			+ upgradeLevels + s + bestTime.ToSaveString() + s + decalPromptCounter + s + customPlateText;
	}
}
