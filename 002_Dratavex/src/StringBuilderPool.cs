using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reuses StringBuilders, so building a message does not allocate a new one each time.
/// </summary>
public static class StringBuilderPool
{
    private static readonly Stack<StringBuilder> pool = new Stack<StringBuilder>();

    public static StringBuilder Get()
    {
        return pool.Count > 0 ? pool.Pop() : new StringBuilder();
    }

    /// <summary>
    /// Returns the builder's text, then clears the builder and puts it back in the pool.
    /// </summary>
    public static string GetStringAndRelease(StringBuilder stringBuilder)
    {
        string result = stringBuilder.ToString();
        stringBuilder.Clear();
        pool.Push(stringBuilder);
        return result;
    }
}
