/// <summary>
/// How a day of the daily series shows: not reached yet, open to race, lost with one repeat left,
/// won, or lost for good.
/// </summary>
public enum DailyState
{
	Inactive,
	Active,
	ActiveFailed,
	Completed,
	Failed
}
