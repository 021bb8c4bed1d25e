using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The races of one kind in one tier, one item on the map. CurrentStep, how many of them the
/// player has won, is the player's state: the race manager sets it, the game data does not save
/// it.
/// </summary>
[Serializable]
public abstract class RaceGroup<T> where T : RaceData
{
	[XmlArray("races")]
	[XmlArrayItem("race")]
	public T[] races = new T[0];

	public Vector2 mapPosition;

	[XmlAttribute("mapPicId")]
	public string mapPicId;

	[XmlIgnore]
	public int Tier { get; private set; }

	[XmlIgnore]
	public int CurrentStep { get; set; }

	public string MapPicId
	{
		get { return mapPicId; }
	}

	public int MaxStep
	{
		get { return races.Length; }
	}

	public bool CanRace()
	{
		return CurrentStep < MaxStep;
	}

	/// <summary>
	/// The race at CurrentStep, or the last race once all are won.
	/// </summary>
	public virtual T GetCurrentRace()
	{
		return races[Mathf.Clamp(CurrentStep, 0, races.Length - 1)];
	}

	public abstract string DefaultNameId { get; }

	public abstract string DefaultDescriptionId { get; }

	/// <summary>
	/// Gives the group and its races their tier, and each progressable race its step.
	/// </summary>
	public void Setup(int tier)
	{
		Tier = tier;
		for (int i = 0; i < races.Length; i++)
		{
			races[i].Tier = tier;
			ProgressableRaceData progressable = races[i] as ProgressableRaceData;
			if (progressable != null)
			{
				progressable.step = i;
			}
		}
	}
}
