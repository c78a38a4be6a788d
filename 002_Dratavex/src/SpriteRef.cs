using System;
using UnityEngine;

/// <summary>
/// Names the sprite a glyph shows by one or two localisation keys; marked dirty when the keys
/// change so the glyph looks its sprite up again.
/// </summary>
public class SpriteRef : MonoBehaviour
{
    public string key1;
    public string key2;

    [NonSerialized] public bool isDirty;

    public void MarkAsDirty()
    {
        isDirty = true;
    }
}
