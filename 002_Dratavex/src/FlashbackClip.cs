/*
 * Flashback clip asset; no caps, so phases cannot blend.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class FlashbackClip : ClipAwareClip<FlashbackBehaviour>
{
    public override ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }
}
