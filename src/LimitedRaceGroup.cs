/*
 * A serializable group of limited races, with its default map label and description ids.
 */
using System;

[Serializable]
public class LimitedRaceGroup : RaceGroup<LimitedRaceData>
{
	public override string DefaultNameId
	{
		get { return "map_label_limited"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_limited"; }
	}
}
