/*
 * Manages the active UI language. It picks a language id from a saved force-English flag and the
 * device language, loads that language's translation table, and swaps in a matching font through a
 * persistent FontSwapper. The static constructor runs Init on first use: Load decides the id, then
 * SwitchTo loads the strings and fonts, and Get looks entries up in the loaded table. Changing
 * ForceEnglish reruns SwitchTo and persists the flag. A switch is skipped when the id is already
 * loaded or is not in supportedLangs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class StringManager
{
    public static Font CurrentFont { get; private set; }

    private const string PrefsKey = "Lang";
    private const string ForcedPrefsKey = "ForcedEn";
    public const string DefaultLangId = "en";

    /// <summary>
    /// Starts empty, so lookups made before a language is loaded return the missing-string marker.
    /// </summary>
    static Dictionary<string, string> strings = new Dictionary<string, string>() {
        };

    public static string[] supportedLangs = new string[]{ 
            DefaultLangId,
            "pl",
            "de",
            "dk",
            "es",
            "fr",
            "id",
            "it",
            "jp",
            "ko",
            "nl",
            "pt",
            "ru",
            "th",
            "tr",
            "zh",
            "ar",
        };

    // languages that use the main font
    static string[] mainFontLangs = new string[]{ 
        DefaultLangId,
        "pl",
        "es",
        "fr",
        "de",
        "it",
        "pt",
        "dk",
        "nl",
        "id",
        "tr"
    };

    public static string currentLangId = DefaultLangId;

    /// <summary>
    /// Tracks which language's strings are actually loaded, separately from currentLangId, so
    /// SwitchTo can skip reloading the same language. It starts empty, so the first SwitchTo always
    /// loads.
    /// </summary>
    static string currentLoadedLangId = string.Empty;

    // mapping from systemlanguage to our LangId
    static Dictionary<SystemLanguage, string> langToIdMap = new Dictionary<SystemLanguage, string>() {
        { SystemLanguage.English, DefaultLangId },  
        { SystemLanguage.Polish, "pl" },
        { SystemLanguage.German, "de" },
        { SystemLanguage.Danish, "dk" },
        { SystemLanguage.Spanish, "es" },
        { SystemLanguage.French, "fr" },
        { SystemLanguage.Indonesian, "id" },
        { SystemLanguage.Italian, "it" },
        { SystemLanguage.Japanese, "jp" },
        { SystemLanguage.Korean, "ko" },
        { SystemLanguage.Dutch, "nl" },
        { SystemLanguage.Portuguese, "pt" },
        { SystemLanguage.Russian, "ru" },
        { SystemLanguage.Thai, "th" },
        { SystemLanguage.Turkish, "tr" },
        { SystemLanguage.Chinese, "zh" },
        { SystemLanguage.Arabic, "ar" }
    };

    private static bool forceEnglish = false;

    public static bool ForceEnglish
    {
        get
        {
            return forceEnglish;
        }
        set
        {
            // Only a real change triggers the switch, so setting the same value does no file or
            // prefs work.
            if (forceEnglish != value)
            {
                forceEnglish = value;
                SwitchTo(forceEnglish ? DefaultLangId : SystemLang);
                PlayerPrefs.SetInt(ForcedPrefsKey, forceEnglish.ToBit());
                PlayerPrefs.Save();
            }
        }
    }

    public static string SystemLang
    {
        get
        {
            // Device languages outside the map fall back to English; for example,
            // SystemLanguage.Swedish gives "en".
            return langToIdMap.ContainsKey(Application.systemLanguage) ? langToIdMap[Application.systemLanguage] : DefaultLangId;
        }
    }

    static StringManager()
    {
        try
        {
            // Any exception thrown during initialization is discarded, which leaves the default
            // strings and language state in place instead of failing type initialization.
            Init();
        }
        catch (Exception)
        {
        }
    }

    public static void Init()
    {
        Load();
        SwitchTo(currentLangId);
    }

    public static bool Has(string id)
    {
        return strings.ContainsKey(id);
    }

    public static string Get(string id)
    {
        if (strings.ContainsKey(id))
        {
            return strings[id];
        }

        // A missing id returns a visible marker instead of throwing.
        return "#ARGH";
    }

    public static string Get(string id, params string[] args)
    {
        if (strings.ContainsKey(id))
            try
            {
                // A pattern that needs more arguments than were given, such as "{1}" with one
                // argument, throws FormatException and returns the separate format marker instead.
                return string.Format(strings[id], args);
            }
            catch (Exception)
            {
                return "#FOARGH";
            }
        return "#ARGH";
    }

    public static void SwitchTo(string langId)
    {
        if (currentLoadedLangId != langId)
        {
            // Unsupported ids are ignored, so the previous language and the saved setting stay
            // unchanged.
            if (!HasLanguage(langId))
            {
                return;
            }

            LoadLang(langId);
            currentLangId = langId;
            Save();
        }
    }

    //does this language have its own strings
    public static bool HasLanguage(string langId)
    {
        return Array.IndexOf(supportedLangs, langId) != -1;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(PrefsKey, currentLangId);
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        // A missing key reads as 0, so English is forced only when 1 was stored. The saved
        // language id is not read here.
        forceEnglish = PlayerPrefs.GetInt(ForcedPrefsKey) == 1;
        currentLangId = forceEnglish ? DefaultLangId : SystemLang;
    }

    private static FontSwapper fontSwapper;

    private static void EnsureSwapperSpawned(string name)
    {
        var fullFontName = "FontSwapper-" + name;

        // An existing swapper is reused when its name already matches; otherwise it is destroyed
        // and a new one is spawned under the persistent anchor.
        if (fontSwapper)
        {
            if (fontSwapper.name != fullFontName)
            {
                ClearSwapper();
                CreateSwapper(fullFontName);
            }
        } else
        {
            CreateSwapper(fullFontName);
        }
    }

    private static void CreateSwapper(string fullName)
    {
        fontSwapper = CreationHelper.SpawnLocal<FontSwapper>(fullName, PersistentAnchor.Get(), Vector3.zero);
        fontSwapper.name = fullName;
    }

    private static void ClearSwapper()
    {
        GameObject.Destroy(fontSwapper.gameObject);
    }

    public static TMPro.TextMeshProFont CurrentTMPFont { get; private set; }

    private static void LoadLang(string id)
    {
        strings = FileManager.ParseTranslationFile("XML/Translation/" + id);
        currentLoadedLangId = id;

        var langHasLatinAlphabet = Array.IndexOf(mainFontLangs, id) != -1;

        usesMainFont = langHasLatinAlphabet;

        // Languages in mainFontLangs use the main font with base size 0. Arabic and Thai get their
        // own swappers, and every other supported language, such as jp, ko, ru or zh, gets the alt
        // swapper; all three use base size 60.
        if (usesMainFont)
        {
            EnsureSwapperSpawned("main");
            baseFontSize = 0;
        } else
        {
            switch (id)
            {
                case "ar":
                    EnsureSwapperSpawned("ar");
                    break;
                case "th":
                    EnsureSwapperSpawned("th");
                    break;
                default:
                    EnsureSwapperSpawned("alt");
                    break;
            }

            baseFontSize = 60;
        }

        // Both font properties are read from whichever swapper EnsureSwapperSpawned left in place,
        // so they follow the language loaded most recently.
        CurrentTMPFont = fontSwapper.tmpFont;
        CurrentFont = fontSwapper.font;
        fontSwapper.SwapMatsToCurrent();
    }

    public static void RefreshCurrentFont()
    {
        if (fontSwapper)
        {
            fontSwapper.SwapMatsToCurrent();
        }
    }

    public static bool usesMainFont;
    public static int baseFontSize = 1;

    private static string GetTag()
    {
        return "[StringManager] ";
    }
}
