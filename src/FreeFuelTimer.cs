/// <summary>
/// The countdown to the next unit of fuel that the tank gets back for free.
/// </summary>
public class FreeFuelTimer
{
	private static FreeFuelTimer instance;

	public static FreeFuelTimer Instance
	{
		get
		{
			if (instance == null)
				instance = new FreeFuelTimer();
			return instance;
		}
	}

	/// <summary>
	/// Seconds until the next unit comes in, or -1 while the tank is full. Units already earned
	/// are added first.
	/// </summary>
	public int NextRefillSeconds
	{
		get
		{
			PlayerData.Refresh();
			if (PlayerData.IsFuelFull())
				return -1;
			return PlayerData.SecondsToNextFuelUnit;
		}
	}

	/// <summary>
	/// Seconds one unit takes to come back.
	/// </summary>
	public int GetRefillTime()
	{
		return PlayerData.FuelUnitSeconds;
	}
}
