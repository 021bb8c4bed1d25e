using System;
using System.Xml.Serialization;

/// <summary>
/// A car as it is raced: which car, its paint, decal, part group, driver model and upgrade
/// levels. A colorId of -1 or a decalId of "random" is chosen when the race starts.
/// </summary>
[Serializable]
public class CarParams
{
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("colorId")]
	public int colorId;

	[XmlAttribute("decalId")]
	public string decalId;

	[XmlAttribute("decalColorId")]
	public int decalColorId;

	[XmlAttribute("partGroupId")]
	public string partGroupId;

	[XmlAttribute("playerModelId")]
	public string playerModelId;

	public UpgradeVals upgradeLevels;

	public CarData GetCarData()
	{
		return GameData.instance.GetCar(id);
	}

	public CarColorPreset GetColor()
	{
		return GameData.instance.GetColorPreset(colorId);
	}

	public DecalData GetCarDecal()
	{
		return GameData.instance.GetDecal(decalId);
	}

	public int Rating
	{
		get { return GetCarData().GetUpgradedRating(upgradeLevels); }
	}

	public StatGroup Stats
	{
		get { return GetCarData().GetUpgradedStats(upgradeLevels); }
	}

	/// <summary>
	/// The car's simulated time in ms over a quarter or half mile, with or without the mechanic's boost.
	/// </summary>
	public int GetSimTime(bool halfMile, bool boosted)
	{
		return GameSimulator.SimulateTime(this, halfMile ? RaceDistance.Half : RaceDistance.Quarter, boosted ? Race.MechanicBoost : 1f);
	}

	public CarParams Clone()
	{
		return (CarParams)MemberwiseClone();
	}
}
