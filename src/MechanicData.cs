using System.Xml.Serialization;

/// <summary>
/// Mechanic prices: a full fuel refill, and the hire options (races of help for premium currency).
/// </summary>
public class MechanicData
{
	[XmlAttribute("fullRefillCost")]
	public int fullRefillCost;

	[XmlArray("helpDatas")]
	[XmlArrayItem("help")]
	public MechanicHelpData[] helpDatas = new MechanicHelpData[0];
}
