// Stand-in for Unity Localization's LocalizationSettings, ILocalesProvider and the string
// database (UnityEngine.Localization.Settings, .Tables): the selected locale, the available
// locales and string tables held in memory; lookups complete at once.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }
        Locale GetLocale(LocaleIdentifier id);
        void AddLocale(Locale locale);
        bool RemoveLocale(Locale locale);
    }

    /// <summary>The default list of locales (the project's Localization Settings asset).</summary>
    internal class LocalesProvider : ILocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();

        public Locale GetLocale(LocaleIdentifier id) => Locales.Find(l => l != null && l.Identifier == id);

        public void AddLocale(Locale locale)
        {
            if (!Locales.Contains(locale)) Locales.Add(locale);
        }

        public bool RemoveLocale(Locale locale) => Locales.Remove(locale);
    }

    public static class LocalizationSettings
    {
        private static ILocalesProvider availableLocales;
        private static Locale selectedLocale;
        private static LocalizedStringDatabase stringDatabase;
        private static bool hooked;

        private static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.Resetting += OnResetting;
        }

        private static void OnResetting()
        {
            availableLocales = null;
            selectedLocale = null;
            stringDatabase = null;
            EngineLoop.Resetting -= OnResetting;
            hooked = false;
        }

        /// <summary>The locales the project has; the host/tests fill it (AddLocale) or replace it.</summary>
        public static ILocalesProvider AvailableLocales
        {
            get { Hook(); return availableLocales ??= new LocalesProvider(); }
            set { Hook(); availableLocales = value; }
        }

        /// <summary>The active locale; null until something selects one.</summary>
        public static Locale SelectedLocale
        {
            get { return selectedLocale; }
            set { Hook(); selectedLocale = value; }
        }

        public static LocalizedStringDatabase StringDatabase
        {
            get { Hook(); return stringDatabase ??= new LocalizedStringDatabase(); }
        }
    }

    /// <summary>String tables by table name and locale code.</summary>
    public class LocalizedStringDatabase
    {
        private readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();

        /// <summary>The table of that name for the locale (the selected one when null), made empty if new.</summary>
        public StringTable GetTable(string tableReference, Locale locale = null)
        {
            string key = Key(tableReference, locale);
            if (!tables.TryGetValue(key, out var table))
            {
                table = new StringTable();
                tables[key] = table;
            }
            return table;
        }

        private static string Key(string tableReference, Locale locale)
        {
            if (locale == null) locale = LocalizationSettings.SelectedLocale;
            string code = locale != null ? locale.Identifier.Code : "";
            return tableReference + "\n" + code.ToLowerInvariant();
        }

        /// <summary>Looks the entry up in the table for the locale (selected one when null); completes at once.
        /// A missing entry gives Unity's "No translation found" message.</summary>
        public AsyncOperationHandle<string> GetLocalizedStringAsync(string tableReference, string tableEntryReference, Locale locale = null)
        {
            string value = tables.TryGetValue(Key(tableReference, locale), out var table) ? table.GetValue(tableEntryReference) : null;
            if (value == null)
                value = "No translation found for '" + tableEntryReference + "' in " + tableReference;
            return new AsyncOperationHandle<string>(value);
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    /// <summary>The strings of one table in one locale.</summary>
    public class StringTable
    {
        private readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        /// <summary>Adds or replaces the entry for the key.</summary>
        public void AddEntry(string key, string localized)
        {
            entries[key] = localized;
        }

        internal string GetValue(string key)
        {
            return key != null && entries.TryGetValue(key, out var v) ? v : null;
        }
    }
}
