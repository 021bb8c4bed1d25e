/*
 * A serializable progressable race whose Variant is always Limited.
 */
using System;

[Serializable]
public class LimitedRaceData : ProgressableRaceData
{
	public override RaceVariant Variant
	{
		get { return RaceVariant.Limited; }
	}
}
