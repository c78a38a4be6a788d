using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// True when the list exists and holds at least one item.
    /// </summary>
    public static bool IsValid<T>(this List<T> list)
    {
        return list != null && list.Count > 0;
    }
}
