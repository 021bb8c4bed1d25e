using UnityEngine;

/// <summary>
/// Tutorial tuning limits; each instance starts with the defaults below.
/// </summary>
public class TutorialData
{
	public int maxPerfectRetries = 1; // Max number of perfect races allowed
	public int maxStreetRaceRetries = 1; // Max number of street races allowed
	public float changedTooFastDuration = 4.0f; // Num of secs to wait before turning off how it works panel when changing tuning too fast

	public TutorialData() {}
}
