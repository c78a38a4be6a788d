/*
 * Defines an interstitial Timeline clip and its behaviour, which carries a linked tag plus link
 * and auto-flow flags. The clip has no blending capabilities, reports a fixed 1-second duration
 * and builds its playable from the template.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable][NotKeyable]
public class InterstitialBehaviour : PlayableBehaviour
{
    public bool isLinked = true;
    public bool autoFlow = true;
    public string LinkedTag;

    public override void OnPlayableCreate(Playable playable)
        {
            
        }
}

[System.Serializable]
public class InterstitialClip : PlayableAsset, ITimelineClipAsset
{
    public InterstitialBehaviour template = new InterstitialBehaviour ();
    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    /// <summary>
    /// Timeline reads this as the clip asset's duration, so a new interstitial clip starts at 1
    /// second long.
    /// </summary>
    public override double duration
    {
        get{ return 1d;}
    }
    
    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<InterstitialBehaviour>.Create (graph, template);

        return playable;
    }
}
