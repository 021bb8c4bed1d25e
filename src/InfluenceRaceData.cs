/*
 * A serializable progressable race whose Variant is always Influence.
 */
using System;

[Serializable]
public class InfluenceRaceData : ProgressableRaceData
{
	public override RaceVariant Variant
	{
		get { return RaceVariant.Influence; }
	}
}
