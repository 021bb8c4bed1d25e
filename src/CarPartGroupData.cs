using System;
using System.Xml.Serialization;

/// <summary>
/// A set of extra body parts for a car, spawned from Resources/PartGroups/ + path.
/// </summary>
[Serializable]
public class CarPartGroupData
{
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("path")]
	public string path;

	public Price price;
}
