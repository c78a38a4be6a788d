/*
 * Asset mapping one controller type's element ids to prompt sprites; HardwareName is matched
 * against a controller's hardware name to pick the bank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "UI/Glyph Bank")]
public class GlyphBank : ScriptableObject
{
    [Serializable]
    public class GlyphMapping
    {
        public string elementName;
        public int elementIdentifierId;
        public Sprite sprite;
    }

    [SerializeField] private string hardwareName;

    [SerializeField] private List<GlyphMapping> mappings = new List<GlyphMapping>();

    public string HardwareName => hardwareName;

    public Sprite Get(int elementIdentifierId)
    {
        // Linear search: for duplicate ids the first list entry wins, and an unknown id returns
        // null.
        return mappings.Find(x => x.elementIdentifierId == elementIdentifierId)?.sprite;
    }

    public bool TryGet(int elementIdentifierId, out Sprite sprite)
    {
        sprite = Get(elementIdentifierId);
        return (sprite != null);
    }


}
