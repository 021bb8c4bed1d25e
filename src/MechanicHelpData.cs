/*
 * One mechanic hire offer, read from the premiumCost and raceCount XML attributes.
 */
using System.Xml.Serialization;

public class MechanicHelpData
{
	[XmlAttribute("premiumCost")]
	public int premiumCost;

	[XmlAttribute("raceCount")]
	public int raceCount;
}
