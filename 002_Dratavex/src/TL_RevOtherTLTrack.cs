/*
 * Track hosting TL_RevOtherTLClip clips; CreateTrackMixer builds a TL_RevOtherTLMixerBehaviour
 * playable with inputCount inputs.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(1f, 0.2688679f, 0.6304132f)]
[TrackClipType(typeof(TL_RevOtherTLClip))]
public class TL_RevOtherTLTrack : TrackAsset {
    public override UnityEngine.Playables.Playable CreateTrackMixer(UnityEngine.Playables.PlayableGraph graph, GameObject go, int inputCount) {
        return ScriptPlayable<TL_RevOtherTLMixerBehaviour>.Create(graph, inputCount);
    }
}
