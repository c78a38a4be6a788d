// Stand-in for Unity Localization's Locale and LocaleIdentifier (UnityEngine.Localization):
// a locale asset named by its culture code; identifiers compare by code.
using System;
using System.Globalization;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier : IEquatable<LocaleIdentifier>
    {
        private string m_Code;

        public LocaleIdentifier(string code)
        {
            m_Code = code ?? "";
        }

        /// <summary>The culture code, e.g. "en" or "fr".</summary>
        public string Code => m_Code ?? "";

        public static implicit operator LocaleIdentifier(string code) => new LocaleIdentifier(code);

        public bool Equals(LocaleIdentifier other) => string.Equals(Code, other.Code, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => obj is LocaleIdentifier other && Equals(other);
        public override int GetHashCode() => Code.ToLowerInvariant().GetHashCode();
        public static bool operator ==(LocaleIdentifier l, LocaleIdentifier r) => l.Equals(r);
        public static bool operator !=(LocaleIdentifier l, LocaleIdentifier r) => !l.Equals(r);

        public override string ToString() => Code;
    }

    /// <summary>A language the project is localized into.</summary>
    public class Locale : ScriptableObject
    {
        private LocaleIdentifier m_Identifier;

        public LocaleIdentifier Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>Makes a locale for a culture code, named like "English (en)".</summary>
        public static Locale CreateLocale(string code)
        {
            var locale = CreateInstance<Locale>();
            locale.m_Identifier = code;
            string english = code;
            try { english = CultureInfo.GetCultureInfo(code).EnglishName; } catch (CultureNotFoundException) { }
            locale.name = english + " (" + code + ")";
            return locale;
        }

        public override string ToString() => string.IsNullOrEmpty(name) ? m_Identifier.Code : name;
    }

    /// <summary>A reference to a localized string (a serialized field in the game; nothing reads it).</summary>
    [Serializable]
    public class LocalizedString
    {
    }
}
