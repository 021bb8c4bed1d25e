/*
 * A serializable group of influence races, with its default map label and description ids.
 */
using System;

[Serializable]
public class InfluenceRaceGroup : RaceGroup<InfluenceRaceData>
{
	public override string DefaultNameId
	{
		get { return "map_label_influence"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_influence"; }
	}
}
