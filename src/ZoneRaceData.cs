using System;
using System.Xml.Serialization;

/// <summary>
/// A street race of one rank. The target time varies by up to targetTimeModMinus below and
/// targetTimeModPlus above, and each GetOpponent gives the opponent a name from the names list.
/// </summary>
[Serializable]
public class ZoneRaceData : RaceData
{
	public enum Rank
	{
		Rookie,
		Amateur,
		Pro
	}

	[XmlAttribute("rank")]
	public Rank rank;

	[XmlAttribute("targetTimeModMinus")]
	public int targetTimeModMinus;

	[XmlAttribute("targetTimeModPlus")]
	public int targetTimeModPlus;

	public ZoneRaceData()
	{
	}

	public ZoneRaceData(Rank rank)
	{
		this.rank = rank;
	}

	public override RaceVariant Variant
	{
		get { return RaceVariant.Zone; }
	}

	public override Opponent GetOpponent()
	{
		Opponent street = opponent.Clone();
		if (GameData.instance.names.Count > 0)
		{
			street.name = GameData.instance.names.GetRandom();
		}
		return street;
	}
}
