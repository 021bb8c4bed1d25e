/*
 * A serializable progressable race whose Variant is always Master.
 */
using System;

[Serializable]
public class MasterRaceData : ProgressableRaceData
{
	public override RaceVariant Variant
	{
		get { return RaceVariant.Master; }
	}
}
