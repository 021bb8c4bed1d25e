using UnityEngine;

/// <summary>
/// The game's side of the device's notifications. The player is asked once for each place, and
/// only while notifications are switched on in the options.
/// </summary>
public static class Notifications
{
	public enum Place
	{
		Fuel,
		Daily
	}

	private const string AskedKeyPrefix = "NotifAsked";

	/// <summary>
	/// The id of the notification the game was opened from, set by the platform; null when it was
	/// opened otherwise.
	/// </summary>
	public static string LaunchNotifId { get; set; }

	/// <summary>
	/// True at most once for each place: the caller asks right away, so the ask is recorded here.
	/// </summary>
	public static bool CanAskForNotifs(Place place)
	{
		string key = AskedKeyPrefix + place;
		if (!Options.NotificationsEnabled || PlayerPrefs.GetInt(key, 0) == 1)
			return false;

		PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
		return true;
	}
}
