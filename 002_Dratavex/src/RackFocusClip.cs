/*
 * Clip holding start and end values for focus distance and blur strength. Each value defaults to
 * 1, so an untouched clip holds both at 1.
 */
using System;
using UnityEngine.Timeline;

[Serializable]
public class RackFocusBehaviour : ClipAwareBehaviour
{
    public float focusDistanceFrom = 1f;
    public float focusDistanceTo = 1f;
    public float blurStrengthFrom = 1f;
    public float blurStrengthTo = 1f;
}

[Serializable]
public class RackFocusClip : ClipAwareClip<RackFocusBehaviour>
{
    public override ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }
}
