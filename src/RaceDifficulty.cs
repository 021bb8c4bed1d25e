/// <summary>
/// How a car's time compares with a race's target time, by the tier's DifficultyThresholdGroup.
/// </summary>
public enum RaceDifficulty
{
	Easy,
	Challenging,
	Hard,
	Impossible
}
