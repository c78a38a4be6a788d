/*
 * Clip whose behaviour carries one gamepad feedback asset to fire; the clip has no blending or
 * other capabilities.
 */
using System;
using UnityEngine.Timeline;

[Serializable]
public class PlayHapticBehaviour : ClipAwareBehaviour
{
    public SO_OneShotGamepadFeedback feedback;
}

[Serializable]
public class PlayHapticClip : ClipAwareClip<PlayHapticBehaviour>
{
    public override ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }
}
