/*
 * A race group of modified races whose default name and description are these string ids.
 */
using System;

[Serializable]
public class ModifiedRaceGroup : RaceGroup<ModifiedRaceData>
{
	public override string DefaultNameId
	{
		get { return "map_label_modified"; }
	}

	public override string DefaultDescriptionId
	{
		get { return "map_desc_modified"; }
	}
}
