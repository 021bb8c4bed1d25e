/// <summary>
/// QuarterMile is another name for Quarter.
/// </summary>
public enum RaceDistance
{
	Quarter,
	Half,
	QuarterMile = Quarter
}
