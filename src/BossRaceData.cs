using System;
using System.Xml.Serialization;

/// <summary>
/// A boss race; picIdOverride is the rival's picture, empty for the group's main boss.
/// </summary>
[Serializable]
public class BossRaceData : ProgressableRaceData
{
	[XmlAttribute("picIdOverride")]
	public string picIdOverride;

	public override RaceVariant Variant
	{
		get { return RaceVariant.Boss; }
	}
}
