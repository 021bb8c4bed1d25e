/*
 * A serializable group of master races, with its default map label and description ids.
 */
using System;

[Serializable]
public class MasterRaceGroup : RaceGroup<MasterRaceData>
{
	public override string DefaultNameId
	{
		get { return "map_label_master"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_master"; }
	}
}
