using System;
using System.Xml.Serialization;

/// <summary>
/// One upgrade slot of a car: what each level adds, and the price of each level (prices[0] buys
/// level 1).
/// </summary>
[Serializable]
public class CarUpgradeData
{
	[XmlAttribute("type")]
	public UpgradeType type;

	[XmlAttribute("ratingPerLevel")]
	public int ratingPerLevel;

	public StatGroup statsPerLevel;

	[XmlArray("prices")]
	public Price[] prices = new Price[0];
}
