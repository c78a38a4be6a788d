/*
 * Track for lens flare brightness clips, bound to a LensFlare and mixed by
 * FlareBrightnessFadeMixerBehaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.9773936f, 1f, 0.4481132f)]
[TrackClipType(typeof(FlareBrightnessFadeClip))]
[TrackBindingType(typeof(LensFlare))]
public class FlareBrightnessFadeTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<FlareBrightnessFadeMixerBehaviour>.Create (graph, inputCount);
    }
}
