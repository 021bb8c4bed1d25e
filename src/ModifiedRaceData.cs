using System;

/// <summary>
/// A race in the player's car with its upgrades replaced by playerUpgrades for the race.
/// </summary>
[Serializable]
public class ModifiedRaceData : ProgressableRaceData
{
	public UpgradeVals playerUpgrades;

	public override RaceVariant Variant
	{
		get { return RaceVariant.Modified; }
	}
}
