using System;

/// <summary>
/// The boss races of a tier; mapPicId is the main boss's picture.
/// </summary>
[Serializable]
public class BossRaceGroup : RaceGroup<BossRaceData>
{
	public string MainBossMapPicId
	{
		get { return mapPicId; }
	}

	public override string DefaultNameId
	{
		get { return "map_label_boss"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_boss"; }
	}
}
