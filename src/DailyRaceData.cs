using System;
using System.Xml.Serialization;

/// <summary>
/// The race of one day: the player drives the car carModelOverride under the name
/// carNameOverride against the criminal with picture criminalPicIndex.
/// </summary>
[Serializable]
public class DailyRaceData : RaceData
{
	[XmlAttribute("day")]
	public int day;

	[XmlAttribute("carModelOverride")]
	public string carModelOverride;

	[XmlAttribute("carNameOverride")]
	public string carNameOverride;

	[XmlAttribute("criminalPicIndex")]
	public int criminalPicIndex;

	public override RaceVariant Variant
	{
		get { return RaceVariant.Daily; }
	}
}
