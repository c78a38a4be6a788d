/*
 * Clip data for an ink knot: its name, start and end tags, and a flag the knots mixer uses to
 * report the name once.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class INK_KnotsBehaviour : PlayableBehaviour
{
    public string knotName;

    /// <summary>
    /// Set by the knots mixer when the clip reaches full weight and cleared when it drops below, so
    /// the knot name is reported once per entry.
    /// </summary>
    public bool namePushed;

    public string startTag;
    public string endTag;

    public override void OnPlayableCreate(Playable playable)
    {
    }
}
