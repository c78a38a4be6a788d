/*
 * Generic clip asset for character behaviours, with no blending, looping or other clip
 * capabilities.
 */
using System;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class LLCharacterClip<T> : ClipAwareClip<T> where
    T : LLCharacterBehaviour, new()
{
    public override ClipCaps clipCaps => ClipCaps.None;
}
