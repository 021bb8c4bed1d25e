/// <summary>
/// The game's leaderboards; GameServices maps each to its Play Games id.
/// </summary>
public enum LeaderboardID
{
	ExampleLeaderboard,
	AllPerfectStarts,
	AllPerfectShifts,
	TotalDistance,
	TotalCashEarned,
	CollectedCars,
	Tier_1_BestTimeQuarterMile,
	Tier_1_BestTimeHalfMile,
	Tier_2_BestTimeQuarterMile,
	Tier_2_BestTimeHalfMile,
	Tier_3_BestTimeQuarterMile,
	Tier_3_BestTimeHalfMile,
	Tier_4_BestTimeQuarterMile,
	Tier_4_BestTimeHalfMile,
	Tier_5_BestTimeQuarterMile,
	Tier_5_BestTimeHalfMile,
	PersonalBestTimeQuarterMile,
	PersonalBestTimeHalfMile,
	empty_id
}
