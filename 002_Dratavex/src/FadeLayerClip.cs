/*
 * Fade clip asset; no caps, so fades cannot blend.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class FadeLayerClip : ClipAwareClip<FadeLayerBehaviour>
{
    public override ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }
}
