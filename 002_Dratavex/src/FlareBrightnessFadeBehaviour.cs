/*
 * Clip data for a lens flare fade: the brightness this clip pulls toward.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class FlareBrightnessFadeBehaviour : PlayableBehaviour
{
    public float GoalBrightness;
    
    public override void OnPlayableCreate(Playable playable)
    {
    }
}
