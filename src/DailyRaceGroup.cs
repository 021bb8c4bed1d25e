/*
 * Groups a tier's daily races and names the string ids of their map label and description.
 */
using System;

[Serializable]
public class DailyRaceGroup : RaceGroup<DailyRaceData>
{
	public override string DefaultNameId
	{
		get { return "map_label_daily"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_daily"; }
	}
}
