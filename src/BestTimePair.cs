/// <summary>
/// The best quarter and half mile times in milliseconds; 0 means no time yet. Saved as
/// "quarter,half".
/// </summary>
public class BestTimePair
{
	private const char SaveSeparator = ',';

	public int BestQuarterTime { get; private set; }
	public int BestHalfTime { get; private set; }

	public bool HasBestQuarterTime
	{
		get { return BestQuarterTime > 0; }
	}

	public bool HasBestHalfTime
	{
		get { return BestHalfTime > 0; }
	}

	public BestTimePair()
	{
	}

	public BestTimePair(string saveString)
	{
		string[] times = saveString.Split(SaveSeparator);
		BestQuarterTime = int.Parse(times[0]);
		BestHalfTime = int.Parse(times[1]);
	}

	/// <summary>
	/// Keeps the time only when there was none for that distance or it is faster.
	/// </summary>
	public bool TrySetBest(RaceDistance distance, int time)
	{
		if (distance == RaceDistance.Half)
		{
			if (HasBestHalfTime && time >= BestHalfTime)
				return false;
			BestHalfTime = time;
			return true;
		}

		if (HasBestQuarterTime && time >= BestQuarterTime)
			return false;
		BestQuarterTime = time;
		return true;
	}

	public string ToSaveString()
	{
		return BestQuarterTime.ToString() + SaveSeparator + BestHalfTime;
	}
}
