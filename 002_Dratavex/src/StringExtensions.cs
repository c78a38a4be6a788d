public static class StringExtensions
{
    /// <summary>
    /// The part after the first separator, e.g. "Idle_ABG" after "_" is "ABG"; without the
    /// separator the whole string.
    /// </summary>
    public static string SubstringAfter(this string s, string separator)
    {
        int i = s.IndexOf(separator);
        return i < 0 ? s : s.Substring(i + separator.Length);
    }
}
