using System;

/// <summary>
/// The race groups of one tier. Every tier has all of them; a group can be empty.
/// </summary>
[Serializable]
public class RaceTier
{
	public ZoneRaceGroup zoneRaceGroup = new ZoneRaceGroup();
	public DailyRaceGroup dailyRaceGroup = new DailyRaceGroup();
	public InfluenceRaceGroup influenceRaceGroup = new InfluenceRaceGroup();
	public LimitedRaceGroup limitedRaceGroup = new LimitedRaceGroup();
	public MasterRaceGroup masterRaceGroup = new MasterRaceGroup();
	public ModifiedRaceGroup modifiedGroup = new ModifiedRaceGroup();
	public BossRaceGroup bossRaceGroup = new BossRaceGroup();

	public void Setup(int tier)
	{
		zoneRaceGroup.Setup(tier);
		dailyRaceGroup.Setup(tier);
		influenceRaceGroup.Setup(tier);
		limitedRaceGroup.Setup(tier);
		masterRaceGroup.Setup(tier);
		modifiedGroup.Setup(tier);
		bossRaceGroup.Setup(tier);
	}

	/// <summary>
	/// The player's place in the ladder of that kind, counted from the top as on the map: with 5
	/// races and 1 won, 5th. Kinds without a ladder give 1.
	/// </summary>
	public int GetPositionInRace(RaceVariant variant)
	{
		switch (variant)
		{
			case RaceVariant.Influence:
				return GetPosition(influenceRaceGroup);
			case RaceVariant.Limited:
				return GetPosition(limitedRaceGroup);
			case RaceVariant.Master:
				return GetPosition(masterRaceGroup);
			case RaceVariant.Modified:
				return GetPosition(modifiedGroup);
			case RaceVariant.Boss:
				return GetPosition(bossRaceGroup);
			default:
				return 1;
		}
	}

	static int GetPosition<T>(RaceGroup<T> group) where T : RaceData
	{
		return group.MaxStep - group.CurrentStep + 1;
	}
}
