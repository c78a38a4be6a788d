// Stand-in for TextMesh Pro's font asset (TMPro.TMP_FontAsset, TMP_Character) and TextCore's glyph metrics
// (UnityEngine.TextCore). No font data exists here, so the character table starts empty.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TextCore;

namespace UnityEngine.TextCore
{
    public struct GlyphMetrics
    {
        public float width { get; set; }
    }

    public class Glyph
    {
        public GlyphMetrics metrics { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Character
    {
        public Glyph glyph { get; set; }
    }

    public class TMP_FontAsset : ScriptableObject
    {
        public Dictionary<uint, TMP_Character> characterLookupTable { get; } = new Dictionary<uint, TMP_Character>();
    }
}
