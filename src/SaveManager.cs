/*
 * Keeps the player's save as a flat string-to-string dictionary, serialized to JSON under one
 * DistributedPrefs key. SetString marks the data dirty and starts a two-second countdown. The
 * component is enabled only while that countdown runs, so Update ticks it down and writes once it
 * expires. Pause, focus loss and quit flush a pending countdown early, and ForceSave writes at
 * once whether or not anything changed. Instance spawns the component on the persistent anchor on
 * first access and loads the stored save before returning it.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using LitJson;

public class SaveManager : MonoBehaviour
{
    private const string PrefsKey = "Main";
    private const string SaveVersion = "1";
    private static SaveManager instance;

    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                Create();
            }

            return instance;
        }
    }

    public bool SuppressSaves { get; set; }

    public static void Create()
    {
        instance = CreationHelper.SpawnScriptInstance<SaveManager>(PersistentAnchor.Get());
        instance.Init();
    }

    void Init()
    {
        enabled = false;

        // loads local save
        Load();
    }

    /// <summary>
    /// The countdown starts only if none is already running, so later writes do not push the save
    /// back. For example, writes at t=0 and t=1.5 are both written at about t=2.
    /// </summary>
    public void SetString(string key, string data)
    {
        if (save.ContainsKey(key))
            save[key] = data;
        else
            save.Add(key, data);

        hasChanges = true;

        if (!IsSaving())
        {
            timeUntilSave = saveTime;
            enabled = true;
        }
    }

    public string GetString(string key)
    {
        if (save.ContainsKey(key))
            return save[key];
        else
            return null;
    }

    Dictionary<string, string> save = new Dictionary<string, string>();
    bool hasChanges;

    void Save(bool force = false)
    {
        // force skips the dirty check, so ForceSave writes even an unchanged dictionary. The
        // version key is stamped into the dictionary itself before it is serialized.
        if (hasChanges || force)
        {
            save["version"] = SaveVersion;


            var saveData = JsonMapper.ToJson(save);
            DistributedPrefs.SetString(PrefsKey, saveData);

            // Resetting the timer and disabling the component ends the countdown, so Update stops
            // running until the next SetString.
            timeUntilSave = -1f;
            enabled = false;

            PlayerPrefs.Save();
        }
    }

    float timeUntilSave = -1f;
    float saveTime = 2f;

    void Update()
    {
        // While SuppressSaves is true the countdown is frozen, not cancelled, and it resumes once
        // the flag is cleared.
        if (SuppressSaves)
            return;

        if (timeUntilSave > 0)
        {
            timeUntilSave -= Time.deltaTime;
            if (timeUntilSave <= 0)
            {
                Save(false);
            }
        }
    }

    bool IsSaving()
    {
        return timeUntilSave > 0f;
    }

    public static bool isForcedDelayedSave;

    public void ForceDelayedSave()
    {
        isForcedDelayedSave = true;

        //save sync is super expensive, it can cause freezing during gameplay
        Invoke("ForceSave", 0f);
    }

    public void ForceSave()
    {
        Save(true);
    }

    public void Load()
    {
        // An empty or absent stored value keeps the current dictionary; otherwise the whole
        // dictionary is replaced by the parsed one.
        string saveData = DistributedPrefs.GetString(PrefsKey, String.Empty);
        if (!string.IsNullOrEmpty(saveData))
        {
            save = JsonMapper.ToObject<Dictionary<string, string>>(saveData);
        }
    }

    public void ForceLoadFromString(string forcedLoad)
    {
        if (string.IsNullOrEmpty(forcedLoad))
            return;

        // Replaces every key with the parsed data and writes the result immediately.
        save = JsonMapper.ToObject<Dictionary<string, string>>(forcedLoad);
        ForceSave();
    }

    void OnApplicationPause(bool paused)
    {
        if (Global.PauseEventSuppressed())
        {
            return;
        }

        // On pause a pending countdown is flushed first, and DistributedPrefs is then saved
        // whether or not anything was pending.
        if (paused)
        {
            if (IsSaving())
            {
                Save(false);
            }

            DistributedPrefs.Save();
        }
    }

    void OnApplicationFocus(bool focused)
    {
        if (!focused && IsSaving())
        {
            Save(false);
        }
    }

    void OnApplicationQuit()
    {
        if (IsSaving())
        {
            Save(false);
        }

        DistributedPrefs.Save();
    }

    private static string GetTag()
    {
        return "[SaveManager] ";
    }
}
