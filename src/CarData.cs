using System;
using System.Xml.Serialization;

/// <summary>
/// A car of the dealer: looks, tier (1-based), price, base stats, the paints, decals and part
/// groups it can have, its upgrades and its engine and gearbox.
/// </summary>
[Serializable]
public class CarData
{
	public const int MaxUpgradeLevel = 5;

	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("name")]
	public string displayName;

	[XmlAttribute("model")]
	public string modelId;

	[XmlAttribute("manufacturer")]
	public string manufacturer;

	[XmlAttribute("tier")]
	public int tier;

	[XmlAttribute("rating")]
	public int ratingBase;

	public Price price;

	public StatGroup stats;

	[XmlArray("colorIds")]
	[XmlArrayItem("id")]
	public int[] colorIds = new int[0];

	[XmlArray("decals")]
	[XmlArrayItem("decal")]
	public CarDecalData[] decals = new CarDecalData[0];

	[XmlArray("partGroups")]
	[XmlArrayItem("partGroup")]
	public CarPartGroupData[] partGroups = new CarPartGroupData[0];

	[XmlArray("upgrades")]
	[XmlArrayItem("upgrade")]
	public CarUpgradeData[] upgrades = new CarUpgradeData[0];

	[XmlAttribute("idleRpm")]
	public int idleRpm;

	[XmlAttribute("maxRpm")]
	public int maxRpm;

	/// <summary>
	/// Torque in Nm at evenly spaced revs from idleRpm to maxRpm.
	/// </summary>
	[XmlArray("torqueCurve")]
	[XmlArrayItem("nm")]
	public float[] torqueCurve = new float[0];

	[XmlAttribute("finalDrive")]
	public float finalDrive;

	[XmlArray("gearRatios")]
	[XmlArrayItem("ratio")]
	public float[] gearRatios = new float[0];

	public bool HasPartGroups()
	{
		return partGroups.Length > 0;
	}

	/// <summary>
	/// The first part group, or null for a car without any.
	/// </summary>
	public string GetDefaultPartGroupId()
	{
		return HasPartGroups() ? partGroups[0].id : null;
	}

	public CarPartGroupData GetPartGroup(string partGroupId)
	{
		return Array.Find(partGroups, p => p.id == partGroupId);
	}

	public CarUpgradeData GetUpgrade(UpgradeType type)
	{
		return Array.Find(upgrades, u => u.type == type);
	}

	/// <summary>
	/// The price of raising the slot to level (1 to MaxUpgradeLevel).
	/// </summary>
	public Price GetUpgradePrice(UpgradeType type, int level)
	{
		return GetUpgrade(type).prices[level - 1];
	}

	/// <summary>
	/// ratingBase plus each slot's ratingPerLevel times its level.
	/// </summary>
	public int GetUpgradedRating(UpgradeVals levels)
	{
		int rating = ratingBase;
		foreach (CarUpgradeData upgrade in upgrades)
		{
			rating += upgrade.ratingPerLevel * levels[upgrade.type];
		}
		return rating;
	}

	public StatGroup GetUpgradedStats(UpgradeVals levels)
	{
		StatGroup result = stats;
		foreach (CarUpgradeData upgrade in upgrades)
		{
			result = result + upgrade.statsPerLevel * levels[upgrade.type];
		}
		return result;
	}
}
