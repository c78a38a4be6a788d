// Stand-in for Unity's ColorUtility, TextEditor with GUIUtility's clipboard, and AssetBundle
// (UnityEngine). No asset bundles exist here, so loading one fails as Unity's does (null).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static partial class ColorUtility
    {
        static readonly Dictionary<string, Color> s_Named = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", Color.red }, { "cyan", Color.cyan }, { "blue", Color.blue }, { "darkblue", new Color(0, 0, 0.627f) },
            { "lightblue", new Color(0.678f, 0.847f, 0.902f) }, { "purple", new Color(0.502f, 0, 0.502f) }, { "yellow", new Color(1, 1, 0) },
            { "lime", Color.green }, { "fuchsia", Color.magenta }, { "magenta", Color.magenta }, { "white", Color.white }, { "silver", new Color(0.753f, 0.753f, 0.753f) },
            { "grey", new Color(0.502f, 0.502f, 0.502f) }, { "gray", new Color(0.502f, 0.502f, 0.502f) }, { "black", Color.black }, { "orange", new Color(1, 0.647f, 0) },
            { "brown", new Color(0.647f, 0.165f, 0.165f) }, { "maroon", new Color(0.502f, 0, 0) }, { "green", new Color(0, 0.502f, 0) }, { "olive", new Color(0.502f, 0.502f, 0) },
            { "navy", new Color(0, 0, 0.502f) }, { "teal", new Color(0, 0.502f, 0.502f) }, { "aqua", Color.cyan },
        };

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.black;
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#') return s_Named.TryGetValue(htmlString, out color);
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var expanded = new System.Text.StringBuilder();
                foreach (char c in hex) expanded.Append(c).Append(c);
                hex = expanded.ToString();
            }
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }

    public static partial class GUIUtility
    {
        /// <summary>
        /// Only an in-memory string here, starting empty, unlike Unity, which reads and writes the
        /// operating system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public partial class TextEditor
    {
        int m_SelectStart, m_SelectEnd;
        public string text { get; set; } = "";
        public void SelectAll() { m_SelectStart = 0; m_SelectEnd = text.Length; }
        public void Copy()
        {
            if (m_SelectEnd > m_SelectStart) GUIUtility.systemCopyBuffer = text.Substring(m_SelectStart, m_SelectEnd - m_SelectStart);
        }
    }

    public partial class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) => null;
        /// <summary>
        /// Does nothing in this stub, whereas Unity frees the bundle and, when the argument is
        /// true, also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
