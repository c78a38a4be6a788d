/*
 * A singleton, created on first access, that picks the active Unity Localization locale, keeps it
 * matched to Mgr_Settings.Language, and chooses fonts per language. Building it loads
 * LocalisationData from Resources, applies English, and subscribes to
 * Mgr_Saves.SettingsLoadedFromDisk. When settings arrive, OnSettingsLoaded applies the saved
 * language and unsubscribes. SetLanguage acts only when the settings value or the selected locale
 * differs from the request; it then updates the static currentFont, applies settings and raises
 * LanguageChanged. The translation helpers block on the string database until each lookup
 * finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;
using Dratavex;
using TMPro;

public class LocalisationManager
{
    /// <summary>
    /// Member names are used as locale identifiers for AvailableLocales.GetLocale, and they are
    /// also matched as strings against saved settings and UI names, so renaming a member changes
    /// which locale and entries are found.
    /// </summary>
    public enum Language
    {
        Unknown = -1,
        en = 0,
        fr = 10,
        it = 50,
        de = 100,
        es = 150,
        ru = 200,
        ja = 300,
    }

    private const string LOC_DATA_RESOURCE_LOCATION = "Data/LocalisationData";
    private static LocalisationManager instance;
    public LocalisationData localisationData;
    /// <summary>
    /// This field is static and cached; the currentFont getter fills it with the Latin font
    /// whenever it is null.
    /// </summary>
    static TMP_FontAsset _currentFont;

    bool isSettingsLanguageLoaded = false;

    /// <summary>
    /// The first read constructs the manager, which runs SetLanguage(en) and hooks the settings
    /// event, so reading Instance can change the selected locale.
    /// </summary>
    public static LocalisationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalisationManager();
            }

            return instance;
        }
        private set
        {
            instance = value;
        }
    }
    public LocalisationManager()
    {
        localisationData = (LocalisationData)Resources.Load(LOC_DATA_RESOURCE_LOCATION);

        // Applying English here makes sure a locale is selected before settings load; inside
        // SetLanguage, the system language is tried first if no locale is selected at all.
        SetLanguage(Language.en);
        // This subscription is removed in OnSettingsLoaded, so each manager handles the
        // settings-loaded event once.
        Mgr_Saves.SettingsLoadedFromDisk += OnSettingsLoaded;
    }
    public TMP_FontAsset FontJapanese => localisationData.fntJapanese;
    public TMP_FontAsset FontLatin => localisationData.fntLatin;
    public TMP_FontAsset FontRussian => localisationData.fntRussian;

    public static TMP_FontAsset currentFont
    {
        get
        {
            if (_currentFont == null)
            {
                _currentFont = Instance.FontLatin;
            }
            return _currentFont;
        }
        set{
            _currentFont = value;
        }
    }
    public bool IsSettingsLanguageLoaded
    {
        get { return isSettingsLanguageLoaded; }
        private set { isSettingsLanguageLoaded = value; }
    }
    /// <summary>
    /// Maps the OS language to the enum. Every other OS language gives Unknown, whose name
    /// "Unknown" is then the identifier asked of GetLocale.
    /// </summary>
    Language GetSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return Language.en;
            case SystemLanguage.French:
                return Language.fr;
            case SystemLanguage.German:
                return Language.de;
            case SystemLanguage.Italian:
                return Language.it;
            case SystemLanguage.Japanese:
                return Language.ja;
            case SystemLanguage.Russian:
                return Language.ru;
            case SystemLanguage.Spanish:
                return Language.es;

        }
        return Language.Unknown;
    }

    public void OnSettingsLoaded()
    {
        // only loading settings if selected lanugage was not marked "unknown"
        string languageToSet = Mgr_Settings.Language.ToString();
        // Unknown is skipped in the match, so a saved Unknown keeps the locale already chosen and
        // only logs it as the initial language.
        bool isLanguageFromSettingsFile = false;
        foreach (object enumValue in Enum.GetValues(typeof(Language)))
        {
            Language testedLanguage = (Language)enumValue;
            if (testedLanguage != Language.Unknown)
            {
                if (languageToSet == enumValue.ToString())
                {
                    SetLanguage(testedLanguage, true);
                    isLanguageFromSettingsFile = true;
                    break;
                }
            }
        }
        if (Application.isPlaying)
        {
            if (isLanguageFromSettingsFile)
            {
                // SelectedLocale is read after SetLanguage has run, so the log shows the locale
                // actually applied.
                PrettyPrint.pprint("Loaded saved language: ##**" + LocalizationSettings.SelectedLocale + "**##.", "Loc", "#ffbb42");
            }
            else
            {
                PrettyPrint.pprint("Initial language set to ##**" + LocalizationSettings.SelectedLocale + "**##.", "Loc", "#ffbb42");
            }
        }
        // The flag is set and the handler removed whether or not a saved language matched, so
        // later settings loads are not seen here.
        IsSettingsLanguageLoaded = true;
        Mgr_Saves.SettingsLoadedFromDisk -= OnSettingsLoaded;

    }


    // returns list of human-readable language names from enum values, e.g. { "english", "japanese" }
    public static string[] GetLanguageListHumanReadable()
    {
        List<string> outputList = new List<string>();

        foreach (object enumValue in Enum.GetValues(typeof(Language)))
        {
            // Formatting the boxed enum gives its name, e.g. "ja" becomes "Japanese". Unknown is
            // dropped by continue, and GetValues puts the rest in value order: English, French,
            // Italian, German, Spanish, Russian, Japanese.
            string stringValue = string.Format("{0}", enumValue);
            switch (stringValue)
            {
                case "en":
                    stringValue = "English";
                    break;
                case "ja":
                    stringValue = "Japanese";
                    break;
                case "fr":
                    stringValue = "French";
                    break;
                case "de":
                    stringValue = "German";
                    break;
                case "it":
                    stringValue = "Italian";
                    break;
                case "es":
                    stringValue = "Spanish";
                    break;
                case "ru":
                    stringValue = "Russian";
                    break;
                case "Unknown":
                    continue;
            }
            outputList.Add(stringValue);
        }
        return outputList.ToArray();
    }

    /// <summary>
    /// The reverse of GetLanguageListHumanReadable, which also accepts "Unknown". Any other text,
    /// including other capitalisation or null, returns null.
    /// </summary>
    public static string GetLanguageFromHumanReadableString(string humanReadable)
    {
        string outputString = null;

        switch (humanReadable)
        {
            case "Unknown":
                outputString = "Unknown";
                break;
            case "English":
                outputString = "en";
                break;
            case "Japanese":
                outputString = "ja";
                break;
            case "French":
                outputString = "fr";
                break;
            case "German":
                outputString = "de";
                break;
            case "Italian":
                outputString = "it";
                break;
            case "Spanish":
                outputString = "es";
                break;
            case "Russian":
                outputString = "ru";
                break;
        }

        return outputString;
    }
    /// <summary>
    /// An exact, case-sensitive match on member names; anything else, including null or a display
    /// name like "English", gives Unknown.
    /// </summary>
    public static Language StringToLanguage(string langName)
    {
        foreach (object enumValue in Enum.GetValues(typeof(Language)))
        {
            if (langName == enumValue.ToString())
            {
                return (Language)enumValue;
            }
        }

        return Language.Unknown;
    }
    public void SetLanguage(Language newLang, bool fromSaveFile = false)
    {
        // With no locale selected yet, one is seeded from the system language, so the identifier
        // comparison below has a locale to read.
        if (LocalizationSettings.SelectedLocale == null)
        {
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(GetSystemLanguage().ToString());
        }

        // Runs when either the settings value or the selected locale differs from newLang; e.g.
        // settings already ja but locale still en reapplies ja. When both match, nothing is
        // applied and LanguageChanged does not fire.
        if (newLang != Mgr_Settings.Language || newLang.ToString() != LocalizationSettings.SelectedLocale.Identifier)
        {
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(newLang.ToString());
            Mgr_Settings.Language = newLang;
            // This runs after Mgr_Settings.Language is updated, because GetCurrentDialogueFont
            // reads that setting; swapping the two lines would give the previous language's font.
            currentFont = GetCurrentDialogueFont();
            PrettyPrint.pprint("Set languages: selected locale is " + LocalizationSettings.SelectedLocale + " & language setting enum is " + Mgr_Settings.Language.ToString() + ". From a save file load-in? " + fromSaveFile + " ", null, "#f0cafc", true, false, false, true, LogLevel.Debug);
            Mgr_Settings.ApplySettings();
            LanguageChanged?.Invoke();
        }
    }

    /// <summary>
    /// Only ru and ja have their own fonts. en and every other member, including fr, it, de, es and
    /// Unknown, fall through to the Latin font.
    /// </summary>
    public TMP_FontAsset GetCurrentDialogueFont()
    {
        switch (Mgr_Settings.Language)
        {
            case Language.en:
            default:
                return FontLatin;
            case Language.ru:
                return FontRussian;
            case Language.ja:
                return FontJapanese;
        }
    }

    /// <summary>
    /// Uses the same language-to-font mapping as the dialogue font.
    /// </summary>
    public TMP_FontAsset GetCurrentUiFont()
    {
        switch (Mgr_Settings.Language)
        {
            case Language.en:
            default:
                return FontLatin;
            case Language.ru:
                return FontRussian;
            case Language.ja:
                return FontJapanese;
        }
    }

    /// <summary>
    /// The stroke fonts follow the same Latin, Russian and Japanese split, read straight from the
    /// loaded data asset.
    /// </summary>
    public TMP_FontAsset GetDialogueStroke()
    {
        switch (Mgr_Settings.Language)
        {
            case Language.en:
            default:
                return localisationData.latinStroke;
            case Language.ru:
                return localisationData.russianStroke;
            case Language.ja:
                return localisationData.japaneseStroke;
        }
    }

    /// <summary>
    /// Raised by SetLanguage, after settings are applied, only when the language or locale actually
    /// changed.
    /// </summary>
    public Notify LanguageChanged;

    /// <summary>
    /// The string of key in the given table, in the selected locale.
    /// </summary>
    public string GetString(string table, string key)
    {
        // The argument order is swapped here: TranslateDialogue takes the key first and the table
        // second.
        return TranslateDialogue(key, table);
    }

    public bool HasTag(string tag)
    {
        // Returns false for every tag; the argument is not examined.
        return false;
    }

    public static string TranslateDialogue(string xTag, string database = null)
    {
        // With no table given, the name is "EP" plus the current episode number, e.g. "EP3".
        if (database == null) database = "EP" + Mgr_Progression.CurrentEpNumber;
        string output = "no translation found for " + xTag;
        var op = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(database, xTag.Trim());
        // WaitForCompletion blocks until the lookup ends; once IsDone, the result replaces the
        // fallback message. The key is trimmed before lookup.
        op.WaitForCompletion();
        if (op.IsDone)
        {
            output = op.Result;
        }
        else
        {
            op.Completed += t => { output = t.Result; };
        }
        return output;
    }

    /// <summary>
    /// Finds which of the current clip's choice tags gives choiceText in English, then returns that
    /// tag's text in the selected locale.
    /// </summary>
    public static string TranslateChoice(string choiceText, string database = null)
    {
        if (database == null) database = "EP" + Mgr_Progression.CurrentEpNumber;
        string output = "No translation found for " + choiceText;
        // step one. match the choice text to any choices in our current clip (so they come out as the correct string, too)
        var choiceCount = InkMaster.ActiveInstance.ClipList.CurrentClip.ChoiceOptionTags.Count;
        foreach (var choiceValueTag in InkMaster.ActiveInstance.ClipList.CurrentClip.ChoiceOptionTags)
        {
            // Tags are trimmed, but if a tag contains "X_", every "X_" is removed from the
            // untrimmed tag instead.
            string ch = choiceValueTag.Trim();
            if (choiceValueTag.Contains("X_"))
            {
                ch = choiceValueTag.Replace("X_", "");
            }
            // The lookup is pinned to the en locale, so the comparison happens in English whatever
            // locale is selected.
            var op = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(database, ch, LocalizationSettings.AvailableLocales.GetLocale("en"));
            op.WaitForCompletion();
            if (op.IsDone)
            {
                output = op.Result;
            }
            else
            {
                op.Completed += t => { output = t.Result; };
            }
            // On the first match, the same key is looked up in the selected locale and returned;
            // e.g. tag "X_yes" reading "Yes" in English, with choiceText "Yes", returns the
            // selected-locale text for key "yes".
            if (output == choiceText)
            {
                op = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(database, ch);
                op.WaitForCompletion();
                if (op.IsDone)
                {
                    output = op.Result;
                }
                else
                {
                    op.Completed += t => { output = t.Result; };
                }
                return output;
            }
        }
        // With no match, this is the English text of the last tag tried, or the fallback message
        // when the clip has no choice tags.
        return output;
    }
}
