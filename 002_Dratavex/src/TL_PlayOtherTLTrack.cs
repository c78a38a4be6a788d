/*
 * Track hosting TL_PlayOtherTLClip clips; CreateTrackMixer builds a TL_PlayOtherTLMixerBehaviour
 * playable with one input slot per clip (inputCount).
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(0.2511125f, 0.5925374f, 0.9339623f)]
[TrackClipType(typeof(TL_PlayOtherTLClip))]
public class TL_PlayOtherTLTrack : TrackAsset {
    public override UnityEngine.Playables.Playable CreateTrackMixer(UnityEngine.Playables.PlayableGraph graph, GameObject go, int inputCount) {
        return ScriptPlayable<TL_PlayOtherTLMixerBehaviour>.Create(graph, inputCount);
    }
}
