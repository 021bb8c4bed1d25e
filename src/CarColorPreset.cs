using System;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A paint: body and specular colour, kept in the XML as RRGGBB hex. Decal colours are presets
/// too.
/// </summary>
[Serializable]
public class CarColorPreset
{
	[XmlAttribute("id")]
	public int id;

	[XmlIgnore]
	public Color bodyColor;

	[XmlIgnore]
	public Color specColor;

	[XmlAttribute("body")]
	public string BodyHex
	{
		get { return ToHex(bodyColor); }
		set { bodyColor = FromHex(value); }
	}

	[XmlAttribute("spec")]
	public string SpecHex
	{
		get { return ToHex(specColor); }
		set { specColor = FromHex(value); }
	}

	public static Color FromHex(string hex)
	{
		int rgb = int.Parse(hex.Trim().TrimStart('#'), NumberStyles.HexNumber);
		return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
	}

	public static string ToHex(Color color)
	{
		return ((int)Math.Round(color.r * 255)).ToString("X2") + ((int)Math.Round(color.g * 255)).ToString("X2") + ((int)Math.Round(color.b * 255)).ToString("X2");
	}
}
