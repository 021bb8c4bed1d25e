using System;
using System.Xml.Serialization;

/// <summary>
/// A decal offered on a car (the decal itself is a DecalData) and the colour preset it comes in.
/// </summary>
[Serializable]
public class CarDecalData
{
	[XmlAttribute("id")]
	public string decalId;

	[XmlAttribute("defaultColorId")]
	public int defaultColorId;
}
