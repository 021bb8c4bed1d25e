using System;
using System.Xml.Serialization;

/// <summary>
/// One race: the opponent, the target time in milliseconds the opponent is tuned to, the distance,
/// the fuel it costs and the reward for a win. Tier is set from the tier that holds the race when
/// the game data is set up.
/// </summary>
[Serializable]
public class RaceData
{
	[XmlAttribute("targetTime")]
	public int targetTime;

	[XmlAttribute("distance")]
	public RaceDistance distance;

	[XmlAttribute("fuelCost")]
	public int fuelCost;

	public Reward winReward;

	public Opponent opponent;

	[XmlIgnore]
	public int Tier { get; set; }

	/// <summary>
	/// The race of the game data that this one is a copy of, or null for that race itself.
	/// </summary>
	[XmlIgnore]
	public RaceData original;

	public virtual RaceVariant Variant
	{
		get { return RaceVariant.Career; }
	}

	public string NameId
	{
		get { return "race_name_" + Variant.ToString().ToLowerInvariant(); }
	}

	public virtual Opponent GetOpponent()
	{
		return opponent;
	}

	/// <summary>
	/// The copy has its own opponent, so changing it leaves this race as it was.
	/// </summary>
	public RaceData Clone()
	{
		RaceData clone = (RaceData)MemberwiseClone();
		clone.original = original ?? this;
		if (opponent != null)
		{
			clone.opponent = opponent.Clone();
		}
		return clone;
	}
}
