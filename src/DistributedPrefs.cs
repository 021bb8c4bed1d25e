/*
 * Routes game settings to the iCloud binding, to PlayerPrefs or to a Google Drive snapshot, so
 * callers read and write keys without knowing which store holds them. Init must run first: it
 * restores the saved permission state and any pending conflict, and subscribes to iCloud change
 * events. While useDistributedStorage is set, which Init forces, ints and floats go to iCloud.
 * Strings are always kept in PlayerPrefs with a save-time stamp and, with Google Drive on, are
 * also pushed as a snapshot. GetString later weighs that stamp and a progress value against the
 * loaded snapshot for the Main key, and incoming iCloud changes carrying Main are held as a
 * pending conflict until cleared.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using Prime31;

public static class DistributedPrefs 
{
	private const string PrefsKey = "DiPre";
	private const string ConflictPrefsKey = "SaveConflict";

	private static bool logEnabled = true;
	/// <summary>
	/// Stored in PlayerPrefs as its int value, so member order fixes the saved numbers: NotAsked 0,
	/// Asked 1, NotAllowed 2, Allowed 3. A missing key reads as 0 and so as NotAsked, and
	/// reordering the members would change what existing saves mean.
	/// </summary>
	private enum State
	{
		NotAsked, Asked, NotAllowed, Allowed
	}

	public static event System.Action SaveConflictEvent;

	/// <summary>
	/// Callback from the latest AskForPermission call; a second request made before the response
	/// replaces the first.
	/// </summary>
	private static System.Action onPermissionReceived;

	private static State state = State.NotAsked;
 
	public static bool Asked { get { return state != State.NotAsked; } }
	public static bool Allowed { get { return state == State.Allowed; } }

	public static bool useDistributedStorage = true;

	/// <summary>
	/// JSON of the last iCloud change that carried a Main entry, also mirrored in PlayerPrefs under
	/// ConflictPrefsKey so it survives a restart.
	/// </summary>
	public static string pendingSave;
	/// <summary>
	/// Snapshot contents that GetString may return for the Main key; while this is empty the
	/// snapshot path is skipped.
	/// </summary>
	public static string loadedSnapshot = string.Empty;

	public static void Init()
	{
		state = (State) PlayerPrefs.GetInt(PrefsKey);

		if (logEnabled) DLog.Log("state " + state);

		// Forced on regardless of the permission state just read, so the block below always runs
		// and the Set/Get calls take the distributed branch unless something changes the field
		// later.
		useDistributedStorage = true;
		 
		if (useDistributedStorage)
		{
			pendingSave = PlayerPrefs.GetString(ConflictPrefsKey);

			// Removing before adding keeps a single subscription when Init is called more than
			// once.
			iCloudEvents.changedKeysEvent -= SaveConflictDetected;
			iCloudEvents.changedKeysEvent += SaveConflictDetected;

			iCloudBinding.Init();
		}
	}

	public static void SetInt(string key, int value)
	{ 
        if(logEnabled)
            DLog.Log("disting. setInt " + key + " " + value);

        if(useDistributedStorage)
        {
            iCloudBinding.SetInt(key, value);
        }
        else
        {
            PlayerPrefs.SetInt(key, value);
        }
	}

	public static void SetFloat(string key, float value)
	{
		if (logEnabled)
            DLog.Log("disting. setFloat " + key + " " + value);
        
		if (useDistributedStorage)
		{
			iCloudBinding.SetFloat(key, value);
		}
		else
		{
			PlayerPrefs.SetFloat(key, value);
		}
	}

	public static void SetString(string key, string value)
	{
        if(logEnabled)            
            DLog.Log("disting. setString " + key + " " + value);

        if(useDistributedStorage)
        {
            // The snapshot gets the UTF-8 bytes, but the string is still written locally and
            // stamped with PREFS_DATE in epoch seconds; GetString compares that stamp with
            // GPSSNAP_DATE to pick a source.
            byte[] rawData = System.Text.Encoding.UTF8.GetBytes(value);

            if(GameServices.useGoogleDrive)
            {
                GameServices.SaveSnapshot(key, rawData);
            }
            
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.SetString("PREFS_DATE", DateTimeExtensions.toEpochTime(System.DateTime.Now).ToString());
        }
        else
        {
            PlayerPrefs.SetString(key, value);
        }
	}

	public static void DeleteKey(string key)
	{
		if (logEnabled)
			DLog.Log("disting. deleteKey " + key);
		if (useDistributedStorage)
		{
			iCloudBinding.DeleteKey(key);
			// Strings are kept in PlayerPrefs (see SetString), so they are deleted there too.
			PlayerPrefs.DeleteKey(key);
		}
		else
		{
			PlayerPrefs.DeleteKey(key);
		}
	}

	public static void DeleteAll()
	{
		if (logEnabled)
			DLog.Log("disting. deleteAll " );
		if (useDistributedStorage)
		{
			iCloudBinding.DeleteAll();
		}
		else
		{
			PlayerPrefs.DeleteAll();
		}
	}

	public static bool HasKey(string key)
	{
		if (logEnabled)
            DLog.Log("disting. hasKey " + key);
        
		if (useDistributedStorage)
		{
			// A key counts as present if either store has it, since strings live in PlayerPrefs
			// while ints and floats go to iCloud.
			return iCloudBinding.HasKey(key) || PlayerPrefs.HasKey(key);
		}
		else
		{
			return PlayerPrefs.HasKey(key);
		}
	}

	public static int GetInt(string key, int defaultValue = 0)
	{ 
        if(logEnabled)
            DLog.Log("disting. getInt " + key + " " + defaultValue);

        if(useDistributedStorage)
        {
            return iCloudBinding.GetInt(key, defaultValue);
        }
        else
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }
	}

	public static float GetFloat(string key, float defaultValue = 0)
	{
		if (logEnabled) DLog.Log("disting. getFloat " + key + " " + defaultValue);
		if (useDistributedStorage)
		{
			return iCloudBinding.GetFloat(key, defaultValue);
		}
		else
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}
	}

	public static string GetString(string key, string defaultValue = "")
	{
        if(logEnabled)
            DLog.Log("disting. get string " + key + " " + defaultValue);
       
        if(useDistributedStorage)
        {
            if(GameServices.useGoogleDrive)
            {
                // Perks de dados locais e de plataforma / snapshot
                
                string currentDate = DateTimeExtensions.toEpochTime(System.DateTime.Now).ToString();
                // Both stamps default to the same current time, so when neither was ever saved the
                // dates tie and the snapshot side wins the comparison below.
                string prefSnapDate = PlayerPrefs.GetString("GPSSNAP_DATE", currentDate);
                string prefsDate = PlayerPrefs.GetString("PREFS_DATE", currentDate);

                long value = 0L;
                // A stamp that fails to parse leaves value at 0, which maps to the epoch start and
                // loses any comparison; the second parse reuses the same variable.
                System.Int64.TryParse(prefSnapDate, out value);
                System.DateTime platformDate = ToDateTimeFromEpoch(value);

                System.Int64.TryParse(prefsDate, out value);
                System.DateTime localDate = ToDateTimeFromEpoch(value);
                
                // Offline, only the local copy is used, whatever the stamps say.
                if(Application.internetReachability == NetworkReachability.NotReachable)
                {
                    return PlayerPrefs.GetString(key, defaultValue);
                }

                // Snapshot data is used only for the Main key, which the loaded snapshot holds, when
                // online, a snapshot was loaded and it is at least as new as the local save.
                if(!string.IsNullOrEmpty(loadedSnapshot) && key == "Main")
                {
                    // me da preferencia para os dados da plataforma
                    // SERÁ VERIFICADO A ORDEM DO ARQUIVO SNAP, EM CASO DO ARQUIVO SNAP CONTER UMA ORDEM
                    // MENOR, SERÁ SOBRESCRITO O ARQUIVO SNAP PERDENDO OS DADOS ANTIGOS
                    
                    if(platformDate >= localDate)
                    {
                        // Even when the snapshot is newer or equal, greater local progress wins:
                        // snapshot progress 5 against TMP_PROGRESS 7 deletes the Main snapshot,
                        // forces a delayed save through SaveManager and returns the local value.
                        int snapProgress = System.Convert.ToInt32(GameServices.snapProgress);
                        int currentProgress = System.Convert.ToInt32(PlayerPrefs.GetString("TMP_PROGRESS", "0"));

                        if(currentProgress > snapProgress)
                        {
                            PlayGameServices.deleteSnapshot("Main");
                            SaveManager.Instance.ForceDelayedSave();
                            return PlayerPrefs.GetString(key, defaultValue);
                        }

                        // The snapshot is the whole saved value of the Main key.
                        return loadedSnapshot;
                    }
                    else
                    {
                        return PlayerPrefs.GetString(key, defaultValue);
                    } 
                }
                else
                {
                    return PlayerPrefs.GetString(key, defaultValue);
                }
            }
            else
            {
                return PlayerPrefs.GetString(key, defaultValue);
            }
        }
        else
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }
	}

    public static System.DateTime ToDateTimeFromEpoch(long epochSeconds)
    {
        // A second is 10,000,000 ticks of 100 ns, so 86,400 seconds adds one day to the UTC epoch
        // start; the result is always UTC.
        long timeStamp = epochSeconds * 10000000L;
        System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dateTime = dateTime.AddTicks(timeStamp);
        return dateTime;
    }

	public static bool CanAsk()
	{
		return false;
	}

	public static void AskForPermission(System.Action callback )
	{
		// Asked is set in memory only and persisted in PermissionResponse, so a restart before the
		// answer comes back restores the earlier saved state.
		iCloudEvents.useICloudResponse += PermissionResponse;
		onPermissionReceived = callback;
		iCloudBinding.UseICloudPrompt(); 
		state = State.Asked;
	}

	private static void PermissionResponse(bool useiCloud)
	{
		// Unsubscribed first so each prompt is handled once. The result is written and flushed
		// before the callback runs, so the callback sees the stored state.
		iCloudEvents.useICloudResponse -= PermissionResponse;
		if (useiCloud)
		{
			state = State.Allowed;
			useDistributedStorage = true;
			iCloudBinding.Init();
		}
		else
		{
			state = State.NotAllowed;
		}
		PlayerPrefs.SetInt(PrefsKey, (int) state);
		PlayerPrefs.Save();
		if (onPermissionReceived != null)
		{
			onPermissionReceived();
		}
	}
	 
	private static void SaveConflictDetected(string icloudjson)
	{
        if(!string.IsNullOrEmpty(icloudjson))
        {
            // The payload is parsed only to look for a non-null Main entry; changes to other keys
            // alone raise no conflict, and when Main is present the whole raw JSON is kept and
            // flushed.
            Dictionary<string, object> icloudDict = LitJson.JsonMapper.ToObject<Dictionary<string, object>>(icloudjson);

            if(icloudDict.ContainsKey("Main") && icloudDict["Main"] != null)
            {
                pendingSave = icloudjson;
                PlayerPrefs.SetString(ConflictPrefsKey, icloudjson);
                PlayerPrefs.Save();
            }
        }
	}

	public static bool SaveConflictExists()
	{
		// True only while distributed storage is on and a conflict payload is held, including one
		// restored by Init.
		return useDistributedStorage && !string.IsNullOrEmpty(pendingSave);
	}

	public static void ClearSaveConflict()
	{
		pendingSave = null;
		PlayerPrefs.DeleteKey(ConflictPrefsKey);
	}

	/// <summary>
	/// Flushes PlayerPrefs only; no iCloud call is made here.
	/// </summary>
	public static void Save()
	{
		if (logEnabled)
            DLog.Log("disting. saving");
        
		PlayerPrefs.Save();
	}
}
