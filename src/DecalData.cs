using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A decal: its texture under Resources/Decals, its price, and the cash bonus a race won with it
/// earns. Decal "1" is the blank one.
/// </summary>
[Serializable]
public class DecalData
{
	private const string TexturePath = "Decals/";

	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("texture")]
	public string textureName;

	[XmlAttribute("cashBonus")]
	public int cashBonus;

	public Price price;

	/// <summary>
	/// Null for a decal without a texture.
	/// </summary>
	public Texture GetTexture()
	{
		return String.IsNullOrEmpty(textureName) ? null : Resources.Load<Texture2D>(TexturePath + textureName);
	}
}
