/*
 * Clip data for a text colour fade: the target text, the colour to move to, and whether only alpha
 * should change.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Timeline;
using UnityEngine.UI;

[Serializable]
[NotKeyable]
public class FontColorBehaviour : PlayableBehaviour
{
    public TextMeshProUGUI TextTarget;
    public Color GoToColor;
    public bool OnlyAffectOpacity;
    
    public override void OnPlayableCreate(Playable playable)
    {
    }
}
