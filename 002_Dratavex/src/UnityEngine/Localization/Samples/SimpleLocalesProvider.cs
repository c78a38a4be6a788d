using System.Collections.Generic;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization.Samples
{
    /// <summary>
    /// Basic ILocalesProvider that is used by the LocalizationSettings to load Locale assets.
    /// Uses a List to store Locales.
    /// </summary>
    public class SimpleLocalesProvider : ILocalesProvider
    {
        /// <summary>
        /// A list of the available Locales.
        /// </summary>
        public List<Locale> Locales { get; } = new List<Locale>();

        /// <inheritdoc />
        public Locale GetLocale(LocaleIdentifier id)
        {
            // Returns null when no locale has this identifier. If the same identifier is listed
            // twice, the one added first wins.
            return Locales.Find(l => l.Identifier == id);
        }

        /// <summary>
        /// Adds a new Locale to the available locales.
        /// </summary>
        /// <param name="locale">The Locale to add.</param>
        public void AddLocale(Locale locale)
        {
            // Duplicates are not rejected, so the same locale can appear twice in the list.
            Locales.Add(locale);
        }

        /// <summary>
        /// Removes a Locale from the available locales.
        /// </summary>
        /// <param name="locale">The Locale to remove.</param>
        /// <returns>Returns true if the locale is removed, otherwise false.</returns>
        public bool RemoveLocale(Locale locale)
        {
            // Removes only the first matching entry. Returns false when the locale is not in the
            // list.
            return Locales.Remove(locale);
        }
    }
}
