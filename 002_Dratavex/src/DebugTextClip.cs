/*
 * Debug text clip asset; no caps, so clips cannot blend.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class DebugTextClip : ClipAwareClip<DebugTextBehaviour>
{
    public override ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }


}
