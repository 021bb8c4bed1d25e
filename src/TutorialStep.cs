/// <summary>
/// The tutorial's steps in the order the player goes through them: the two tutorial races, then the
/// first street (zone) race, ranking (influence) race and boss race on the map.
/// </summary>
public enum TutorialStep
{
	SoloRace,
	InitialOpponentRace,
	InitialOpponentRaceLost,
	ZoneRace,
	ZoneRaceExplained,
	InfluenceRace,
	InfluenceRaceExplained,
	ZeroRacesAfterRanking,
	BossRace,
	BossRaceExplained,
	BossRaceLost
}
