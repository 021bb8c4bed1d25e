using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs; all are on until switched off.
/// </summary>
public static class Options
{
	public static bool MusicEnabled
	{
		get { return Get("MusicEnabled"); }
		set { Set("MusicEnabled", value); }
	}

	public static bool SoundEnabled
	{
		get { return Get("SoundEnabled"); }
		set { Set("SoundEnabled", value); }
	}

	public static bool NotificationsEnabled
	{
		get { return Get("NotificationsEnabled"); }
		set { Set("NotificationsEnabled", value); }
	}

	static bool Get(string key)
	{
		return PlayerPrefs.GetInt(key, 1) == 1;
	}

	static void Set(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value.ToBit());
		PlayerPrefs.Save();
	}
}
