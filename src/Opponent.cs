using System;
using System.Xml.Serialization;

/// <summary>
/// The rival of a race: a name and a car. The multiplayer fields are filled from a leaderboard
/// player; currentColor and currentDecal are the looks chosen for the race by ChooseLooks.
/// </summary>
[Serializable]
public class Opponent
{
	[XmlAttribute("name")]
	public string name;

	public CarParams carParams = new CarParams();

	[XmlIgnore]
	public float baseEngineMultiplier = 1f;

	[XmlIgnore]
	public string multiplayerAvatarUrl;

	[XmlIgnore]
	public string multiPlayerId;

	[XmlIgnore]
	public CarColorPreset currentColor;

	[XmlIgnore]
	public string currentDecal;

	public string Name
	{
		get { return name; }
	}

	public int rating
	{
		get { return carParams.Rating; }
	}

	public int GetCarTier()
	{
		return carParams.GetCarData().tier;
	}

	/// <summary>
	/// A colorId below 0 picks one of the car's paints at random, a decalId of "random" one of its
	/// decals (the blank "1" when it has none).
	/// </summary>
	public void ChooseLooks()
	{
		CarData car = carParams.GetCarData();
		int colorId = carParams.colorId < 0 && car.colorIds.Length > 0 ? car.colorIds.GetRandom() : carParams.colorId;
		currentColor = GameData.instance.GetColorPreset(colorId);
		currentDecal = carParams.decalId;
		if (carParams.decalId == "random")
		{
			currentDecal = car.decals.Length > 0 ? car.decals.GetRandom().decalId : PlayerCar.NoDecalId;
		}
	}

	public Opponent Clone()
	{
		Opponent clone = (Opponent)MemberwiseClone();
		clone.carParams = carParams.Clone();
		return clone;
	}
}
